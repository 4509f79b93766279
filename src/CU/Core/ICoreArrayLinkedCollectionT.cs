namespace CU.Core
{
	/// <summary>
	/// Suiveur de tableau alimentant une collection.
	/// </summary>
	internal interface ICoreArrayLinkedCollectionT<T> : ICoreArrayLinkT<T>
	{
		#region public properties
		/// <summary>
		/// The collection fed by this link, typed as object.
		/// </summary>
		object ObjCollection { get; }
		#endregion
	}
}
