/*
 * Wraps a media item with its own id and a double-precision order value. It also keeps an optional
 * back-reference to the LinkedListNode that holds it. Equality compares only OrderedItemId, so two
 * wrappers of the same media item with different ids are not equal.
 */
using System;
using System.Collections.Generic;
using MediaLoader.Model;
using NHibernate;
using NHibernate.Criterion;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.InstanceCaches;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class OrderedMediaItem : IOrderedMediaItem, IEquatable<OrderedMediaItem>
    {
        public Guid OrderedItemId { get; private set; }
        /// <summary>
        /// A double allows an order value to be placed between two existing ones.
        /// </summary>
        public double Order { get; internal set; }
        public IMediaItemReadOnly Item { get; private set; }
        /// <summary>
        /// Null until SetOwnerItem is called.
        /// </summary>
        internal LinkedListNode<OrderedMediaItem> OwnerItem { get; private set; }

        public OrderedMediaItem(Guid id, double order, IMediaItemReadOnly item)
        {
            OwnerItem = null;
            OrderedItemId = id;
            Order = order;
            Item = item;
        }

        #region IEquatable<OrderedMediaItem> Members

        public bool Equals(OrderedMediaItem other)
        {
            // Item and Order play no part in equality.
            return other != null && OrderedItemId == other.OrderedItemId;
        }

        #endregion

        internal void SetOwnerItem(LinkedListNode<OrderedMediaItem> ownerItem)
        {
            OwnerItem = ownerItem;
        }
    }
}
