namespace CU.Core
{
	/// <summary>
	/// Shows progression of ICUTask.
	/// </summary>
	public interface ICUProgressRunner
	{
		/// <summary>
		/// Runs the task while showing its progress.
		/// </summary>
		void	Execute(ICUTask task);
	}
}
