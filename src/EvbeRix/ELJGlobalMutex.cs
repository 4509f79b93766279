using System;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

namespace EvbeRix
{
	/// <summary>
	/// Lazily created single instance whose constructor starts a background thread that owns a
	/// machine-wide named mutex. The thread creates the mutex and retries acquiring it every 100 ms
	/// until `Dispose` sets the stop flag, then releases it. `MutexAcquired` reports whether this
	/// process holds it. `Touch` exists only so that reading `Instance` starts the thread.
	/// </summary>
	public class ELJGlobalMutex : IDisposable
	{
		private static ELJGlobalMutex ourInstance;
		
		private Thread myThread;
		private Mutex myMutex;
		/// <summary>
		/// Volatile so the background loop sees the flag that `Dispose` sets from another thread.
		/// </summary>
		private volatile bool myStopRunning;
		private bool myHaveMutex;
		
		public static ELJGlobalMutex Instance
		{
			get
			{
				if (ourInstance == null)
				{
					ourInstance = new ELJGlobalMutex();
				}
				return ourInstance;
			}
		}
		
		public ELJGlobalMutex()
		{
			myThread = new Thread(mutexThread);
			myThread.Name = "GlobalMutexThread";
			// Background, so this thread alone does not keep the process running.
			myThread.IsBackground = true;
			myThread.Start();
		}
		
		public void Touch()
		{
			// nothing to do, actual activity occurs in the thread
			// related to acquiring the mutex, this method exists
			// only to trigger the creation of the mutex as part
			// of the constructor
		}
		
		public bool MutexAcquired
		{
			get
			{
				return myHaveMutex;
			}
		}
		
		private void mutexThread()
		{
			initializeMutex();
			
			while (!myStopRunning)
			{
				acquireProxyMutex();
				// After ownership is gained, `acquireProxyMutex` returns immediately, so the loop
				// just sleeps until stopped.
				Thread.Sleep(100);
			}
			
			releaseMutex();
		}
		
		private void initializeMutex()
		{
			// Not initially owned; ownership comes later from `WaitOne`. The Global prefix makes
			// processes in other sessions share this name.
			myMutex = new Mutex(false,"Global\\F908D07E-6B1E-46DE-9371-8F901ECC2F2A");
			// Grants the world SID full control so processes under other accounts can open and
			// wait on the mutex.
			MutexAccessRule rule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid,null),MutexRights.FullControl,AccessControlType.Allow);
			MutexSecurity security = new MutexSecurity();
			
			security.AddAccessRule(rule);
			myMutex.SetAccessControl(security);
		}
		
		private bool acquireProxyMutex()
		{
			if (myHaveMutex)
			{
				return true;
			}
			
			if (myMutex == null)
			{
				return false;
			}
			
			bool acquired;
			
			try
			{
				// Waits up to 500 ms per attempt, then the loop retries.
				acquired = myMutex.WaitOne(500,true);
			}
			catch (AbandonedMutexException)
			{
				// The previous owner ended without releasing; ownership still passes to this
				// thread, so it counts as acquired.
				acquired = true;
			}
			catch
			{
				acquired = false;
			}
			
			myHaveMutex = acquired;
			
			return myHaveMutex;
		}
		
		private void releaseMutex()
		{
			if (myHaveMutex)
			{
				if (myMutex != null)
				{
					try
					{
						// Mutex ownership is tied to the acquiring thread, which is why the
						// release happens here rather than in `Dispose`.
						myMutex.ReleaseMutex();
						myMutex.Close();
						myMutex = null;
					}
					catch
					{
					}
				}
			}
		}
		
		public void Dispose()
		{
			if (myThread != null)
			{
				myStopRunning = true;
				// An attempt can take about 600 ms, so one second normally lets the loop exit and
				// release the mutex before falling back to `Abort`.
				myThread.Join(1000);
				if (myThread.IsAlive)
				{
					myThread.Abort();
				}
				myThread = null;
			}
		}
	}
}
