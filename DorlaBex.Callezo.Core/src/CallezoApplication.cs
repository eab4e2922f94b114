using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using log4net;

namespace DorlaBex.Callezo.Core
{
	/// <summary>
	/// A class for closing and optionally minimizing to tray a Wind form application with 
	/// Callezo Team text-to-speech support.
	/// </summary>
	public sealed class CallezoApplication : ICallezoApplication, IDisposable
	{
		/// <summary>
		/// One logger per declaring type, shared by all instances.
		/// </summary>
		private static readonly ILog logger = LogManager.GetLogger(
			MethodBase.GetCurrentMethod().DeclaringType);
		private TrayManager trayManager;
		/// <summary>
		/// Registrations are taken only before their list is run: startables until Start, stopables
		/// and form behaviors until a successful Close.
		/// </summary>
		private List<IStartable> applicationStartables = new List<IStartable>();
		private List<IStopable> applicationStopables = new List<IStopable>();
		private List<IFormBehavior> applicationFormBehaviors = new List<IFormBehavior>();
		private IApplicationGuiStarter starter;
		private bool hasStarted;
		private bool hasStopped;
		/// <summary>
		/// Backing field for Closed. It is only replaced through the compare-exchange loops below
		/// and never under a lock.
		/// </summary>
		private EventHandler closedDelegate;

		/// <summary>
		/// Initializes the one and only instance of the <see cref="CallezoApplication"/> 
		/// class.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, ControlAppDomain = true)]
		public CallezoApplication(IApplicationGuiStarter starter)
		{
			var error = ErrorGenerator.NullException(starter, "starter");
			if (error != null)
			{
				throw error;
			}

			this.starter = starter;
			this.trayManager = new TrayManager(this);
		}

		/// <summary>
		/// The path to the icon displayed when the application is in tray.
		/// </summary>
		public string TrayIconPath { get; set; }

		/// <summary>
		/// Text to display when application is minimized to tray.
		/// </summary>
		public string MinimizedText { get; set; }

		/// <summary>
		/// An event raised when the application is closed.
		/// </summary>
		public event EventHandler Closed
		{
			// Lock-free add. If another thread replaced closedDelegate between the read and the
			// exchange, CompareExchange returns that newer value and the loop retries with it, so
			// no concurrent subscription is lost.
			add
			{
				EventHandler eventDelegate;
				EventHandler tmpEventDelegate = closedDelegate;
				do
				{
					eventDelegate = tmpEventDelegate;
					EventHandler combinedDelegate = (EventHandler)Delegate.Combine(eventDelegate, value);
					tmpEventDelegate = System.Threading.Interlocked.CompareExchange(ref closedDelegate, combinedDelegate, eventDelegate);
				}
				while (tmpEventDelegate != eventDelegate);
			}
			// Same retry loop as add. Removing a handler that was never added leaves the delegate
			// unchanged.
			remove
			{
				EventHandler eventDelegate;
				EventHandler tmpEventDelegate = closedDelegate;
				do
				{
					eventDelegate = tmpEventDelegate;
					EventHandler removedDelegate = (EventHandler)Delegate.Remove(eventDelegate, value);
					tmpEventDelegate = System.Threading.Interlocked.CompareExchange(ref closedDelegate, removedDelegate, eventDelegate);
				}
				while (tmpEventDelegate != eventDelegate);
			}
		}

		/// <summary>
		/// Registers commands available through the context menu of the tray icon.
		/// </summary>
		public void RegisterTrayCommands(IEnumerable<ITrayCommand> commands)
		{
			var error = ErrorGenerator.NullException(commands, "commands");
			if (error != null)
			{
				throw error;
			}

			// Null entries are dropped. The query is lazy and is enumerated inside
			// RegisterCommands.
			this.trayManager.RegisterCommands(
				from x in commands
				where x != null
				select x);
		}

