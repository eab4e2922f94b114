using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Edits a switch playblock task: the clockwheel to switch to, chosen from the available ones.
    /// </summary>
    public sealed class SwitchPlayBlockTaskConfigViewModel : TaskConfigViewModel
    {
        private SwitchPlayblockTaskConfig switchPlayblockTaskConfig;

        public override TaskConfig TaskConfig
        {
            get { return switchPlayblockTaskConfig; }
            protected set { switchPlayblockTaskConfig = (SwitchPlayblockTaskConfig)value; }
        }

        public IEnumerable<IClockwheel> AvailableClockwheels { get; private set; }

        /// <summary>
        /// The clockwheel whose id the config holds; setting it stores its id and name.
        /// </summary>
        public IClockwheel SelectedClockwheel
        {
            get { return AvailableClockwheels.FirstOrDefault(x => x.ClockwheelId == switchPlayblockTaskConfig.ClockwheelId); }
            set
            {
                if (value != null)
                {
                    switchPlayblockTaskConfig.ClockwheelId = value.ClockwheelId;
                    switchPlayblockTaskConfig.ClockwheelName = value.Name;
                    RaisePropertyChanged(nameof(SelectedClockwheel));
                }
            }
        }

        public SwitchPlayBlockTaskConfigViewModel(SwitchPlayblockTaskConfig taskConfig, IEnumerable<IClockwheel> availableClockwheels)
        {
            TaskConfig = taskConfig;
            AvailableClockwheels = availableClockwheels.ToList();
        }
    }
}
