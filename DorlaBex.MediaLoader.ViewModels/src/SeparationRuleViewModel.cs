/*
 * Lets a view edit one separation rule by wrapping an ISeparationRule; every property reads from
 * and writes to that rule instead of holding its own state. A rename is not applied directly. It
 * is sent as a message with a callback, and only a true answer changes the name and raises a
 * notification. Each of the four repeat limits can be edited whole as a TimeSpan, or as separate
 * days, hours and minutes parts that rebuild the span. In design mode a sample rule with fixed
 * values replaces the real one.
 */
using System;
using MediaLoader.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.Callezo.Core;
using System.Windows.Threading;
using Evlalio.Utilities.Threading;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class SeparationRuleViewModel : ViewModelBase, ISeparationRule
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Outside design mode the argument is checked, and whatever exception
        /// ErrorGenerator.NullException returns is thrown. In design mode the argument is ignored
        /// and a sample rule is built so the designer has values to show.
        /// </summary>
        public SeparationRuleViewModel(ISeparationRule separationRuleInfo)
        {
            if (!IsInDesignMode)
            {
                ArgumentException exception = ErrorGenerator.NullException(separationRuleInfo, "separationRuleInfo");
                if (exception != null)
                    throw exception;

                SeparationRule = separationRuleInfo;
            }
            else
            {
                // Fixed sample limits of one, two, three and four days, hours and minutes for
                // album, artist, title and track respectively.
                this.SeparationRule = new global::MediaLoader.Model.SeparationRule(123456)
                {
                    Name = "Design Rule",
                    AlbumRepeatLimit = new TimeSpan(1, 1, 1, 0),
                    ArtistRepeatLimit = new TimeSpan(2, 2, 2, 0),
                    TitleRepeatLimit = new TimeSpan(3, 3, 3, 0),
                    TrackRepeatLimit = new TimeSpan(4, 4, 4, 0)
                };
            }
        }

        #endregion

        #region WRAP MODEL PROPERTIES

        /// <summary>
        /// Assigned only in the constructor; every other member reads through it.
        /// </summary>
        public ISeparationRule SeparationRule { get; private set; }


        public string Name
        {
            get { return this.SeparationRule.Name; }
            set
            {
                // Setting the current name does nothing. A different name is not stored yet but is
                // offered to message recipients through the default messenger.
                if (this.SeparationRule.Name != value)
                {
                    NotificationMessageAction<bool> message = new NotificationMessageAction<bool>(value, (callback) =>
                    {
                        // The recipient decides: true stores the name, while false, or no call at
                        // all, leaves the rule and the view unchanged.
                        if (callback)
                        {
                            this.SeparationRule.Name = value;

                            // The notification is queued on the dispatcher of whichever thread
                            // runs the callback, so it is raised after the callback returns.
                            Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(() =>
                            {
                                this.AssignThreadName();
                                this.RaisePropertyChanged("Name");
                            }));
                        }
                    });

                    Messenger.Default.Send<NotificationMessageAction<bool>>(message);
                }
            }
        }

        #region AlbumRepeatLimit

        public int AlbumRepeatDays
        {
            get { return this.SeparationRule.AlbumRepeatLimit.Days; }
            // Rebuilds the limit from the new days plus the current hours and minutes, dropping
            // seconds and milliseconds. Example: a limit of 1.02:03:45 with days set to 3 becomes
            // 3.02:03:00.
            set
            {
                if (this.SeparationRule.AlbumRepeatLimit.Days != value)
                    this.SeparationRule.AlbumRepeatLimit = new TimeSpan(value, this.AlbumRepeatHours, this.AlbumRepeatMinutes, 0);
            }
        }

        public int AlbumRepeatHours
        {
            get { return this.SeparationRule.AlbumRepeatLimit.Hours; }
            set
            {
                // TimeSpan normalises out-of-range parts. Hours set to 30 on 1.00:00:00 gives
                // 2.06:00:00, so Days then reads 2 and Hours reads 6.
                if (this.SeparationRule.AlbumRepeatLimit.Hours != value)
                    this.SeparationRule.AlbumRepeatLimit = new TimeSpan(this.AlbumRepeatDays, value, this.AlbumRepeatMinutes, 0);
            }
        }

        public int AlbumRepeatMinutes
        {
            get { return this.SeparationRule.AlbumRepeatLimit.Minutes; }
            set
            {
                // None of the part setters raises PropertyChanged, neither for the part nor for
                // the whole limit.
                if (this.SeparationRule.AlbumRepeatLimit.Minutes != value)
                    this.SeparationRule.AlbumRepeatLimit = new TimeSpan(this.AlbumRepeatDays, this.AlbumRepeatHours, value, 0);
            }
        }



        public TimeSpan AlbumRepeatLimit
        {
            get { return this.SeparationRule.AlbumRepeatLimit; }
            set
            {
                // Raises PropertyChanged only for the whole limit; the days, hours and minutes
                // properties get no notification.
                if (this.SeparationRule.AlbumRepeatLimit != value)
                {
                    this.SeparationRule.AlbumRepeatLimit = value;
                    this.RaisePropertyChanged("AlbumRepeatLimit");
                }
            }
        }

        #endregion

        #region ArtistRepeatLimit

        public int ArtistRepeatDays
        {
            get { return this.SeparationRule.ArtistRepeatLimit.Days; }
            set
            {
                // Same rebuild as the album parts, applied to the artist limit; seconds are
                // dropped here too.
                if (this.SeparationRule.ArtistRepeatLimit.Days != value)
                    this.SeparationRule.ArtistRepeatLimit = new TimeSpan(value, this.ArtistRepeatHours, this.ArtistRepeatMinutes, 0);
            }
        }

        public int ArtistRepeatHours
        {
            get { return this.SeparationRule.ArtistRepeatLimit.Hours; }
            set
            {
                if (this.SeparationRule.ArtistRepeatLimit.Hours != value)
                    this.SeparationRule.ArtistRepeatLimit = new TimeSpan(this.ArtistRepeatDays, value, this.ArtistRepeatMinutes, 0);
            }
        }

        public int ArtistRepeatMinutes
        {
            get { return this.SeparationRule.ArtistRepeatLimit.Minutes; }
            set
            {
                if (this.SeparationRule.ArtistRepeatLimit.Minutes != value)
                    this.SeparationRule.ArtistRepeatLimit = new TimeSpan(this.ArtistRepeatDays, this.ArtistRepeatHours, value, 0);
            }
        }



        public TimeSpan ArtistRepeatLimit
        {
            get { return this.SeparationRule.ArtistRepeatLimit; }
            set
            {
                // As with the album limit, only this property's name is raised.
                if (this.SeparationRule.ArtistRepeatLimit != value)
                {
                    this.SeparationRule.ArtistRepeatLimit = value;
                    this.RaisePropertyChanged("ArtistRepeatLimit");
                }
            }
        }

        #endregion

        #region TitleRepeatLimit

        public int TitleRepeatDays
        {
            get { return this.SeparationRule.TitleRepeatLimit.Days; }
            set
            {
                // Same rebuild as the album parts, applied to the title limit.
                if (this.SeparationRule.TitleRepeatLimit.Days != value)
                    this.SeparationRule.TitleRepeatLimit = new TimeSpan(value, this.TitleRepeatHours, this.TitleRepeatMinutes, 0);
            }
        }

        public int TitleRepeatHours
        {
            get { return this.SeparationRule.TitleRepeatLimit.Hours; }
            set
            {
                if (this.SeparationRule.TitleRepeatLimit.Hours != value)
                    this.SeparationRule.TitleRepeatLimit = new TimeSpan(this.TitleRepeatDays, value, this.TitleRepeatMinutes, 0);
            }
        }

        public int TitleRepeatMinutes
        {
            get { return this.SeparationRule.TitleRepeatLimit.Minutes; }
            set
            {
                if (this.SeparationRule.TitleRepeatLimit.Minutes != value)
                    this.SeparationRule.TitleRepeatLimit = new TimeSpan(this.TitleRepeatDays, this.TitleRepeatHours, value, 0);
            }
        }



        public TimeSpan TitleRepeatLimit
        {
            get { return this.SeparationRule.TitleRepeatLimit; }
            set
            {
                if (this.SeparationRule.TitleRepeatLimit != value)
                {
                    this.SeparationRule.TitleRepeatLimit = value;
                    this.RaisePropertyChanged("TitleRepeatLimit");
                }
            }
        }

        #endregion

        #region TrackRepeatLimit

        public int TrackRepeatDays
        {
            get { return this.SeparationRule.TrackRepeatLimit.Days; }
            set
            {
                // Same rebuild as the album parts, applied to the track limit.
                if (this.SeparationRule.TrackRepeatLimit.Days != value)
                    this.SeparationRule.TrackRepeatLimit = new TimeSpan(value, this.TrackRepeatHours, this.TrackRepeatMinutes, 0);
            }
        }

        public int TrackRepeatHours
        {
            get { return this.SeparationRule.TrackRepeatLimit.Hours; }
            set
            {
                if (this.SeparationRule.TrackRepeatLimit.Hours != value)
                    this.SeparationRule.TrackRepeatLimit = new TimeSpan(this.TrackRepeatDays, value, this.TrackRepeatMinutes, 0);
            }
        }

        public int TrackRepeatMinutes
        {
            get { return this.SeparationRule.TrackRepeatLimit.Minutes; }
            set
            {
                if (this.SeparationRule.TrackRepeatLimit.Minutes != value)
                    this.SeparationRule.TrackRepeatLimit = new TimeSpan(this.TrackRepeatDays, this.TrackRepeatHours, value, 0);
            }
        }



        public TimeSpan TrackRepeatLimit
        {
            get { return this.SeparationRule.TrackRepeatLimit; }
            set
            {
                // Only this property's name is raised, not its parts.
                if (this.SeparationRule.TrackRepeatLimit != value)
                {
                    this.SeparationRule.TrackRepeatLimit = value;
                    this.RaisePropertyChanged("TrackRepeatLimit");
                }
            }
        }

        #endregion

        #endregion

        #region PUBLIC METHODS

        public Guid SeparationRuleId
        {
            get { return SeparationRule.SeparationRuleId; }
        }

        public override string ToString()
        {
            // Fixed text, independent of the rule's name.
            return "Separation rule item";
        }

        public bool CanEdit()
        {
            // Both permission checks are answered by the wrapped rule; the view model adds no
            // conditions of its own.
            return SeparationRule.CanEdit();
        }

        public bool CanRename()
        {
            return SeparationRule.CanRename();
        }

        #endregion
    }
}
