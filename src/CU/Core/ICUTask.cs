/*
 * A task that can be reset and then advanced one step at a time, in batches bounded by a
 * millisecond argument, or to the end. It exposes its progress counts and its actions and their
 * names by index.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Non sliceable generic task
	/// </summary>
	public interface ICUTask : ICUProgressInfo
	{
		#region public methods
		void Reset();
		bool RunStep(); 
		bool RunSteps(int toutMs); 
		bool RunToEnd();
		int TotalCount	{ get; }
		int CompletedCount { get;  }
		bool IsCompleted { get; }
		string Name { get; }
		Action GetActionAt(int index);
		string GetActionNameAt(int index);
		#endregion
	}
}
