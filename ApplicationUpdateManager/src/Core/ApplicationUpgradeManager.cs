using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;

namespace ApplicationUpdateManager.Core
{
    /// <summary>
    /// Provides all the logic and control functions to determine if the ApplicationUpdateManager should install a new version of
    /// the software or not and installs it.
    /// </summary>
    public sealed class ApplicationUpgradeManager : IDisposable
    {
        #region Private Consts

        private const string VERSIONING_FILENAME = "upgrade.xml";

        private const string MSI_EXECUTION_TEMPLATE =
            @"/i ""{0}"" /qn TARGETDIR=""{1}"" REINSTALL=ALL REINSTALLMODE=vmusa";

        private const string MSI_EXE = "msiexec.exe";

        #endregion

        #region Private Data Members

        private object locker;
        private ApplicationUpdateOption updateOptions;
        private bool stepCompleted;
        private bool useWindowsMessaging;
        private FileDownloader fileDownloader;
        private Uri downloadUri;
        private Process installerProcess;
        private Thread workerThread;
        private ThreadCancellationToken cancellationToken;
        private string mainExecutablePathAndFileName;
        private string localExecutablePath;
        private string updatePackageFileName;
        private XmlParser xmlParser;
        // A Window, held by its WindowsBase base type so that the class loads where WPF is
        // missing (Mono).
        private DependencyObject mainWindowInstance;
        private WindowsMessageDispatcherUpdaterManager windowsMessageManager;

        private List<int> processIds;

        #endregion

        #region Event Members

        /// <summary>
        /// Event triggered when the download of the upgrade file reports a progress.
        /// </summary>
        public event DownloadProgressChangedEventHandler downloadProgressChanged;

        /// <summary>
        /// Event triggered when the download process of the upgrade file is compeleted or cancelled.
        /// </summary>
        public event AsyncCompletedEventHandler downloadComplete;

        /// <summary>
        /// Event triggered when the state of the upgrade or install process is changed.
        /// </summary>
        public event CurrentProcessChangedEventHandler currentProcessChanged;

        /// <summary>
        /// Event triggered when the upgrade or install process is cancelled.
        /// </summary>
        public event ProcessCancelledEventHandler processCancelled;

        /// <summary>
        /// Event triggered when the upgrade or install process is completed.
        /// </summary>
        public event ProcessCompletedEventHandler processCompleted;

        #endregion Event Members

        #region Public Enums

        /// <summary>
        /// Possible states of the upgrade process.
        /// </summary>
        public enum CurrentProcess
        {
            /// <summary>
            /// State when the upgrade process is busy downloading the upgrade file.
            /// </summary>
            DownloadInstallationFile,
            /// <summary>
            /// State when the upgrade process is busy closing the main application so that the upgrade can be installed.
            /// </summary>
            CloseMainApplication,
            /// <summary>
            /// State when the upgrade process is busy installing the upgrade package.
            /// </summary>
            InstallSoftware,
            /// <summary>
            /// State when the upgrade process is busy starting the main application.
            /// </summary>
            StartMainApplication
        }

        #endregion Public Enums

        #region Public Delegates

        /// <summary>
        /// Delegate handle used by the upgrade process to notify consuming classes of a change of state.
        /// </summary>
        /// <param name="sender">Hander to the sender that triggered this event.</param>
        /// <param name="process">The current state of the process.</param>
        public delegate void CurrentProcessChangedEventHandler(object sender, CurrentProcess process);

        /// <summary>
        /// Delegate handle use by the upgrade process to inform consuming classes that the current process was cancelled.
        /// </summary>
        /// <param name="sender">Handle to the sender that triggered the event.</param>
        /// <param name="e">Eventargs that contains the cancelation exception information.</param>
        public delegate void ProcessCancelledEventHandler(object sender, OperationCanceledException e);

        /// <summary>
        /// Delegate handle use by the upgrade process to inform consuming classes that the current process has completed succesfully.
        /// </summary>
        /// <param name="sender">Handle to the sender that triggered the event.</param>
        public delegate void ProcessCompletedEventHandler(object sender);

        #endregion Public Delegates

        #region Public Properties

