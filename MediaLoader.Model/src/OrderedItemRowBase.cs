/*
 * Base for ordered rows that link an item id to a media item id with a sort position. Identity is
 * the ItemId: Equals and GetHashCode treat rows with the same non-empty ItemId as equal. The data
 * contract serializes the two id fields directly by name and SortValue through its property, so
 * the ids stay read-only to callers yet survive serialization.
 */
using System;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
	[DataContract]
	public class OrderedItemRowBase
	{
		#region Fields

		[DataMember(Name = "ItemId")]
		private Guid _itemId;

		[System.Runtime.Serialization.DataMember(Name = "MediaItemId")]
		private Guid _mediaItemId;

		private double _sortValue;

		#endregion

		#region ctors

		/// <summary>
		/// Gives a fresh ItemId but leaves MediaItemId empty and SortValue at 0.
		/// </summary>
		public OrderedItemRowBase()
		{
			_itemId = Guid.NewGuid();
		}

		public OrderedItemRowBase(Guid mediaItemId, double sortValue)
		{
			_itemId = Guid.NewGuid();
			_mediaItemId = mediaItemId;
			_sortValue = sortValue;
		}

		/// <summary>
		/// Copies OrderedItemId rather than creating a new Guid, so rows built from the same
		/// ordered item compare equal.
		/// </summary>
		public OrderedItemRowBase(IOrderedMediaItem sourceItem)
		{
			_itemId = sourceItem.OrderedItemId;
			_mediaItemId = sourceItem.Item.MediaItemId;
			_sortValue = sourceItem.Order;
		}

		public OrderedItemRowBase(Guid itemId, Guid mediaItemId, double sortValue)
		{
			_itemId = itemId;
			_mediaItemId = mediaItemId;
			_sortValue = sortValue;
		}

		#endregion

		#region EqualityOverrides

		public override bool Equals(object obj)
		{
			bool isEqual = false;
			if (object.ReferenceEquals(this, obj))
			{
				isEqual = true;
			}
			else if (obj == null)
			{
				isEqual = false;
			}
			else if (this.ItemId == Guid.Empty)
			{
				isEqual = false;
			}
			else
			{
				OrderedItemRowBase mr = obj as OrderedItemRowBase;
				if (mr != null)
				{
					if (this.ItemId == mr.ItemId)
					{
						isEqual = true;
					}
				}
			}
			return isEqual;
		}

		public override int GetHashCode()
		{
			if (this.ItemId == Guid.Empty)
			{
				return base.GetHashCode();
			}
			else
			{
				return this.ItemId.GetHashCode();
			}
		}

		#endregion

		#region properties

		public virtual Guid ItemId
		{
			get { return _itemId; }
		}

		public virtual Guid MediaItemId
		{
			get { return _mediaItemId; }
		}

		[DataMember(Name = "SortValue")]
		public virtual double SortValue
		{
			get { return _sortValue; }
			set { _sortValue = value; }
		}

		#endregion
	}
}
