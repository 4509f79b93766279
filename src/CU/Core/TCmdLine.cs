/*
 * Parses command-line arguments into one chosen action plus any number of switches, then runs that
 * action. Actions and switches are registered first; Execute resets earlier state, routes each
 * argument to switch or action matching, and only after every argument is accepted calls
 * BeforeExecuteAction, the action itself and AfterExecuteAction. A parse error logs its message
 * with the full usage text and makes Execute return false.
 */
using System;
using System.Collections.Generic;
using CU.Logger;

namespace CU.Core
{
	//--------------------------------------------------------------------------
	// TCmdLine
	//--------------------------------------------------------------------------
	public class TCmdLine {

		public TCmdLine() { }

		// Action: Selected by user
		public TCmdLineAction Action { get { return myAction; } }
		public bool IsAction(StrView name) { return myAction != null && myAction.IsMatch(name); }

		// could be used in derived classes if ordering of actions/switch parsing/executing actions is important
		public virtual bool BeforeExecuteAction() { return true; }
		public virtual void AfterExecuteAction(bool sts) { }

		// Add
		public TCmdLineAction AddAction(TCmdLineAction cmdAction) { myActions.Add(cmdAction); return cmdAction; }
		/// <summary>
		/// A null description falls back to the action name; the added action is returned so the
		/// caller can keep a reference to it.
		/// </summary>
		public TCmdLineAction AddAction(DOnAction execute, string name, string description = null)
		{ return AddAction(new TCmdLineAction(execute, name, description ?? name)); }
		public TCmdLineAction AddAction(DOnVoidAction execute, string name, string description = null)
		{ return AddAction(new TCmdLineAction(execute, name, description ?? name)); }
		public void AddSwitch(TCmdLineSwitch cmdSwitch) { mySwitches.Add(cmdSwitch); }
		public void AddSwitchList(params TCmdLineSwitch[] cmdSwitchList) {
			foreach(TCmdLineSwitch cmdSwitch in cmdSwitchList) mySwitches.Add(cmdSwitch);
		}

		// Usage when error
		public void LogUsage() {
			using(Log.GetAutoBlock($"Usage: {myAppName} <action> <switches>")) {
				using(Log.GetAutoBlock("Actions")) foreach(TCmdLineAction action in myActions) action.LogUsageLine();
				using(Log.GetAutoBlock("Switches")) foreach(TCmdLineSwitch cmdSwitch in mySwitches) cmdSwitch.LogUsageLine();
			}
		}

		// Log original command line
		public void LogOriginalLine() {
			// Reads the arguments saved by Execute, so calling it before Execute passes
			// String.Join a null array, which throws.
			string s = String.Join(" ", myArgs);
			Log.Write($"{myAppName} {s}");
		}

		// Execute
		public bool Execute(string appName, string[] args) {
		try {
			myAppName = appName;
			myArgs = args;
			myAction = null;
			foreach(TCmdLineSwitch cmdSwitch in mySwitches) cmdSwitch.Clear(); // Clear all switches so they can be called multiple times (UnitTests)

			using(Log.GetAutoBlock("Executing command line:")) LogOriginalLine();
			// Arguments are handled left to right and the first rejected one stops parsing before
			// any action runs.
			foreach(string s in args) if(!procArg((StrView)s)) return false;
			if(myAction == null) { logError("Action not specified"); return false; }

			// A false result here skips both the action and AfterExecuteAction.
			if(!BeforeExecuteAction()) return false;
			bool sts = myAction.Execute();
			AfterExecuteAction(sts);
			return sts;

		} catch(Exception e) { Log.Write(e); return false; }
		}

		/// <summary>
		/// Arguments that IsFront accepts for "/-" are tried as switches; everything else is taken
		/// as the action name.
		/// </summary>
		private bool procArg(StrView arg) {
			// Switch or action
			if(arg.IsFront("/-")) return procSwitch(arg);
			else return procAction(arg);
		}

		private bool procAction(StrView sAction) {
			// Only one action may be named; a second one is an error even if it matches the first.
			if(myAction != null) { logError($"Action {myAction.Name} already speficied before {sAction}"); return false; }
			foreach(TCmdLineAction action in myActions) if(action.IsMatch(sAction)) { myAction = action; return true; }
			logError($"action {sAction} not recognized"); return false;
		}

		private bool procSwitch(StrView sSwitch) {
			// Switches are tried in registration order and the first whose TryParse accepts the
			// argument wins.
			foreach(TCmdLineSwitch cmdSwitch in mySwitches) if(cmdSwitch.TryParse(sSwitch)) return true;
			logError($"switch {sSwitch} not recognized");
			return false;
		}
		private void logError(string err) {
			Log.Write($"Command line error: {err}");
			LogUsage();
		}

		private string myAppName;
		private string[] myArgs;
		private TCmdLineAction myAction;
		private List<TCmdLineAction> myActions = new List<TCmdLineAction>();
		private List<TCmdLineSwitch> mySwitches = new List<TCmdLineSwitch>();
	}
}
