/*
 * Builds a tree of category nodes from flat category rows, in which each row names its parent by
 * id and rows with no parent id become roots. The constructor builds the tree once, recursing from
 * each root row and looking categories up in the instance cache. CreateNodeByType picks each
 * node's class from the category's interfaces and type and, for folders, from the name of the root
 * above it. TreeNodes flattens the tree depth-first, and the two Handle methods search it to
 * detach removed nodes or to find parents for new ones.
 */
namespace DorlaBex.MediaLoader.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Contracts;
    using global::MediaLoader.Model;
    using Categories;
    using CategoryType = Contracts.CategoryType;

    internal class CategoryTree : ICategoryTree
    {
        private readonly ICategoryManagerAdvanced _categoryManager;
        /// <summary>
        /// Guards reads of _rootNodes. Only the snapshot copy in RootNodes is taken under it; walks
        /// over the nodes below the roots run outside it.
        /// </summary>
        private readonly object _locker = new object();
        /// <summary>
        /// Assigned only in BuildTree, which runs from the constructor, so the set of roots is
        /// fixed after construction and later changes happen below the roots.
        /// </summary>
        private IEnumerable<CategoryTreeNode> _rootNodes;

        public CategoryTree(
            ICategoryManagerAdvanced categoryManager,
            IEnumerable<CategoryRow> categoryRows,
            IInstanceCache<ICategoryReadOnly> categories)
        {
            _categoryManager = categoryManager;

            BuildTree(categoryRows, categories);
        }

        public IEnumerable<ICategoryTreeNode> RootNodes
        {
            get
            {
                lock (_locker)
                {
                    // Builds a new list on each call, so callers iterate a snapshot of the roots
                    // rather than the field itself.
                    return _rootNodes.Cast<ICategoryTreeNode>().ToList();
                }
            }
        }

        /// <summary>
        /// Lazy pre-order walk in which each node comes before its children. For roots A and B,
        /// where A has child A1 and A1 has child A2, the order is A, A1, A2, B. Every enumeration
        /// starts a fresh walk over the current tree.
        /// </summary>
        public IEnumerable<ICategoryTreeNode> TreeNodes
        {
            get
            {
                foreach (ICategoryTreeNode rootNode in RootNodes)
                {
                    IEnumerable<ICategoryTreeNode> childNodes =
                        WalkTreeNode(rootNode);

                    foreach (ICategoryTreeNode childNode in childNodes)
                    {
                        yield return childNode;
                    }
                }
            }
        }

        public void HandleRemovedCategories(IEnumerable<Guid> categoryIds)
        {
            // Matches by CategoryId against every node in the tree, roots included, and scans
            // categoryIds again for each node.
            IEnumerable<ICategoryTreeNode> categories = TreeNodes.Where(x => categoryIds.Contains(x.Category.CategoryId));

            foreach (ICategoryTreeNode category in categories)
            {
                // Root nodes have no parent and so stay in place. Any other match is detached from
                // its parent.
                if (category.Parent != null)
                    (category.Parent as CategoryTreeNode).RemoveChild(category);
            }
        }

        public void HandleAddedCategories(
            IEnumerable<CategoryRow> categoryRows)
        {
            // Materialized once so that the parent-in-batch lookup below sees the whole batch,
            // including rows that have already been added or dropped.
            var allRows = categoryRows.ToList();
            var rowsRemaining = new Queue<CategoryRow>(allRows);
            // Counts rows re-queued since the last successful add. Once it reaches the queue
            // length, every remaining row has been tried without progress.
            int deferredSinceLastAdd = 0;

            // Example: the batch is [C with parent B, B with parent A], and A is already in the
            // tree. C finds no parent, but B is in the batch, so C is re-queued; the counter is 1
            // against a queue of [B, C]. B attaches under A and resets the counter to 0, then C
            // finds B and attaches.
            while (rowsRemaining.Count > 0 && deferredSinceLastAdd < rowsRemaining.Count)
            {
                CategoryRow row = rowsRemaining.Dequeue();
                // Updates (a rename) come here too; a category already in the tree keeps its node.
                if (TreeNodes.Any(x => x.Category.CategoryId == row.CategoryId))
                    continue;
                // Category objects for additions come from the category manager, whereas the
                // constructor reads them from the instance cache.
                ICategoryReadOnly category = _categoryManager.FindById(row.CategoryId);
                // A row with no parent id matches no node and no batch row, so it is dropped.
                // Roots are created only by the constructor.
                ICategoryTreeNode parent =
                    TreeNodes.Where(x => x.Category.CategoryId == row.ParentCategoryId).FirstOrDefault();

                // A row whose parent is neither in the tree nor in this batch is dropped. One
                // whose parent is in the batch waits for the parent to be added. If that parent
                // never gets added, for example because its own parent is missing, the loop stops
                // once every remaining row has been re-queued without any row being added.
                if (parent == null)
                {
                    CategoryRow parentRow =
                        allRows.Where(x => x.CategoryId == row.ParentCategoryId).FirstOrDefault();

                    if (parentRow != null)
                    {
                        rowsRemaining.Enqueue(row);
                        deferredSinceLastAdd++;
                    }
                    continue;
                }

                // The new node starts with no children; children from the same batch attach to it
                // later in the loop. Its root name comes from walking up from the parent, and for
                // folders that name decides the node class.
                CategoryTreeNode node =
                    CreateNodeByType(RootNodeName(parent), category,
                    Enumerable.Empty<CategoryTreeNode>());

                (parent as CategoryTreeNode).AddChild(node);
                // Progress was made, so every deferred row gets another full round of attempts.
                deferredSinceLastAdd = 0;
            }
        }

        /// <summary>
        /// Recurses up Parent links to the node with no parent and returns that root's category
        /// name. For a folder F under a root named Playlists, it returns Playlists.
        /// </summary>
        private string RootNodeName(ICategoryTreeNode node)
        {
            if (node.Parent == null)
                return node.Category.Name;

            return RootNodeName(node.Parent);
        }

        private void BuildTree(
            IEnumerable<CategoryRow> categoryRows,
            IInstanceCache<ICategoryReadOnly> categories)
        {
            // Roots are the rows whose ParentCategoryId has no value.
            IEnumerable<CategoryRow> rootRows =
                categoryRows.Where(x => !x.ParentCategoryId.HasValue);

            // Each root passes its own row name down as the root name for its whole subtree. Roots
            // whose category is not in the cache are left out.
            _rootNodes =
                (from row in rootRows
                 let node = BuildNode(row.Name, row, categoryRows, categories)
                 where node != null
                 select node).ToList();
        }

        private IEnumerable<CategoryTreeNode> BuildChildren(
            string rootNodeName,
            CategoryRow parentRow,
            IEnumerable<CategoryRow> categoryRows,
            IInstanceCache<ICategoryReadOnly> categories)
        {
            // Scans all rows for each parent, so building the tree costs one pass over the rows
            // per node.
            IEnumerable<CategoryRow> children =
                categoryRows.Where(x => x.ParentCategoryId.HasValue &&
                    x.ParentCategoryId.GetValueOrDefault() == parentRow.CategoryId);

            // Deferred query: BuildNode runs for each child row only when the returned sequence is
            // enumerated.
            IEnumerable<CategoryTreeNode> childrenNodes =
                from row in children
                select BuildNode(rootNodeName, row, categoryRows, categories);

            return childrenNodes;
        }

        private CategoryTreeNode BuildNode(
            string rootNodeName,
            CategoryRow nodeRow,
            IEnumerable<CategoryRow> categoryRows,
            IInstanceCache<ICategoryReadOnly> categories)
        {
            // If the category is missing from the cache, this node is null and BuildChildren is
            // not called for its row.
            ICategoryReadOnly category = categories.Retrieve(nodeRow.CategoryId);

            if (category != null)
            {
                IEnumerable<CategoryTreeNode> children =
                    this.BuildChildren(rootNodeName, nodeRow, categoryRows, categories);

                CategoryTreeNode node = this.CreateNodeByType(rootNodeName, category, children);

                return node;
            }

            return null;
        }

        /// <summary>
        /// Tests run in a fixed order: playlist interface, then custom filter interface, then
        /// CategoryType. A category that matches an earlier test never reaches a later one.
        /// Anything unmatched, including a folder under a root name not listed below, becomes a
        /// plain CategoryTreeNode.
        /// </summary>
        private CategoryTreeNode CreateNodeByType(
            string rootNodeName,
            ICategoryReadOnly category,
            IEnumerable<CategoryTreeNode> children)
        {
            // Create category tree node adapters for appropiate tree node types.

            // Playlists
            if (category is IPlaylistCategory)
            {
                return new CategoryTreeNodeModifiable(_categoryManager, category, children);
            }

            // Custom Filters
            ICustomFilterCategory customCategory = category as ICustomFilterCategory;

            if (customCategory != null)
            {
                return new CustomFilterCategoryTreeNode(_categoryManager, customCategory, children);
            }

            // Grouped Filters
            if (category.CategoryType == CategoryType.GroupedFilter)
            {
                // The as-casts rely on a GroupedFilter category implementing
                // IGroupedFilterCategory and the generic form that matches GroupByValueType.
                Type groupByValueType =
                    (category as IGroupedFilterCategory).GroupByValueType;

                if (groupByValueType == typeof(string))
                {
                    return new GroupedFilterCategoryTreeNode<string>(
                        category as IGroupedFilterCategory<string>, children);
                }

                if (groupByValueType == typeof(int))
                {
                    return new GroupedFilterCategoryTreeNode<int>(
                        category as IGroupedFilterCategory<int>, children);
                }

                if (groupByValueType == typeof(IGenreReadOnly))
                {
                    return new GroupedFilterCategoryTreeNode<IGenreReadOnly>(
                        category as IGroupedFilterCategory<IGenreReadOnly>, children);
                }

                if (groupByValueType == typeof(IMoodReadOnly))
                {
                    return new GroupedFilterCategoryTreeNode<IMoodReadOnly>(
                        category as IGroupedFilterCategory<IMoodReadOnly>, children);
                }

                if (groupByValueType == typeof(IMediaTypeReadOnly))
                {
                    return new GroupedFilterCategoryTreeNode<IMediaTypeReadOnly>(
                        category as IGroupedFilterCategory<IMediaTypeReadOnly>, children);
                }

                // Only string, int, genre, mood and media type group-by values have a node class.
                // Any other type throws, which ends BuildTree or HandleAddedCategories with this
                // exception.
                throw new NotImplementedException("Unexpected Generic Type for GroupedFilterCategory:" + groupByValueType.Name);
            }

            // System Filters
            if (category.CategoryType == CategoryType.SystemFilter)
            {
                return new SystemFilterCategoryTreeNode(
                    category as ICategoryWithMediaItems,
                    children);
            }

            // Action Categories
            if (category.CategoryType == CategoryType.Action)
            {
                return new ActionCategoryTreeNode(
                    category as IActionCategory, children);
            }

            // Category Folders
            if (category.CategoryType == CategoryType.CategoryFolder)
            {
                // Folder classes depend on the root name, so apart from IsModifiable a folder's
                // class follows the root it sits under. These names are compared exactly and
                // case-sensitively.
                if (rootNodeName == "Playlists" || rootNodeName == "Shared Playlists")
                {
                    if (!category.IsModifiable)
                    {
                        return new PlaylistCategoryFolderTreeNode(
                            _categoryManager, category, children);
                    }

                    return new PlaylistCategoryFolderTreeNodeModifiable(
                        _categoryManager, category, children);
                }

                if (rootNodeName == "Custom Filters")
                {
                    if (category.IsModifiable)
                        return new CustomFilterCategoryFolderTreeNodeModifiable(_categoryManager, category, children);

                    return new CustomFilterCategoryFolderTreeNode(
                        _categoryManager, category, children);
                }

                if (rootNodeName == "Grouped Filters")
                {
                    return new GroupedFilterCategoryFolderTreeNode(
                        category, children);
                }

                if (rootNodeName == "Filters")
                {
                    return new SystemFilterCategoryFolderTreeNode(
                        category, children);
                }

                if (rootNodeName == "Actions")
                {
                    return new ActionCategoryFolderTreeNode(category, children);
                }

                // Station Playlists
                if (rootNodeName.StartsWith("Station Playlists"))
                {
                    // Station Playlists is a prefix match, so any root name that starts with it
                    // counts. Folders under such a root always get the non-Modifiable playlist
                    // folder class, whatever IsModifiable says.
                    return new PlaylistCategoryFolderTreeNode(
                        _categoryManager, category, children);
                }
            }

            // Plain vanilla node anyway
            return new CategoryTreeNode(category, children);
        }

        private IEnumerable<ICategoryTreeNode> WalkTreeNode(ICategoryTreeNode node)
        {
            // A null node yields nothing, so a null root or child simply drops out of the walk.
            if (node != null)
            {
                yield return node;

                foreach (ICategoryTreeNode childNode in node.Children)
                {
                    ICategoryTreeNode nodeActual = childNode;
                    // Each level of depth adds one more nested iterator that every yielded node
                    // passes through.
                    IEnumerable<ICategoryTreeNode> walkChildNode = WalkTreeNode(nodeActual);

                    foreach (ICategoryTreeNode grandChildNode in walkChildNode)
                    {
                        yield return grandChildNode;
                    }
                }
            }
        }
    }
}
