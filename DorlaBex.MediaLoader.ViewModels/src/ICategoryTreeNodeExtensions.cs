/*
 * Picks the view model for a category tree node by testing, in order, the category's name, the
 * interfaces the node implements, the node's folder attributes and the category's CategoryType.
 * The first test that matches decides, so a node that would satisfy several tests gets the view
 * model of the earliest one. Nodes that pass none of them get a plain CategoryTreeNodeViewModel.
 */
using System;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public static class ICategoryTreeNodeExtensions
    {
        /// <summary>
        /// Converts the ICategoryTreeNode into a matching CategoryTreeNodeViewModel.  It uses the
        /// category name, the node's interfaces and attributes, and the category type to determine
        /// what kind of viewmodel to construct.
        /// </summary>
        /// <param name="treeNode">Category Tree Node</param>
        /// <param name="parent">Parent ViewModel</param>
        /// <returns>ViewModel of the tree node</returns>
        public static CategoryTreeNodeViewModel AsViewModel(this ICategoryTreeNode treeNode, CategoryTreeNodeViewModel parent)
        {
            // This only aliases treeNode. The name cases that pass it behave the same as if they
            // passed treeNode.
            ICategoryTreeNode lastResortCaseTreeNode = treeNode;

            // A C# string switch compares exactly and case-sensitively. A null name matches no
            // case and falls through to the type tests below. A matching name wins even over the
            // interface tests.
            switch (treeNode.Category.Name)
            {
                case "All Media":
                    // The "as" cast yields null, not an exception, when the node lacks
                    // ICategoryTreeNodeWithMediaItems. This is the only name case that also
                    // receives the parent.
                    return new AllMediaSystemFilterCategoryViewModel(
                        treeNode as ICategoryTreeNodeWithMediaItems, parent);
                case "Media Types":
                    return new MediaTypesSystemFilterCategoryViewModel(lastResortCaseTreeNode);
                case "Recently Added":
                    return new RecentlyAddedSystemFilterCategoryViewModel(lastResortCaseTreeNode);

                case "Duration Ranges":
                    return new DurationRangesSystemFilterCategoryViewModel(lastResortCaseTreeNode);

            }

            // Each modifiable folder interface is tested before its read-only counterpart. A
            // playlist category needs both a modifiable node and an IPlaylistCategory category.
            if (treeNode is IPlaylistCategoryFolderTreeNodeModifiable)
                return new PlaylistCategoryFolderModifiableViewModel(treeNode as IPlaylistCategoryFolderTreeNodeModifiable);
            else if (treeNode is IPlaylistCategoryFolderTreeNode)
                return new PlaylistCategoryFolderRootViewModel(treeNode as IPlaylistCategoryFolderTreeNode);
            else if (treeNode is ICategoryTreeNodeModifiable && treeNode.Category is IPlaylistCategory)
                return new PlaylistCategoryViewModel(treeNode as ICategoryTreeNodeModifiable, parent);

            else if (treeNode is ICustomFilterCategoryFolderTreeNodeModifiable)
                return new CustomFilterCategoryFolderModifiableViewModel(treeNode as ICustomFilterCategoryFolderTreeNodeModifiable);
            else if (treeNode is ICustomFilterCategoryFolderTreeNode)
                return new CustomFilterCategoryFolderRootViewModel(treeNode as ICustomFilterCategoryFolderTreeNode);
            else if (treeNode is ICustomFilterCategoryTreeNodeModifiable)
                return new CustomFilterCategoryViewModel(treeNode as ICustomFilterCategoryTreeNodeModifiable, parent);


            else if (treeNode.HasAttribute<GroupedFilterCategoryFolderTreeNodeAttribute>())
                return new GroupedFilterCategoryFolderRootViewModel(treeNode);
            else if (treeNode.Category.CategoryType == CategoryType.GroupedFilterCategory)
            {
                // GroupByValueType chooses which closed generic view model to build.
                Type genericType = (treeNode.Category as IGroupedFilterCategory).GroupByValueType;
                // These tests compare Type objects for identity. A concrete class that implements
                // IGenreReadOnly does not equal typeof(IGenreReadOnly), so only the exact listed
                // types match. Any other type reaches the NotImplementedException, which carries
                // the type's name.
                if(genericType == typeof(string))
                {
                    // Both casts use "as". A node or parent of another type arrives as null rather
                    // than failing here. The same holds for each branch below.
                    return new GroupedFilterCategoryViewModel<string>(treeNode as IGroupedFilterCategoryTreeNode<string>,
                        parent as GroupedFilterCategoryFolderRootViewModel);
                }
                else if(genericType == typeof(int))
                {
                    return new GroupedFilterCategoryViewModel<int>(treeNode as IGroupedFilterCategoryTreeNode<int>,
                        parent as GroupedFilterCategoryFolderRootViewModel);
                }
                else if(genericType == typeof(IGenreReadOnly))
                {
                    return new GroupedFilterCategoryViewModel<IGenreReadOnly>(treeNode as IGroupedFilterCategoryTreeNode<IGenreReadOnly>,
                        parent as GroupedFilterCategoryFolderRootViewModel);
                }
                else if (genericType == typeof(IMoodReadOnly))
                {
                    return new GroupedFilterCategoryViewModel<IMoodReadOnly>(treeNode as IGroupedFilterCategoryTreeNode<IMoodReadOnly>,
                        parent as GroupedFilterCategoryFolderRootViewModel);
                }
                else if (genericType == typeof(IMediaTypeReadOnly))
                {
                    return new GroupedFilterCategoryViewModel<IMediaTypeReadOnly>(treeNode as IGroupedFilterCategoryTreeNode<IMediaTypeReadOnly>,
                        parent as GroupedFilterCategoryFolderRootViewModel);
                }
                else
                    throw new NotImplementedException("Unexpected Generic Type for GroupedFilterCategory:" + genericType.Name);
            }

            else if (treeNode.HasAttribute<SystemFilterCategoryFolderTreeNodeAttribute>())
                return new SystemFilterCategoryFolderRootViewModel(treeNode);
            else if (treeNode.Category.CategoryType == CategoryType.SystemFilterCategory)
                return new SystemFilterCategoryViewModel(treeNode as ICategoryTreeNodeWithMediaItems, parent);

            else if (treeNode.Category.CategoryType == CategoryType.ActionCategory)
                return new ActionCategoryViewModel(treeNode,parent as ActionCategoryFolderRootViewModel);

            // This is the fallback for a node whose name, interfaces, attributes and CategoryType
            // all missed the earlier tests.
            return new CategoryTreeNodeViewModel(treeNode, parent);
        }


    }

}
