/*
 * Shows the progress of an application update run by ApplicationUpgradeManager. The constructor
 * only stores the executable path, update options and messaging flag. Window_Loaded builds the
 * manager from them, passing this window, subscribes to its five events and then starts it. Every
 * handler and UI helper queues its changes through Dispatcher.BeginInvoke, so control updates run
 * on the window's dispatcher thread whichever thread raised the event. The selfClose flag
 * separates a close triggered by process completion from one started by the user, which must be
 * confirmed and stops the manager.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.ComponentModel;
using ApplicationUpdateManager.Core;
using DorlaBex.MediaLoader.Contracts;

namespace ApplicationUpdateManager
{
    public partial class MainWindow : Window, IDisposable
    {
        private string mainExecutablePath;
        private ApplicationUpdateOption applicationUpdateOption;
        private ApplicationUpgradeManager upgradeManager;
        private bool useWindowsMessaging;
        /// <summary>
        /// Set to true only when the manager reports completion; while false, Window_Closing treats
        /// any close as a user cancellation.
        /// </summary>
        private bool selfClose;
        private bool disposed;

        public MainWindow(string executablePath, ApplicationUpdateOption updateOptions, bool useWindowsMessaging)
        {
            this.applicationUpdateOption = updateOptions;
            this.mainExecutablePath = executablePath;
            this.useWindowsMessaging = useWindowsMessaging;

            this.selfClose = false;

            InitializeComponent();
        }

        /// <summary>
        /// Leaves every field at its default, so Window_Loaded hands the manager a null executable
        /// path, a default option value and false for messaging.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.upgradeManager = new ApplicationUpgradeManager(this.applicationUpdateOption, this.mainExecutablePath, this.useWindowsMessaging, this);
            this.upgradeManager.currentProcessChanged += new ApplicationUpgradeManager.CurrentProcessChangedEventHandler(upgradeManager_currentProcessChanged);
            this.upgradeManager.downloadComplete += new AsyncCompletedEventHandler(upgradeManager_downloadComplete);
            this.upgradeManager.downloadProgressChanged += new DownloadProgressChangedEventHandler(upgradeManager_downloadProgressChanged);
            this.upgradeManager.processCancelled += new ApplicationUpgradeManager.ProcessCancelledEventHandler(upgradeManager_processCancelled);
            this.upgradeManager.processCompleted += new ApplicationUpgradeManager.ProcessCompletedEventHandler(upgradeManager_processCompleted);

            // Started only after all handlers are attached, so no event raised by the manager goes
            // unheard.
            this.upgradeManager.Start();
        }

        private void upgradeManager_processCompleted(object sender)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Must be set before Close so Window_Closing skips the confirmation prompt and
                // does not stop the manager.
                this.selfClose = true;
                this.Close();
            }));
        }

        private void upgradeManager_processCancelled(object sender, OperationCanceledException e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A cancelled download has no meaningful percentage, so the bar switches to
                // indeterminate and the percentage label is cleared.
                this.processProgressBar.IsIndeterminate = true;
                this.progressPercentageLabel.Content = string.Empty;
                this.currentProcessLabel.Content = "Download Cancelled.";
            }));
        }

        private void upgradeManager_downloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Fits the 0 to 100 range set by PrepareUiForDownload; for example 42 puts the bar
                // at 42 and the label at "42%".
                this.processProgressBar.Value = e.ProgressPercentage;
                this.progressPercentageLabel.Content = string.Format("{0}%", e.ProgressPercentage.ToString());
            }));
        }

        private void upgradeManager_downloadComplete(object sender, AsyncCompletedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.processProgressBar.IsIndeterminate = true;
                this.progressPercentageLabel.Content = string.Empty;
                // On a cancelled download the label is left as it was, so text written by the
                // cancellation handler is not replaced.
                if (e.Cancelled == false) { this.currentProcessLabel.Content = "Download complete."; }
            }));
        }

        private void upgradeManager_currentProcessChanged(object sender, ApplicationUpgradeManager.CurrentProcess process)
        {
            // Each helper does its own dispatching, so this switch may run on the raising thread;
            // values without a case leave the UI unchanged.
            switch (process)
            {
                case ApplicationUpgradeManager.CurrentProcess.DownloadInstallationFile:
                    this.PrepareUiForDownload();
                    break;
                case ApplicationUpgradeManager.CurrentProcess.CloseMainApplication:
                    this.PrepareUiForMainApplicationClose();
                    break;
                case ApplicationUpgradeManager.CurrentProcess.InstallSoftware:
                    this.PrepareUiForInstallation();
                    break;
                case ApplicationUpgradeManager.CurrentProcess.StartMainApplication:
                    PrepareUiForStartMainApplication();
                    break;
            }
        }

        private void cancelUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            // Goes through Window_Closing with selfClose still false, so the user is asked to
            // confirm before the update is stopped.
            this.Close();
        }

        private void PrepareUiForStartMainApplication()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.processProgressBar.IsIndeterminate = true;
                    this.currentProcessLabel.Content = "Restarting application...";
                }));
        }

        private void PrepareUiForDownload()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Switched back to determinate so the percentage handler's values are drawn
                    // against a fixed 0 to 100 scale starting at 0.
                    this.processProgressBar.IsIndeterminate = false;
                    this.processProgressBar.Minimum = 0;
                    this.processProgressBar.Maximum = 100;
                    this.processProgressBar.Value = 0;                  // value to start off with...
                    this.currentProcessLabel.Content = "Downloading installation package...";
                }));
        }

        private void PrepareUiForInstallation()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.processProgressBar.IsIndeterminate = true;
                    this.currentProcessLabel.Content = "Running installation package...";
                }));
        }

        private void PrepareUiForMainApplicationClose()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.processProgressBar.IsIndeterminate = true;
                    this.currentProcessLabel.Content = "Attempting to close running application...";
                }));
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Check to see if the user manually requested to close the window...
            if (this.selfClose == false)
            {
                // Reached for the cancel button and for any other close while the update is still
                // running.
                MessageBoxResult MsgBoxState = MessageBox.Show("Are you sure you want to cancel the update process?",
                    "Cancel Update process?",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

                // Yes stops and closes the manager and lets the window close; No cancels the close
                // and leaves the update running.
                if (MsgBoxState == MessageBoxResult.Yes)
                {
                    // stop process and close the Asynchronous web client...
                    this.upgradeManager.Stop();
                    this.upgradeManager.Close();
                }
                else
                {
                    //cancel the close...
                    e.Cancel = true;
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The disposed flag makes repeated calls no-ops, so the manager is disposed and released
        /// at most once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.upgradeManager.Dispose();
                    this.upgradeManager = null;
                }

                // Indicate that the instance has been disposed.
                disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
