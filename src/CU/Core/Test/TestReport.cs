/*
 * Builds a plain-text test report in memory and writes it to a file when the report ends. _Begin
 * names the report, picks a timestamped output path and writes a header with the start times. Each
 * appended test result adds its case, subscribes to the case's changes and writes the case's
 * lines. _End recounts statuses, appends end time, duration, counts and success rate, then writes
 * the text. The static Begin, End and ReportTestResult keep at most one active report, and results
 * sent while none is active are dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Policy;

namespace CU.Core.Test {
  /// <summary>
  /// Prints a Text Report and updates a log file.
  /// </summary>
  public class TestReport: ITestReport
  , INotifyPropertyChanged {
    /// <summary>
    /// Raised by the static End only after the report has run _End and written its file.
    /// </summary>
    public static event Action<TestReport> Created;

    private SimpleFile myFile;
    private StrWriter myTextWriter = new StrWriter();
    /// <summary>
    /// With begin false, myFile stays null until _Begin runs, and _End and OpenFile both need it.
    /// </summary>
    public TestReport(bool begin = false) {
      TestCases = new List<ITestCaseRecord>();
      if(begin) _Begin();
    }

    public string FileName { get; private set; }
    public string Name { get; private set; } = null;

    public string Text { get { return myTextWriter.ToString(); } }
    public DateTime UtcStartTime { get; private set; }
    public DateTime LocalStartTime { get; private set; }
    public DateTime UtcEndTime { get; private set; } // set to DateTime.MinValue before call to End()
    public DateTime LocalEndTime { get; private set; }
    /// <summary>
    /// Before _End runs, UtcEndTime still holds its default, so this difference comes out negative.
    /// </summary>
    public TimeSpan Duration { get { return UtcEndTime - UtcStartTime; } }

    public int TotalCount {
      get { return myTotalCount; }
      private set { myTotalCount = value; OnPropertyChanged("TotalCount"); }
    }
    public int SuccessCount { get; private set; }
    public int NotRunCount { get; private set; }
    public int FBECount { get; private set; }
    public int FailedCount { get; private set; }
    /// <summary>
    /// This is a fraction from 0 to 1, not a percent: 3 passes out of 4 cases give 0.75. A total of
    /// zero returns 0 instead of dividing.
    /// </summary>
    public double SuccessPercent { get { return (TotalCount <= 0) ? 0 : (double)SuccessCount / (double)TotalCount; } }
    public IList<ITestCaseRecord> TestCases { get; private set; }

    private int myTotalCount;
    /// <summary>
    /// The counts are rebuilt from zero on every call, so repeated calls never accumulate. Any
    /// status other than Pass, Fail or FBE counts as not run. Only TotalCount raises
    /// PropertyChanged.
    /// </summary>
    void UpdateCounters() {
      SuccessCount = 0; FailedCount = 0; FBECount = 0; NotRunCount = 0;
      foreach(var testCase in TestCases) {
        switch(testCase.LastRp.Status) {
          case ETestStatus.Pass: ++SuccessCount; break;          
          case ETestStatus.Fail: ++FailedCount; break;
          case ETestStatus.FBE: ++FBECount; break;
          default: ++NotRunCount; break;
        }
      } 
      TotalCount = TestCases.Count;
    }
    public void Append(string text) {
      // Null text is skipped, so AppendLine with no argument writes only a line break.
      if(text == null) return;
      myTextWriter.Append(text);
    }
    public void AppendLine(string line = null) {
      Append(line);
      myTextWriter.WriteLine();
    }
    public void AppendLines(IEnumerable<string> lines) { foreach(string line in lines) AppendLine(line);}

    /// <summary>
    /// Every named value becomes one line of the form "name : value", and the typed overloads below
    /// all end here.
    /// </summary>
    public void Append(string name, string value) { AppendLine(name + " : " + value); }
    public void Append(string name, int value) {
      string str = value.ToString(); Append(name, str);
    }
    public void Append(string name, double value) {
      string str = value.ToString(CultureInfo.InvariantCulture); Append(name, str);
    }
    public void AppendPercent(string name, double value) {
      // The fraction is scaled without rounding: 0.75 prints as "75%", while 2/3 prints every
      // digit of the double.
      double valPercent = value * 100; // value = 23.42 -> valPercent = 2342.00°/°°°
      string str = valPercent.ToString(CultureInfo.InvariantCulture) + "%";
      Append(name, str);
    }
    public void Append(string name, System.DateTime value) {
      string str = generateDateTimeString2(value); Append(name, str);
    }
    public void Append(string name, System.TimeSpan value) {
      string str = generateTimeSpanString(value); Append(name, str);
    }
    /// <summary>
    /// Appends all data of the TestResult, 
    /// typically local start and end time, duration and status.
    /// </summary>
    /// <param name="testResult"></param>
    public void Append(TestResultRecord testResult) {
      ITestCaseRecord tc = testResult.TestCase;
      tc.PropertyChanged += TestCasePropertyChanged;
      TestCases.Add(tc);

      // Test Case name tuple
      ITestFile f = tc.File;
      string lastName = f.FileName;
      string svcName = f.SvcName;
      string caseName = f.UserName + "." + svcName;

      string desc = tc.Description;
      
      string result = testResult.StatusText;
      TimeSpan duration = testResult.Duration;

      Append("\tTestCase", caseName);
      Append("\t\tDescription", desc);
      Append("\t\tStatus", result);
      Append("\t\tDuration", duration);
    }

    private void TestCasePropertyChanged(object sender, PropertyChangedEventArgs e) {
      // Only a StatusText change triggers a recount; changes to other properties are ignored.
      if(e.PropertyName == "StatusText"){
        UpdateCounters();
      }
    }

    public void _Begin() {
      // The counter is static, so report names are numbered in sequence across every instance in
      // the process.
      Name = string.Format("TestReport {0}", ++ourNameCounter);
      myFile = new SimpleFile(generateFilePath()); FileName = myFile.FileName;

      string versionStr = VersionInfo.Instance.ToString();
      UtcStartTime = DateTime.UtcNow; LocalStartTime = UtcStartTime.ToLocalTime();

      AppendLine("Test Report " + Name);
      AppendLine(); // 1 Blank Line
      AppendLine("ICE XL Version: " + versionStr);
      AppendLine();

      Append("Start Time (UTC)  :", UtcStartTime);
      Append("Start Time (Local):", LocalStartTime);
  }
    static int ourNameCounter = 0;

    /// <summary>
    /// Requires an earlier _Begin, because myFile is created there. The whole accumulated text is
    /// written in this single call.
    /// </summary>
    public void _End() {
      UpdateCounters();
      UtcEndTime = DateTime.UtcNow;
      LocalEndTime = UtcEndTime.ToLocalTime();
      Append("End Time (UTC)  :", UtcEndTime);
      Append("End Time (Local):", LocalEndTime);
      Append("Duration        :", Duration);
      Append("TotalCount", TotalCount);
      Append("SuccessCount", SuccessCount);
      Append("FailedCount", FailedCount);
      Append("FBECount", FBECount);
      Append("NotRunCount", NotRunCount);
      AppendPercent("SuccessRate", SuccessPercent);

      myFile.Write(Text);
    }

    public void OpenFile() {
      Process.Start("notepad.exe", myFile.FilePath);
    }

  #region //======= === ====== === === === === === === === === File
    static string generateFilePath() {
      // When OutDirName is null, the report goes into DirName instead.
      string dir = TestFile.OutDirName ?? TestFile.DirName;
      string fileName = generateFileName();
      return Path.Combine(dir, fileName);
    }
    

    static string generateFileName() {
      string dateStr = generateDateTimeString(DateTime.UtcNow);
      string rType = TestRecordType.Report.ToString();
      // The name is the fourteen-digit UTC stamp, a dot, then the name of the Report record type.
      return dateStr + "." + rType;
    }

    /// <summary>
    /// Each field is zero-padded to a fixed width, four digits for the year and two for the rest,
    /// with no separators. Because of this, names of the same length sort in time order.
    /// </summary>
    static string generateDateTimeString(DateTime dt) {
      var wr = new StrWriter(); // DateTimeKind is always Utc
      writeInt(dt.Year, 4); writeInt(dt.Month); writeInt(dt.Day
        ); writeInt(dt.Hour); writeInt(dt.Minute); writeInt(dt.Second);
      return wr.ToString();
      void writeInt(int value, int nDigits= 2) { StrLoadSave.TInt.StrWriteNDigits(wr, value, nDigits); }
    }

    /// <summary>
    /// Uses the same padded fields as the file-name stamp but adds a space and colons: year, month
    /// and day, then hours:minutes:seconds.
    /// </summary>
    static string generateDateTimeString2(DateTime dt) {
      var wr = new StrWriter(); // DateTimeKind is always Utc
      writeInt(dt.Year, 4); writeInt(dt.Month); writeInt(dt.Day); wr.Append(' '
        ); writeInt(dt.Hour); wr.Append(':'); writeInt(dt.Minute); wr.Append(':'); 
  writeInt(dt.Second);
      return wr.ToString();
      void writeInt(int value, int nDigits= 2) { StrLoadSave.TInt.StrWriteNDigits(wr, value, nDigits); }
    }

    static string generateTimeSpanString(TimeSpan ts) { 
      // The span is cut to whole milliseconds before dividing, so 1234.9 ms becomes 1234 and
      // prints as "1.234s".
      double seconds = (int)ts.TotalMilliseconds / 1000.0;
      string secStr = seconds.ToString(CultureInfo.InvariantCulture);
      return secStr + "s";
    }

    #endregion // === === === === === === === === === === === === == 

    #region ======= === ====== === === === === === === === === === === === === Static Report Management

    static TestReport ourInstance; // active report or null

    /// <summary>
    /// Any active report is ended first, so its file is written and Created fires before the new
    /// one starts.
    /// </summary>
    public static void Begin() {
      End();
      ourInstance = new TestReport( begin:true);
    }

    public static void End() {
      if(ourInstance != null) { 
        ourInstance._End();
        Created?.Invoke(ourInstance);
      }
      // This is cleared even when nothing was active, so calling End twice does nothing the second
      // time.
      ourInstance = null;
    }

    public static void ReportTestResult(TestResultRecord testResult) { ourInstance?.Append(testResult); }

    #endregion // ======= === ====== === === === === === === === === === === === === === === === === === === === ===

    protected void OnPropertyChanged(string propertyName)
      => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    public event PropertyChangedEventHandler PropertyChanged;
  }//cl:TestReport
} // end namesape
