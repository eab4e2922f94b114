/*
 * Backs a log-on screen that checks a user name and password against the log-on API client and
 * passes the returned credentials to the application orchestrator. The constructor resolves its
 * services from the container, loads the stored user name and save-password setting, and may start
 * an automatic log-on at once. Each log-on runs through a delegate's BeginInvoke, and the callback
 * turns failures into logged errors and messenger dialogs. IsBusyWithLogOn is set for the whole
 * round trip and cleared on every exit path of the callback. Separate commands open the reminder,
 * sign-up and web UI links from the current brand.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Encapsulates an error that occurred while trying to log on to the service.
    /// </summary>
    public class LogOnErrorMessage
    {
        /// <summary>
        /// Kind of error.
        /// </summary>
        public LogOnError LogOnError { get; private set; }

        /// <summary>
        /// Exception thrown by the logon mechanism.
        /// </summary>
        public Exception LogOnException { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logOnError">Error that occurred during the LogOn process.</param>
        /// <param name="logOnException">Exception that explains the error.</param>
        public LogOnErrorMessage(LogOnError logOnError, Exception logOnException)
        {
            this.LogOnError = logOnError;
            this.LogOnException = logOnException;
        }
    }

    /// <summary>
    /// View model for the LogOn Service.
    /// </summary>
    public sealed class LogOnViewModel : ViewModelBase
    {
        /// <summary>
        /// One static logger shared by all instances and named after the declaring type.
        /// </summary>
        static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Wrapping LogOn in a delegate lets it run through BeginInvoke/EndInvoke with a completion
        /// callback, off the calling thread.
        /// </summary>
        private readonly Func<IDravoDexLogOnApiClient, string, string, IAuthenticationCredentials> _logonAction = (c, u, p) => c.LogOn(u, p);
        private readonly IMessenger _messenger;
        private readonly IDravoDexLogOnApiClient _loginApiClient;
        private readonly ILogOnCredentialsConfiguration _loginCredentialsConfiguration;
        private readonly IApplicationOrchestrator _applicationOrchestrator;
        private readonly ICryptographyUtilities _cryptographyUtilities;
        /// <summary>
        /// Set once in the constructor and cleared by the first LogOnOperation, so only the first
        /// call uses the stored credentials.
        /// </summary>
        private bool _autoLogOn;
        private string _userName;
        private string _passWord;
        private bool _savePassword;
        private bool _isBusyWithLogOn;

        #region Public Properties

        public string UserName
        {
            get => _userName;
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }

        public string Password
        {
            get => _passWord;
            set
            {
                if (_passWord != value)
                {
                    _passWord = value;
                    RaisePropertyChanged("Password");
                }
            }
        }

        public bool SavePassword
        {
            get => _savePassword;
            set
            {
                if (_savePassword != value)
                {
                    _savePassword = value;
                    RaisePropertyChanged("SavePassword");
                }
            }
        }

        /// <summary>
        /// Setter is private; only LogOnOperation and its callback change it.
        /// </summary>
        public bool IsBusyWithLogOn
        {
            get => _isBusyWithLogOn;
            private set
            {
                if (value != _isBusyWithLogOn)
                {
                    _isBusyWithLogOn = value;
                    RaisePropertyChanged("IsBusyWithLogOn");
                    // IsNotBusyWithLogOn is derived from this value, so its notification is raised
                    // here too.
                    RaisePropertyChanged("IsNotBusyWithLogOn");
                }
            }
        }

        public bool IsNotBusyWithLogOn => !IsBusyWithLogOn;

        /// <summary>
        /// Reads the current brand on every get; nothing is cached.
        /// </summary>
        public Uri LogOnReminderLink
        {
            get
            {
                return ApplicationBrand.Current.LogOnReminderLink;
            }
        }

        public Uri SignupLink
        {
            get
            {
                return ApplicationBrand.Current.SignupLink;
            }
        }

        public Uri WebUiLink
        {
            get
            {
                return ApplicationBrand.Current.WebUiLink;
            }
        }

        public string ProductName
        {
            get
            {
                return ApplicationBrand.Current.ProductName;
            }
        }

        #endregion // Public Properties
        #region Commands

        /// <summary>
        /// LogOn Command.
        /// </summary>
        public ICommand LogOnCommand { get; private set; }

        /// <summary>
        /// Don't remember your details command.
        /// </summary>
        public ICommand ForgotDetailsCommand { get; private set; }

        /// <summary>
        /// Sign up command.
        /// </summary>
        public ICommand SignupCommand { get; private set; }

        /// <summary>
        /// Open the web UI command.
        /// </summary>
        public ICommand OpenWebUiCommand { get; private set; }

        #endregion // Commands

        public LogOnViewModel()
        {
            if (IsInDesignMode)
            {
                // Fill dummy data.
                UserName = "dummy@mail.example";
            }
            else
            {
                this._messenger = ViewModelContainer.Resolve<IMessenger>();
                this._loginApiClient = ViewModelContainer.Resolve<IDravoDexLogOnApiClient>();
                this._loginCredentialsConfiguration = ViewModelContainer.Resolve<ILogOnCredentialsConfiguration>();
                this._applicationOrchestrator = ViewModelContainer.Resolve<IApplicationOrchestrator>();
                this._cryptographyUtilities = ViewModelContainer.Resolve<ICryptographyUtilities>();

                // CheckFirstRun is called exactly once and its result feeds both SavePassword and
                // the auto log-on test.
                bool isFirstRun = this._loginCredentialsConfiguration.CheckFirstRun();
                this.UserName = this._loginCredentialsConfiguration.UserName;
                // SavePassword starts true only when CheckFirstRun returns true and the
                // configuration asks for the password to be saved; otherwise it starts false.
                this.SavePassword = isFirstRun && this._loginCredentialsConfiguration.ShouldSavePassword;

                // Register all commands.
                this.LogOnCommand = new RelayCommand(this.LogOnOperation, this.CanLogOn);
                this.ForgotDetailsCommand = new RelayCommand(this.ForgotDetailsOperation);
                this.SignupCommand = new RelayCommand(this.SignUpOperation);
                this.OpenWebUiCommand = new RelayCommand(this.OpenWebUiOperation);

                // All four must hold: first run, save password on, a stored user name, and a
                // stored over-the-wire password. With a stored name and an empty stored password
                // it is false and the user must type a password.
                this._autoLogOn = isFirstRun && this.SavePassword && !string.IsNullOrEmpty(this.UserName) && !string.IsNullOrEmpty(this._loginCredentialsConfiguration.OverTheWirePassword);

                // Launch an LogOn operation to check whether the current credentials are still valid.
                if (this._autoLogOn)
                {
                    // Called directly, bypassing CanLogOn; the Password field is still empty here,
                    // so the command itself would be disabled.
                    this.LogOnOperation();
                }
            }
        }

        /// <summary>
        /// Forgot your password command.
        /// Open the redirect URL.
        /// </summary>
        private void ForgotDetailsOperation()
        {
            // Hands the link text to the shell, which opens it with the system's default handler
            // for that URI.
            Process.Start(new ProcessStartInfo(ApplicationBrand.Current.LogOnReminderLink.ToString()));
        }

        /// <summary>
        /// Sign up command.
        /// Open the redirect URL.
        /// </summary>
        private void SignUpOperation()
        {
            Process.Start(new ProcessStartInfo(ApplicationBrand.Current.SignupLink.ToString()));
        }

        /// <summary>
        /// Open the web UI command.
        /// Open the redirect URL.
        /// </summary>
        private void OpenWebUiOperation()
        {
            Process.Start(new ProcessStartInfo(ApplicationBrand.Current.WebUiLink.ToString()));
        }

        /// <summary>
        /// LogOn command worker method.
        /// </summary>
        private void LogOnOperation()
        {
            LogOnViewModel.logger.Info("Verify logon credentials...");
            // Set before the request starts so CanLogOn blocks a second submission while this one
            // is pending.
            this.IsBusyWithLogOn = true;

            if (this._autoLogOn)
            {
                // Cleared first so any later attempt takes the else branch and uses the typed
                // fields.
                this._autoLogOn = false;
                // Sends the stored user name and over-the-wire password from configuration, not
                // the UserName and Password properties.
                this._logonAction.BeginInvoke(this._loginApiClient, this._loginCredentialsConfiguration.UserName, this._loginCredentialsConfiguration.OverTheWirePassword, this.BeginVerifyCredentialsCallback, this);
            }
            else
            {
                // SetLogOnCredentials receives the typed name, password and save choice plus the
                // cryptography utilities, and its returned user name and over-the-wire password
                // are what get sent.
                IOverTheWireLogOnCredentials overTheWireCredentials = this._loginCredentialsConfiguration.SetLogOnCredentials(this._userName, this._passWord, this._savePassword, this._cryptographyUtilities);
                this._logonAction.BeginInvoke(this._loginApiClient, overTheWireCredentials.UserName, overTheWireCredentials.OverTheWirePassword, this.BeginVerifyCredentialsCallback, this);
            }
        }

        /// <summary>
        /// Only allows login if proper user and password was filled out.
        /// </summary>
        private bool CanLogOn()
        {
            // Requires a non-empty user name and password and no log-on in progress.
            return !string.IsNullOrEmpty(this._userName) && !string.IsNullOrEmpty(this._passWord) && !this._isBusyWithLogOn;
        }

        /// <summary>
        /// Last step of the Async method invocation.
        /// </summary>
        private void BeginVerifyCredentialsCallback(IAsyncResult result)
        {
            // Runs when the asynchronous LogOn finishes; EndInvoke rethrows any exception LogOn
            // raised, so the catch blocks below see it.
            try
            {
                IAuthenticationCredentials response = this._logonAction.EndInvoke(result);
                // A station is selected only after a successful log-on response.
                this._applicationOrchestrator.SelectStation(response);
                this.IsBusyWithLogOn = false;
            }
            catch (LogOnFailedException ex)
            {
                LogOnViewModel.logger.Error("LogOn Failed Exception.", ex);
                this._messenger.Send(new GeneralDialogMessage(ex.Message, LogLevel.Exception, Visibility.Collapsed));
                this.IsBusyWithLogOn = false;
            }
            catch (VersionException ex)
            {
                LogOnViewModel.logger.Error("Version Exception.", ex);
                // A version failure shows a dialog offering the brand's update link instead of the
                // exception text.
                this._messenger.Send(new UriDialogMessage("Update Required", "Application update required. Download the latest version?", ApplicationBrand.Current.UpdateLink));
                this.IsBusyWithLogOn = false;
            }
            catch (CommunicationFailedException ex)
            {
                LogOnViewModel.logger.Error("Login failed due to server communication error.", ex);
                // Communication failures show the exception message at Warning level, unlike the
                // Exception level used for failed log-ons.
                this._messenger.Send(new GeneralDialogMessage(ex.Message, LogLevel.Warning, Visibility.Collapsed));
                this.IsBusyWithLogOn = false;
            }
            catch (Exception ex)
            {
                LogOnViewModel.logger.Error("New exception.", ex);
                this.IsBusyWithLogOn = false;
            }
        }
    }
}
