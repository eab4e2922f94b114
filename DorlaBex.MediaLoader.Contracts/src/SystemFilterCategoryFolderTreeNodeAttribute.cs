using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Marks the tree node class of the system filter folder.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class SystemFilterCategoryFolderTreeNodeAttribute : Attribute
    {
    }
}