		/// <summary>
		/// Registers modules needed to be started within the application session
		/// through <see cref="IStartable.StartModule"/>.
		/// </summary>
		public void RegisterStartables(IEnumerable<IStartable> startables)
		{
			var error = ErrorGenerator.NullException(startables, "startables");
			if (error != null)
			{
				throw error;
			}

			lock (((ICollection)applicationStartables).SyncRoot)
			{
				// Start runs the list only once, so a late module would never start. It is dropped
				// with a warning instead.
				if (hasStarted)
				{
					logger.Warn("Startable was registered after the application was already started");
					return;
				}

				applicationStartables.AddRange(from x in startables where x != null
											   select x);
			}
		}

		/// <summary>
		/// Registers modules needed to be stopped within the application session
		/// through <see cref="IStopable.StopModule"/>.
		/// </summary>
		public void RegisterStopables(IEnumerable<IStopable> stopables)
		{
			var error = ErrorGenerator.NullException(stopables, "stopables");
			if (error != null)
			{
				throw error;
			}

			lock (((ICollection)applicationStopables).SyncRoot)
			{
				// Close runs the stopables only once, so anything added afterwards would never be
				// stopped.
				if (hasStopped)
				{
					logger.Warn("Stopable was registered after the application was already stopped");
					return;
				}

				applicationStopables.AddRange(from x in stopables
											  where x != null
											  select x);
			}
		}

		/// <summary>
		/// Registers behaviors related to a <see cref="System.Windows.Forms.Form"/> 
		/// (e.g. Minimize, Restore, Prepare to close, etc).
		/// </summary>
		public void RegisterFormBehaviors(IEnumerable<IFormBehavior> formBehaviors)
		{
			var error = ErrorGenerator.NullException(formBehaviors, "formBehaviors");
			if (error != null)
			{
				throw error;
			}

			lock (this.applicationFormBehaviors)
			{
				if (hasStopped)
				{
					logger.Warn("Form behavior was registered after the application was already stopped");
					return;
				}

				applicationFormBehaviors.AddRange(from x in formBehaviors
												  where x != null
												  select x);
			}
		}

		/// <summary>
		/// Attempts to minimize the application to tray.
		/// </summary>
		public void MinimizeToTray()
		{
			lock (((ICollection)this.applicationFormBehaviors).SyncRoot)
			{
				// Forms are minimized before the icon appears, all under the behaviors lock.
				foreach (var form in this.applicationFormBehaviors)
				{
					form.Minimize();
				}

				this.trayManager.ShowTrayIcon();
			}
		}

		/// <summary>
		/// Attempts to restore the application to its normal state.
		/// </summary>
		public void Restore()
		{
			lock (((ICollection)this.applicationFormBehaviors).SyncRoot)
			{
				foreach (var form in this.applicationFormBehaviors)
				{
					form.Restore();
				}

				this.trayManager.HideTrayIcon();
			}
		}

		/// <summary>
		/// Starts all registered modules from <see cref="IStartable"/> and invokes
		/// <see cref="IApplicationGuiStarter.Start"/> for the application 
		/// application. Any failures are logged and the next start method
		/// is invoked.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions at this stage should be logged and not rethrown.")]
		public void Start()
		{
			lock (((ICollection)this.applicationStartables).SyncRoot)
			{
				if (this.hasStarted)
				{
					logger.Warn("Application was already started, and requested to start again");
					return;
				}

				// Set before running the modules, so a repeated or re-entrant Start returns at the
				// check above.
				this.hasStarted = true;
				// A failing module is logged, and the remaining modules still start.
				foreach (var startable in this.applicationStartables)
				{
					// safe try, but no need to be catched by tools
					try
					{
						startable.StartModule();
					}
					catch (Exception ex)
					{
						logger.Error(
							string.Format(
								CultureInfo.InvariantCulture,
								"Could not start module of type {0}",
								startable.GetType()),
							ex);
					}
				}

				// Runs after every module, while the startables lock is still held. Its exceptions
				// are not caught here.
				this.starter.Start();
			}
		}

