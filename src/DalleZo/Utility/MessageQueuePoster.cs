using System;
using System.Threading;
using System.Windows.Forms;

namespace DalleZo.Utility
{
	/// <summary>
	/// Runs delegates later, one after another, on the posting thread: the thread that called Init
	/// (the publisher's main thread), through its window message queue. When nothing called Init,
	/// the first post starts a thread of its own with a message loop and posts there.
	/// </summary>
	public static class MessageQueuePoster
	{
		private static readonly object ourLock = new object();
		private static Control ourTarget;

		/// <summary>Makes the calling thread, which must run a message loop, the posting thread.</summary>
		public static void Init()
		{
			lock (ourLock)
			{
				if (ourTarget == null)
					ourTarget = CreateTarget();
			}
		}

		private static Control CreateTarget()
		{
			var control = new Control();
			control.CreateControl();
			var handle = control.Handle; // the window is made on this thread
			return control;
		}

		private static Control Target
		{
			get
			{
				lock (ourLock)
				{
					if (ourTarget == null)
					{
						using (var ready = new ManualResetEvent(false))
						{
							var thread = new Thread(() =>
							{
								ourTarget = CreateTarget();
								ready.Set();
								Application.Run();
							});
							thread.IsBackground = true;
							thread.Name = "MessageQueuePoster";
							thread.SetApartmentState(ApartmentState.STA);
							thread.Start();
							ready.WaitOne();
						}
					}
					return ourTarget;
				}
			}
		}

		/// <summary>True when called on the posting thread.</summary>
		public static bool IsPostingThread
		{
			get { return !Target.InvokeRequired; }
		}

		/// <summary>The posting thread's control, for timers that raise their events there.</summary>
		public static System.ComponentModel.ISynchronizeInvoke SynchronizingObject
		{
			get { return Target; }
		}

		/// <summary>Queues d(args) on the posting thread and returns at once.</summary>
		public static void Post(Delegate d, params object[] args)
		{
			Target.BeginInvoke(d, args);
		}

		public static void PostAction(Action action)
		{
			Post(action);
		}

		/// <summary>
		/// Off the posting thread: queues action(arg) there and returns true. On it: returns false,
		/// so the caller goes on itself.
		/// </summary>
		public static bool PostIfNeeded<T>(Action<T> action, T arg)
		{
			if (!Target.InvokeRequired)
				return false;
			Post(action, arg);
			return true;
		}
	}
}
