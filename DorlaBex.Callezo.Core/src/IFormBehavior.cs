namespace DorlaBex.Callezo.Core
{
	/// <summary>
	/// Interface for behavior related to <see cref="System.Windows.Forms.Form"/> 
	/// classes.
	/// </summary>
	public interface IFormBehavior
	{
		/// <summary>
		/// Callback for minimizing a form.
		/// </summary>
		void Minimize();

		/// <summary>
		/// Callback for restoring a form.
		/// </summary>
		void Restore();

		/// <summary>
		/// Callback for asking to close a form.
		/// </summary>
		/// <returns>True if the the form can be closed. False if it should remain open.</returns>
		/// <remarks>For each form which accepts close, a corresponding call to
		/// CancelClose should be implemented if another form does not allow to close.</remarks>
		bool PrepareToClose();

		/// <summary>
		/// Callback when one or more form have declined to be closed, and this form
		/// accepted close earlier.
		/// </summary>
		void CancelClose();

		/// <summary>
		/// Callback when all forms have accepted to be closed.
		/// </summary>
		void Close();
	}
}
