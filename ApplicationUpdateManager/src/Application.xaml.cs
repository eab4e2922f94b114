/*
 * Starts the updater as a single-instance WPF application: a named mutex decides whether this
 * process is the first one, and a later process only forwards its update option to the running
 * instance as a window message and then exits. The first instance checks its command-line switches
 * and the upgrade.xml file beside the entry assembly, then opens MainWindow with the parsed
 * values. Every handled exception shows a message box (except the second-instance exit) and shuts
 * down with code 1. The mutex and the mutexHeld flag are shared by startup, the exit and
 * session-ending handlers, and Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.Contracts;

namespace ApplicationUpdateManager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IDisposable
    {
        #region Data Members

        /// <summary>
        /// Named across processes, so every updater process opens the same mutex; created during
        /// startup and closed in Dispose.
        /// </summary>
        private Mutex singleInstanceMutex;
        /// <summary>
        /// True only after a WaitOne succeeded in this process, so ReleaseSingleInstanceMutex never
        /// releases a mutex this process does not own.
        /// </summary>
        private bool mutexHeld;
        private bool disposed;

        #endregion

        #region Event Handlers

        private void Application_Startup(Object sender, StartupEventArgs e)
        {
            InitializeAndStartApplication(e);
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Giving up ownership here lets the next updater process acquire the mutex and run as
            // the first instance.
            ReleaseSingleInstanceMutex();
        }

        private void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            ReleaseSingleInstanceMutex();
        }

        #endregion

        #region Methods

        //Useful preparation to release the mutex on exit
        void ReleaseSingleInstanceMutex()
        {
            if (mutexHeld)
            {
                singleInstanceMutex.ReleaseMutex();
            }
        }

        void InitializeAndStartApplication(StartupEventArgs e)
        {
            //Used to prevent the form from being shown
            Boolean hasExceptions = false;

            // Kept as the value sent to the running instance when the forwarded option text does
            // not parse.
            ApplicationUpdateOption updateOption = ApplicationUpdateOption.UpdateWithoutExceptions;

            //Declare variables here so we can use them all over the place
            String executableExeFileAndPath = String.Empty;
            string appExeConfiguration = String.Empty;
            bool useWindowsMessaging = false;

            try
            {
                // The manifest is looked up in the folder of the entry assembly, not the working
                // directory, and its existence is checked only when arguments are present.
                appExeConfiguration = 
                Path.Combine(
                    Directory.GetParent(
                        new Uri(Assembly.GetEntryAssembly().GetName().CodeBase).LocalPath
                        ).FullName, "upgrade.xml");

                // Each switch is matched by the text before its first colon, case-insensitively,
                // and its value is the text after that colon, e.g. "/UpdateOption:X" matches with
                // value "X"; a missing switch yields null.
                string executableArg = e.Args.Where(x => x.Substring(0,x.IndexOf(':')).ToLower() == "/applicationexepathandfilename").FirstOrDefault();
                string updateOptionArg = e.Args.Where(x => x.Substring(0, x.IndexOf(":")).ToLower() == "/updateoption").FirstOrDefault();
                string windowsMessagingArg = e.Args.Where(x => x.Substring(0, x.IndexOf(":")).ToLower() == "/usewindowsmessaging").FirstOrDefault();

                //The Single Instance Mutex
                singleInstanceMutex = new Mutex(false, "ApplicationUpdaterSingleInstance");
                try
                {
                    // A zero timeout makes this a non-blocking test: false means another process
                    // already holds the mutex.
                    mutexHeld = singleInstanceMutex.WaitOne(0);
                    if (!mutexHeld)
                    {
                        WindowsMessageDispatcherNativeMethods messageDispatcher = new WindowsMessageDispatcherNativeMethods(executableArg.Substring(executableArg.IndexOf(':') + 1));

                        string updateOptionText = updateOptionArg.Substring(updateOptionArg.IndexOf(':') + 1);

                        try
                        {
                            updateOption = (ApplicationUpdateOption)Enum.Parse(typeof(ApplicationUpdateOption), updateOptionText);
                        }
                        catch (ArgumentException)
                        { }

                        // The parsed option travels as the integer message parameter, so both
                        // processes must agree on the enum's numeric values.
                        messageDispatcher.SendMessage(ApplicationMessage.PostMessage, new IntPtr((int)updateOption));

                        // Caught by the ApplicationException handler below, which exits without
                        // showing a message.
                        throw new ApplicationException();
                    }
                }
                catch (AbandonedMutexException abandonedMutexException)
                {
                    //Gotta do this here when running inside Visual Studio
                    //Because we hardly ever close the updater instance...

                    if (abandonedMutexException.Mutex != null)
                    {
                        //Release this mutex
                        abandonedMutexException.Mutex.ReleaseMutex();
                    }

                    // Reached when WaitOne reports an abandoned mutex; after the release, a second
                    // zero-timeout wait decides mutexHeld.
                    mutexHeld = singleInstanceMutex.WaitOne(0);
                }

                //Do some checks on command-line arguments provided to us
                if (e.Args.Length > 0)
                {
                    if (!File.Exists(appExeConfiguration))
                    {
                        throw new FileNotFoundException("Application Versioning Manifest not found!");
                    }

                    if (executableArg == null)
                    {
                        // Reported by the NullReferenceException handler, whose caption and
                        // message name the missing switch.
                        throw new NullReferenceException("Critical switch not supplied: '/applicationexepathandfilename'");
                    }
                    executableExeFileAndPath = executableArg.Substring(executableArg.IndexOf(':')+1);

                    if (updateOptionArg == null)
                    {
                        throw new NullReferenceException("Critical switch not supplied: '/updateoption'");
                    }

                    string updateOptionText = updateOptionArg.Substring(updateOptionArg.IndexOf(':')+1);
                    try
                    {
                        updateOption = (ApplicationUpdateOption)Enum.Parse(typeof(ApplicationUpdateOption), updateOptionText);
                    }
                    catch (ArgumentException)
                    {
                        // Replaces the parse error so the message shows the option text that
                        // failed.
                        throw new ArgumentException("Invalid Update Option specified: " + updateOptionText);
                    }

                    //Set the default value for windows messaging if the switch is not supplied
                    if (windowsMessagingArg == null)
                    {
                        // An absent messaging switch is treated as false rather than as an error.
                        windowsMessagingArg = "/usewindowsmessaging:false";
                    }
                    // Boolean.Parse accepts only "true" or "false" here; any other value throws a
                    // FormatException, which falls to the general handler as an unexpected
                    // exception.
                    useWindowsMessaging = Boolean.Parse(windowsMessagingArg.Substring(windowsMessagingArg.IndexOf(':')+1).ToLower());

                    if (!File.Exists(executableExeFileAndPath))
                    {
                        throw new FileNotFoundException("Invalid executable file location specified!");
                    }
                }
                else
                {
                    // With no arguments at all, the ArgumentException handler reports that none
                    // were given.
                    throw new ArgumentException("Some dumb message");
                }
            }
            catch (NullReferenceException ex)
            {
                MessageBox.Show(ex.Message, "NullReferenceException", MessageBoxButton.OK, MessageBoxImage.Error);
                hasExceptions = true;
            }
            catch (FileNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "FileNotFoundException", MessageBoxButton.OK, MessageBoxImage.Error);
                hasExceptions = true;
            }
            catch (ArgumentException ex)
            {
                // Handles both the no-argument case and an invalid update option; the stack trace
                // is included in the text.
                MessageBox.Show(String.Format("No arguments specified for Update Manager! {0} {1}", ex.Message, ex.StackTrace), "ArgumentException", MessageBoxButton.OK, MessageBoxImage.Error);

                hasExceptions = true;
            }
            catch (ApplicationException)
            {
                //Just exit. We are here because we are exiting as a result of a single instance lockdown

                hasExceptions = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Unexpected Exception: {0}", ex.Message), "Exception", MessageBoxButton.OK, MessageBoxImage.Error);

                hasExceptions = true;
            }
            finally
            {
                // Runs whether or not a handler ran, so the window opens only when no exception
                // occurred, and every handled failure shuts down with exit code 1.
                if (!hasExceptions)
                {
                    MainWindow window = new MainWindow(executableExeFileAndPath, updateOption, useWindowsMessaging);
                    window.Show();
                }
                else
                {
                    //Let's exit
                    Shutdown(1);
                }
            }
        }

        #endregion

        #region IDisposable
        private void Dispose(Boolean disposing)
        {
            // Makes repeated Dispose calls harmless.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Close frees the handle; ownership is given up separately in
                // ReleaseSingleInstanceMutex.
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }

            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
