using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ApplicationUpdateManager.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using Unity;
using Xunit;

namespace MediaLoader.Tests
{
	/// <summary>
	/// A station loaded once for the update tests, its load downloading the manifest served at the
	/// tests' ApplicationUpdateManifestUri: a version newer than the program's.
	/// </summary>
	public sealed class UpdateSessionFixture : IDisposable
	{
		private readonly HttpListener manifestServer = new HttpListener();

		public UpdateSessionFixture()
		{
			var version = new ApplicationCurrentVersion().ApplicationVersion;
			this.NewVersion = new Version(version.Major, version.Minor + 1, 0, 0);
			var manifest = Encoding.UTF8.GetBytes(ApplicationUpdateTests.Manifest(this.NewVersion.ToString(), version.ToString(), "1", "http://127.0.0.1/MediaLoaderSetup.exe"));
			this.manifestServer.Prefixes.Add(new Uri(new Uri(ConfigurationManager.AppSettings["ApplicationUpdateManifestUri"]), ".").AbsoluteUri);
			this.manifestServer.Start();
			Task.Run(() =>
			{
				var context = this.manifestServer.GetContext();
				context.Response.OutputStream.Write(manifest, 0, manifest.Length);
				context.Response.Close();
			});
			this.Session = StationSession.Load(101);
		}

		internal StationSession Session { get; private set; }

		internal Version NewVersion { get; private set; }

		public void Dispose()
		{
			this.Session.Dispose();
			this.manifestServer.Close();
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
		private readonly UpdateSessionFixture fixture;

		public ApplicationUpdateTests(UpdateSessionFixture fixture)
		{
			this.session = fixture.Session;
			this.fixture = fixture;
		}

		internal static string Manifest(string current, string minimum, string webApi, string url)
		{
			return string.Format(
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><info><current><version>{0}</version><url>{3}</url></current>" +
				"<minimum><version>{1}</version><compatibility><web_api>{2}</web_api></compatibility></minimum></info>",
				current, minimum, webApi, url);
		}

		internal static void WriteManifest(string path, string current, string minimum, string webApi, string url)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, Manifest(current, minimum, webApi, url));
		}

		/// <summary>
		/// The newer version of the manifest that the station load downloaded is announced to the
		/// update notice's handler by the check the station state runs once its screen is up (the
		/// notice's view model names WPF's Visibility, so the test subscribes as it does); the
		/// notice's Ignore records that version, and the next check announces nothing.
		/// </summary>
		[Fact]
		public void NewVersionIsAnnouncedUntilIgnored()
		{
			var update = this.session.Container.Resolve<IApplicationUpdateBase>();
			update.UpdateOption = ApplicationUpdateOption.NotifyOnly;
			update.LastIgnoredVersion = null;
			var announced = new List<ApplicationUpdatePriority>();
			update.ApplicationUpdateAvailableEvent += (sender, e) => announced.Add(e.UpdatePriority);

			this.session.CheckApplicationUpdate();
			Assert.NotEmpty(announced);
			Assert.All(announced, priority => Assert.Equal(ApplicationUpdatePriority.Optional, priority));

			update.IgnoreCurrentAvailableVersion();
			Assert.Equal(this.fixture.NewVersion, update.LastIgnoredVersion);
			announced.Clear();
			this.session.CheckApplicationUpdate();
			Assert.Empty(announced);
		}

