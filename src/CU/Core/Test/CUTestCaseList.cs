/*
 * Runs a group of test cases as one composite test. Each child is run inside a log block named
 * after the list, and the whole run sits between TestReportUtil.Begin and End. A static helper
 * builds such a list from three dummy cases and runs it with breaking on errors turned off.
 */
using System.Collections.Generic;

namespace CU.Core.Test {
  public class CUTestCaseList : CUTestCaseBase {
    public CUTestCaseList(string name = null, bool breakOnFirstError = true) : base(name) {
      myBreakOnFirstError = breakOnFirstError;
    }
    /// <summary>
    /// The list owns its children: each added case is disposed here, then the list is emptied.
    /// </summary>
    public override void Dispose() {
      foreach (var v in myList) {
        v.Dispose();
      }
      myList.Clear();
    }
    public void Add(ICUTestCase testCase) {
      myList.Add(testCase);
    }
    protected override bool Execute(ref string statusText) {
      // An empty list counts as a pass, with the status text "Empty".
      if (myList.Count == 0) {        
        statusText = "Empty";
        return true;
      }
      TestReportUtil.Begin();
      var allOk = true;
      using (var blk = Logger.Log.GetAutoBlock(Name)) {        
        foreach (var tc in myList) {
          if (!tc.Run()) { allOk = false; }
          // With breaking enabled, the first failing case stops the loop and the rest are never
          // run. With it disabled, every case runs and any failure still makes the result false.
          if (myBreakOnFirstError && !allOk) {
            Logger.Log.Write("Break on first error");
            break;
          }
        }
      }
      TestReportUtil.End(true);
      return allOk;
    }
    
    private bool myBreakOnFirstError;
    private List<ICUTestCase> myList = new List<ICUTestCase>();
  }

  public static class CUTestCase_UnitTest {
    public static void Execute() {
      var list = new CUTestCaseList("TestCaseList for UnitTest", breakOnFirstError:false);
      list.Add(new DummyTestCase_Success());
      list.Add(new DummyTestCase_Failed());
      list.Add(new DummyTestCase_Exception());
      list.Run();
    }
  }//cls
}//ns
