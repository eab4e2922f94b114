using System;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// Marks a category whose items may be deleted from the library through it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class MediaItemDeletableCategoryAttribute : Attribute
    {
    }
}
