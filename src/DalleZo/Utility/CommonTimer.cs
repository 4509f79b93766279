using System;

namespace DalleZo.Utility
{
	/// <summary>
	/// A timer whose Tick runs on the posting thread of MessageQueuePoster, one interval (in ms)
	/// after Start and, while Circular (the default), every interval after that.
	/// </summary>
	public class CommonTimer : IDisposable
	{
		private readonly System.Timers.Timer myTimer = new System.Timers.Timer();

		public event EventHandler Tick;

		public CommonTimer(int interval)
		{
			myTimer.Interval = interval;
			myTimer.AutoReset = true;
			myTimer.SynchronizingObject = MessageQueuePoster.SynchronizingObject;
			myTimer.Elapsed += OnElapsed;
		}

		public CommonTimer(int interval, EventHandler tick)
			: this(interval)
		{
			Tick += tick;
		}

		/// <summary>In ms; set while running, the count starts again.</summary>
		public int Interval
		{
			get { return (int)myTimer.Interval; }
			set { myTimer.Interval = value; }
		}

		public bool Circular
		{
			get { return myTimer.AutoReset; }
			set { myTimer.AutoReset = value; }
		}

		public void Start()
		{
			myTimer.Start();
		}

		public void Stop()
		{
			myTimer.Stop();
		}

		private void OnElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			EventHandler tick = Tick;
			if (tick != null)
				tick(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			myTimer.Stop();
			myTimer.Elapsed -= OnElapsed;
			myTimer.Dispose();
		}
	}
}
