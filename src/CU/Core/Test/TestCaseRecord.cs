/*
 * Holds one stored test case: a request string plus named Description, Rule, Owner and TimeoutMS
 * items, persisted through the TestRecord base, with a last-result record and an expected-result
 * record attached. Changing the request, Rule or TimeoutMS clears the last result and raises
 * change notifications for the result-derived properties. Execute gets a runner from
 * TestRunRegistry, takes the runner's result as the new last result, writes it and reports it.
 * CopyLastToExpectedRp and IsRpMatch work on the pair of result records.
 */
using System;
using System.ComponentModel;

namespace CU.Core.Test {
  public class TestCaseRecord : TestRecord, ITestCaseRecord {
    public static TestCaseRecord Construct(string svcName, string? userName = null) {
      return new TestCaseRecord(svcName, userName);
    }

    public TestCaseRecord(string svcName, string? userName = null) : base(TestRecordType.Rq, svcName, userName) {
      AutoAddItems();
      // The result records must exist before any setter runs, because the Rule, TimeoutMS and
      // RqStr setters clear myLastResult.
      constructResultRecords();
    }
    public TestCaseRecord(string fileName) : base(fileName) {
      AutoAddItems();
      constructResultRecords();
    }

    private void constructResultRecords() {
      myLastResult = TestResultRecord.ConstructLastRp(this);
      myExpectedResult = TestResultRecord.ConstructExpectedRp(this);
    }

    public string? Description {
      get => myDescription.Value;
      set => myDescription.Value = value;
    }    
    public string? Rule {
      get => myRule.Value;
      set {
        // Assigning the value already held returns early, so the last result survives.
        if (myRule.Value == value) { return; }
        myRule.Value = value;
        myLastResult.Clear();
        FireLastResultPropertiesChanged();
      }
    }
    public string? RqStr {
      get => myRqStr;
      set => setRqStr(value);
    }
    public string? Owner {
      get => myOwner.Value;
      set => myOwner.Value = value;
    }

    public int? TimeoutMS {
      get => myTimeoutMS.NullableValue;
      set {
        var oldValue = myTimeoutMS.NullableValue;
        if (oldValue == value) { return; }
        myTimeoutMS.NullableValue = value;
        myLastResult.Clear();
        FireLastResultPropertiesChanged();
      }
    }

    public string? StatusText => myLastResult.StatusText;
    public ETestStatus Status => myLastResult.Status;
    public DateTime UtcStartTime => myLastResult.UtcStartTime;
    public TimeSpan Duration => myLastResult.Duration;

    public ITestResultRecordView LastRp => myLastResult;
    public ITestResultRecordView ExpectedRp => myExpectedResult;

    public bool CopyLastToExpectedRp() {
      ExpectedRp.AsString = LastRp.AsString;
      return ExpectedRp.WriteToFile();
    }

    public bool IsRpMatch() {
      // When no expected-result file exists, any last result counts as a match.
      if (!ExpectedRp.FileExists) { return true; }
      return LastRp.IsDataMatch(ExpectedRp);
    }


    public override bool ReadFromFile() {
      var ok = base.ReadFromFile();
      // If the first base read fails, it is tried once more. The result files are read only after
      // a successful record read and only if each one exists. A missing result file does not make
      // the return value false.
      if (!ok) {
        ok = base.ReadFromFile();
      }
      if (ok && myLastResult.FileExists) {
        myLastResult.ReadFromFile();
      }
      if (ok && myExpectedResult.FileExists) {
        myExpectedResult.ReadFromFile();
      }
      return ok;
    }

    public bool Execute() {
      var runner = TestRunRegistry.Instance.Create(this);
      // Without a registered runner the call fails and the previous last result is kept.
      if (runner == null) { return false; }
      var ok = runner.Execute();

      // The field now points at the runner's result object, so any reference taken earlier from
      // LastRp still sees the old result.
      myLastResult = runner.Result;
      myLastResult.WriteToFile();
      FireLastResultPropertiesChanged();

      TestReport.ReportTestResult(myLastResult);
      return ok;
    }

    private void firePropertiesChanged(params string[] names) {
      foreach (var nm in names) { FirePropertyChanged(nm); }
    }

    public void FireLastResultPropertiesChanged() {
      firePropertiesChanged("StatusText", "Status", "UtcStartTime", "Duration");       
    }

    protected override bool readExtra(StrReader rd) {
      // Everything left after the named items, trimmed, becomes the request string.
      StrView line = rd.ReadToEnd().Trim();
      myRqStr = line.ToString();
      return true;
    }
    protected override void writeExtra(StrWriter wr) {
      wr.SafeWriteLiteral((StrView)myRqStr);
    }
    protected override void clearExtra() {
      myRqStr = null;
    }
    private void setRqStr(string? value) {
      if (value == myRqStr) { return; }
      myRqStr = value;
      myLastResult.Clear();
      FirePropertyChanged(nameof(RqStr));
      FireLastResultPropertiesChanged();
    }

    private CoreNamedString myRule = new CoreNamedString("Rule");
    private CoreNamedString myDescription = new CoreNamedString("Description");
    private CoreNamedInt myTimeoutMS = new CoreNamedInt("TimeoutMS");
    private CoreNamedString myOwner = new CoreNamedString("Owner");
    private TestResultRecord myLastResult;
    private TestResultRecord myExpectedResult;

    private string ?myRqStr = null;
  }//cls
}//ns
