using System;
using System.Collections.Generic;
using System.Linq;

namespace DorlaBex.Callezo.DataStructureExtensions
{
	/// <summary>
	/// Range removal and shuffling for collections and linked lists.
	/// </summary>
	public static class CollectionExtensions
	{
		private static readonly Random random = new Random();

		/// <summary>
		/// Removes the first occurrence of each of the given items; items not in the collection
		/// are passed over.
		/// </summary>
		public static void RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (T item in items.ToList())
			{
				collection.Remove(item);
			}
		}

		/// <summary>
		/// The nodes of the list from first to last.
		/// </summary>
		public static IEnumerable<LinkedListNode<T>> Nodes<T>(this LinkedList<T> list)
		{
			for (LinkedListNode<T> node = list.First; node != null; node = node.Next)
			{
				yield return node;
			}
		}

		/// <summary>
		/// Removes the given nodes; a node that is not in this list throws InvalidOperationException.
		/// </summary>
		public static void RemoveRange<T>(this LinkedList<T> list, IEnumerable<LinkedListNode<T>> nodes)
		{
			foreach (LinkedListNode<T> node in nodes.ToList())
			{
				list.Remove(node);
			}
		}

		/// <summary>
		/// Removes those of the given nodes that are still in this list and passes over the others.
		/// </summary>
		public static void SafeRemoveRange<T>(this LinkedList<T> list, IEnumerable<LinkedListNode<T>> nodes)
		{
			foreach (LinkedListNode<T> node in nodes.ToList())
			{
				if (node != null && node.List == list)
				{
					list.Remove(node);
				}
			}
		}

		/// <summary>
		/// The items in a random order (Fisher-Yates).
		/// </summary>
		public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
		{
			List<T> items = source.ToList();
			lock (random)
			{
				for (int i = items.Count - 1; i > 0; i--)
				{
					int j = random.Next(i + 1);
					T swap = items[i];
					items[i] = items[j];
					items[j] = swap;
				}
			}
			return items;
		}
	}
}
