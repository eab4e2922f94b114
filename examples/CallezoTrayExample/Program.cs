/*
 * Drives a Windows Forms window through a CallezoApplication as an example. Main links the form
 * and the application in both directions, then calls Start, which runs the form's message loop.
 * Inside that loop a one-second timer minimises the form to the tray, then restores it, then asks
 * to close it. The form also supplies the IFormBehavior callbacks that the application uses.
 */
using System;
using System.Windows.Forms;
using DorlaBex.Callezo.Core;

namespace CallezoTrayExample
{
	/// <summary>
	/// Example of the Callezo library: a form started, minimised to the tray, restored and
	/// closed through <see cref="CallezoApplication"/>, one step a second.
	/// </summary>
	internal sealed class ExampleForm : Form, IFormBehavior, IApplicationGuiStarter
	{
		private readonly Timer timer = new Timer { Interval = 1000 };
		private int step;

		internal ExampleForm()
		{
			this.Text = "Callezo example";
			this.timer.Tick += this.NextStep;
		}

		internal CallezoApplication Application { get; set; }

		public void Start()
		{
			Console.WriteLine("started");
			this.timer.Start();
			System.Windows.Forms.Application.Run(this);
		}

		public void Minimize()
		{
			this.WindowState = FormWindowState.Minimized;
			this.ShowInTaskbar = false;
		}

		void IFormBehavior.Restore()
		{
			this.ShowInTaskbar = true;
			this.WindowState = FormWindowState.Normal;
		}

		public bool PrepareToClose()
		{
			return true;
		}

		public void CancelClose()
		{
		}

		void IFormBehavior.Close()
		{
			this.timer.Stop();
			base.Close();
		}

		private void NextStep(object sender, EventArgs e)
		{
			// The post-increment reads the old value, so the first tick gives 0 (tray), the second
			// gives 1 (restore), and every later tick asks to close.
			switch (this.step++)
			{
				case 0:
					this.Application.MinimizeToTray();
					Console.WriteLine("minimised to tray");
					break;
				case 1:
					this.Application.Restore();
					Console.WriteLine("restored");
					break;
				default:
					Console.WriteLine("closed: " + this.Application.Close());
					break;
			}
		}
	}

	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			var form = new ExampleForm();
			using (var application = new CallezoApplication(form) { MinimizedText = "Callezo example" })
			{
				// Set before Start, because the timer ticks call through Application, which would
				// otherwise be null.
				form.Application = application;
				application.RegisterFormBehaviors(new IFormBehavior[] { form });
				application.Start();
			}
		}
	}
}
