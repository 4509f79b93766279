/*
 * Launches an external UpdateAgent.exe to check for updates, on user request or automatically,
 * unless a machine-wide registry value turns updates off. The static constructor creates and
 * starts an AutomatedChecker on first use of UpdatesChecker. Its Windows Forms timer calls
 * CheckAtStartup at 17:00, once at least 12 hours have passed since the last check. Each permitted
 * check records its time through UpdateLastTime, so a manual check also postpones the automatic
 * one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Windows.Forms;

namespace CommonUtility
{
	public class UpdatesChecker
	{
		#region private fields
		private static AutomatedChecker ourAutomatedChecker;

		#endregion

		#region ctor

		static UpdatesChecker()
		{
			ourAutomatedChecker = new AutomatedChecker();
			ourAutomatedChecker.Start();
		}

		#endregion

		#region Properties

		public static bool AreUpdatesAllowed
		{
			get
			{
				try
				{
					// OpenSubKey opens the key read-only. A missing key, or any other failure,
					// lands in the catch and allows updates.
					using (var updates = Registry.LocalMachine.OpenSubKey(@"Software\PrilaNia\FSXL"))
					{
						// A missing Updates value counts as 1, so only an explicit 0 disables
						// checks; a non-integer value throws into the catch.
						var updatesOptions = (int)updates.GetValue("Updates", 1);
						return updatesOptions != 0;
					}
				}
				catch { return true; }
			}
		}

		#endregion

		#region public
		public static void CheckFromAppMenu(Control parent)
		{
			if (!AreUpdatesAllowed)
			{
				return;
			}

			CallAgent("-usercheck", parent);
			ourAutomatedChecker.UpdateLastTime();
		}

		public static void CheckAtStartup()
		{
			if (!AreUpdatesAllowed)
			{
				return;
			}

			CallAgent("-autocheck", null);
			ourAutomatedChecker.UpdateLastTime();
		}

		#endregion

		private static void CallAgent(string option, Control parent)
		{
			// The agent is looked up beside this assembly's file, then in sibling FSXL and XL
			// folders; if none exists, or the exe is absent, the method returns without error.
			UriBuilder path = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
			string dir = Uri.UnescapeDataString(path.Path);
			string directoryName = Path.GetDirectoryName(dir);
			var binDirInfo = new DirectoryInfo(directoryName);
			if (!binDirInfo.Exists)
			{
				binDirInfo = new DirectoryInfo(directoryName + @"\..\FSXL");
			}

			if (!binDirInfo.Exists)
			{
				binDirInfo = new DirectoryInfo(directoryName + @"\..\XL");
			}

			if (!binDirInfo.Exists)
			{
				return;
			}

			var updateAgentPath = binDirInfo.FullName + @"\UpdateAgent.exe";
			var updateAgentFile = new FileInfo(updateAgentPath);
			if (!updateAgentFile.Exists)
			{
				return;
			}
			string arg = option;
			Exec(parent, updateAgentPath, arg);
		}

		private static void Exec(Control parent, string path, string args)
		{
			var p = new Process();
			p.StartInfo.FileName = path;
			p.StartInfo.Arguments = args;
			p.Start();
		}

	}

	class AutomatedChecker
	{
		#region private fields
		private Timer myTimer;
		private DateTime myLastCheckedTime = DateTime.MinValue;

		#endregion

		public AutomatedChecker()
		{
		}

		public void Start()
		{
			myTimer = new Timer();
			// An interval just under a minute guarantees at least one tick inside the 17:00
			// minute, which OnTimerTick requires.
			myTimer.Interval = 59 * 1000;
			myTimer.Tick += OnTimerTick;
			myTimer.Start();
		}

		public void UpdateLastTime()
		{
			myLastCheckedTime = DateTime.Now;
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			var curTime = DateTime.Now;

			// The timer expired. Check when we checked last time.
			var diffInHours = (curTime - myLastCheckedTime).TotalHours;
			// Example: with a last check at 09:30, a tick at 17:00:20 sees 7.5 hours and does
			// nothing. The initial MinValue lets the first 17:00 tick fire, and a second tick in
			// the same minute then sees under 12 hours.
			if (diffInHours < 12)
			{
				return;
			}

			if (curTime.Hour != 17 || curTime.Minute != 0)
			{
				return;
			}

			UpdatesChecker.CheckAtStartup();
		}
	}
}
