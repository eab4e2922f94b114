using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DorlaBex.Callezo.DataStructureExtensions
{
	/// <summary>
	/// Adds, removes and replaces several items of a collection in one call.
	/// </summary>
	public static class ObservableCollectionExtensions
	{
		/// <summary>
		/// Adds the items at the end, in their order.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items.ToList())
			{
				collection.Add(item);
			}
		}

		/// <summary>
		/// Removes each of the items that the collection holds; the others are ignored.
		/// </summary>
		public static void RemoveRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
		{
			// Copied first, since the items may be a query over the collection itself.
			foreach (var item in items.ToList())
			{
				collection.Remove(item);
			}
		}

		/// <summary>
		/// Replaces the content of the collection with the items.
		/// </summary>
		public static void SetRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
		{
			var newItems = items.ToList();
			collection.Clear();
			foreach (var item in newItems)
			{
				collection.Add(item);
			}
		}
	}
}
