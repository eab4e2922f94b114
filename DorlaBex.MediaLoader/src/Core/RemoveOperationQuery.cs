namespace DorlaBex.MediaLoader.Core
{
	/// <summary>
	/// RemoveOperationQuery is the type that is used to query whether a removal operation
	/// should occur and which carries the result of that query.
	/// </summary>
	internal class RemoveOperationQuery<T>
	{
		#region Public Properties

		/// <summary>
		/// Gets the item to remove.
		/// </summary>
		/// <value>The item to remove.</value>
		public T ItemToRemove { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the item being queried for removal can be removed.
		/// </summary>
		/// <value><c>true</c> if [can remove]; otherwise, <c>false</c>.</value>
		public bool CanRemove { get; private set; }

		#endregion // Public Properties

		#region Public Methods

		/// <summary>
		/// This is one-way: once aborted, nothing on this type sets CanRemove back to true.
		/// </summary>
		public void AbortRemove()
		{
			CanRemove = false;
		}
		
		#endregion // Public Methods

		#region Constructor

		/// <summary>
		/// The query starts out allowing the removal. It is denied only if a listener calls
		/// AbortRemove.
		/// </summary>
		public RemoveOperationQuery(T itemToRemove)
		{
			ItemToRemove = itemToRemove;
			CanRemove = true;
		}

		#endregion // Constructor
	}
}
