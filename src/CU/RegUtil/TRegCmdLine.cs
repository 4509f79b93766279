using CU.Core;

namespace CU.RegUtil
{
	/// <summary>
	/// CUReg's command line: one action (register, clear, update, the 5.0 extensions, Python, the
	/// shared WebIce RTD server, diagnostics, tests) and the hive switches /LM, /CU, /AU that set
	/// TRegUnit.CmdLineHive. Without a hive switch the current user's hive is used.
	/// </summary>
	public class TRegCmdLine : TCmdLine
	{
		private readonly TCmdLineSwitch mySwitchLM = new TCmdLineSwitch("LM", "Local machine hive");
		private readonly TCmdLineSwitch mySwitchCU = new TCmdLineSwitch("CU", "Current user hive (default)");
		private readonly TCmdLineSwitch mySwitchAU = new TCmdLineSwitch("AU", "All users' hives");

		public TRegCmdLine()
		{
			// The targets' files are installed beside this executable.
			TRegFile.Directory = FileUtil.ExecutableDir;
			AddAction(TRegTargetList.Register, "R", "Register targets");
			AddAction(TRegTargetList.Clear, "C", "Clear targets");
			AddAction(TRegTargetList.Update, "U", "Update targets");
			AddAction(TRegTargetList.Register5, "R5", "Register 5.0 extensions");
			AddAction(TRegTargetList.Clear5, "C5", "Clear 5.0 extensions");
			AddAction(TRegTargetList.Stop5, "S5", "Stop 5.0 publishers");
			AddAction(TRegTargetList.RegisterPython, "RP", "Register Python");
			AddAction(TRegTargetList.ClearPython, "CP", "Clear Python");
			AddAction(TRegTargetList.RegisterSharedWebIceRtdServer, "RSW", "Register shared WebIce RTD server");
			AddAction(TRegTargetList.ClearSharedWebIceRtdServer, "CSW", "Clear shared WebIce RTD server");
			AddAction(InstallerUtil.UninstallLegacyRtd, "ULR", "Uninstall legacy RTD");

			AddAction(SystemInfo.LogAll, "LSI", "Log system info");
			AddAction(TRegTargetList.LogStatus, "LS", "Log target status");
			AddAction(TRegTargetList.LogFiles, "LF", "Log target files");
			AddAction(LogAddIns, "LA", "Log Excel add-ins");
			AddAction(TRegTargetList.LogInfo, "LT", "Log target info");
			AddAction(TRegTargetList.LogRegistry, "LR", "Log target registry");

			AddAction(GlobalStoreTest.Execute, "GST", "Global store test");
			AddAction(GlobalStoreTest.ExecuteClientLoop, "GSTL", "Global store test, client loop");
			AddAction(TestUtil.Extract, "TE", "Extract test executables");
			AddAction(TestUtil.Remove, "TR", "Remove test executables");

			AddSwitchList(mySwitchLM, mySwitchCU, mySwitchAU);
		}

		/// <summary>
		/// Sets the hive the targets work on from the switches given.
		/// </summary>
		public override bool BeforeExecuteAction()
		{
			var hive = new TRegHive(mySwitchLM.IsSet, mySwitchCU.IsSet, mySwitchAU.IsSet);
			TRegUnit.CmdLineHive = hive.IsEmpty ? TRegHive.CU : hive;
			return true;
		}

		public void OnFixSharedWebIceRtd(bool shouldRegister)
		{
			TRegTargetList.FixSharedWebIceRtdServer(shouldRegister);
		}

		private static void LogAddIns()
		{
			SystemInfo.LogXllAddIns();
			SystemInfo.LogComAddIns();
		}
	}
}
