/*
 * Runs one test case. Run calls the subclass's Execute, turns an exception into a failed status
 * and fills in an empty status text, then logs the result and appends it to the test report. Each
 * instance gets an ID from a static counter, and that ID also names unnamed tests.
 */
using System;


namespace CU.Core.Test {

public abstract class CUTestCaseBase : ICUTestCase {
    private readonly int myID;
    private readonly string myName;

    private bool myStatus;
    private string myStatusText;

    public CUTestCaseBase(string name = null) {
        // The ID is set before normalizeName, which needs it for the default name; the third
        // instance created without a name becomes Auto3.
        myID = getNextID();
        myName = normalizeName(name);
    }

    public virtual void Dispose() {}

    public bool Run() {
        try {
            myStatusText = null;
            myStatus = Execute(ref myStatusText);
            // Runs only when Execute returns normally; blank text becomes Success or Failed
            // depending on the result.
            myStatusText = normalibrileMexText(myStatusText);
            
        } catch (Exception e) {
            myStatus = false;
            // The exception text is not passed through the normalizing step.
            myStatusText = "Exception: " + e.Message;
        }

        // Logging and the report happen after the try block, so exceptions from them reach the
        // caller.
        Logger.Log.Write(Name, StatusText);
        AppendTestReport();

        return myStatus;
    }

    //
    // ICUTestCase
    //

    public bool Status { get { return myStatus; } }
    public string StatusText { get { return myStatusText; } }

    private void AppendTestReport() {
        TestReportUtil.Append(Name, myStatusText);
    }

    public int ID { get { return myID; } }
    public string Name { get { return myName; } }

    /// <summary>
    /// Override Execute function to perform desired test.
    /// Use statusText parameter to provide results.
    /// </summary>
    /// <param name="statusText">test results.</param>
    /// <returns></returns>
    abstract protected bool Execute(ref string statusText);

    private static int ourLastID = 0;
    private static int getNextID() { return ++ourLastID; }

    private string normalizeName(string inName) {
        if (string.IsNullOrWhiteSpace(inName)) { return string.Format("Auto{0}", myID); }
        return inName;
    }
    private string normalibrileMexText(string inStatusText) {
        if (string.IsNullOrWhiteSpace(inStatusText)) {
            if (myStatus) return "Success";
            return "Failed";
        }

        return inStatusText;
    }
}

internal class DummyTestCase_Success : CUTestCaseBase {
    protected override bool Execute(ref string statusText) {
        System.Threading.Thread.Sleep(1000);
        return true;
    }
}

internal class DummyTestCase_Failed : CUTestCaseBase {
    protected override bool Execute(ref string statusText) {
        System.Threading.Thread.Sleep(1000);
        return false;
    }
}

internal class DummyTestCase_Exception : CUTestCaseBase {
    protected override bool Execute(ref string statusText) {
        throw new Exception("DummyTestCase Exception");
    }
}


} // namespace CU.Core.Test
