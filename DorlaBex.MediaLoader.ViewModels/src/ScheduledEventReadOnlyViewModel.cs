/*
 * Holds a read-only scheduled event with one instance date; both are set only by the constructor,
 * so one event can be wrapped several times with different dates.
 */
using System;
using GalaSoft.MvvmLight;

using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class ScheduledEventReadOnlyViewModel : ViewModelBase
    {
        public IScheduledEventReadOnly ScheduledEventReadOnly
        {
            get;
            private set;
        }

        public DateTime InstanceDate
        {
            get;
            private set;
        }

        public ScheduledEventReadOnlyViewModel(IScheduledEventReadOnly scheduledEventReadOnly, DateTime instanceDate)
        {
            ScheduledEventReadOnly = scheduledEventReadOnly;
            InstanceDate = instanceDate;
        }
    }
}
