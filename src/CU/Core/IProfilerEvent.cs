using System;

namespace CU.Core
{
	/// <summary>
	/// Span event managed by the profiler singleton.
	/// When disposed, sends execution time to the profiler singleton.
	/// </summary>
	public interface IProfilerEvent : IDisposable
	{
		#region public methods
		/// <summary>
		/// Commit records the elapsed time, Cancel drops it.
		/// </summary>
		bool Commit();
		void Cancel();
		bool IsActive	{ get; }
		TimeSpan Elapsed { get; }
		#endregion

		#region public properties
		string ID { get; }
		string Name { get;  }
		/// <summary>
		/// Caller information identifies where the event was opened.
		/// </summary>
		string CallerFilePath { get; }
		int CallerLineNumber { get; }
		string CallerMemberName { get; }
		#endregion
	}
}