		/// <summary>
		/// Ask all registered modules from <see cref="IFormBehavior"/> for permission
		/// to close through <see cref="IFormBehavior.PrepareToClose"/>. If a module
		/// refuses to close, all modules which have allowed to stop will be invoked
		/// for <see cref="IFormBehavior.CancelClose"/> and the method will return false.
		/// </summary>
		/// <remarks>
		/// If a module has thrown an exception during invokation of 
		/// <see cref="IFormBehavior.PrepareToClose"/> the excpetion will be logged,
		/// and the behavior will be treated as if it allowed the close.
		/// 
		/// If a module has thrown an exception during invokation of 
		/// <see cref="IFormBehavior.CancelClose"/> the exception will be logged,
		/// and the next module will be handled.
		/// 
		/// When all modules have accepted for closing, this method will invoke
		/// <see cref="IStopable.StopModule"/> for all registered stopables, which
		/// have not been executed before. Exceptions will be logged as usual, and
		/// next registered stopable will be executed.
		/// 
		/// When all stopables have been invoked, <see cref="IFormBehavior.Close"/> will
		/// be invoked for all modules. Exceptions will be logged, and next module
		/// will be invoked.
		/// 
		/// In case all modules have been invoked, <see cref="Closed"/> is raised
		/// if there is any event subscribers. If the event throws an exception the
		/// exception will be logged, and ignored.
		/// 
		/// This method will return false if a module requested not to be closed.
		/// Otherwise true.
		/// </remarks>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions at this stage should be logged and not rethrown.")]
		public bool Close()
		{
			lock (((ICollection)this.applicationFormBehaviors).SyncRoot)
			{
				// A second Close after a successful one reports success without calling any module
				// again.
				if (this.hasStopped)
				{
					return true;
				}

				// Holds the behaviors that have accepted so far. Popping cancels them in reverse
				// order of acceptance. The refusing behavior is not on the stack and gets no
				// CancelClose.
				var stack = new Stack<IFormBehavior>();
				foreach (var formBehavior in this.applicationFormBehaviors)
				{
					var shouldClose = true;

					// safe try, but no need to be catched by tools
					try
					{
						shouldClose = formBehavior.PrepareToClose();
					}
					catch (Exception ex)
					{
						logger.Error(
							string.Format(
								CultureInfo.InvariantCulture,
								"Could not prepare module for close of type {0}",
								formBehavior.GetType()),
							ex);
					}

					if (!shouldClose)
					{
						while (stack.Count > 0)
						{
							var secondFormBehavior = stack.Pop();
							try
							{
								secondFormBehavior.CancelClose();
							}
							catch (Exception ex)
							{
								logger.Error(
									string.Format(
										CultureInfo.InvariantCulture,
										"Could not cancel module close of type {0}",
										secondFormBehavior.GetType()),
									ex);
							}
						}

						return false;
					}

					stack.Push(formBehavior);
				}

				lock (this.applicationStopables)
				{
					// Stopables run only after every behavior has accepted, and before any
					// behavior's Close.
					foreach (var stopable in this.applicationStopables)
					{
						try
						{
							stopable.StopModule();
						}
						catch (Exception ex)
						{
							logger.Error(
								string.Format(
									CultureInfo.InvariantCulture,
									"Could not stop a module of type {0}",
									stopable.GetType()),
								ex);
						}
					}

					foreach (var formBehavior in this.applicationFormBehaviors)
					{
						try
						{
							formBehavior.Close();
						}
						catch (Exception ex)
						{
							logger.Error(
								string.Format(
									CultureInfo.InvariantCulture,
									"Could not close a module of type {0}",
									formBehavior.GetType()),
								ex);
						}
					}

					// Set before raising Closed, so a handler that calls Close again on this
					// thread re-enters the lock and returns true at the check above.
					this.hasStopped = true;
					try
					{
						this.OnClosed();
					}
					catch (Exception ex)
					{
						logger.Error("Failed to invoke Closed event when shutting down the applicatio", ex);
					}

					return true;
				}
			}
		}

		/// <summary>
		/// Disposes and uninitializes the managed resources of the class.
		/// </summary>
		public void Dispose()
		{
			// Only the tray manager is disposed. Registered modules are not.
			if (trayManager != null)
			{
				trayManager.Dispose();
			}

			GC.SuppressFinalize(this);
		}

		#region Event Helpers

		private void OnClosed()
		{
			// The local copy keeps a handler removed on another thread after the null check from
			// making the call hit null.
			EventHandler handler = closedDelegate;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}

		#endregion
	}
}
