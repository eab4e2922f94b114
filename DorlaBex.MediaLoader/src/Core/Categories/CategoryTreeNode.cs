/*
 * Keeps one category in an in-memory tree. Each node links to a single parent and a set of child
 * nodes, and reports child additions and removals through ChildrenChanged. A lock guards the child
 * set, and Children hands out a copy of it. The event is raised after the lock is released, and
 * only when the set actually changed.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    using System.Collections.Generic;
    using System.Linq;

    internal class CategoryTreeNode : ICategoryTreeNode
    {
        private readonly object _locker = new object();
        private readonly ICategoryReadOnly _category;
        private ICategoryTreeNode _parent;
        private readonly HashSet<ICategoryTreeNode> _children;

        /// <summary>
        /// No handler can be subscribed while the constructor runs, so attaching the initial
        /// children raises no ChildrenChanged notifications.
        /// </summary>
        public CategoryTreeNode(ICategoryReadOnly category, IEnumerable<CategoryTreeNode> children)
        {
            _category = category;
            _children = new HashSet<ICategoryTreeNode>();
            // create and add the selected category and it's children
            foreach (var child in children)
                AddChild(child);
        }

        public ICategoryReadOnly Category
        {
            get
            {
                return _category;
            }
        }

        public ICategoryTreeNode Parent 
        {
            get
            {
                return _parent;
            }
            // The parent can be assigned only once. Assigning the same value again does nothing,
            // but any other value after a non-null parent throws, and that includes null.
            internal set
            {
                if (_parent != value)
                {
                    // if parent isn't null, then set is being set for the second time,
                    // throw an exception if set to something different than current parent
                    if (_parent != null)
                        throw new InvalidOperationException("Parent can only be set once!");
                    _parent = value;
                }
            }
        }

        public IEnumerable<ICategoryTreeNode> Children 
        {
            get
            {
                lock (_locker)
                {
                    // Returning a copy lets callers enumerate, or even add and remove children,
                    // without holding the lock and without getting a collection-modified error.
                    return _children.ToList();
                }
            }
        }

        internal void AddChild(CategoryTreeNode child)
        {
            var childAdded = false;
            lock (_locker)
            {
                // The parent is set first, so a child that already belongs to another node throws
                // here and is never added to this set.
                child.Parent = this;
                childAdded = _children.Add(child);
            }

            if (childAdded)
                RaiseChangedEvent(SetChangedAction.Add, child);
        }

        internal void RemoveChild(ICategoryTreeNode child)
        {
            var removed = false;
            lock (_locker)
            {
                removed = _children.Remove(child);
            }

            if (removed)
                RaiseChangedEvent(SetChangedAction.Remove, child);
        }

        public event EventHandler<SetChangedEventArgs<ICategoryTreeNode>> ChildrenChanged;

        private void RaiseChangedEvent(SetChangedAction action, ICategoryTreeNode changedItem)
        {
            var handler = ChildrenChanged;
            if (handler != null)
                handler.Invoke(this, new SetChangedEventArgs<ICategoryTreeNode>(action, new[] { changedItem }));
        }
    }
}
