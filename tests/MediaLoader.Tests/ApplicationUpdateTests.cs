using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ApplicationUpdateManager.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>A station loaded once for the update tests; they use only its update folder and settings.</summary>
	public sealed class UpdateSessionFixture : IDisposable
	{
		public UpdateSessionFixture()
		{
			this.Session = StationSession.Load(101);
		}

		internal StationSession Session { get; private set; }

		public void Dispose()
		{
			this.Session.Dispose();
		}
	}

	/// <summary>
	/// The program's update option (its view models name WPF's Visibility, so the tests start at
	/// the update service their commands call, resolved as they resolve it).
	/// </summary>
	[Collection("Server")]
	public class ApplicationUpdateTests : IClassFixture<UpdateSessionFixture>
	{
		private readonly StationSession session;

		public ApplicationUpdateTests(UpdateSessionFixture fixture)
		{
			this.session = fixture.Session;
		}

		internal static void WriteManifest(string path, string current, string minimum, string webApi, string url)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, string.Format(
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><info><current><version>{0}</version><url>{3}</url></current>" +
				"<minimum><version>{1}</version><compatibility><web_api>{2}</web_api></compatibility></minimum></info>",
				current, minimum, webApi, url));
		}

		/// <summary>
		/// The update service is registered where the view models resolve it (it holds a WPF
		/// Window, so it can't be loaded under Mono); the user's choices it hands on, the save
		/// command's option and the ignore command's version (the manifest's current version), are
		/// kept in the user's settings and read back after a reload; no version reads as 0.0.0.0.
		/// </summary>
		[Fact]
		public void SavedUpdateOptionAndIgnoredVersionAreReadBack()
		{
			Assert.True(DorlaBex.MediaLoader.ViewModels.DependencyInjectionContainer.GetContainer().IsRegistered<IApplicationUpdateBase>());
			var paths = this.session.Container.Resolve<IDravoDexPaths>();
			WriteManifest(paths.ApplicationUpdateManifestFolderAndFileName, "2.5.1.0", "1.0.0.0", "3", "http://127.0.0.1/MediaLoaderSetup.exe");
			var settings = Settings.DefaultInstance;
			var option = settings.UpdateManagerSelectedUpdateOption;
			var ignored = settings.UpdateManagerLastIgnoredVersion;
			try
			{
				UserSelectedApplicationUpdateOption.SelectedUpdateOption = ApplicationUpdateOption.DownloadAndInstall;
				UserSelectedApplicationUpdateOption.LastIgnoredVersion = new UpdateManifestManager(paths).ReadVersionInfo().ApplicationUpdateCurrentVersion;

				settings.Reload();
				Assert.Equal(ApplicationUpdateOption.DownloadAndInstall, UserSelectedApplicationUpdateOption.SelectedUpdateOption);
				Assert.Equal(new Version(2, 5, 1, 0), UserSelectedApplicationUpdateOption.LastIgnoredVersion);

				UserSelectedApplicationUpdateOption.LastIgnoredVersion = null;
				settings.Reload();
				Assert.Equal(new Version(0, 0, 0, 0), UserSelectedApplicationUpdateOption.LastIgnoredVersion);
			}
			finally
			{
				settings.UpdateManagerSelectedUpdateOption = option;
				settings.UpdateManagerLastIgnoredVersion = ignored;
				settings.Save();
				File.Delete(paths.ApplicationUpdateManifestFolderAndFileName);
			}
		}

		/// <summary>
		/// The manifest's versions are read from the user's update folder; without a manifest (no
		/// update folder, or the folder without the file) the defaults are read.
		/// </summary>
		[Fact]
		public void ReadVersionInfoOfAManifestAndOfAMissingOne()
		{
			var paths = this.session.Container.Resolve<IDravoDexPaths>();
			var manager = new UpdateManifestManager(paths);
			if (Directory.Exists(paths.ApplicationUpdateFolder))
			{
				Directory.Delete(paths.ApplicationUpdateFolder, true);
			}

			var missing = manager.ReadVersionInfo();
			Assert.Equal("1", missing.MediaLockerApiVersion);
			Assert.Equal(new Version(0, 0, 0, 0), missing.ApplicationUpdateCurrentVersion);
			Assert.Equal(new Version(0, 0, 0, 0), missing.ApplicationUpdateMinimumVersion);

			WriteManifest(paths.ApplicationUpdateManifestFolderAndFileName, "3.1.0.7", "2.0.0.0", "4", "http://127.0.0.1/MediaLoaderSetup.exe");
			var read = manager.ReadVersionInfo();
			Assert.Equal("4", read.MediaLockerApiVersion);
			Assert.Equal(new Version(3, 1, 0, 7), read.ApplicationUpdateCurrentVersion);
			Assert.Equal(new Version(2, 0, 0, 0), read.ApplicationUpdateMinimumVersion);

			File.Delete(paths.ApplicationUpdateManifestFolderAndFileName);
			Assert.Equal(new Version(0, 0, 0, 0), manager.ReadVersionInfo().ApplicationUpdateCurrentVersion);
		}
	}

	/// <summary>
	/// The updater (002) beneath its window: the package named by the manifest's url downloaded
	/// from a loopback server, and the MSI taken out of it.
	/// </summary>
	public class UpdaterTests
	{
		private const int LauncherSize = 64;

		/// <summary>A package as the updater reads it: launcher, arguments, records, trailer.</summary>
		private static byte[] MakePackage(params KeyValuePair<string, byte[]>[] records)
		{
			using (var stream = new MemoryStream())
			using (var writer = new BinaryWriter(stream))
			{
				writer.Write(Enumerable.Repeat((byte)'L', LauncherSize).ToArray());
				var arguments = Encoding.ASCII.GetBytes("/qn");
				writer.Write(arguments.Length);
				writer.Write(arguments);
				foreach (var record in records)
				{
					writer.Write((uint)record.Value.Length);
					writer.Write((uint)record.Key.Length);
					writer.Write(Encoding.ASCII.GetBytes(record.Key));
					writer.Write(record.Value);
				}

				writer.Write(1234567890);
				writer.Write(records.Length);
				writer.Write(LauncherSize);
				writer.Flush();
				return stream.ToArray();
			}
		}

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[Fact]
		public void UpdaterDownloadsThePackageAndExtractsTheMsi()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "medialoader-updater-" + Guid.NewGuid().ToString("N")));
			var msi = Encoding.ASCII.GetBytes("the installer database");
			var package = MakePackage(
				new KeyValuePair<string, byte[]>("setup.exe", Encoding.ASCII.GetBytes("launcher copy")),
				new KeyValuePair<string, byte[]>("MediaLoader.msi", msi));
			var port = FreePort();
			using (var server = new HttpListener())
			{
				server.Prefixes.Add(string.Format("http://127.0.0.1:{0}/updates/", port));
				server.Start();
				server.BeginGetContext(result =>
				{
					var context = server.EndGetContext(result);
					context.Response.StatusCode = context.Request.Url.AbsolutePath == "/updates/MediaLoaderSetup.exe" ? 200 : 404;
					context.Response.ContentLength64 = package.Length;
					context.Response.OutputStream.Write(package, 0, package.Length);
					context.Response.Close();
				}, null);

				// The upgrade manager's own reading of the manifest beside it.
				var manifest = Path.Combine(folder.FullName, "upgrade.xml");
				ApplicationUpdateTests.WriteManifest(manifest, "2.0.0.0", "1.0.0.0", "1", string.Format("http://127.0.0.1:{0}/updates/MediaLoaderSetup.exe", port));
				var downloadUri = new Uri(new XmlParser(manifest).ReadXmlElement(@"info/current/url"));
				var target = Path.Combine(folder.FullName, downloadUri.Segments.Last());

				AsyncCompletedEventArgs completed = null;
				var done = new ManualResetEvent(false);
				using (var downloader = new FileDownloader())
				{
					downloader.downloadComplete += (sender, e) => { completed = e; done.Set(); };
					downloader.DownloadFileAsync(downloadUri, target);
					Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)), "the download did not complete");
				}

				Assert.Null(completed.Error);
				Assert.Equal(package, File.ReadAllBytes(target));
			}

			var extractor = new ExeMsiExtractor(Path.Combine(folder.FullName, "MediaLoaderSetup.exe"), folder.FullName);
			extractor.ExtractInstallationFiles();
			Assert.Equal(Path.Combine(folder.FullName, "MediaLoader.msi"), extractor.GetMsiFile());
			Assert.Equal(msi, File.ReadAllBytes(extractor.GetMsiFile()));
			Assert.False(File.Exists(Path.Combine(folder.FullName, "setup.exe")));

			extractor.DeleteExtractedFiles();
			Assert.False(File.Exists(Path.Combine(folder.FullName, "MediaLoader.msi")));
			folder.Delete(true);
		}

		/// <summary>A file without the trailer's magic number, and a record named outside the folder, are refused.</summary>
		[Fact]
		public void ExtractorRefusesAForeignFileAndNamesOutsideItsFolder()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "medialoader-updater-" + Guid.NewGuid().ToString("N")));
			var destination = Directory.CreateDirectory(Path.Combine(folder.FullName, "out")).FullName;
			var foreign = Path.Combine(folder.FullName, "foreign.exe");
			File.WriteAllBytes(foreign, Enumerable.Repeat((byte)7, 200).ToArray());
			Assert.Throws<InvalidDataException>(() => new ExeMsiExtractor(foreign, destination).ExtractInstallationFiles());

			var escaping = Path.Combine(folder.FullName, "escaping.exe");
			File.WriteAllBytes(escaping, MakePackage(
				new KeyValuePair<string, byte[]>("setup.exe", new byte[3]),
				new KeyValuePair<string, byte[]>(".." + Path.DirectorySeparatorChar + "evil.msi", new byte[3])));
			Assert.Throws<InvalidDataException>(() => new ExeMsiExtractor(escaping, destination).ExtractInstallationFiles());
			Assert.False(File.Exists(Path.Combine(folder.FullName, "evil.msi")));
			folder.Delete(true);
		}
	}
}
