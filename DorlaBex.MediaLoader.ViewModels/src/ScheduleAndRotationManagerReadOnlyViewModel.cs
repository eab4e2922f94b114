/*
 * Exposes a resolved IScheduleAndRotationManagerReadOnly to bindings. Its properties read and
 * write straight through to that object, and its PropertyChanged events are re-raised here when
 * the name matches a public property of this class. Cleanup detaches that handler. In design mode
 * nothing is resolved and no handler is attached.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using Unity;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Provide a container for ISchedulAndRotationManagerReadOnly.
    /// </summary>
    public class ScheduleAndRotationManagerReadOnlyViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned only outside design mode; every property and Cleanup goes through it.
        /// </summary>
        IScheduleAndRotationManagerReadOnly _schedule;

        public ScheduleAndRotationManagerReadOnlyViewModel()
        {
            if (!IsInDesignMode)
            {
                _schedule = DependencyInjectionContainer.GetContainer().Resolve<IScheduleAndRotationManagerReadOnly>();
                _schedule.PropertyChanged += SchedulePropertyChanged;
            }
        }

        #region Properties

        public bool LoopQueuePlaylist
        {
            get
            {
                return _schedule.LoopQueuePlaylist;
            }
            set
            {
                // Raises no notification itself; a change reaches bindings only when the schedule
                // raises PropertyChanged and SchedulePropertyChanged forwards it.
                _schedule.LoopQueuePlaylist = value;
            }
        }

        public bool EnableFailoverLogic
        {
            get
            {
                return _schedule.EnableFailoverLogic;
            }
            set
            {
                _schedule.EnableFailoverLogic = value;
            }
        }

        public IClockwheelReadOnly ActiveClockwheel
        {
            get
            {
                return _schedule.ActiveClockwheel;
            }
            set
            {
                _schedule.ActiveClockwheel = value;
            }
        }

        public IEnumerable<IClockwheelReadOnly> Clockwheels
        {
            get
            {
                return _schedule.Clockwheels;
            }
        }
        #endregion

        public override void Cleanup()
        {
            base.Cleanup();
            // Removes the handler added in the constructor, so the schedule no longer calls back
            // into this instance.
            _schedule.PropertyChanged -= SchedulePropertyChanged;
        }

        #region Private Methods

        void SchedulePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var type = typeof(ScheduleAndRotationManagerReadOnlyViewModel);
            // Matches by name against this class's public properties, inherited ones included. For
            // example "LoopQueuePlaylist" is forwarded, while a name with no matching property
            // here is dropped.
            var check = type.GetProperties()
                                .Any(x => x.Name == e.PropertyName);

            if (check)
            {
                RaisePropertyChanged(e.PropertyName);
            }
        }
        #endregion
    }
}
