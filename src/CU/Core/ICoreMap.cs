namespace CU.Core
{
	/// <summary>
	/// Associative container holding a unique value per key.
	/// </summary>
	public interface	ICoreMap	: ICoreMapBuilder
	{
		#region public methods
		/// <summary>
		/// View and iterator over the same entries.
		/// </summary>
		ICoreMapView GetView();
		ICoreMapIterator GetIterator();
		#endregion
	}


}
