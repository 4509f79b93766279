namespace DalleZo.Avalanche.SymbolSearch
{
	#region Public delegates

	/// <summary>
	/// Used to return results for Symbol Lookup queries
	/// </summary>
	public delegate void LookupCompleteDelegate( SLReply reply, bool isInital);
	/// <summary>
	/// Raised with no arguments; the handler reads the result from the query object.
	/// </summary>
	internal delegate void LookupCompleteDelegateInternal();

	/// <summary>
	/// OnData and OnError from a load are both posted through the message queue.
	/// </summary>
	public interface TaxonomyDownloadCallback
    {
		void OnData(Taxonomy taxonomy, string path, TaxonomyItem taxonomyItem);
		void OnError(Taxonomy taxonomy, string path, int errorCode, string errorMessage);
    }
	#endregion


}
