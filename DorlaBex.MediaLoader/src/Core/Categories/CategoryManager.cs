/*
 * Keeps an in-memory cache and tree of categories in step with the CategoryRow table. The
 * constructor subscribes to CategoryRow update events and then loads everything: built-in
 * categories from EntityDefaults first, then user folders, playlists and custom filters read from
 * the database, and finally the tree. The create methods insert a row through a stateless session,
 * request a sync and cache a new object. Rename and delete go through a UnitOfWork that is
 * committed asynchronously. Later update events either evict removed IDs or re-read changed rows,
 * and both paths feed the cache and the tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MediaLoader.Model.Defaults;
using DorlaBex.MediaLoader.Contracts;
using System.Data.SqlServerCe;
using DorlaBex.MediaLoader.Core.Persistence;
using MediaLoader.Model;
using System.Data;
using NHibernate;
using log4net;


namespace DorlaBex.MediaLoader.Core.Categories
{
    internal class CategoryManager : ICategoryManagerAdvanced
    {
        /// <summary>
        /// Holds every category object, built-in and user-made, and supplies the Changed event
        /// exposed below.
        /// </summary>
        private readonly IInstanceCache<ICategoryReadOnly> _categoryCache;
        private readonly IMediaItemLibrary _library;
        private readonly ISessionFactory _sessionFactory;
        private readonly MessagePublisher _messagePublisher;
        private readonly ISyncRequest _syncRequest;
        private readonly IAsyncCommandManager _asyncCommandManager;
        private readonly IStation _station;
        private static readonly log4net.ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        public CategoryManager(IMediaItemLibrary library,
                               IAsyncCommandManager asyncCommandManager,
                               MessagePublisher messagePublisher,
                               ISessionFactory sessionFactory,
                               ISyncRequest syncRequest,
                               IStation station)
        {
            _categoryCache = new CategoryCache();

            _library = library;
            _asyncCommandManager = asyncCommandManager;
            _sessionFactory = sessionFactory;
            _messagePublisher = messagePublisher;
            _syncRequest = syncRequest;
            _station = station;
            // From here on, insert, update and remove events for category rows reach
            // CategoryChangedMessage.
            _messagePublisher.Register<EntityUpdateEvent>(typeof(CategoryRow), CategoryChangedMessage);

            // Must come last, because loading uses the session factory, station and library
            // assigned above.
            Load();
        }

        /// <summary>
        /// Removals are pruned from both the cache and the tree. Inserts and updates re-read the
        /// rows from the database. Any other change type is ignored.
        /// </summary>
        private void CategoryChangedMessage(EntityUpdateEvent eventData)
        {
            if (eventData.ChangeType == DirtyType.Remove)
            {
                _categoryCache.Evict(eventData.ChangedItemIds);
                _categoryTree.HandleRemovedCategories(eventData.ChangedItemIds);
            }
            else if (eventData.ChangeType == DirtyType.Update || eventData.ChangeType == DirtyType.Insert)
            {
                DynamicLoad(eventData.ChangedItemIds);
            }
        }


        public event EventHandler<SetChangedEventArgs<ICategoryReadOnly>> Changed
        {
            add { _categoryCache.Changed += value; }
            remove { _categoryCache.Changed -= value; }
        }

        public ICategoryTree CategoryTree { get { return _categoryTree; } }

        public IEnumerable<ICategoryReadOnly> Categories
        {
            get { return _categoryCache.RetrieveAll(); }
        }

        public int StationId { get { return _station.StationId; } }

        /// <summary>
        /// Created once, at the end of Load, from the loaded rows and the filled cache.
        /// </summary>
        CategoryTree _categoryTree;

        public ICategoryReadOnly FindById(Guid categoryId)
        {
            return _categoryCache.Retrieve(categoryId);
        }

        public ICategoryReadOnly FindByName(string categoryName)
        {
            // Linear scan using a case-insensitive, current-culture comparison. Returns the first
            // match, or null if there is none.
            return _categoryCache.RetrieveAll().Where(x => string.Compare(x.Name, categoryName, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase) == 0).FirstOrDefault();
        }

        /// <summary>
        /// parent must not be null, because its CategoryId is read. Returns null when the insert
        /// hits the missing-reference error handled in CreateAndPersistCategory. The stored name
        /// can differ from categoryName, since it is trimmed and made unique.
        /// </summary>
        public IPlaylistCategory CreatePlaylist(string categoryName, ICategoryReadOnly parent)
        {
            var row = CreateAndPersistCategory(categoryName, CategoryType.Playlist, parent.CategoryId);
            if (row == null) return null;

            var cat = new PlaylistCategory(row.CategoryId, row.Name, row.IsModifiable, _library, _asyncCommandManager, _sessionFactory, _messagePublisher, _syncRequest);
            _categoryCache.Cache(cat);
            return cat;
        }

        public ICustomFilterCategory CreateCustomFilter(string categoryName, ICategoryReadOnly parent)
        {
            var row = CreateAndPersistCategory(categoryName, CategoryType.CustomFilter, parent.CategoryId);
            if (row == null) return null;

            var cat = new CustomFilterCategory(row.CategoryId, row.Name, row.IsModifiable, _library);
            _categoryCache.Cache(cat);
            return cat;
        }

        /// <summary>
        /// Whitespace-only names count as zero length. A null name throws, because Trim is called
        /// on it.
        /// </summary>
        public static bool IsProposedNameNonZeroLength(string proposedName)
        {
            return proposedName.Trim().Length > 0;
        }

        public ICategoryReadOnly CreateFolder(string categoryName, ICategoryReadOnly parent)
        {
            CategoryRow row = CreateAndPersistCategory(categoryName, CategoryType.Folder, parent.CategoryId);
            if (row == null) return null;

            var cat = new CategoryFolder(row.CategoryId, row.Name, row.IsModifiable);
            _categoryCache.Cache(cat);
            return cat;
        }

        /// <summary>
        /// A name that matches only the category itself counts as free. For example, renaming
        /// "Rock" to "rock" finds "Rock" itself and is allowed. A name held by any other category,
        /// compared without case, is refused.
        /// </summary>
        public bool CanRenameCategory(ICategoryReadOnly category, string proposedName)
        {
            bool result = category.IsModifiable;

            if (result)
            {
                ICategoryReadOnly existingCategory = this.FindByName(proposedName);
                bool bValidLength = IsProposedNameNonZeroLength(proposedName);
                result = (existingCategory != null && !(object.ReferenceEquals(category, existingCategory))) ? false : bValidLength;
            }
            return result;
        }

        public void RenameCategory(ICategoryReadOnly category, string newName)
        {
            // Exact, case-sensitive comparison, so "Rock" to "rock" continues on to the checks
            // below.
            if (category.Name == newName)
                return; // nothing changed so bail out

            // Blank names are ignored silently instead of raising an error.
            if (newName.Trim().Length == 0)
                return; // empty name.

            if (!category.IsModifiable)
            {
                throw new InvalidOperationException("Category is not modifiable and can thus not be renamed");
            }

            if (!CanRenameCategory(category, newName))
            {
                throw new InvalidOperationException("Category with same name already exists");
            }

            // Only the database row is changed and committed asynchronously. The cached object is
            // not renamed here; update events for CategoryRow are handled by DynamicLoad.
            var unitOfWork = new UnitOfWork(_sessionFactory, _messagePublisher, _asyncCommandManager, new [] {typeof (CategoryRow)}, _syncRequest, null);

            var repository = unitOfWork.CreateRepository<CategoryRow>();
            {
                var row = repository.Read(category.CategoryId);
                row.Name = newName;

                unitOfWork.CommitAsync();
            }
        }

        /// <summary>
        /// The cache eviction and Cleanup happen right away, before the delete is committed. If the
        /// row no longer exists, nothing is committed, but the category has still been evicted.
        /// </summary>
        public void DeleteCategory(ICategoryReadOnly category)
        {
            if (!category.IsModifiable)
            {
                throw new InvalidOperationException("Category is not modifiable and can thus not be deleted");
            }

            _categoryCache.Evict(category);

            var cleanup = category as ICleanup;
            if (cleanup != null)
            {
                cleanup.Cleanup();
            }

            var unitOfWork = new UnitOfWork(_sessionFactory, _messagePublisher, _asyncCommandManager, new[] { typeof(CategoryRow) }, _syncRequest, null);
            {
                var repository = unitOfWork.CreateRepository<CategoryRow>();
                {
                    var row = repository.Read(category.CategoryId);
                    if (row != null)
                    {
                        repository.Delete(row);
                        unitOfWork.CommitAsync();
                    }
                }
            }
        }

        /// <summary>
        /// The name is trimmed and made unique before the insert. A sync is requested only after
        /// the insert succeeds. The returned row is not cached here, so each caller wraps and
        /// caches it. SQL CE native error 25026, which the warning describes as a missing
        /// referenced record, becomes a null result. Every other SqlCeException is rethrown.
        /// </summary>
        private CategoryRow CreateAndPersistCategory(string categoryName, CategoryType categoryType, Guid parentId)
        {
            try
            {
                categoryName = categoryName.Trim();
                var name = UniqueCategoryName(categoryName);
                var row = new CategoryRow(name, categoryType, parentId, 1);
                //To make sure that the UtcDateCreated and UtcDateModified fields are assiged a value on the server and not the SQL client.
                using (var stateless = _sessionFactory.OpenStatelessSession())
                {
                    var repository = new StatelessRepository<CategoryRow>(stateless);
                    repository.Insert(row);
                }
                _syncRequest.RequestSync();
                return row;
            }
            catch (SqlCeException ex)
            {
                if (ex.NativeError == 25026)
                {
                    logger.Warn("Unable to insert category row, at least one referenced record no longer exists.", ex);
                    return null;
                }
                throw;
            }
        }

        /// <summary>
        /// The suffix is always added to the original name, not to the previous proposal. With
        /// "Rock" and "Rock (1)" already present, the loop tries "Rock", then "Rock (1)", and
        /// returns "Rock (2)". Matching is case-insensitive through FindByName.
        /// </summary>
        private string UniqueCategoryName(string name)
        {
            //Check if the name is unique, if not creat a uniqe name form the original name + "(x)"
            string proposedName = name.Trim();
            int i = 1;
            while (FindByName(proposedName) != null)
                proposedName = (string.Format(CultureInfo.InvariantCulture, "{0} ({1})", name, i++));
            return proposedName;
        }

        /// <summary>
        /// Re-reads only the changed IDs. The rebuilt category objects go first to the cache and
        /// then to the tree. An empty or null result changes nothing.
        /// </summary>
        private void DynamicLoad(IEnumerable<Guid> changedItemIds)
        {
            IEnumerable<CategoryRow> newRows = null;
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                var repository = new StatelessRepository<CategoryRow>(session);
                newRows = repository.Retrieve(changedItemIds);                
            }

            if (newRows != null && newRows.Count() != 0)
            {
                LoadUserCategories(newRows);

                _categoryTree.HandleAddedCategories(newRows);
            }

        }

        /// <summary>
        /// Reads all rows through a normal session. Built-in categories are cached before the user
        /// categories, and the tree is built last from the raw rows plus the cache.
        /// </summary>
        private void Load()
        {
            IEnumerable<CategoryRow> catRows = null;
            using (var session = _sessionFactory.OpenSession())
            {
                var repository = new Repository<CategoryRow>(session);
                catRows = repository.RetrieveAll();
            }

            CreateSystemCategories();
            LoadUserCategories(catRows);

            // Lastly, because the two category sets are disjoint (we do not allow for ordering between
            // the system categories and the user-created categories)
            // we just add the sets together.
            _categoryTree = new CategoryTree(this, catRows, _categoryCache);
        }

        /// <summary>
        /// Runs in a fixed order: folders, then playlists, then custom filters. The same path
        /// serves the full load and the change-driven reload.
        /// </summary>
        private void LoadUserCategories(IEnumerable<CategoryRow> catRows)
        {
            LoadCategoryFolders(catRows);
            LoadPlaylistCategories(catRows);
            LoadCustomFilterCategories(catRows);
        }

        /// <summary>
        /// Only default entries of type Filter, GroupedFilter and Action become objects here. Any
        /// other type in EntityDefaults is skipped. All of them are cached in a single call.
        /// </summary>
        private void CreateSystemCategories()
        {
            var systemCategories = new List<ICategoryReadOnly>();

            var systemFilters = EntityDefaults.Categories.ToList();

            //Create the system filter categories
            var filterCategories = systemFilters.Where(x => x.Category.CategoryType == CategoryType.Filter);
            foreach (var filterCategory in filterCategories)
            {
                systemCategories.Add(SystemFilterCategoryFactory.Create(filterCategory, _library));
            }

            //Create the grouped filter category
            var groupedFilterCategories = systemFilters.Where(x => x.Category.CategoryType == CategoryType.GroupedFilter);
            foreach (var filterCategory in groupedFilterCategories)
            {
                systemCategories.Add(GroupedFilterCategoryFactory.Create(filterCategory, _library));
            }

            //Create the action filter category
            var actionCategories = systemFilters.Where(x => x.Category.CategoryType == CategoryType.Action);
            foreach (var actionCategory in actionCategories)
                systemCategories.Add(new ActionCategory(actionCategory.Category.CategoryId, actionCategory.Category.Name));

            _categoryCache.Cache(systemCategories.Cast<ICategoryReadOnly>());
        }

        /// <summary>
        /// With a station set, a folder is dropped only when three things hold at once: it has a
        /// nonzero MediaLibraryReferenceId, it is not the folder ID generated for this station, and
        /// its name starts with "Station Playlists". With no station, every folder loads.
        /// </summary>
        private void LoadCategoryFolders(IEnumerable<CategoryRow> catRows)
        {
            var folders = catRows.Where(x => x.CategoryType == CategoryType.Folder);
            if (_station != null)
            {
                folders = folders.Where(x => x.MediaLibraryReferenceId == 0 ||
                    x.CategoryId == DravoDex.Shared.Utilities.SchemaAndEntityGenerator.GenerateStationFolderId(_station.StationId) ||
                    !x.Name.StartsWith("Station Playlists"));
            }
            var cats = folders.Select(x => new CategoryFolder(x.CategoryId, x.Name, x.IsModifiable));
            _categoryCache.Cache(cats.Cast<ICategoryReadOnly>());
        }

        /// <summary>
        /// With a station set, this drops playlists whose direct parent is a root "Station
        /// Playlists" folder that has a nonzero reference and is not this station's folder. Deeper
        /// descendants are not checked.
        /// </summary>
        private void LoadPlaylistCategories(IEnumerable<CategoryRow> catRows)
        {
            var folders = catRows.Where(x => x.CategoryType == CategoryType.Playlist);
            if (_station != null)
            {
                Guid stationFolderId = DravoDex.Shared.Utilities.SchemaAndEntityGenerator.GenerateStationFolderId(_station.StationId);
                IEnumerable<CategoryRow> parentRows = catRows;
                // catRows may hold only the changed rows, as it does in DynamicLoad. So any parent
                // IDs not present in it are fetched, letting the parent test still see them.
                var missingParentIds = folders.Where(x => x.ParentCategoryId != null).Select(x => x.ParentCategoryId.Value).Except(catRows.Select(x => x.CategoryId)).ToList();
                if (missingParentIds.Count != 0)
                {
                    using (var session = _sessionFactory.OpenStatelessSession())
                    {
                        var repository = new StatelessRepository<CategoryRow>(session);
                        var fetchedParents = repository.Retrieve(missingParentIds);
                        if (fetchedParents != null)
                            parentRows = catRows.Concat(fetchedParents.ToList()).ToList();
                    }
                }
                List<Guid?> ignoredRootNodes = parentRows.Where(x => x.ParentCategoryId == null && x.CategoryType == CategoryType.Folder && x.MediaLibraryReferenceId > 0 && x.CategoryId != stationFolderId && x.Name.StartsWith("Station Playlists")).Select(x => x.CategoryId).Cast<Guid?>().ToList();
                folders = folders.Where(x => !ignoredRootNodes.Contains(x.ParentCategoryId));
            }
            // ToList builds the playlist objects once, so the cache receives fixed instances
            // rather than a query that would create new objects each time it is enumerated.
            var cats = folders.Select(x => new PlaylistCategory(x.CategoryId, x.Name, x.IsModifiable, _library, _asyncCommandManager, _sessionFactory, _messagePublisher, _syncRequest)).ToList();
            _categoryCache.Cache(cats.Cast<ICategoryReadOnly>());
        }

        /// <summary>
        /// Custom filters get no station filtering.
        /// </summary>
        private void LoadCustomFilterCategories(IEnumerable<CategoryRow> catRows)
        {
            var folders = catRows.Where(x => x.CategoryType == CategoryType.CustomFilter);
            var cats = folders.Select(x => new CustomFilterCategory(x.CategoryId, x.Name, x.IsModifiable, _library));
            _categoryCache.Cache(cats.Cast<ICategoryReadOnly>());
        }
    }
}
