using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.Core.Synchronization;
using DorlaBex.MediaLoader.ViewModels;
using DravoDex.DravoDexApi;
using DravoDex.DravoDexApi.FileUploadService;
using DravoDexServer;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	[Collection("Server")]
	public class UploadTests
	{
		/// <summary>
		/// Tracks added to the library are queued, uploaded block by block and put together on
		/// the server, which keeps their tags' artist and title; each leaves the stored queue when
		/// its upload completes, and shows as uploaded after the next sync pass.
		/// </summary>
		[Fact]
		public void AddedTracksArriveWholeOnTheServerAndLeaveTheQueue()
		{
			using (var session = StationSession.Load(101))
			{
				var tracks = AddTracks(session, 2);

				StationSession.WaitUntil(() => tracks.All(t => Uploaded(session, t.Key) != null), "the tracks on the server");
				StationSession.WaitUntil(() => !session.Container.Resolve<IUploadQueueRepository>().ReadAll().Any(), "the queue to empty");

				session.Container.Resolve<MediaLibrarySynchronizer>().StopSynchronization();
				session.Container.Resolve<IMediaLibrarySynchronizer>().ForceSynchronization();
				var library = session.Container.Resolve<IMediaItemLibrary>();
				foreach (var track in tracks)
				{
					var item = library.RetrieveItem(track.Key);
					Assert.Equal(File.ReadAllBytes(track.Value), Uploaded(session, track.Key).File);
					Assert.Equal(item.Title, Uploaded(session, track.Key).Title);
					Assert.Equal(MediaStatus.Uploaded, item.MediaStatus);
					Assert.Equal("The Uploaders", item.Artist);
				}

				Assert.False(session.Container.Resolve<IFileUploader>().Paused);
			}
		}

		/// <summary>
		/// While the uploader is paused no queued track starts; resumed, it uploads the queue, and
		/// each track's status in the library turns Uploaded as its upload completes.
		/// </summary>
		[Fact]
		public void PausedUploaderStartsNoTrackAndResumedUploadsTheQueue()
		{
			using (var session = StationSession.Load(101))
			{
				var uploader = session.Container.Resolve<IFileUploader>();
				var library = session.Container.Resolve<IMediaItemLibrary>();
				uploader.PauseUploading();
				var tracks = AddTracks(session, 2);
				StationSession.WaitUntil(() => session.Container.Resolve<IUploadQueueRepository>().ReadAll().Count() == 2, "the tracks on the queue");
				Thread.Sleep(2000);
				Assert.All(tracks.Keys, id => Assert.Null(Uploaded(session, id)));

				uploader.ResumeUploading();
				StationSession.WaitUntil(() => tracks.Keys.All(id => library.RetrieveItem(id).MediaStatus == MediaStatus.Uploaded), "the tracks uploaded");
				Assert.All(tracks.Keys, id => Assert.NotNull(Uploaded(session, id)));
			}
		}

		/// <summary>
		/// Removing tracks soon after adding them clears the upload queue; its worker ends without
		/// an unhandled exception (which ends the program), and the track kept still uploads.
		/// </summary>
		[Fact]
		public void RemovingQueuedTracksKeepsTheUploaderRunning()
		{
			var unhandled = new List<object>();
			UnhandledExceptionEventHandler record = (sender, e) => unhandled.Add(e.ExceptionObject);
			AppDomain.CurrentDomain.UnhandledException += record;
			try
			{
				using (var session = StationSession.Load(101))
				{
					session.Container.Resolve<IFileUploader>().PauseUploading();
					var tracks = AddTracks(session, 3).Keys.ToList();
					StationSession.WaitUntil(() => session.Container.Resolve<IUploadQueueRepository>().ReadAll().Count() == 3, "the tracks on the queue");

					session.Container.Resolve<IMediaItemLibrary>().Delete(tracks.Take(2));

					StationSession.WaitUntil(() => Uploaded(session, tracks[2]) != null, "the kept track on the server");
					Assert.Empty(unhandled);
				}
			}
			finally
			{
				AppDomain.CurrentDomain.UnhandledException -= record;
			}
		}

		/// <summary>
		/// A full station storage pauses the uploader and keeps the queue, in the client state
		/// database as a restart reopens it; once there is room, resuming uploads the queue, and a
		/// track whose file went meanwhile fails for good and leaves the queue.
		/// </summary>
		[Fact]
		public void FullStoragePausesTheUploaderAndKeepsTheQueueUntilResumed()
		{
			var data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			File.WriteAllText(data, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleData.xml")).Replace("maximumStorageSize=\"1073741824\"", "maximumStorageSize=\"1000\""));
			try
			{
				using (var session = StationSession.Start(data))
				{
					session.SignIn();
					session.LoadStation(101);
					var uploader = session.Container.Resolve<IFileUploader>();
					var tracks = AddTracks(session, 2);

					StationSession.WaitUntil(() => uploader.Paused, "the uploader to pause");
					Assert.Equal(1000L, uploader.StorageLimit);
					var reopened = new UploadQueueRepository(session.Container.Resolve<IApplicationPaths>());
					Assert.Equal(tracks.Keys.OrderBy(x => x), reopened.ReadAll().Select(x => x.MediaItemId).OrderBy(x => x));
					Assert.All(tracks.Keys, id => Assert.Null(Uploaded(session, id)));

					lock (session.Server.Data.SyncRoot)
					{
						session.Server.Data.Stations.Single(s => s.Id == 101).MaximumStorageSize = 1073741824;
					}

					var gone = tracks.Keys.First();
					File.Delete(tracks[gone]);

					var viewModel = new FileUploaderViewModel();
					viewModel.PauseResumeUploadCommand.Execute(null);

					Assert.False(uploader.Paused);
					StationSession.WaitUntil(() => Uploaded(session, tracks.Keys.Last()) != null, "the track on the server");
					StationSession.WaitUntil(() => !reopened.ReadAll().Any(), "the queue to empty");
					var library = session.Container.Resolve<IMediaItemLibrary>();
					StationSession.WaitUntil(() => library.RetrieveItem(gone).MediaStatus == MediaStatus.Failed, "the track to fail");
					Assert.Null(Uploaded(session, gone));
				}
			}
			finally
			{
				File.Delete(data);
			}
		}

		/// <summary>
		/// A block that fails is put again; one that fails three times fails the upload before
		/// the service is told it is complete.
		/// </summary>
		[Fact]
		public void FailedBlocksAreRetriedUpToThreeTimes()
		{
			using (var session = StationSession.Start())
			{
				session.SignIn();
				var file = MediaFiles.Mp3(Path.Combine(session.Folder.FullName, "retried.mp3"), "retried", "The Uploaders", frames: 800);

				using (var client = ProxyClientFactory.GenerateUploadClient(session.Credentials.UserName, session.Credentials.Password))
				using (var relay = new FlakyBlockRelay(StationSession.Port + 1))
				{
					var service = new RelayedUploadService(client.Proxy, relay.Address);

					var whole = Guid.NewGuid();
					relay.FailuresPerBlock = 1;
					new AzureBlobUploader(service, null, 101, whole, file, CancellationToken.None).Upload();

					Assert.Equal(File.ReadAllBytes(file), Uploaded(session, whole).File);
					Assert.Equal(new[] { 2, 2, 2 }, relay.Attempts.OrderBy(x => x.Key).Select(x => x.Value));

					var failed = Guid.NewGuid();
					relay.Attempts.Clear();
					relay.FailuresPerBlock = 3;
					var uploader = new AzureBlobUploader(service, null, 101, failed, file, CancellationToken.None);

					Assert.Throws<InvalidOperationException>(() => uploader.Upload());
					Assert.Contains(3, relay.Attempts.Values);
					Assert.Null(Uploaded(session, failed));
				}
			}
		}

		/// <summary>
		/// Writes the tracks (800 frames, about three upload blocks) and adds them to the library
		/// as the add screens do; returns their media item ids with their files.
		/// </summary>
		private static Dictionary<Guid, string> AddTracks(StationSession session, int count)
		{
			var files = Enumerable.Range(1, count).Select(i => MediaFiles.Mp3(Path.Combine(session.Folder.FullName, "track" + i + ".mp3"), "track" + i, "The Uploaders", frames: 800)).ToList();
			var library = (IMediaItemLibraryAdvanced)session.Container.Resolve<IMediaItemLibrary>();
			var added = library.AddMediaLocationsAsync(files.Select(f => new MediaLocationInfo(f))).Items.ToList();
			Assert.Equal(count, added.Count);
			return added.ToDictionary(x => x.MediaItemId, x => x.MediaLocation);
		}

		/// <summary>
		/// The station's item on the server once its upload has completed, else null.
		/// </summary>
		private static MediaItemRecord Uploaded(StationSession session, Guid mediaItemId)
		{
			lock (session.Server.Data.SyncRoot)
			{
				return session.Server.Data.Stations.Single(s => s.Id == 101).Media
					.SingleOrDefault(x => x.Id == mediaItemId && x.Status == MediaStatus.Uploaded);
			}
		}

		/// <summary>
		/// The upload service with the blob address it hands out routed through the relay.
		/// </summary>
		private sealed class RelayedUploadService : IFileUploadService
		{
			private readonly IFileUploadService service;
			private readonly string relay;

			public RelayedUploadService(IFileUploadService service, string relay)
			{
				this.service = service;
				this.relay = relay;
			}

			public string InitializeUploadv3(int stationId, Guid mediaItemId)
			{
				return relay + "?to=" + Uri.EscapeDataString(service.InitializeUploadv3(stationId, mediaItemId));
			}

			public void UploadBlockv3(int stationId, Guid mediaItemId, byte[] data, int blockId)
			{
				service.UploadBlockv3(stationId, mediaItemId, data, blockId);
			}

			public void UploadCompletedv3(int stationId, Guid mediaItemId, string contentType, int totalBlocks, string fileExtension)
			{
				service.UploadCompletedv3(stationId, mediaItemId, contentType, totalBlocks, fileExtension);
			}
		}

		/// <summary>
		/// Passes block PUTs on to the blob address, after answering the first tries of each
		/// block with 503; counts the tries of each block.
		/// </summary>
		private sealed class FlakyBlockRelay : IDisposable
		{
			private readonly HttpListener listener = new HttpListener();

			public FlakyBlockRelay(int port)
			{
				Address = "http://127.0.0.1:" + port + "/relay/";
				listener.Prefixes.Add(Address);
				listener.Start();
				new Thread(Listen) { IsBackground = true }.Start();
			}

			public string Address { get; private set; }

			public int FailuresPerBlock { get; set; }

			public ConcurrentDictionary<string, int> Attempts { get; } = new ConcurrentDictionary<string, int>();

			public void Dispose()
			{
				listener.Close();
			}

			private void Listen()
			{
				try
				{
					while (true)
					{
						var context = listener.GetContext();
						ThreadPool.QueueUserWorkItem(_ => Relay(context));
					}
				}
				catch (Exception)
				{
				}
			}

			private void Relay(HttpListenerContext context)
			{
				var blockId = context.Request.QueryString["blockId"];
				var body = new MemoryStream();
				context.Request.InputStream.CopyTo(body);
				if (Attempts.AddOrUpdate(blockId, 1, (_, n) => n + 1) <= FailuresPerBlock)
				{
					context.Response.StatusCode = (int)HttpStatusCode.ServiceUnavailable;
				}
				else
				{
					var request = (HttpWebRequest)WebRequest.Create(context.Request.QueryString["to"] + "&comp=block&blockId=" + blockId);
					request.Method = "PUT";
					request.ContentLength = body.Length;
					using (var stream = request.GetRequestStream())
					{
						body.WriteTo(stream);
					}

					using (var response = (HttpWebResponse)request.GetResponse())
					{
						context.Response.StatusCode = (int)response.StatusCode;
					}
				}

				context.Response.Close();
			}
		}
	}
}
