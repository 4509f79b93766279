/*
 * Stepwise task contract that CUProgress runners drive, for example by calling RunToEnd.
 */
namespace CU.Core
{
	public interface ICUTask
	{
		int TotalCount { get; }
		int CompletedCount { get; }
		bool IsCompleted { get; }

		bool RunStep();
		bool RunSteps(int toutMs);
		bool RunToEnd();
	}
}
