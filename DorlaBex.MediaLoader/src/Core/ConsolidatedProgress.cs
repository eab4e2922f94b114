/*
 * Combines several progress objects into one that reports summed values and maxima. It is
 * indeterminate while any part is, and done while all parts are. Add and Remove change the list
 * under its lock and subscribe or unsubscribe to each part's event. Every change, including a
 * part's own event, raises ProgressChanged with a snapshot. With no parts it reports 0 of 0 and
 * done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// One progress over the operations running at a time: values and maxima are summed, it is
    /// indeterminate while any of them is, and done when all are (or none runs).
    /// </summary>
    public sealed class ConsolidatedProgress : INotifiableProgress
    {
        /// <summary>
        /// Also serves as the lock object for every read and change of the list.
        /// </summary>
        private readonly List<INotifiableProgress> items = new List<INotifiableProgress>();

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public int Value
        {
            // Each property takes the lock separately, so reading Value and then Maximum may see
            // different sets of parts.
            get { lock (items) { return items.Sum(x => x.Value); } }
        }

        public int Maximum
        {
            get { lock (items) { return items.Sum(x => x.Maximum); } }
        }

        public bool IsIndeterminate
        {
            get { lock (items) { return items.Any(x => x.IsIndeterminate); } }
        }

        public bool IsDone
        {
            get { lock (items) { return items.All(x => x.IsDone); } }
        }

        public void Add(INotifiableProgress progress)
        {
            lock (items)
            {
                items.Add(progress);
            }

            // Subscribed after the part is in the list, so its events always find it counted.
            progress.ProgressChanged += ItemProgressChanged;
            OnProgressChanged();
        }

        public void Remove(INotifiableProgress progress)
        {
            progress.ProgressChanged -= ItemProgressChanged;

            lock (items)
            {
                items.Remove(progress);
            }

            OnProgressChanged();
        }

        private void ItemProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnProgressChanged();
        }

        private void OnProgressChanged()
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                ProgressChangedEventArgs e;
                lock (items)
                {
                    // All four values come from one lock, so they describe the same set of parts.
                    // Parts at 3 of 10 and 5 of 20 give 8 of 30.
                    e = new ProgressChangedEventArgs(
                        items.Sum(x => x.Value), items.Sum(x => x.Maximum),
                        items.Any(x => x.IsIndeterminate), items.All(x => x.IsDone));
                }

                // Called outside the lock, so handlers do not run while the list is locked.
                handler(this, e);
            }
        }
    }
}
