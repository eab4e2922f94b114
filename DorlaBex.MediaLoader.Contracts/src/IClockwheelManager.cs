/*
 * Holds the editable clockwheels: Create makes one from a name, Retrieve looks one up by
 * identifier, and CanRemove pairs with Remove. The manager is IDisposable, so its owner must
 * dispose it.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IClockwheelManager : IDisposable
    {
        IEnumerable<IClockwheel> Clockwheels { get; }

        IClockwheel Create(string name);

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Clockwheel is in use</exception>
        void Remove(IClockwheel clockwheel);

        /// <exception cref="DorlaBex.MediaLoader.Contracts.RuleFailedException">Clockwheel is in use</exception>
        bool CanRemove(IClockwheel clockwheel);

        IClockwheel Retrieve(Guid clockwheelId);
    }
}