        /// <summary>
        /// Specifies both the installer options and upgrade options for the desired update process. Can be a combination of the values. Valid
        /// installer values are: NONE, DownloadOnly, ForceInstall. Valid upgrade options are: NONE, UpgradeIfNewer.
        /// </summary>
        public ApplicationUpdateOption UpdateOptions
        {
            get
            {
                // The applicationUpdateOption memeber onlu has initeger values and the atomic reading and writing of an intege
                // value make the lock obsolete, but for the time being I'll left it in so that future updates can put it in.
                lock (locker)
                {
                    return updateOptions;
                }
            }
            set
            {
                lock (locker)
                {
                    updateOptions = value;
                }
            }
        }

        /// <summary>
        /// The state of the workerthread that manages the upgrade process.
        /// </summary>
        public System.Threading.ThreadState WorkerThreadState { get { return workerThread.ThreadState; } }

        /// <summary>
        /// Gets the directory to the main executable.
        /// </summary>
        private string MainExecutablePath
        {
            get
            {
                return ((new DirectoryInfo(mainExecutablePathAndFileName)).Parent).FullName;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes an instance of the ApplicationUpgradeManager. 
        /// </summary>
        /// <param name="updateOptions">The update of install options to be used by this instance.</param>
        /// <param name="executablePath">Full path including executables name and extension of the main application to be updated</param>
        /// <param name="useWindowsMessaging">Whether or not to use Windows messaging to close the currently running main application.</param>
        /// <param name="mainWindowInstance">Instance handle to the window of the main application to be updated. Required if useWindowsMessaging is specified.</param>
        public ApplicationUpgradeManager(ApplicationUpdateOption updateOptions, string executablePath,
            bool useWindowsMessaging, Window mainWindowInstance)
        {
            locker = new object();
            processIds = new List<Int32>();
            UpdateOptions = updateOptions;
            stepCompleted = false;
            localExecutablePath = (new DirectoryInfo((new Uri(Assembly.GetEntryAssembly().GetName().CodeBase)).LocalPath)).Parent.FullName;
            mainExecutablePathAndFileName = executablePath;
            this.useWindowsMessaging = useWindowsMessaging;
            this.mainWindowInstance = mainWindowInstance;
            xmlParser = new XmlParser(Path.Combine(localExecutablePath, VERSIONING_FILENAME));
            downloadUri = new Uri(xmlParser.ReadXmlElement(@"info/current/url"));
            updatePackageFileName = downloadUri.Segments[downloadUri.Segments.Count() - 1];
            windowsMessageManager = new WindowsMessageDispatcherUpdaterManager((Window)this.mainWindowInstance,
                mainExecutablePathAndFileName);
            // Use Windows Messaging to determine if closing the application is necessary . If so,
            // determine PIDs of running processes .
            windowsMessageManager.messageReceived += new EventHandler<MessageReceivedEventArgs>(
                windowsMessageManager_messageReceived);
            fileDownloader = new FileDownloader();
            fileDownloader.downloadComplete += new AsyncCompletedEventHandler(fileDownloader_downloadComplete);
            fileDownloader.downloadProgressChanged += new DownloadProgressChangedEventHandler(fileDownloader_downloadProgressChanged);
            installerProcess = new Process();
            installerProcess.EnableRaisingEvents = true;
            installerProcess.Exited += new EventHandler(installerProcess_Exited);
            cancellationToken = new ThreadCancellationToken();
            workerThread = new Thread(UpgradeProcess);
        }

        #endregion Constructor

        #region Private Methods

        #region Upgrade

        /// <summary>
        /// Main worker method to run inside a workerthread.
        /// </summary>
        /// <param name="token">Threadcancellationtoken instance to be used by this worker thread.</param>
        private void UpgradeProcess(object token)
        {
            try
            {
                ThreadCancellationToken cancellationToken = token as ThreadCancellationToken;
                // If we have to download the package . DownloadOnly and ForceInstall always requires a download.
                if (UpdateOptions == ApplicationUpdateOption.DownloadOnly || UpdateOptions == ApplicationUpdateOption.ForceInstall)
                {
                    DownloadInstallationFileIfNotExist();
                    while (!stepCompleted)
                    {
                        // Keep cancellable
                        cancellationToken.ThrowIfCancellationRequested();
                        Thread.Sleep(100);
                    }
                    // If this is a DownloadOnly option, there aint much more to do after download . just tell the original application
                    if (UpdateOptions == ApplicationUpdateOption.DownloadOnly)
                    {
                        SendDownloadCompleteMessage();
                    }
                }
                // If we need to install as well . This is when we want to do the full install or run an upgrade
                if (UpdateOptions == ApplicationUpdateOption.ForceInstall)
                {
                    // Again, if we are not using Windows Messaging, we don  t need to close the main application because we can do
                    // an upgrade from the same location with no conflicts.
                    if (useWindowsMessaging)
                    {
                        CloseMainApplication(cancellationToken);
                        while (!stepCompleted)
                        {
                            // Keep cancellable
                            cancellationToken.ThrowIfCancellationRequested();
                            Thread.Sleep(100);
                        }
                    }
                    InstallSoftware(cancellationToken);
                    while (!stepCompleted)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        Thread.Sleep(100);
                    }
                    StartMainApplication();
                }

                // That s it . Its actually simple and just depends on a lot of method calls. To make it even more difficult we are using threads!! 
                RaiseProcessCompletedEvent();
            }
            catch (OperationCanceledException ex)
            {
                if (!fileDownloader.DownloadComplete)
                {
                    fileDownloader.CancelDownloadAsync();
                    while (fileDownloader.IsBusy) { Thread.Sleep(10); }
                    if (File.Exists(Path.Combine(localExecutablePath, updatePackageFileName)))
                    {
                        File.Delete(Path.Combine(localExecutablePath, updatePackageFileName));
                    }
                }
                try
                {
                    installerProcess.Kill();
                }
                catch { }
                ShowMessage(ex.Message);
                RaiseProcessCancelledEvent(ex);
            }
        }

        #endregion

        #region DownloadInstaller

        /// <summary>
        /// Downloads the installation file from the server only if it doesn  t exist yet in the application folder.
        /// </summary>
        private void DownloadInstallationFileIfNotExist()
        {
            if (!File.Exists(Path.Combine(localExecutablePath, updatePackageFileName)))
            {
                RaiseProcessChangedEvent(CurrentProcess.DownloadInstallationFile);
                fileDownloader.DownloadFileAsync(downloadUri, Path.Combine(localExecutablePath, updatePackageFileName));
            }
            else
            {
                // If no download is required, mark the step as completed so that the process doesn't get stuck waiting at the beginning
                stepCompleted = true;
            }
        }

        #endregion

        #region CloseMainApplication

        /// <summary>
        /// Closes the main application.
        /// </summary>
        /// <param name="token"></param>
        private void CloseMainApplication(ThreadCancellationToken token)
        {
            bool processIdsReceived = false;
            RaiseProcessChangedEvent(CurrentProcess.CloseMainApplication);

            // Get all process ids of all the apps that we have to close. Even if its a 1-on-1
            // installation we still need to verify that the application is running.
            processIdsReceived = GetApplicationProcessIds();

            if (processIdsReceived)
            {
                // If there are processes left (we still have instances running)
                if (processIds.Count > 0)
                {
                    // Close them.
                    SendCloseApplicationMessage();
                    // And wait until they are closed.
                    WaitForApplicationClose(token);
                }
                // Apparently, all instances are now closed.
                stepCompleted = true;
            }
            else
            {
                throw new OperationCanceledException("Could not retrieve all running Applications");
            }
        }

        /// <summary>
        /// Waits for the installer process to close.
        /// </summary>
        /// <param name="token">The cancellation token of the worker thread.</param>
        private void WaitForInstallerClose(ThreadCancellationToken token)
        {
            bool threadToRun = true;
            Process installerProcess = null;
            Thread processThread = null;
            try
            {
                installerProcess = Process.GetProcessById(this.installerProcess.Id);
                //Create a threaf from the processhandle and call WaitForExit asynchronously . It will return when the 
                //item  is job is finished
                processThread = new Thread((processHandle) => ((Process)processHandle).WaitForExit());
                processThread.Name = @"ProcessId: " + installerProcess.Id.ToString();
                //Start it
                processThread.Start(installerProcess);
                //While we are not closing the 
                while (threadToRun)
                {
                    threadToRun = false;
                    // Check if the thread is still up and running .
                    if (processThread.ThreadState == System.Threading.ThreadState.Running || processThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                    {
                        threadToRun = true;
                    }
                    token.ThrowIfCancellationRequested();
                    Thread.Sleep(50);
                }
            }
            catch (OperationCanceledException ex)
            {
                if (!this.installerProcess.HasExited)
                {
                    this.installerProcess.Kill();
                }
                if (processThread != null)
                {
                    processThread.Abort();
                }
                throw ex;
            }
        }

        /// <summary>
        /// Waits for a number of processes to close which are represented by a processId in the list.
        /// </summary>
        /// <param name="token">The cancellation token of the worker thread.</param>
        private void WaitForApplicationClose(ThreadCancellationToken token)
        {
            int currentThreadId = 0;
            bool threadToRun = true;
            Process[] processes = new Process[processIds.Count];
            Thread[] processThreads = new Thread[processIds.Count];
            Thread processThread;
            try
            {
                foreach (int processId in processIds)
                {
                    processes[currentThreadId] = Process.GetProcessById(processId);
                    //Create a threaf from the processhandle and call WaitForExit asynchronously . It will return when the 
                    //item  is job is finished
                    processThreads[currentThreadId] = new Thread((processHandle) => ((Process)processHandle).WaitForExit());
                    processThreads[currentThreadId].Name = "ProcessId: " + processes[currentThreadId].Id.ToString();
                    //Start it
                    processThreads[currentThreadId].Start(processes[currentThreadId]);
                    currentThreadId++;
                }
                //While we are not closing the 
                while (threadToRun)
                {
                    threadToRun = false;
                    foreach (Thread thread in processThreads)
                    {
                        processThread = thread;
                        // Check if the thread is still up and running .
                        if (processThread.ThreadState == System.Threading.ThreadState.Running || processThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                        {
                            threadToRun = true;
                            break;
                        }
                    }
                    token.ThrowIfCancellationRequested();
                    Thread.Sleep(50);
                }
            }
            catch (OperationCanceledException ex)
            {
                foreach (Thread thread in processThreads)
                {
                    processThread = thread;
                    if (processThread != null)
                    {
                        processThread.Abort();
                    }
                }
                throw ex;
            }
        }

        /// <summary>
        /// Gets the processdIds of the applications that we need to close in order to update the software.
        /// </summary>
        /// <returns>A boolean value representing the retrieval of the processids.</returns>
        private bool GetApplicationProcessIds()
        {
            object syncRoot = ((System.Collections.ICollection)processIds).SyncRoot;
            bool processIdRetrievalCompleted = false;
            int attempts = 0;
            int loops = 0;
            // Get the number of item  we need to close here. This is just the main application.
            int mainProcesses = GetMainProcessCount();
            //Clear the list      
            lock (syncRoot)
            {
                processIds.Clear();
            }
            // If there are any main item  to close . At least 1.
            if (mainProcesses > 0)
            {
                // Send a message. Allowing for 5 attempts to close all
                // And again, the method blocks until it receives all PIDs needed or just times out.
                SendRequestProcessIdMessage();
                for (; loops < 5; loops++, attempts = 0)
                {
                    for (; attempts < 10; Thread.Sleep(10), attempts++)
                    {
                        lock (syncRoot)
                        {
                            // Received all process ids? 
                            // We are just checking for non main item  right now because those being 
                            // received in processIds are the non main item .If for some reason the item  were 
                            // killed the app still has to close all item  in this list anyway on good practise.
                            if (processIds.Count == (mainProcesses))
                            {
                                processIdRetrievalCompleted = true;
                                break;
                            }
                        }
                    }
                    //if it has timed out but count doesnt match try again.
                    if (processIdRetrievalCompleted)
                    {
                        break;
                    }
                    // clear the item  received
                    lock (syncRoot)
                    {
                        processIds.Clear();
                    }
                    mainProcesses = GetMainProcessCount();
                    SendRequestProcessIdMessage();
                }
            }
            else
            {
                // This is the case when the application isnt running .
                processIdRetrievalCompleted = true;
            }

            return processIdRetrievalCompleted;
        }

        #endregion

        #region InstallSoftware
        /// <summary>
        /// Extracts the installation package from the exe and makes an MSI installation run for it while answering the hidden prompts to make it silent.
        /// </summary>
        private void InstallSoftware(ThreadCancellationToken token)
        {
            ExeMsiExtractor extractor = null;
            string msiFileName = string.Empty;
            string argument = string.Empty;
            string installationPackageName = string.Empty;
            RaiseProcessChangedEvent(CurrentProcess.InstallSoftware);
            installationPackageName = Path.Combine(localExecutablePath, updatePackageFileName);
            extractor = new ExeMsiExtractor(installationPackageName, localExecutablePath);
            extractor.ExtractInstallationFiles();
            msiFileName = extractor.GetMsiFile();
            argument = string.Format(MSI_EXECUTION_TEMPLATE, msiFileName, MainExecutablePath);
            installerProcess.StartInfo.FileName = MSI_EXE;
            installerProcess.StartInfo.Arguments = argument;
            installerProcess.StartInfo.Verb = "runas";
            installerProcess.Start();

            WaitForInstallerClose(token);
            extractor.DeleteExtractedFiles();
            // It  s no longer needed to save space
            if (File.Exists(installationPackageName))
            {
                File.Delete(installationPackageName);
            }
            stepCompleted = true;
        }
        #endregion

        #region StartMainApplication
        /// <summary>
        /// Starts the main application.
        /// </summary>
        private void StartMainApplication()
        {
            RaiseProcessChangedEvent(CurrentProcess.StartMainApplication);
            using (Process mainProcess = new Process())
            {
                mainProcess.StartInfo.FileName = mainExecutablePathAndFileName;
                mainProcess.Start();
            }
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Shows a message box; kept out of the upgrade process, so that it compiles where WPF is
        /// missing (Mono).
        /// </summary>
        private static void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }

        /// <summary>
        /// Invokes the EventHandler and informs consuming classes of progress in the update process.
        /// </summary>
        /// <param name="currentProcess">The process the upgrade process is currently busy with.</param>
        private void RaiseProcessChangedEvent(CurrentProcess currentProcess)
        {
            stepCompleted = false;
            if (currentProcessChanged != null)
            {
                currentProcessChanged(this, currentProcess);
            }
        }

        /// <summary>
        /// Invokes the EventHandler and informs consuming classes that the update process was cancelled.
        /// </summary>
        /// <param name="ex">The exception reason why the process was cancelled.</param>
        private void RaiseProcessCancelledEvent(OperationCanceledException ex)
        {
            if (processCancelled != null)
            {
                processCancelled(this, ex);
            }
        }

        /// <summary>
        /// Invokes the EventHandler and informs consuming classes that the update process is completed.
        /// </summary>
        private void RaiseProcessCompletedEvent()
        {
            if (processCompleted != null)
            {
                processCompleted(this);
            }
        }

        /// <summary>
        /// Add a processId to the list if the processId is not already in the list.
        /// </summary>
        /// <param name="processId">The ProcessId to add to the list of processIds.</param>
        private void BuildProcessIdList(Int32 processId)
        {
            object syncRoot = ((System.Collections.ICollection)processIds).SyncRoot;
            lock (syncRoot)
            {
                int found = processIds.Where(x => x == processId).FirstOrDefault();
                //If its not found . Add it to the list
                if (found == 0)
                {
                    processIds.Add(processId);
                }
            }
        }

        /// <summary>
        /// Returns the number of processes that were initially started. Can be 1 or more in case the application 
        /// already has multiple instances running.
        /// </summary>
        /// <returns>The number of processes that were initially started.</returns>
        private Int32 GetMainProcessCount()
        {
            int result = 0;
            Uri uri = new Uri(mainExecutablePathAndFileName);
            string exeName = Regex.Replace(Uri.UnescapeDataString(uri.Segments[uri.Segments.Count() - 1]), @"\.exe$", String.Empty, RegexOptions.IgnoreCase);
            if (!String.IsNullOrEmpty(exeName))
            {
                Process[] currentProcesses = Process.GetProcesses();
                result = currentProcesses.Where(x => x.ProcessName == exeName).Select(x => x.Id).Count();
            }
            return (result);
        }

        #endregion

        #region Messaging
        /// <summary>
        /// Sends a message to all listeners for the update process to close the application.
        /// </summary>
        private void SendCloseApplicationMessage()
        {
            windowsMessageManager.SendWindowsMessage(ApplicationMessage.CloseApplication);
        }

        /// <summary>
        /// Sends a message to all listeners for the update process to retrieve the processId that is related with the application.
        /// </summary>
        private void SendRequestProcessIdMessage()
        {
            windowsMessageManager.SendWindowsMessage(ApplicationMessage.RequestProcessId);
        }

        /// <summary>
        /// Sends a message to all listeners for the update process that downlaoding is completed.
        /// </summary>
        private void SendDownloadCompleteMessage()
        {
            windowsMessageManager.SendWindowsMessage(ApplicationMessage.DownloadComplete);
        }

        /// <summary>
        /// Sends a message to the main application to inform it that the updater is not running
        /// </summary>
        private void SendUpdateManagerNotRunningMessage()
        {
            windowsMessageManager.SendWindowsMessage(ApplicationMessage.UpdateManagerNotRunning);
        }
        #endregion

        #region IDisposable
        private bool disposed = false;

        /// <summary>
        ///Dispose the item  of the class managed and unmanaged . 
        /// </summary>
        /// <param name="disposing">Determines whether managed item  should also be disposed.</param>
        private void Dispose(bool disposing)
        {
            // only dispose once!
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                // dispose managed.
                installerProcess.Dispose();
                fileDownloader.Dispose();
                installerProcess = null;
                fileDownloader = null;
            }
            disposed = true;
        }

        /// <summary>
        /// Dispoes the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion

        #region EventHandlers

        /// <summary>
        /// EventHandler that calls approriate methods inside the ApplicationUpgradeManager class based upon the instruction message 
        /// sent by the main application.
        /// </summary>
        /// <param name="sender">Type of buffer used for inter process communication</param>
        /// <param name="e">Contains the ApplicationMessage that was received.</param>
        private void windowsMessageManager_messageReceived(object sender, MessageReceivedEventArgs e)
        {
            switch (e.Message)
            {
                case ApplicationMessage.RetrieveProcessId:
                    BuildProcessIdList(e.WindowHandle.ToInt32());
                    break;
                case ApplicationMessage.ForceInstall:
                    UpdateOptions = ApplicationUpdateOption.ForceInstall;
                    break;
                case ApplicationMessage.PostMessage:
                case ApplicationMessage.SetUpdateOptions:
                    UpdateOptions = (ApplicationUpdateOption)e.WindowHandle.ToInt32();
                    break;
                case ApplicationMessage.Cancel:
                    Stop();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tells the worker thread that the installer process is complete
        /// </summary>
        /// <param name="sender">Process on which the EventHandler was triggered.</param>
        /// <param name="e">Eventargs of the triggered event.</param>
        private void installerProcess_Exited(object sender, EventArgs e)
        {
            stepCompleted = true;
        }

        private void fileDownloader_downloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (downloadProgressChanged != null)
            {
                downloadProgressChanged(this, e);
            }
        }

        private void fileDownloader_downloadComplete(object sender, AsyncCompletedEventArgs e)
        {
            // Only a finished download completes the step; a failed or cut-off one leaves no
            // package behind and cancels the upgrade.
            if (e.Error != null || e.Cancelled)
            {
                File.Delete(Path.Combine(localExecutablePath, updatePackageFileName));
                Stop();
            }
            else
            {
                stepCompleted = true;
            }

            if (downloadComplete != null)
            {
                downloadComplete(this, e);
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Starts a workerthread that manages the process of upgrading the Software the upgrade is called for.
        /// </summary>
        public void Start()
        {
            workerThread.Start(cancellationToken);
        }

        /// <summary>
        /// Stops the workerthread that manages the process of upgrading the Software the upgrade is called for.
        /// Cancels the cancellation token for thread that is busy upgrading the software.
        /// </summary>
        public void Stop()
        {
            cancellationToken.Cancel();
        }
        public void Close()
        {
            SendUpdateManagerNotRunningMessage(); // tell the main app that this app is not running
        }
        #endregion
    }
}
