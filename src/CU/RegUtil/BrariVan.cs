using CuPub = CUPublisher.CUPublisherCommon;

namespace CU.RegUtil
{
	/// <summary>BrariVan, not WeldeFen.</summary>
	public class BrariVan
	{
		#region Running instance control

		private static readonly string ProcessName = "BrariVan";
		private static readonly string WindowName = "CX Publisher";
		/// <summary>
		/// Besides its own title this lists the other publisher's titles; only ProcessName is used
		/// in the code shown.
		/// </summary>
		private static readonly string OldWindowName = "FS Publisher";
		private static readonly string AnotherWindowName = "ICE Publisher";


		public static bool IsRunning => ProcUtil.IsRunning_ProcName(ProcessName);

		/// <summary>True if publisher was elevated; False may mean non elevated publisher, or no publisher running at all</summary>
		public static bool IsRunningElevated => ProcUtil.IsRunningElevated(ProcessName);

		/// <summary>String describing condition determined by 'IsRunning', 'IsRunningElevated', in this order</summary>
		public static string RunningStatusString => ProcUtil.RunningStatusString(ProcessName);

		/// <summary>
		/// Delegates to the shared publisher helper and reports success whatever happens.
		/// </summary>
		public static bool RequestStop()
		{
			CuPub.RequestStop();
			return true;
		}

		/// <summary>toutMs == -1 waits 'forever'; note that this returns immediately if IsRunning is false.</summary>
		public static bool WaitToStop(int toutMs)
		{
			return CuPub.WaitToStop(toutMs);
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

		public static bool Start()
		{
			return new TRegTarget_BrariVan().Run();
		}

		/// <summary>Returns -true- if launch command was executed with the given extra parameters;
		/// -false- if there were issues, such as missing registry AutoRun command line.</summary>
		public static bool Start(string extraParams)
		{
			TRegTarget_BrariVan launcher = new TRegTarget_BrariVan();
			string cmdLine = launcher.regCmdLine();
			if (string.IsNullOrWhiteSpace(cmdLine))
			{
				Logger.Log.Write("Error: BrariVan AutoRun registry value is missing or empty");
				return false;
			}
			// An empty extraParams leaves the registry command line unchanged; a null from the
			// append means the command line could not be parsed.
			if (!string.IsNullOrEmpty(extraParams))
			{
				cmdLine = AutoRunUtil.CmdLineAppendParams(cmdLine, extraParams);
				if (cmdLine == null)
				{
					Logger.Log.Write("Error: failed to append params to BrariVan AutoRun command line (unexpected format)");
					return false;
				}
			}
			return AutoRunUtil.CmdLineRun(cmdLine);
		}
	}
}
