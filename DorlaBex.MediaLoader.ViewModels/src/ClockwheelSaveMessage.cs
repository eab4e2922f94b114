/*
 * Messenger message carrying one editable clockwheel, held in the settable SeparationRule
 * property.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class ClockwheelSaveMessage
    {
        public IClockwheel SeparationRule { get; set; }

        public ClockwheelSaveMessage(IClockwheel clockwheelToEdit)
        {
            this.SeparationRule = clockwheelToEdit;
        }
    }
}
