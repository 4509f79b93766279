using System;

namespace CU.Core
{
	public class CUProgress
	{
		/// <summary>
		/// Uses the trivial runner when no Runner is set or when it is forced. With the trivial
		/// runner, the task completes on the calling thread before this returns.
		/// </summary>
		public static void Execute(ICUTask task)
		{
			ICUProgressRunner runner = 
				UseSimpleRunner || Runner == null
				? (ICUProgressRunner)ourTrivialRunner
				: Runner;

			runner.Execute(task);
		}

		/// <summary> Set this to non-null if UI wants to show the tasks as they execute.
		/// By default the tasks are executed immediately on the calling thread. </summary>
		public static ICUProgressRunner Runner { get; set; } = null;

		/// <summary> Forces to use the 'trivial' runner which simply spins until the task is completed. </summary>
		public static bool UseSimpleRunner { get; set; } = false;

		/// <summary>
		/// Dispose the result to restore the previous setting. Nested pauses unwind correctly only
		/// when disposed in reverse order. The flag is static, so the pause affects every caller.
		/// </summary>
		public static IDisposable PauseRunner()
		{ 
			return new TRunnerPause();
		}

		class TRunnerPause : IDisposable
		{
			public TRunnerPause()
			{ 			
				myPrevValue = CUProgress.UseSimpleRunner;
				CUProgress.UseSimpleRunner = true;
			}

			public void Dispose()
			{ 
				CUProgress.UseSimpleRunner = myPrevValue;
			}

			bool myPrevValue;
		}

		static TrivialProgressRunner ourTrivialRunner = new TrivialProgressRunner(); 
	}

	internal class TrivialProgressRunner : ICUProgressRunner
	{
		public void Execute(ICUTask task)
		{
			task?.RunToEnd();
		}
	}
}
