/*
 * Drives the "wait for station start" step of the quick-start wizard through a chain of background
 * work. First the history list is polled every 5 s until it holds at least one item. A countdown
 * from 15 to 0 then updates `DisplayText` and `CountdownAutomationText` once a second. Finally a
 * `StartStationWaitStateCompleteMessage` is sent on the UI dispatcher. Each step starts the next
 * from its async completion callback, using delegate `BeginInvoke`, so the constructor returns at
 * once. In design mode none of this chain starts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class QuickStartWizardStartStationWaitStateViewModel:ViewModelBase
    {
        // ReSharper disable InconsistentNaming
        private const int POLL_INTERVAL = 5000;
        private const int COUNTDOWN_INTERVAL = 1000;
        /// <summary>
        /// The starting value of the countdown, shown in seconds; the loop runs from this value
        /// down to 0.
        /// </summary>
        private const int COUNTDOWN_COUNT = 15;
        private const string COUNTDOWN_MESSAGE = "Buffering - ready in {0} seconds...";
        private const string FIRST_COUNTDOWN_AUTOMATION_MESSAGE = "Buffering ready in {0} seconds";
        private const string SUBSEQUENT_COUNTDOWN_AUTOMATION_MESSAGE = "{0}";
        // ReSharper restore InconsistentNaming

        private Uri _tipsLocation;
        private IMessenger _messenger;
        private Action _checkHistoryItems;
        private Action _countDown;
        private AsyncCallback _checkHistoryItemsCallback;
        private IHistoryList _historyList;
        private Dispatcher _dispatcher;

        public Uri TipsLocation
        {
            get { return _tipsLocation; }
        }

        private string _displayText;
        public string DisplayText
        {
            get
            {
                return _displayText;
            }
            private set
            {
                _displayText = value;
                RaisePropertyChanged("DisplayText");
            }
        }

        private string _countdownAutomationText;
        public string CountdownAutomationText
        {
            get
            {
                return _countdownAutomationText;
            }
            private set
            {
                _countdownAutomationText = value;
                RaisePropertyChanged("CountdownAutomationText");
            }
        }

        public bool IsTipsNotVisible
        {
            get
            {
                return TipsLocation == null;
            }
        }

        public QuickStartWizardStartStationWaitStateViewModel()
        {
            // `_tipsLocation` is still null here, so this first call always sets an empty text.
            SetDisplayText();

            _tipsLocation = ApplicationBrand.Current.WizardTipsResourcesLink;

            // Design mode stops here, with no services resolved and no polling started.
            if (IsInDesignMode) return;

            _messenger = ViewModelContainer.Resolve<IMessenger>();
            _dispatcher = ViewModelContainer.Resolve<Dispatcher>();
            _historyList = ViewModelContainer.Resolve<IHistoryList>();

            // Now that the tips link is set, this call shows the tips sentence if a link exists.
            SetDisplayText();
            CountdownAutomationText = DisplayText;
            _countDown = DoCountDown;
            // Delegates are kept in fields so the same instances are passed to `BeginInvoke` as
            // the work and as the async state.
            _checkHistoryItemsCallback = CheckHistoryItemsCallback;

            _checkHistoryItems = CheckIfHistoryItemsExist;
            // Runs the polling loop on a thread-pool thread. `CheckHistoryItemsCallback` fires
            // when the loop returns.
            _checkHistoryItems.BeginInvoke(_checkHistoryItemsCallback, _checkHistoryItems);
        }

        private void SetDisplayText()
        {
            if (IsTipsNotVisible)
            {
                DisplayText = "";
                return;
            }
            DisplayText = "While we wait for the station to start and stream to buffer, please review some more tips.";
        }

        private void CheckIfHistoryItemsExist()
        {
            int count = 0;
            // The loop returns only once the history list reports at least one item; until then it
            // re-queries every `POLL_INTERVAL` ms.
            while (true)
            {
                count = _historyList.RetrieveItems().Count();
                if (count > 0)
                {
                    return;
                }
                Thread.Sleep(POLL_INTERVAL);
            }
        }

        private void CheckHistoryItemsCallback(IAsyncResult result)
        {
            // Chains the countdown as the next async step; `CountDownCallback` fires when the
            // countdown ends.
            _countDown.BeginInvoke(new AsyncCallback(CountDownCallback), _countDown);
        }

        private bool _firstMessageDisplayed;
        private void DoCountDown()
        {
            // Runs 16 ticks, 15 down to 0, with a sleep after each tick including 0, so the
            // transition follows about 16 s after the first tick.
            for (int x = COUNTDOWN_COUNT; x > -1; x--)
            {
                // The first tick gives the full sentence, for example "Buffering ready in 15
                // seconds"; later ticks give only the number, such as "14". The flag is never
                // reset.
                if (!_firstMessageDisplayed)
                {
                    _firstMessageDisplayed = true;
                    CountdownAutomationText = 
                        string.Format(CultureInfo.CurrentCulture, FIRST_COUNTDOWN_AUTOMATION_MESSAGE, x);
                }
                else
                {
                    CountdownAutomationText =
                        string.Format(CultureInfo.CurrentCulture, SUBSEQUENT_COUNTDOWN_AUTOMATION_MESSAGE, x);
                }
                
                DisplayText =
                    string.Format(CultureInfo.CurrentCulture, COUNTDOWN_MESSAGE, x);

                Thread.Sleep(COUNTDOWN_INTERVAL);
            }
        }

        private void CountDownCallback(IAsyncResult result)
        {
            SignalStateTransition();
        }

        private void SignalStateTransition()
        {
            // `Invoke` runs synchronously on the UI dispatcher, so message receivers run on the UI
            // thread rather than on the countdown's pool thread.
            _dispatcher.Invoke(
                new Action(
                    () =>
                    _messenger.Send(new StartStationWaitStateCompleteMessage())), new object[0]);
        }
    }
}
