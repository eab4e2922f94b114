using System;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	/// <summary>
	/// Mirrors an INotifiableProgress on the UI thread of the given dispatcher, and hides itself
	/// while nothing is running.
	/// </summary>
	public class ProgressViewModel : ViewModelBase
	{
		private readonly Dispatcher dispatcher;
		private int value;
		private int maximum;
		private int minimum;
		private bool isIndeterminate;
		private bool isVisible;

		/// <summary>
		/// Initializes a new instance of the ProgressViewModel class.
		/// </summary>
		protected ProgressViewModel(Dispatcher dispatcher)
		{
			this.dispatcher = dispatcher;
			Visible = false;
		}

		/// <summary>
		/// Initializes a new instance of the ProgressViewModel class.
		/// </summary>
		public ProgressViewModel(Dispatcher dispatcher, INotifiableProgress progress)
			: this(dispatcher)
		{
			// Subscribes before reading the current state, so a change raised between the two
			// steps still arrives through the handler.
			progress.ProgressChanged += this.progress_ProgressChanged;
			UpdateValues(new ProgressChangedEventArgs(progress.Value, progress.Maximum, progress.IsIndeterminate, progress.IsDone));
		}

		/// <summary>
		/// Gets or sets Visible.
		/// </summary>
		public bool Visible
		{
			get
			{
				return isVisible;
			}

			set
			{
				if (isVisible != value)
				{
					isVisible = value;
					RaisePropertyChanged("Visible");
				}
			}
		}

		/// <summary>
		/// Gets Value.
		/// </summary>
		public int Value
		{
			get
			{
				return this.value;
			}

			private set
			{
				if (this.value != value)
				{
					this.value = value;
					RaisePropertyChanged("Value");
				}
			}
		}

		/// <summary>
		/// Gets Maximum.
		/// </summary>
		public int Maximum
		{
			get
			{
				return this.maximum;
			}

			private set
			{
				if (this.maximum != value)
				{
					this.maximum = value;
					RaisePropertyChanged("Maximum");
				}
			}
		}

		/// <summary>
		/// Gets Minimum.
		/// </summary>
		public int Minimum
		{
			get
			{
				return this.minimum;
			}

			private set
			{
				if (this.minimum != value)
				{
					this.minimum = value;
					RaisePropertyChanged("Minimum");
				}
			}
		}

		/// <summary>
		/// Gets IsIndeterminate.
		/// </summary>
		public bool IsIndeterminate
		{
			get
			{
				return isIndeterminate;
			}

			private set
			{
				if (isIndeterminate != value)
				{
					isIndeterminate = value;
					RaisePropertyChanged("IsIndeterminate");
				}
			}
		}

		/// <summary>
		/// Gets the dispatcher.
		/// </summary>
		/// <value>The dispatcher.</value>
		public Dispatcher Dispatcher { get { return dispatcher; } }

		/// <summary>
		/// Handles the ProgressChanged event of the progress control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="DorlaBex.MediaLoader.Contracts.ProgressChangedEventArgs"/> instance containing the event data.</param>
		void progress_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Updates run on the dispatcher thread, because bound properties raise
			// PropertyChanged; calls from other threads are queued asynchronously.
			if (dispatcher.CheckAccess())
			{
				UpdateValues(e);
			}
			else
			{
				dispatcher.BeginInvoke(new Action<ProgressChangedEventArgs>(UpdateValues), e);
			}
		}

		/// <summary>
		/// Updates the values.
		/// </summary>
		/// <param name="e">The <see cref="DorlaBex.MediaLoader.Contracts.ProgressChangedEventArgs"/> instance containing the event data.</param>
		protected void UpdateValues(ProgressChangedEventArgs e)
		{
			Minimum = 0;
			if (e.IsDone)
			{
				// When done, everything returns to zero and the bar hides, ready for the next run.
				Visible = false;
				Value = 0;
				Maximum = 0;
				IsIndeterminate = false;
			}
			else
			{
				Visible = true;
				IsIndeterminate = e.IsIndeterminate;
				// Adds 2% headroom, rounded up, to both Maximum and Value, so the bar starts
				// partly filled. For Maximum 100, extra is 2, giving Maximum 102 and Value 2 at
				// the start.
				int extra = (int)Math.Ceiling(e.Maximum * 0.02);
				Maximum = extra + e.Maximum;
				Value = extra + e.Value;
			}
		}
	}
}
