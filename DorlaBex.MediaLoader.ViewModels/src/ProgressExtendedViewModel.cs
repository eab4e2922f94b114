using System;
using System.Windows.Threading;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	/// <summary>
	/// Mirrors an INotifiableProgressExtended on the UI thread of the given dispatcher: the
	/// progress values of <see cref="ProgressViewModel"/> plus the status message.
	/// </summary>
	public class ProgressExtendedViewModel : ProgressViewModel, IDisposable
	{
		private readonly INotifiableProgressExtended progress;
		private string statusMessage;

		/// <summary>
		/// Initializes a new instance of the ProgressExtendedViewModel class.
		/// </summary>
		public ProgressExtendedViewModel(Dispatcher dispatcher, INotifiableProgressExtended progress)
			: base(dispatcher)
		{
			this.progress = progress;
			// Subscribes before reading the current state, as the base class does.
			progress.ProgressChanged += this.progress_ProgressChanged;
			UpdateExtendedValues(new ProgressChangedExtendedEventArgs(progress.Value, progress.Maximum, progress.IsIndeterminate, progress.IsDone, progress.StatusMessage));
		}

		/// <summary>
		/// Gets StatusMessage.
		/// </summary>
		public string StatusMessage
		{
			get
			{
				return statusMessage;
			}

			private set
			{
				if (statusMessage != value)
				{
					statusMessage = value;
					RaisePropertyChanged("StatusMessage");
				}
			}
		}

		void progress_ProgressChanged(object sender, ProgressChangedExtendedEventArgs e)
		{
			if (Dispatcher.CheckAccess())
			{
				UpdateExtendedValues(e);
			}
			else
			{
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => UpdateExtendedValues(e)));
			}
		}

		/// <summary>
		/// Stops following the progress object, so it no longer holds this view model.
		/// </summary>
		public void Dispose()
		{
			progress.ProgressChanged -= this.progress_ProgressChanged;
		}

		private void UpdateExtendedValues(ProgressChangedExtendedEventArgs e)
		{
			UpdateValues(e);
			StatusMessage = e.StatusMessage;
		}
	}
}
