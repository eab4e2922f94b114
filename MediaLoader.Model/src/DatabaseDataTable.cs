using System;

namespace MediaLoader.Model
{
	public class DatabaseDataTable
	{
		public DatabaseDataTable()
            : base()
		{
            // New tables default to order 1 until set.
            _tableOrder = 1;
		}

		public virtual Guid DatabaseDataTableId{ get; set; }

        private string _table;
        public virtual string Table { 
            get { return _table; } 
            // Table is capped at 50 characters, the filter column at 100; a null value fails in
            // either setter.
            set { _table = value.TrimConstrainStringLength(50); }
        }
        public virtual bool MMTable { get; set; }
        public virtual bool LookupTable { get; set; }

        private int _tableOrder;
        public virtual int TableOrder { 
            get {return _tableOrder;} 
            set{_tableOrder = value;}
        }

        private string _filteredScopeFilterColumn;
        /// <summary>
        /// The column to lookup the row to filter by
        /// i.e. if we have a query joined to category from mediaitem we 
        /// need a column to filter by row, ie. MediaItemId
        /// </summary>
        public virtual string FilteredScopeFilterColumn
        {
            get { return _filteredScopeFilterColumn; }
            set { _filteredScopeFilterColumn = value.TrimConstrainStringLength(100); }
        }

	}
}
