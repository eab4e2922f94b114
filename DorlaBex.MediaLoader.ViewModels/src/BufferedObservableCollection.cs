using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// An observable collection whose range operations change all items first and then raise a
    /// single reset notification, so bound lists redraw once per batch instead of once per item.
    /// </summary>
    public class BufferedObservableCollection<T> : ObservableCollection<T>
    {
        public BufferedObservableCollection()
        {
        }

        public BufferedObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            InsertRange(Count, items);
        }

        public void InsertRange(int index, IEnumerable<T> items)
        {
            CheckReentrancy();
            // Copied first, since the items may be a query over this collection.
            var newItems = items.ToList();
            if (newItems.Count == 0)
            {
                return;
            }
            foreach (var item in newItems)
            {
                Items.Insert(index++, item);
            }
            RaiseReset();
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            bool removed = false;
            foreach (var item in items.ToList())
            {
                removed |= Items.Remove(item);
            }
            if (removed)
            {
                RaiseReset();
            }
        }

        public void SetRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            var newItems = items.ToList();
            Items.Clear();
            foreach (var item in newItems)
            {
                Items.Add(item);
            }
            RaiseReset();
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
