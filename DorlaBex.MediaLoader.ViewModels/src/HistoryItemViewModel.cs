/*
 * Wraps a read-only history record for display, passing most properties straight through to it.
 * The only mutable state is Selected, which raises a change notification. The constructor throws
 * if no record is given, so every getter can rely on historyItem being present.
 */
using System;
using System.Globalization;
using GalaSoft.MvvmLight;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class HistoryItemViewModel : ViewModelBase
    {
        // Fields
        readonly IHistoryItemImmutable historyItem;
        bool selected;

        public Guid PlayedItemId { get { return historyItem.MediaItemId; } }

        public DateTime DatePlayed { get { return historyItem.DatePlayed; } }

        public string Artist { get { return historyItem.Artist; } }

        public string Title { get { return historyItem.Title; } }

        public string ArtistTitle
        {
            get
            {
                // Example: Artist "A" and Title "B" give "A  - B", with two spaces because the
                // format's space is followed by the leading space of " - ". A null Artist with an
                // empty Title gives a single space.
                return String.Format(CultureInfo.CurrentCulture, "{0} {1}", Artist ?? String.Empty, String.IsNullOrEmpty(Title) ? String.Empty : String.Format(CultureInfo.CurrentCulture, " - {0}", Title));
            }
        }

        public TimeSpan? Duration { get { return historyItem.Duration; } }

        public string FormattedDuration { get { return TimeSpanFormatter.FormatDuration(historyItem.Duration); } }

        public bool Selected
        {
            get { return this.selected; }
            set
            {
                // Raises the notification on every set, even when the value is unchanged.
                selected = value;
                RaisePropertyChanged("Selected");
            }
        }

        public int Performances { get { return historyItem.Performances; } }

        public HistoryItemViewModel(IHistoryItemImmutable historyItem)
        {
            // The check runs before the field is stored, so a null record never reaches the
            // instance.
            Exception ex = ErrorGenerator.NullException(historyItem, "historyItem");
            if (ex != null)
                throw ex;

            this.historyItem = historyItem;
        }

        public override string ToString()
        {
            // Reports only the selection state, not any field of the wrapped record.
            if (!this.Selected)
                return "Item Not Selected";
            return "Item Selected";
        }

    }
}
