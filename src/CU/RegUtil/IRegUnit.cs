/*
 * Declares the contract for a registrable unit: four read-only descriptors (a name, a type, file
 * names and a development directory), boolean actions to register, check, clear, update and run
 * it, and members that write its status, info, files and registry state to the log. No
 * implementation appears here, so the interface fixes only signatures. Each action reports its
 * outcome as a bool, and the run action sits beside a separate IsRunnable flag.
 */
using System;
using CU.Logger;


namespace CU.RegUtil {
	// ===========================================================================
	// Interface IRegUnit
	// ===========================================================================
	public interface
	IRegUnit {
		#region Information Properties
		// .........................................................................
		string
		Name {
			get; // "TSMON"
		}
		// .........................................................................
		string
		Type {
			get; // "XLL"
		}
		// .........................................................................
		string[]
		FileNames {
			// An array, so one unit can cover several files even though the sample value shows a
			// single name.
			get; // "TsMon.xll"
		}
		// .........................................................................
		string
		DevDir {
			get; // "D:\TS_XL2007\SoftwareDevelopment\XLLs\TSMonitor11"
		}
		#endregion
		#region Actions
		// .........................................................................
		bool 
		Register();
		// .........................................................................
		bool 
		IsRegistered();
		// .........................................................................
		bool 
		IsRegisteredLM();
		// .........................................................................
		bool 
		Clear();
		// .........................................................................
		bool 
		CanUpdate();
		// .........................................................................
		bool 
		Update();
		// .........................................................................
		bool
		IsRunnable {
			// Exposed separately from Run(); nothing in the interface makes a caller check it
			// before calling Run.
			get;
		}
		// .........................................................................
		bool			 
		Run();
		#endregion
		#region Log
		// .........................................................................
		string
		StatusLine {
			// A single-line text form of the unit's status, read-only for callers.
			get;
		}
		// .........................................................................
		void
		LogStatus();
		// .........................................................................
		void
		LogInfo();
		// .........................................................................
		void
		LogFiles();
		// .........................................................................
		void
		LogRegistry();
		#endregion
	}//end interface
}
