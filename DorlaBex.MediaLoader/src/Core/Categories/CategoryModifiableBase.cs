using System;
using System.ComponentModel;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// Base for user categories: the name follows the database row when the cache refreshes the
    /// instance, and a change of name is announced through PropertyChanged.
    /// </summary>
    internal abstract class CategoryModifiableBase : ICategoryReadOnly, INotifyPropertyChanged, IRefreshFromInstanceCapable<ICategoryReadOnly>
    {
        protected readonly object _locker = new object();
        private string _name;

        protected CategoryModifiableBase(
            Guid categoryId,
            CategoryType categoryType,
            string categoryName,
            bool isModifiable)
        {
            CategoryId = categoryId;
            CategoryType = categoryType;
            IsModifiable = isModifiable;
            _name = categoryName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid CategoryId { get; private set; }

        public CategoryType CategoryType { get; private set; }

        public bool IsModifiable { get; private set; }

        public string Name
        {
            get
            {
                lock (_locker)
                {
                    return _name;
                }
            }
        }

        /// <summary>
        /// The handlers of PropertyChanged, for subclasses that announce their own properties.
        /// </summary>
        protected PropertyChangedEventHandler PropertyChangedHandler
        {
            get { return PropertyChanged; }
        }

        public void RefreshFromInstance(ICategoryReadOnly sourceInstance)
        {
            using (NotifyPropertyChangedHelper helper = this.CreatePropertyChangedHelper(PropertyChanged, () => Name))
            {
                lock (_locker)
                {
                    if (helper.CheckDirty(_name != sourceInstance.Name))
                    {
                        _name = sourceInstance.Name;
                    }
                }
            }
        }
    }
}