		/// <summary>
		/// The running version below the manifest's minimum makes the update mandatory (the
		/// sign-in check aborts), at the manifest's version there is none, and none either when
		/// the user chose not to check.
		/// </summary>
		[Fact]
		public void UpdatePriorityFollowsTheManifestAndTheUsersOption()
		{
			var paths = this.session.Container.Resolve<IDravoDexPaths>();
			var version = this.session.Version.ApplicationVersion;
			var newer = this.fixture.NewVersion.ToString();
			ApplicationSignInUpdateMonitor Monitor(string current, string minimum)
			{
				WriteManifest(paths.ApplicationUpdateManifestFolderAndFileName, current, minimum, "1", "http://127.0.0.1/MediaLoaderSetup.exe");
				var monitor = new ApplicationSignInUpdateMonitor(this.session.Container.Resolve<IApplicationUpdater>(), paths, this.session.Version);
				monitor.ApplicationUpdateAvailableEvent += delegate { };
				return monitor;
			}

			UserSelectedApplicationUpdateOption.SelectedUpdateOption = ApplicationUpdateOption.NotifyOnly;
			UserSelectedApplicationUpdateOption.LastIgnoredVersion = null;
			var mandatory = Monitor(newer, newer);
			Assert.Equal(ApplicationUpdatePriority.MandatoryUpdate, mandatory.CheckApplicationUpdateWithViewModelContext());
			Assert.True(mandatory.AbortProcess());
			Assert.Equal(ApplicationUpdatePriority.None, Monitor(version.ToString(), version.ToString()).CheckApplicationUpdateWithViewModelContext());

			UserSelectedApplicationUpdateOption.SelectedUpdateOption = ApplicationUpdateOption.DoNotCheckForUpdate;
			Assert.Equal(ApplicationUpdatePriority.None, mandatory.CheckApplicationUpdateWithViewModelContext());
			Assert.False(mandatory.AbortProcess());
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
	/// The updater beneath its window: the package named by the manifest's url downloaded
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

		/// <summary>
		/// The updater as the update notice's Install starts it: on the switches the client builds,
		/// its upgrade process downloads the package named by the manifest from a loopback server,
		/// takes the MSI out of it and starts msiexec on it, which is Windows only and not found
		/// here. A package the server hasn't got stops the upgrade at the download, with nothing
		/// left to install.
		/// </summary>
		[Fact]
		public void UpdaterStartedByInstallDownloadsThePackageAndInstallsIt()
		{
			var switches = ApplicationUpdater.UpdateManagerStartInfo(ApplicationUpdateOption.Both, true).Arguments;
			var option = (ApplicationUpdateOption)Enum.Parse(typeof(ApplicationUpdateOption), Regex.Match(switches, "/updateoption:(\\w+)").Groups[1].Value);
			var messaging = bool.Parse(Regex.Match(switches, "/usewindowsmessaging:(\\w+)").Groups[1].Value);

			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "medialoader-updater-" + Guid.NewGuid().ToString("N")));
			var program = Path.Combine(folder.FullName, "DravoDex.Bootstrapper.exe");
			var msi = Encoding.ASCII.GetBytes("the installer database");
			var package = MakePackage(
				new KeyValuePair<string, byte[]>("setup.exe", Encoding.ASCII.GetBytes("launcher copy")),
				new KeyValuePair<string, byte[]>("MediaLoader.msi", msi));

