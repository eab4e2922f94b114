/*
 * Serializable category record keyed by a Guid, holding a name capped at 100 characters, a type,
 * an optional parent id and a library reference number. Equality and hashing rest on CategoryId:
 * two rows with the same non-empty id are equal, while a row whose id is empty equals only itself.
 * After construction only Name and MediaLibraryReferenceId have setters; the id, type and parent
 * come from constructors or deserialization.
 */
using System;
using DorlaBex.MediaLoader.Contracts;
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    [DataContract]
    public class CategoryRow
    {
        public CategoryRow()
            { }

        public CategoryRow(Guid categoryId)
        {
            _categoryId = categoryId;
        }

        /// <summary>
        /// Delegates with a library reference of 1, so rows built this way report IsModifiable as
        /// true.
        /// </summary>
        public CategoryRow(string name, CategoryType categoryType, Guid? parentId)
            : this(name, categoryType, parentId, 1)
            { }

        /// <summary>
        /// Leaves CategoryId as Guid.Empty, so such a row compares equal to nothing but itself.
        /// </summary>
        public CategoryRow(string name, CategoryType categoryType, Guid? parentId, long mediaLibraryReferenceId)
		{
            _name = name.TrimConstrainStringLength(100);
            _categoryType = categoryType;
			_parentCategoryId = parentId;
            _mediaLibraryReferenceId = mediaLibraryReferenceId;
		}

        public CategoryRow(Guid categoryId, string name, CategoryType categoryType, Guid? parentId, long mediaLibraryReferenceId)
            : this(name, categoryType, parentId, mediaLibraryReferenceId)
        {
            _categoryId = categoryId;
        }


        public override bool Equals(object obj)
        {
            bool result = false;
            if (Object.ReferenceEquals(this, obj))
            {
                result = true;
            }
            else if (obj == null)
            {
                result = false;
            }
            else if (CategoryId == Guid.Empty)
            {
                result = false;
            }
            else
            {
                CategoryRow work = obj as CategoryRow;
                if (null != work)
                {
                    if (CategoryId == work.CategoryId)
                        result = true;
                }
            }
            return result;
        }
        

        /// <summary>
        /// Kept in step with Equals: rows with the same non-empty id hash alike, and id-less rows
        /// fall back to the reference-based hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.CategoryId != Guid.Empty)
            {
                return this.CategoryId.GetHashCode();
            }
            return base.GetHashCode();
        }

        [DataMember(Name = "CategoryId")]
        private Guid _categoryId;
        public virtual Guid CategoryId
        {
            get { return _categoryId; }
        }

        private string _name;
        [DataMember]
        public virtual string Name
        {
            get { return _name; }
            set 
            {
                _name = value.TrimConstrainStringLength(100);
            }
        }

        [DataMember(Name="CategoryType")]
        private CategoryType _categoryType;
        public virtual CategoryType CategoryType
        {
            get { return _categoryType; }
        }

        [DataMember(Name="ParentCategoryId")]
		private Guid? _parentCategoryId;
        public virtual Guid? ParentCategoryId
		{
            get { return _parentCategoryId; }
		}

        /// <summary>
        /// For example, the default of 1 from the three-argument constructor gives true, while 0 or
        /// any negative value gives false.
        /// </summary>
        public virtual bool IsModifiable
        {
            get
            {
                return MediaLibraryReferenceId > 0;
            }
        }

        /// <summary>
        /// Not a data member, so a deserialized row holds 0 here and reports IsModifiable as false
        /// until the value is set again.
        /// </summary>
        private long _mediaLibraryReferenceId;
        /// <summary>
        /// Library that our media item belongs to
        /// </summary>
        public virtual long MediaLibraryReferenceId
        {
            get { return _mediaLibraryReferenceId; }
            set { _mediaLibraryReferenceId = value; }
        }
    }
}
