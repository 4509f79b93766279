/*
 * Writes a comma-separated test report file. Generate clears any file already at the report path,
 * writes a header, then writes one line per record, and returns the report's path.
 */
using System.Linq;

namespace CU.Core.Test {
  class TestCaseList {
    public TestCaseList() {
    
    }
  }

  public class TestReport2 {
    public static string Generate(string folder, TestCaseRecordList list ) {
      var report = new TestReport2(folder);
      report.Drop();
      report.AppendHeader();
      for (int i = 0; i < list.Count; i++) {
        var cs = list[i];        
        report.Append(cs);
      }

      return report.myFile.FilePath;
    }

    public TestReport2(string folder) {
      // The file name embeds the version text and a day-fraction time stamp, so reports made at
      // different times get different names.
      string fileName = generateDefaultFileName();
      myFile = new SimpleFile(folder, fileName);
    }
    public void Drop() {
      myFile.Delete();
    }

    public void Append(string testID, string testDate, string status, string note) {
      var s = testID+", "+testDate+", "+status+", "+note;
      myFile.AppendLine(s);
    }
    public void AppendHeader() {
      var s = "TestID, TestDate, Status, Note";
      myFile.AppendLine(s);
      myFile.AppendLine(null);
    }
    /// <summary>
    /// Each line holds the record key, the start time of its last result, that result's status
    /// string and its status text, in the header's order.
    /// </summary>
    public void Append(ITestCaseRecord tcRecord) {
      string testID = tcRecord.Key;
      string testDate = tcRecord.UtcStartTime.ToString();
      string status = tcRecord.LastRp.StatusString;
      string note = tcRecord.StatusText;
      var s = testID + ", " + testDate + ", " + status + ", " + note;
      myFile.AppendLine(s);
    }

    static string generateDefaultFileName() {
      var version = VersionInfo.Instance.ToString();
      var dayFraction = VersionInfo.GenerateDayFractionTimeStampString();
      // With version text "1.2" and stamp "X", the name is "Report.1.2_X.csv".
      return "Report."+version+"_"+dayFraction+".csv";
    }

    SimpleFile myFile;

  }


}
