using System;
using System.Data;
using DorlaBex.Callezo.Core;

namespace DorlaBex.MediaLoader.Contracts
{
	/// <remarks>
	/// This class exists because it is not possible to use the 'DeleteCount' property from the DataAdapter.RowUpdated event to get
	/// the count of deletes per table immediately after that table is synched. Only insert and update counts are available. By manually
	/// obtaining a count in the release callback
	/// </remarks>
	public sealed class DataTableChanges
	{
		/// <summary>
		/// Table is never null, because the constructor rejects null before assigning anything.
		/// </summary>
		public System.Data.DataTable Table { get; private set; }

		public int DeleteCount { get; private set; }

		public int InsertCount { get; private set; }

		public int UpdateCount { get; private set; }

		/// <summary>
		/// The counts are stored as given, with no range check, so negative values pass through.
		/// </summary>
		public DataTableChanges(System.Data.DataTable table, int deleteCount, int insertCount, int updateCount)
		{
			System.ArgumentNullException ex = ErrorGenerator.NullException(table, "table");
			if (ex != null)
				throw ex;

			Table = table;
			DeleteCount = deleteCount;
			InsertCount = insertCount;
			UpdateCount = updateCount;
		}
	}
}
