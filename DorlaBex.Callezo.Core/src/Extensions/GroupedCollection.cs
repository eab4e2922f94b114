using System;
using System.Collections;
using System.Collections.Generic;

namespace DorlaBex.Callezo.DataStructureExtensions
{
	/// <summary>
	/// Splits a sequence into consecutive groups, read as the groups are enumerated. The first
	/// group holds the initial group size; each following group is twice as large as the one
	/// before, up to the maximum group size. With an initial size of 10 and a maximum of 1000, a
	/// caller gets its first items quickly and large sequences still go in large groups.
	/// </summary>
	public sealed class GroupedCollection<T> : IEnumerable<IEnumerable<T>>
	{
		private readonly IEnumerable<T> source;
		private readonly int initialGroupSize;
		private readonly int maxGroupSize;

		public GroupedCollection(IEnumerable<T> source, int groupSize)
			: this(source, groupSize, groupSize)
		{
		}

		public GroupedCollection(IEnumerable<T> source, int initialGroupSize, int maxGroupSize)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (initialGroupSize < 1)
			{
				throw new ArgumentOutOfRangeException("initialGroupSize");
			}
			if (maxGroupSize < initialGroupSize)
			{
				throw new ArgumentOutOfRangeException("maxGroupSize");
			}

			this.source = source;
			this.initialGroupSize = initialGroupSize;
			this.maxGroupSize = maxGroupSize;
		}

		public IEnumerator<IEnumerable<T>> GetEnumerator()
		{
			int groupSize = initialGroupSize;
			var group = new List<T>(groupSize);

			foreach (T item in source)
			{
				group.Add(item);
				if (group.Count == groupSize)
				{
					yield return group;

					groupSize = (int)Math.Min((long)groupSize * 2, maxGroupSize);
					group = new List<T>(groupSize);
				}
			}

			// The last group holds what is left; an empty sequence gives no group at all.
			if (group.Count > 0)
			{
				yield return group;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// Groups a sequence through <see cref="GroupedCollection{T}"/>.
	/// </summary>
	public static class GroupedCollectionExtensions
	{
		/// <summary>
		/// Groups of groupSize items; the last group may be smaller.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> GetGroupedEnumerators<T>(this IEnumerable<T> source, int groupSize)
		{
			return new GroupedCollection<T>(source, groupSize);
		}

		/// <summary>
		/// Groups that start at initialGroupSize items and double up to maxGroupSize items.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> GetGroupedEnumerators<T>(this IEnumerable<T> source, int initialGroupSize, int maxGroupSize)
		{
			return new GroupedCollection<T>(source, initialGroupSize, maxGroupSize);
		}
	}
}
