using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	/// <summary>
	/// Manages selection behaivor of an ordered list
	/// </summary>
	public abstract class OrderedListSelectionManager<T> 
	{

	    /// <summary>
	    /// Holds the change id of the insert batch being tracked; null means no batch has been
	    /// matched yet.
	    /// </summary>
	    private Guid? currentChangeID;
		/// <summary>
		/// Set when the insert is expected at the top; compared with the first added item's
		/// MediaLocation, ignoring case.
		/// </summary>
		private string firstItem;
		/// <summary>
		/// Set when the insert is expected directly after this item; when both this and firstItem
		/// are null, the insert is expected at the front of an empty or matching list.
		/// </summary>
		private IOrderedMediaItem insertItemAfter;
	    private IList selectedItems;
	    private BufferedObservableCollection<T> bufferedObservableCollection;
		
		/// <summary>
		/// Converts to ordered media item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		protected abstract IOrderedMediaItem ConvertToOrderedMediaItem(T item);

		
		/// <summary>
		/// Configures the specified selected items.
		/// </summary>
		/// <param name="selectedItems">The selected items.</param>
        public void Configure(IList selectedItems, BufferedObservableCollection<T> bufferedObservableCollection)
		{
			this.bufferedObservableCollection = bufferedObservableCollection;
			this.selectedItems = selectedItems;
		}

		/// <summary>
		/// Starts the user insert action.
		/// </summary>
		/// <param name="insertItemAfter">The item to insert after.</param>
		public void StartUserInsertAction(IOrderedMediaItem insertItemAfter)
		{
			// Every start resets the previous tracking and the current selection, so only items
			// from the new insert get selected.
			StopUserInsertAction();
			Clear();
			this.insertItemAfter = insertItemAfter;
		}

		/// <summary>
		/// Starts the user insert action.
		/// </summary>
		/// <param name="firstItem">The first item.</param>
		public void StartUserInsertAction(string firstItem)
		{
			StopUserInsertAction();
			Clear();
			this.firstItem = firstItem;
		}

		/// <summary>
		/// Starts the user insert action, which will be placed at the end of the queue.
		/// </summary>
		public void StartUserInsertAction()
		{
			StopUserInsertAction();
			Clear();
		}

		/// <summary>
		/// Stops the user insert action.
		/// </summary>
		public void StopUserInsertAction()
		{
			currentChangeID = null;
			firstItem = null;
			insertItemAfter = null;
		}

		/// <summary>
		/// Selection action event handler
		/// </summary>
		/// <param name="sender"></param>
        /// <param name="e"></param>
        public void BufferedObservableCollectionSelectionChangedEventHandler(object sender, BufferedObservableCollectionSelectionChangedEventArgs<T> e)
		{
			HandleSelectionAction(e.ChangeId, e.Action, e.Items);
		}

        /// <summary>
        /// Processes the added items.
        /// </summary>
        /// <param name="changeID">The change ID.</param>
        /// <param name="items">The items.</param>
        private void ProcessAddedItems(Guid changeID, IEnumerable<T> items)
        {
            // A batch is tracked only when no other batch is active. The first batch that passes
            // the position check fixes currentChangeID, and later events with the same id keep
            // adding to the selection.
            if (items != null)
            {
                List<T> list = items.ToList();
                if (list.Count > 0)
                {
                    if (!currentChangeID.HasValue)
                    {
                        if (!string.IsNullOrEmpty(firstItem))
                        {
                            // Comparison is case-insensitive by upper-casing both sides, which
                            // suits Windows file paths.
                            if (ConvertToOrderedMediaItem(list[0]).Item.MediaLocation.ToUpperInvariant() == firstItem.ToUpperInvariant())
                            {
                                currentChangeID = changeID;
                            }
                        }
                        else
                        {
                            Guid orderedItemId = ConvertToOrderedMediaItem(list[0]).OrderedItemId;
                            if (insertItemAfter == null)
                            {
                                // With no anchor item, the batch counts only if the list is empty
                                // or the first new item is already at index 0.
                                if (bufferedObservableCollection.Count <= 0 || orderedItemId == ConvertToOrderedMediaItem(bufferedObservableCollection[0]).OrderedItemId)
                                {
                                    currentChangeID = changeID;
                                }
                            }
                            else
                            {
                                // If insertItemAfter is no longer in the list, IndexOf returns -1
                                // and the increment gives 0, so the check falls back to the start
                                // of the list.
                                T orderedList = bufferedObservableCollection.Where(x => insertItemAfter.OrderedItemId == ConvertToOrderedMediaItem(x).OrderedItemId).FirstOrDefault();
                                int currentIndex = bufferedObservableCollection.IndexOf(orderedList);
                                currentIndex++;
                                if (currentIndex < bufferedObservableCollection.Count && orderedItemId == ConvertToOrderedMediaItem(bufferedObservableCollection[currentIndex]).OrderedItemId)
                                {
                                    currentChangeID = changeID;
                                }
                            }
                        }
                    }
                    if (currentChangeID.HasValue && currentChangeID.Value == changeID)
                    {
                        // Batches of 1000 or more items are not selected, and tracking stops, so
                        // such an insert ends the whole action.
                        if (list.Count < 1000)
                        {
                            Select(list);
                        }
                        else
                        {
                            currentChangeID = null;
                        }
                    }
                }
            }   
        }
		
		/// <summary>
		/// Handles the selection action.
		/// </summary>
        /// <param name="changeID">The change ID.</param>
        /// <param name="action">The action.</param>
		/// <param name="items">The items.</param>
		private void HandleSelectionAction(Guid changeID, OrderedListSelectionAction action, IEnumerable<T> items)
		{
			switch (action)
			{
				case OrderedListSelectionAction.Add:
					ProcessAddedItems(changeID, items);
					break;

				// Removals and clears leave the selection and tracking state unchanged.
				case OrderedListSelectionAction.Remove:
					break;

				case OrderedListSelectionAction.Clear:
					break;
			}
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		private void Clear()
		{
			// Configure may not have been called yet; without a target list, selection changes are
			// ignored.
			if (selectedItems == null)
			{
				return;
			}
			selectedItems.Clear();
		}

		/// <summary>
		/// Selects the specified items.
		/// </summary>
		/// <param name="items">The items.</param>
		private void Select(IEnumerable<T> items)
		{
			if (selectedItems == null)
			{
				return;
			}

			foreach (T item in items)
			{
				selectedItems.Add(item);
			}
		}
	}
}
