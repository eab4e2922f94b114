/*
 * Drives a dialog that offers to open a URI. Outside design mode it registers with the container's
 * Messenger, and each UriDialogMessage fills Caption, Message and the stored URI, then makes the
 * dialog visible. OK hides the dialog and passes the absolute URI to Process.Start, while Cancel
 * only hides it. Cleanup unregisters the same handler before the base cleanup.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	public sealed class UriDialogViewModel : ViewModelBase
	{
		#region Private fields
		private readonly Messenger _messenger;
		private Uri _messageUri;
		#endregion

		#region Public Properties
		public string Caption
		{
			get { return _caption; }
			set
			{
				_caption = value;
				RaisePropertyChanged("Caption");
			}
		}

		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				if (_isVisible != value)
				{
					_isVisible = value;
					RaisePropertyChanged("IsVisible");
				}
			}
		}

		public string Message
		{
			get { return _message; }
			set
			{
				if (_message != value)
				{
					_message = value;
					RaisePropertyChanged("Message");
				}
			}
		}
		public static LogLevel LogLevelEntry
		{
			get
			{
				return LogLevel.Information;
			}
		}
		public static Visibility CancelVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}
		#endregion
		#region Ctor
		public UriDialogViewModel()
		{
			if (!IsInDesignMode)
			{
				// Commands and messenger exist only outside design mode; in design mode only the
				// sample Message is set.
				OkCommand = new RelayCommand(DoOkCommand, CanOkCommand);
				CancelCommand = new RelayCommand(DoCancelCommand, CanCancelCommand);

				_messenger = ViewModelContainer.Resolve<Messenger>();
				_messenger.Register<UriDialogMessage>(this, HandleMessage);
			}
			else
			{
				// make the view model display some sample data for design time
				// this is only executed in design mode
				Message = "Application update required. Download update?";
			}
		}
		#endregion


		public override void Cleanup()
		{
			_messenger.Unregister<UriDialogMessage>(this, HandleMessage);
			base.Cleanup();
		}

		#region Commands

		public ICommand OkCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }

		#region Query Methods
		private bool CanOkCommand()
		{
			bool canExcecute = true;

			return canExcecute;
		}

		private bool CanCancelCommand()
		{
			bool canExcecute = true;

			return canExcecute;
		}
		#endregion

		#region Operations
		private void DoOkCommand()
		{
			IsVisible = false;
			// Needs a handled message first, since _messageUri stays null until HandleMessage
			// stores one.
			Process.Start(new ProcessStartInfo(_messageUri.AbsoluteUri));
		}

		private void DoCancelCommand()
		{
			IsVisible = false;
		}
		#endregion

		#endregion

		#region Private Methods
		void HandleMessage(UriDialogMessage message)
		{
			Caption = message.DialogCaption;
			Message = message.Message;
			_messageUri = message.MessageUri;
			// Visibility is set last, after caption, text and URI, so the dialog appears with the
			// new content already in place.
			IsVisible = true;
		}
		#endregion
		
		#region Private fields

		private string _caption;
		private bool _isVisible;
		private string _message;
		#endregion
	}
}
