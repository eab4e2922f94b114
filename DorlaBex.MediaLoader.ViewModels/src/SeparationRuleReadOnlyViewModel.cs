/*
 * Wraps one ISeparationRuleReadOnly for display. It passes its values through and splits each of
 * the four repeat limits (album, artist, title and track) into day, hour and minute parts for
 * separate binding. It listens to the model's PropertyChanged event and re-raises it, adding the
 * three part names whenever a limit changes, so those derived values refresh too. In design mode
 * it wraps a new empty model instance instead of checking an argument.
 */
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using GalaSoft.MvvmLight;
using System;
using System.ComponentModel;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Because it implements ISeparationRuleReadOnly itself, an instance can be passed anywhere
    /// that interface is expected, for example to commands that only read SeparationRuleId or call
    /// CanEdit.
    /// </summary>
    public class SeparationRuleReadOnlyViewModel : ViewModelBase, ISeparationRuleReadOnly
    {
        public SeparationRuleReadOnlyViewModel(ISeparationRuleReadOnly separationRuleInfo)
        {
            if (!IsInDesignMode)
            {
                // ErrorGenerator.NullException returns an exception to throw, or null when the
                // argument is usable.
                var nullEx = ErrorGenerator.NullException(separationRuleInfo, "separationRuleInfo");

                if (nullEx != null)
                {
                    throw nullEx;
                }

                // The subscription that follows casts this value to the concrete
                // MediaLoader.Model.SeparationRuleReadOnly type, so only that model type can be
                // wrapped outside design mode.
                SeparationRule = separationRuleInfo;

                // The Model type must support raising of the PropertyChanged event, so we will 
                // wire up an event handler.
                (SeparationRule as global::MediaLoader.Model.SeparationRuleReadOnly).PropertyChanged += new PropertyChangedEventHandler(SeparationRuleReadOnlyViewModel_PropertyChanged);
            }
            else
            {
                SeparationRule = new global::MediaLoader.Model.SeparationRuleReadOnly();
            }
        }

        private void SeparationRuleReadOnlyViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseNotifyPropertyChangedEvents(e);
        }

        public ISeparationRuleReadOnly SeparationRule { get; private set; }

        public string Name
        {
            get
            {
                return SeparationRule.Name;
            }
        }

        public int AlbumRepeatDays
        {
            get
            {
                // These are TimeSpan components, not totals. For a limit of 1.02:30:45, Days is 1,
                // Hours is 2 and Minutes is 30, and the 45 seconds are dropped.
                return SeparationRule.AlbumRepeatLimit.Days;
            }
        }

        public int AlbumRepeatHours
        {
            get
            {
                return SeparationRule.AlbumRepeatLimit.Hours;
            }
        }

        public int AlbumRepeatMinutes
        {
            get
            {
                return SeparationRule.AlbumRepeatLimit.Minutes;
            }
        }

        public TimeSpan AlbumRepeatLimit
        {
            get
            {
                return SeparationRule.AlbumRepeatLimit;
            }
        }

        public int ArtistRepeatDays
        {
            get
            {
                return SeparationRule.ArtistRepeatLimit.Days;
            }
        }

        public int ArtistRepeatHours
        {
            get
            {
                return SeparationRule.ArtistRepeatLimit.Hours;
            }
        }

        public int ArtistRepeatMinutes
        {
            get
            {
                return SeparationRule.ArtistRepeatLimit.Minutes;
            }
        }

        public TimeSpan ArtistRepeatLimit
        {
            get
            {
                return SeparationRule.ArtistRepeatLimit;
            }
        }

        public int TitleRepeatDays
        {
            get
            {
                return SeparationRule.TitleRepeatLimit.Days;
            }
        }

        public int TitleRepeatHours
        {
            get
            {
                return SeparationRule.TitleRepeatLimit.Hours;
            }
        }

        public int TitleRepeatMinutes
        {
            get
            {
                return SeparationRule.TitleRepeatLimit.Minutes;
            }
        }

        public TimeSpan TitleRepeatLimit
        {
            get
            {
                return SeparationRule.TitleRepeatLimit;
            }
        }

        public int TrackRepeatDays
        {
            get
            {
                return SeparationRule.TrackRepeatLimit.Days;
            }
        }

        public int TrackRepeatHours
        {
            get
            {
                return SeparationRule.TrackRepeatLimit.Hours;
            }
        }

        public int TrackRepeatMinutes
        {
            get
            {
                return SeparationRule.TrackRepeatLimit.Minutes;
            }
        }

        public TimeSpan TrackRepeatLimit
        {
            get
            {
                return SeparationRule.TrackRepeatLimit;
            }
        }

        public Guid SeparationRuleId
        {
            get
            {
                return SeparationRule.SeparationRuleId;
            }
        }

        /// <summary>
        /// Delegates to the wrapped rule, so edit permission is decided entirely by the model.
        /// </summary>
        public bool CanEdit()
        {
            return SeparationRule.CanEdit();
        }

        public override string ToString()
        {
            // Returns fixed text whatever rule is wrapped.
            return "Separation rule item";
        }
        
        private void RaiseNotifyPropertyChangedEvents(PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            string[] dependentProperties = null;

            // Maps a changed limit to the names of its three derived parts. Any other name is
            // forwarded on its own, which works because the pass-through properties use the
            // model's own names.
            switch (propertyName)
            {
                case "AlbumRepeatLimit":
                    dependentProperties = new string[] { "AlbumRepeatDays", "AlbumRepeatHours", "AlbumRepeatMinutes" };
                    break;
                case "ArtistRepeatLimit":
                    dependentProperties = new string[] { "ArtistRepeatDays", "ArtistRepeatHours", "ArtistRepeatMinutes" };
                    break;
                case "TitleRepeatLimit":
                    dependentProperties = new string[] { "TitleRepeatDays", "TitleRepeatHours", "TitleRepeatMinutes" };
                    break;
                case "TrackRepeatLimit":
                    dependentProperties = new string[] { "TrackRepeatDays", "TrackRepeatHours", "TrackRepeatMinutes" };
                    break;
                default:
                    break;
            }

            // The original name is raised first, followed by the parts. A change to
            // AlbumRepeatLimit therefore raises AlbumRepeatLimit, AlbumRepeatDays,
            // AlbumRepeatHours and AlbumRepeatMinutes, in that order.
            RaisePropertyChanged(propertyName);

            if (dependentProperties != null)
            {
                foreach (var propertyNameChanged in dependentProperties)
                {
                    RaisePropertyChanged(propertyNameChanged);
                }
            }
        }
    }
}
