/*
 * Message carrying the id of the clockwheel to edit; the id is set at construction and the
 * property stays writable.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class ClockwheelEditMessage
    {
        public Guid ClockwheelId { get; set; }
        public ClockwheelEditMessage(Guid clockwheelToEditId)
        {
            ClockwheelId = clockwheelToEditId;
        }
    }
}
