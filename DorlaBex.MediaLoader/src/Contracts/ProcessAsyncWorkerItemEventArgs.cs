using System;

namespace DorlaBex.MediaLoader.Contracts
{
	/// <summary>
	///    ProcessAsyncWorkerItemEventArgs is the type
	///    that is used when an async worker item is
	///    processed and which carries that item.
	/// </summary>
	public class ProcessAsyncWorkerItemEventArgs<T> :
		EventArgs
	{
		#region Public Properties

		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <value>The item.</value>
		public T Item { get; private set; }

		#endregion //Public Properties

		#region Constructors

		/// <summary>
		/// The item is stored as given; null is accepted when T allows it.
		/// </summary>
		public ProcessAsyncWorkerItemEventArgs(T item)
		{
			Item = item;
		}

		#endregion //Constructors
	}
}
