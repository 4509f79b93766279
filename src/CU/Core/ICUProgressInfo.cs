namespace CU.Core
{
	/// <summary>
	/// Progress information of a task.
	/// </summary>
	public interface ICUProgressInfo
	{
		#region public methods
		string Title { get; } 
		/// <summary>
		/// Progress goes from 0 to Total.
		/// </summary>
		int Total { get; }
		int Current { get; }
		string Text { get; }
		#endregion
	}
}