			// What the constructor sets first: the package's address, read from the manifest that
			// ships beside the updater as the updater reads it.
			var manifest = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ApplicationUpgradeManager).Assembly.GetName().CodeBase).LocalPath), "upgrade.xml");
			var downloadUri = new Uri(new XmlParser(manifest).ReadXmlElement(@"info/current/url"));
			using (var server = new HttpListener())
			{
				server.Prefixes.Add(new Uri(downloadUri, "/").AbsoluteUri);
				server.Start();
				AsyncCallback answer = null;
				answer = result =>
				{
					HttpListenerContext context;
					try
					{
						context = server.EndGetContext(result);
						server.BeginGetContext(answer, null);
					}
					catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
					{
						return;
					}

					context.Response.StatusCode = context.Request.Url.AbsolutePath == downloadUri.AbsolutePath ? 200 : 404;
					context.Response.ContentLength64 = package.Length;
					context.Response.OutputStream.Write(package, 0, package.Length);
					context.Response.Close();
				};
				server.BeginGetContext(answer, null);

				var installer = new Process();
				Exception thrown;
				var steps = UpgradeManagerRun.Upgrade(UpgradeManagerRun.MakeManager(option, messaging, downloadUri, folder.FullName, program, installer), out thrown);
				Assert.IsType<Win32Exception>(Assert.IsType<TargetInvocationException>(thrown).InnerException);

				Assert.Equal(new[] { ApplicationUpgradeManager.CurrentProcess.DownloadInstallationFile, ApplicationUpgradeManager.CurrentProcess.CloseMainApplication, ApplicationUpgradeManager.CurrentProcess.InstallSoftware }, steps.ToArray());
				Assert.Equal(package, File.ReadAllBytes(Path.Combine(folder.FullName, "MediaLoaderSetup.exe")));
				Assert.Equal(msi, File.ReadAllBytes(Path.Combine(folder.FullName, "MediaLoader.msi")));
				Assert.False(File.Exists(Path.Combine(folder.FullName, "setup.exe")));
				Assert.Equal("msiexec.exe", installer.StartInfo.FileName);
				Assert.StartsWith("/i \"" + Path.Combine(folder.FullName, "MediaLoader.msi") + "\"", installer.StartInfo.Arguments);

				// The cancelled upgrade's message box needs WPF, which is missing here.
				var missing = new Uri(downloadUri, "MissingSetup.exe");
				steps = UpgradeManagerRun.Upgrade(UpgradeManagerRun.MakeManager(option, messaging, missing, folder.FullName, program, new Process()), out thrown);
				Assert.Equal(new[] { ApplicationUpgradeManager.CurrentProcess.DownloadInstallationFile }, steps.ToArray());
				Assert.False(File.Exists(Path.Combine(folder.FullName, "MissingSetup.exe")));
			}

			folder.Delete(true);
		}

		/// <summary>
		/// The close step counts the running copies of the program by its file name, which may hold
		/// spaces and the letters "exe".
		/// </summary>
		[Fact]
		public void UpdaterCountsTheRunningProgramByItsFileName()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "medialoader updater " + Guid.NewGuid().ToString("N")));
			var program = Path.Combine(folder.FullName, "Flexer app.exe");
			File.Copy("/bin/sleep", program);
			using (var running = Process.Start(new ProcessStartInfo(program, "30") { UseShellExecute = false }))
			{
				var manager = UpgradeManagerRun.MakeManager(ApplicationUpdateOption.Both, true, new Uri("http://127.0.0.1/MediaLoaderSetup.exe"), folder.FullName, program, new Process());
				Assert.Equal(1, typeof(ApplicationUpgradeManager).GetMethod("GetMainProcessCount", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null));
				running.Kill();
			}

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

	/// <summary>
	/// The updater's upgrade manager beneath its window. These helpers stand apart from the public
	/// test classes, whose method signatures the test discovery reads: a signature naming a type of
	/// the WPF program loads it ahead of the service API, where Mono's WCF fails on it.
	/// </summary>
	internal static class UpgradeManagerRun
	{
		/// <summary>
		/// The updater's upgrade manager for the program at the given path and the package at the
		/// given address, made without its constructor, whose window messaging needs Windows; with
		/// the program not running there is nothing to message.
		/// </summary>
		internal static ApplicationUpgradeManager MakeManager(ApplicationUpdateOption option, bool messaging, Uri downloadUri, string folder, string program, Process installer)
		{
			var manager = (ApplicationUpgradeManager)FormatterServices.GetUninitializedObject(typeof(ApplicationUpgradeManager));
			var downloader = new FileDownloader();
			downloader.downloadComplete += (AsyncCompletedEventHandler)Delegate.CreateDelegate(typeof(AsyncCompletedEventHandler), manager, "fileDownloader_downloadComplete");
			var fields = new Dictionary<string, object>
			{
				{ "locker", new object() }, { "updateOptions", option }, { "useWindowsMessaging", messaging },
				{ "downloadUri", downloadUri }, { "updatePackageFileName", downloadUri.Segments.Last() },
				{ "localExecutablePath", folder }, { "mainExecutablePathAndFileName", program },
				{ "fileDownloader", downloader }, { "installerProcess", installer }, { "processIds", new List<int>() },
				{ "cancellationToken", new ThreadCancellationToken() },
			};
			foreach (var field in fields)
			{
				typeof(ApplicationUpgradeManager).GetField(field.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, field.Value);
			}

			return manager;
		}

		/// <summary>The manager's upgrade process run on the test's thread, with the steps it announced.</summary>
		internal static List<ApplicationUpgradeManager.CurrentProcess> Upgrade(ApplicationUpgradeManager manager, out Exception thrown)
		{
			var steps = new List<ApplicationUpgradeManager.CurrentProcess>();
			manager.currentProcessChanged += (sender, step) => steps.Add(step);
			var token = typeof(ApplicationUpgradeManager).GetField("cancellationToken", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
			var upgrade = typeof(ApplicationUpgradeManager).GetMethod("UpgradeProcess", BindingFlags.NonPublic | BindingFlags.Instance);
			thrown = Record.Exception(() => upgrade.Invoke(manager, new[] { token }));
			return steps;
		}
	}
}
