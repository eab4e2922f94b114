#region Using Directives

using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;

using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

#endregion

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class QuickStartWizardFileUploadWaitStateViewModel : ViewModelBase
    {

        #region Private Constants
        // How long do we wait between checks of the media library to see if its ready for broadcast?  Units in milliseconds.
        private const int POLL_INTERVAL = 5000;

        #endregion

        #region Private Fields
        private IMediaItemLibrary _mediaLibrary;
        private IMessenger _messenger;
        private Action _checkReadyItems;
        private AsyncCallback _checkReadyItemsCallback;
        private Uri _tipsLocation;
        private volatile bool _stopRequested;
        #endregion

        #region Public Properties
        public Uri TipsLocation
        {
            get
            {
                return _tipsLocation;
            }
        }
		public bool IsTipsNotVisible
		{
			get
			{
                return (TipsLocation == null);
			}
		}
        #endregion

        #region Construction

        public QuickStartWizardFileUploadWaitStateViewModel()
        {
            // Read once here, so a later brand change is not reflected in TipsLocation or
            // IsTipsNotVisible.
            _tipsLocation = ApplicationBrand.Current.WizardTipsResourcesLink;

            // In design mode nothing is resolved and no polling starts, so the designer never
            // blocks or sends messages.
            if (!IsInDesignMode)
            {
                _messenger = ViewModelContainer.Resolve<IMessenger>();
                _mediaLibrary = ViewModelContainer.Resolve<IMediaItemLibrary>();

                _checkReadyItemsCallback = new AsyncCallback(CheckReadyItemsCallback);
                _checkReadyItems = CheckIfAnyItemsReady;
                // Runs the polling loop on a thread-pool thread so the constructor returns at
                // once; the callback fires only after the loop breaks, so the wizard never moves
                // on before an item is ready.
                _checkReadyItems.BeginInvoke(_checkReadyItemsCallback, _checkReadyItems);
            }

        }

        #endregion
        #region Business Methods

        public override void Cleanup()
        {
            _stopRequested = true;
            base.Cleanup();
        }


		private void CheckIfAnyItemsReady()
		{
			int rtnVal = 0;
			// Loops until at least one item is ready or Cleanup is called.
			while(!_stopRequested)
			{
				// Re-reads the whole library each pass; only items whose status is Available count, so
				// uploads still in progress keep the loop going.
				rtnVal = _mediaLibrary.RetrieveAll()
					.Where(x => x.MediaStatus == MediaStatus.Available)
					.Count();
				if(rtnVal>0)
                {// we are ready to move on to the next state.
					break;
                }
                // Sleep until we do our next pool.
				Thread.Sleep(POLL_INTERVAL);
			}

		}

		/// <summary>
		/// Runs on the background thread that finished the poll, not the UI thread, so message
		/// handlers receive the completion there.
		/// </summary>
		private void CheckReadyItemsCallback(IAsyncResult result)
		{
			try
			{
				_checkReadyItems.EndInvoke(result);
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.ToString());
				return;
			}
			if (_stopRequested)
			{
				return;
			}
			// we have a qualifying item... move to the next state.
			SignalStateTransition();
		}

		/// <summary>
		/// Send a message requesting a state transition.
		/// </summary>
		private void SignalStateTransition()
		{
			_messenger.Send<FileUploadWaitStateCompleteMessage>(
				new FileUploadWaitStateCompleteMessage());
		}

        #endregion

    }
}
