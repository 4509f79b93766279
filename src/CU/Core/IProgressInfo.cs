namespace CU.Core
{
	/// <summary>
	/// Interface of objects observed by ICUProgressInfo objects.
	/// </summary>
	public interface IProgressInfo
	{
		/// <summary>
		/// Set to ask the running work to stop.
		/// </summary>
		bool ShouldAbort { get; set; }
		/// <summary>
		/// Reports progress as current out of total.
		/// </summary>
		void UpdateProgressInfo(string message, int current, int total);
	}
}
