/*
 * Holds a fixed Action category identified by a Guid and a name. All four properties are set once
 * in the constructor and have private setters, so nothing outside the class can change them later.
 */
using System;
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    class ActionCategory : IActionCategory
    {
        public ActionCategory(Guid categoryId, string categoryName)
        {
            CategoryId = categoryId;
            Name = categoryName;
            CategoryType = CategoryType.Action;
            // No other code here assigns IsModifiable, so an ActionCategory always reports it as
            // false.
            IsModifiable = false;

        }
        #region ICategory Members

        public Guid CategoryId
        {
            get ;
            private set ;
        }

        public CategoryType CategoryType
        {
            get;
            private set;
        }

        public bool IsModifiable
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public void Process(IEnumerable<IMediaItemReadOnly> mediaItems)
        {
            
        }

        #endregion
    }
}
