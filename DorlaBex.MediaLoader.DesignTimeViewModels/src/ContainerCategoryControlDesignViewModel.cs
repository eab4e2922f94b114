namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The container category control design view model.
    /// </summary>
    public class ContainerCategoryControlDesignViewModel
    {
        /// <summary>
        /// Gets or sets Subcategories.
        /// </summary>
        public ObservableCollection<ContainerCategoryItemDesignViewModel> Subcategories { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerCategoryControlDesignViewModel"/> class.
        /// </summary>
        public ContainerCategoryControlDesignViewModel()
        {
            // Passing null for subcategories leaves each item's Subcategories collection null, so
            // every sample entry has no children.
            var folder1 = new ContainerCategoryFolderItemDesignViewModel("Rock", null);
            var folder2 = new ContainerCategoryFolderItemDesignViewModel("Metal", null);
            var playlist1 = new ContainerCategoryPlaylistDesignViewModel("ScratchPad", null);
            // Two folders and then a playlist, in that order, so the designer shows both item
            // kinds in the list.
            var categories = new List<ContainerCategoryItemDesignViewModel>();
            categories.Add(folder1);
            categories.Add(folder2);
            categories.Add(playlist1);
            Subcategories = new ObservableCollection<ContainerCategoryItemDesignViewModel>(categories);
        }
    }

    /// <summary>
    /// The container category item design view model.
    /// </summary>
    public class ContainerCategoryItemDesignViewModel
    {
        /// <summary>
        /// A null subcategories argument leaves Subcategories null rather than empty; code that
        /// reads it has to allow for null. Otherwise the given items are copied into a new
        /// collection.
        /// </summary>
        public ContainerCategoryItemDesignViewModel(string name, IEnumerable<ContainerCategoryItemDesignViewModel> subcategories)
        {
            Name = name;
            if (subcategories != null)
            {
                this.Subcategories = new ObservableCollection<ContainerCategoryItemDesignViewModel>(subcategories); 
            }
            
        }
        /// <summary>
        /// Gets or sets Subcategories.
        /// </summary>
        public ObservableCollection<ContainerCategoryItemDesignViewModel> Subcategories { get; private set; }

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// The container category folder item design view model.
    /// </summary>
    public class ContainerCategoryFolderItemDesignViewModel : ContainerCategoryItemDesignViewModel
    {
        public ContainerCategoryFolderItemDesignViewModel(string name, IEnumerable<ContainerCategoryItemDesignViewModel> subcategories)
            : base(name, subcategories)
        {
            
        }

    }

    /// <summary>
    /// The container category playlist design view model.
    /// </summary>
    public class ContainerCategoryPlaylistDesignViewModel : ContainerCategoryItemDesignViewModel
    {
        public ContainerCategoryPlaylistDesignViewModel(string name, IEnumerable<ContainerCategoryItemDesignViewModel> subcategories)
            : base(name, subcategories)
        {
            
        }
    }
}
