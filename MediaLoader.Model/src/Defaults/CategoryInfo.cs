/*
 * Pairs a CategoryRow with an untyped data object, both assigned only through the constructor or
 * subclasses.
 */
using System;

namespace MediaLoader.Model.Defaults
{
    public class CategoryInfo
    {
        public CategoryRow Category { get; protected set; }
        public Object Data { get; protected set;}

        public CategoryInfo(CategoryRow category, Object data)
        {
            Category = category;
            Data = data;
        }
    }
}
