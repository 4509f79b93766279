using System.Threading;

namespace DalleZo.Utility
{
	/// <summary>
	/// A re-entrant lock taken and left by explicit calls; Unlock runs on the thread that called Lock.
	/// </summary>
	public class CriticalSection
	{
		private readonly object myLock = new object();

		public void Lock()
		{
			Monitor.Enter(myLock);
		}

		public void Unlock()
		{
			Monitor.Exit(myLock);
		}
	}
}
