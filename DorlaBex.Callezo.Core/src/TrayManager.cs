using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace DorlaBex.Callezo.Core
{
	/// <summary>
	/// Manages the system tray icon, and modification of its context menu.
	/// </summary>
	internal sealed class TrayManager : IDisposable
	{
		private ICallezoApplication application;
		private List<ITrayCommand> commands = new List<ITrayCommand>();
		private NotifyIcon trayIcon = new NotifyIcon();
		/// <summary>
		/// The balloon tip is shown only on the first ShowTrayIcon call.
		/// </summary>
		private bool isFirstShow = true;

		/// <summary>
		/// Initializes the one and only instance of the <see cref="TrayManager"/> class.
		/// </summary>
		internal TrayManager(ICallezoApplication application)
		{
			this.application = application;
			this.trayIcon.Click += new EventHandler(this.TrayIconClick);
		}

		/// <summary>
		/// Disposes and uninitializes the managed resources of the class.
		/// </summary>
		public void Dispose()
		{
			if (trayIcon != null)
			{
				trayIcon.Dispose();
			}

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Shows the tray icon.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Just setting default icon if an error occur setting the icon")]
		public void ShowTrayIcon()
		{
			lock (this)
			{
				// Any load failure, including a null or missing TrayIconPath, falls back to the
				// default application icon.
				Icon icon = null;
				try
				{
					icon = new Icon(this.application.TrayIconPath);
				}
				catch
				{
					icon = SystemIcons.Application;
				}

				this.trayIcon.Icon = icon;
				// A null MinimizedText is shown as empty text.
				this.trayIcon.Text = this.application.MinimizedText ?? string.Empty;
				this.trayIcon.BalloonTipText = this.application.MinimizedText ?? string.Empty;
				this.trayIcon.Visible = true;

				if (this.isFirstShow)
				{
					// Timeout in milliseconds.
					this.trayIcon.ShowBalloonTip(2000);
					this.isFirstShow = false;
				}
			}
		}

		/// <summary>
		/// Hides the tray icon.
		/// </summary>
		public void HideTrayIcon()
		{
			lock (this)
			{
				this.trayIcon.Visible = false;
			}
		}

		/// <summary>
		/// Registeres the commands displayed in the context menu of the tray icon.
		/// </summary>
		public void RegisterCommands(IEnumerable<ITrayCommand> commands)
		{
			lock (this)
			{
				// Commands accumulate across calls. The whole menu is rebuilt so earlier commands
				// keep their items.
				this.commands.AddRange(commands);
				trayIcon.ContextMenu = CreateContextMenu(this.commands);
			}
		}

		private ContextMenu CreateContextMenu(IEnumerable<ITrayCommand> commands)
		{
			var menu = new ContextMenu();
			var seperatorInsertionNeeded = false;

			foreach (var command in commands)
			{
				seperatorInsertionNeeded = true;
				menu.MenuItems.Add(command.Text, (sender, args) => command.Execute());
			}

			// A separator is added only when commands exist, so Exit never sits below a lone
			// separator.
			if (seperatorInsertionNeeded)
			{
				menu.MenuItems.Add("-");
			}

			// Exit asks the application to close. Close may return false, and the application then
			// keeps running.
			var exitItem = new MenuItem("E&xit", (sender, args) => this.application.Close());
			menu.MenuItems.Add(exitItem);

			return menu;
		}

		private void TrayIconClick(object sender, EventArgs e)
		{
			lock (this)
			{
				// we only want to restore the application for left click, since right 
				// click is reserved for displaying the context menu.
				var mouseArgs = e as MouseEventArgs;
				if (mouseArgs != null && mouseArgs.Button == MouseButtons.Left)
				{
					this.application.Restore();

					// icon is no longer needed.
					this.HideTrayIcon();
				}
			}
		}
	}
}
