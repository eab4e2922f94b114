using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.Core.Persistence;
using DorlaBex.MediaLoader.ViewModels;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// The queue as the queue screen's commands call it. QueueViewModel builds a WPF
	/// ListCollectionView in its constructor, so it can't be made under Mono: these tests start
	/// at the IQueuePlaylist it resolves, calling it as its commands do.
	/// </summary>
	[Collection("Server")]
	public class QueueTests
	{
		[Fact]
		public void QueueAddsMovesRemovesAndKeepsItsOrderAcrossAReopen()
		{
			using (var session = StationSession.Load(101))
			{
				var queue = session.Container.Resolve<IQueuePlaylist>();
				var library = session.Container.Resolve<IMediaItemLibrary>();
				var tracks = AddTracks(session, "First Song", "Second Song");

				// Add files (AddFilesCommand): these tracks come into the library through its add.
				queue.Insert(new[] { new MediaLocationInfo(Mp3(session, "Night Drive")), new MediaLocationInfo(Mp3(session, "Day Break")) }, queue.BottomItem);
				queue.AddToTop(new[] { tracks[0] });
				queue.AddToBottom(new[] { tracks[1] });
				Assert.Equal(new[] { "First Song", "Night Drive", "Day Break", "Second Song" }, Titles(queue));
				Assert.Contains(library.RetrieveAll(), x => x.Title == "Day Break");

				// At a position (a drop after an item), then the moves.
				queue.Insert(new[] { tracks[1] }, queue.RetrieveItems().First());
				Assert.Equal(new[] { "First Song", "Second Song", "Night Drive", "Day Break", "Second Song" }, Titles(queue));
				queue.MoveToBottom(queue.RetrieveItems().Take(1).ToList());
				queue.MoveToTop(queue.RetrieveItems().Where(x => x.Item.Title == "Day Break").ToList());
				queue.Move(queue.RetrieveItems().Where(x => x.Item.Title == "Night Drive").ToList(), queue.RetrieveItems().Last());
				Assert.Equal(new[] { "Day Break", "Second Song", "Second Song", "First Song", "Night Drive" }, Titles(queue));

				queue.Remove(queue.RetrieveItems().Where(x => x.Item.Title == "First Song").ToList());
				Assert.Equal(new[] { "Day Break", "Second Song", "Second Song", "Night Drive" }, Titles(queue));

				// A background write that fails is logged, and the writes queued after it still run.
				session.Container.Resolve<IAsyncCommandManager>().QuickEnqueue(new ActionCommand(() => { throw new IOException("The disk is full."); }));
				Assert.Equal(Titles(queue), Titles(Reopen(session)));
			}
		}

		/// <summary>
		/// The order rules the move and remove commands rest on: the top moved up or to the top and
		/// the bottom moved to the bottom stay where they are (the bottom keeps its sort value); removing duplicates keeps the
		/// selected copy; shuffle keeps the tracks and clear empties the stored queue too.
		/// </summary>
		[Fact]
		public void QueueOrderRules()
		{
			using (var session = StationSession.Load(101))
			{
				var queue = session.Container.Resolve<IQueuePlaylist>();
				var tracks = AddTracks(session, "A", "B", "C");
				queue.AddToBottom(new[] { tracks[0], tracks[1], tracks[2] });
				var bottom = queue.BottomItem.Order;

				queue.Move(new[] { queue.TopItem }, null);
				queue.MoveToTop(new[] { queue.TopItem });
				queue.MoveToBottom(new[] { queue.BottomItem });
				Assert.Equal(new[] { "A", "B", "C" }, Titles(queue));
				Assert.Equal(bottom, queue.BottomItem.Order);

				queue.AddToBottom(new[] { tracks[0], tracks[1], tracks[0] });
				var selected = queue.RetrieveItems().ElementAt(3);
				queue.RemoveDuplicates(new[] { selected });
				Assert.Equal(new[] { "B", "C", "A" }, Titles(queue));
				Assert.Equal(selected.OrderedItemId, queue.BottomItem.OrderedItemId);

				queue.Shuffle();
				Assert.Equal(new[] { "A", "B", "C" }, Titles(queue).OrderBy(x => x));
				Assert.Equal(Titles(queue), Titles(Reopen(session)));
				queue.Clear();
				Assert.Equal(0, queue.Count);
				Assert.Equal(0, Reopen(session).Count);

				// Moved after A, C lands there, B already follows C and stays, and E goes after B.
				var more = AddTracks(session, "D", "E");
				queue.AddToBottom(new[] { tracks[0], tracks[1], tracks[2], more[0], more[1] });
				var items = queue.RetrieveItems().ToList();
				queue.Move(new[] { items[2], items[1], items[4] }, items[0]);
				Assert.Equal(new[] { "A", "C", "B", "E", "D" }, Titles(queue));
				Assert.Equal(Titles(queue), Titles(Reopen(session)));
			}
		}

		/// <summary>
		/// A queued track's edit (EditSingleItemCommand's message, taken by the item editor) shows
		/// in the queue.
		/// </summary>
		[Fact]
		public void QueueShowsTheEditOfAQueuedTrack()
		{
			using (var session = StationSession.Load(101))
			{
				var queue = session.Container.Resolve<IQueuePlaylist>();
				queue.AddToBottom(AddTracks(session, "Queued One", "Queued Two"));

				var editor = new ItemInfoEditorViewModel();
				session.Container.Resolve<GalaSoft.MvvmLight.Messaging.Messenger>().Send(new ItemInfoEditMessage(queue.TopItem.Item));
				editor.SelectedItem.Title = "Queued Renamed";
				editor.SaveCommand.Execute(null);
				StationSession.WaitUntil(() => queue.TopItem.Item.Title == "Queued Renamed", "the edit in the queue");
			}
		}

		private static string[] Titles(IOrderedMediaItemList list)
		{
			return list.RetrieveItems().Select(x => x.Item.Title).ToArray();
		}

		/// <summary>
		/// Waits for the queue's table writes (run on the core's command queue), then reads the
		/// queue from the station's database through a new session factory.
		/// </summary>
		private static IQueuePlaylist Reopen(StationSession session)
		{
			var commands = session.Container.Resolve<IAsyncCommandManager>();
			var written = new ManualResetEvent(false);
			commands.QuickEnqueue(new ActionCommand(() => written.Set()));
			Assert.True(written.WaitOne(TimeSpan.FromSeconds(30)), "the queue's writes did not finish");

			var factory = new SessionFactoryLoader(session.Container.Resolve<IDravoDexPaths>(), session.Station.StationId, session.Crypto).SessionFactory;
			return new QueuePlaylist(session.Container.Resolve<IMediaItemLibrary>(), new AsyncCommandManager(), factory, new MessagePublisher(), session.Container.Resolve<ISyncRequest>());
		}

		/// <summary>Tracks brought into the station's library through its add.</summary>
		internal static IMediaItemReadOnly[] AddTracks(StationSession session, params string[] titles)
		{
			var library = (IMediaItemLibraryAdvanced)session.Container.Resolve<IMediaItemLibrary>();
			var added = library.AddMediaLocationsAsync(titles.Select(t => new MediaLocationInfo(Mp3(session, t))).ToList()).Items.ToList();
			return titles.Select(t => added.Single(x => x.Title == t)).ToArray();
		}

		internal static string Mp3(StationSession session, string title)
		{
			return MediaFiles.Mp3(Path.Combine(session.Folder.FullName, title.Replace(' ', '_') + ".mp3"), title, "The Examples");
		}
	}
}
