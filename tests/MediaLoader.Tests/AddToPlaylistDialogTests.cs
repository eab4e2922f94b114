using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// The add-to-playlist dialog on a station of its own: its category handler queues with
	/// Dispatcher.BeginInvoke(delegate), which Mono's WindowsBase lacks, so no category may change
	/// after it is made.
	/// </summary>
	[Collection("Server")]
	public class AddToPlaylistDialogTests : IClassFixture<CategoryJobsTests.StationWithTracks>
	{
		private readonly CategoryJobsTests.StationWithTracks station;

		public AddToPlaylistDialogTests(CategoryJobsTests.StationWithTracks station)
		{
			this.station = station;
		}

		[Fact]
		public void TheDialogAddsTheSentTracksToTheChosenPlaylist()
		{
			var container = this.station.Session.Container;
			var root = (IPlaylistCategoryFolderTreeNode)container.Resolve<ICategoryManager>().CategoryTree.RootNodes.Single(x => x.Category.Name == "Shared Playlists");
			var playlist = (IPlaylistCategory)root.CreatePlaylist("Evening").Category;

			var dialog = new AddToPlaylistViewModel();
			container.Resolve<Messenger>().Send(new AddToPlaylistMessage(new[] { "Delta Song", "7 Seas" }.Select(this.station.Track).ToList()));
			Assert.True(dialog.IsVisible);
			Assert.Contains(playlist, dialog.Playlists);
			dialog.SelectedPlaylist = playlist;
			dialog.SaveCommand.Execute(null);

			StationSession.WaitUntil(() => playlist.Count == 2, "the tracks in the playlist");
			Assert.Equal(new[] { "Delta Song", "7 Seas" }, playlist.Items.Select(x => x.Item.Title));
			Assert.False(dialog.IsVisible);
		}
	}
}
