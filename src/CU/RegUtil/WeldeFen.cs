namespace CU.RegUtil
{
	/// <summary>WeldeFen, not BrariVan</summary>
	public class WeldeFen
	{
		#region Running instance control

		private static readonly string ProcessName = "WeldeFen";
		private static readonly string WindowName = "ICE Publisher";
		private static readonly string OldWindowName = "FS Publisher";


		public static bool IsRunning => ProcUtil.IsRunning_ProcName(ProcessName);

		/// <summary>True if publisher was elevated; False may mean non elevated publisher, or no publisher running at all</summary>
		public static bool IsRunningElevated => ProcUtil.IsRunningElevated(ProcessName);

		/// <summary>String describing condition determined by 'IsRunning', 'IsRunningElevated', in this order</summary>
		public static string RunningStatusString => ProcUtil.RunningStatusString(ProcessName);

		public static bool RequestStop()
		{
			// Both window titles are tried so that a publisher under either title is asked to
			// stop. Both calls always run, since neither result short-circuits the other.
			bool r1 = ProcUtil.RequestStop_WndName(WindowName, true);
			bool r2 = ProcUtil.RequestStop_WndName(OldWindowName, true);
			return r1 || r2;
		}

		/// <summary>toutMs == -1 waits 'forever'; note that this returns immediately if IsRunning is false.</summary>
		public static bool WaitToStop(int toutMs)
		{
			return ProcUtil.WaitToStop_ProcName(ProcessName, toutMs);
		}

		public static bool Kill()
		{
			return ProcUtil.Kill(ProcessName);
		}

		public static bool Stop(int toutMs, bool killOnTout = false)
		{
			RequestStop();
			if (WaitToStop(toutMs))
				return true;
			return killOnTout && Kill();
		}

		#endregion
	}
}
