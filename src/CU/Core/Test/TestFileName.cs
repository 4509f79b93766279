/*
 * Builds, parses and allocates names of test data files shaped
 * "<timestamp>.<counter>.<svcName>.<recordType>", with the counter zero-padded to four digits.
 * Parsing peels segments off from the right: record type, then service name, then counter, and
 * whatever remains is the timestamp. Parsed parts live in fields. The name string is cached and
 * cleared whenever a part changes, so the next read rebuilds it. Unique names come from trying
 * counters up to 9999 under one current UTC timestamp until a path absent from the test folder is
 * found.
 */
using System.Collections.Generic;
using System.Globalization;
using System;
using System.IO;

namespace CU.Core.Test
{
  class TestFileName
  {
    public static string ImportDstFilePath(string srcFilePath)
    {
      var srcFileName = new TestFileName(srcFilePath);
      var dstFileName = srcFileName.Clone();
      dstFileName.FileDir = TestDirName;

      // A source name that already carries a timestamp is reused in the test folder when no file
      // there has that name; otherwise a fresh name with the current timestamp is allocated.
      if (srcFileName.HasTimeStampInName && !dstFileName.Exists)
        return dstFileName.FilePath;

      return GetUnique(dstFileName.SvcName, dstFileName.RecordType).FilePath;
    }

    /// <summary>
    /// Computes a path only and moves no file. It returns false with the same path when the name
    /// already has a timestamp, and true with a new unique path otherwise.
    /// </summary>
    public static bool RenamedFilePath(string srcFilePath, out string dstFilePath)
    {
      var srcFileName = new TestFileName(srcFilePath);
      if (srcFileName.HasTimeStampInName)
      {
        dstFilePath = srcFilePath;
        return false;
      }

      var dstFileName = GetUnique(srcFileName.SvcName, srcFileName.RecordType);
      dstFilePath = dstFileName.FilePath;
      return true;
    }

    public static string TestDirName { get { return FileUtil.AppTestDataFolder; } }
    public static bool IsTestDirName(string dirName) { return string.Equals(dirName, TestDirName, StringComparison.OrdinalIgnoreCase); }

    public static TestFileName GetUnique(string svcName, TestRecordType recordType, int countFrom = 0)
    {
      // The timestamp is read once, so every candidate in the loop shares it. If counters 0000 and
      // 0001 already exist for it, 0002 is returned. The method returns null once all counters up
      // to 9999 are taken.
      var timeStamp = TestTimeStamp.UtcNow;
      for (var counter = countFrom; counter <= 9999; counter++)
      {
        var fileName0 = joinT(timeStamp, counter, svcName, recordType);
        var fileName = Path.Combine(TestDirName, fileName0);
        if (!FileUtil.Exists(fileName))
          return new TestFileName(fileName);
      }

      return null;
    }

    public static List<TestFileName> GetUniqueList(string svcName, TestRecordType recordType,
      int count)
    {
      var namesList = new List<TestFileName>();
      int countFrom = 0;
      // No file is created, so each call continues from the last counter + 1 to keep the names in
      // the list distinct. With nothing on disk and count 3, the counters are 0, 1 and 2. The
      // method returns null if any call runs out of counters.
      while (namesList.Count < count)
      {
        var testFileName = GetUnique(svcName, recordType, countFrom);
        if (testFileName == null)
          return null;

        namesList.Add(testFileName);
        countFrom = testFileName.Counter + 1;
      }

      return namesList;
    }

    public static List<TestFileName> GetExistingList(Func<TestFileName, bool> cbAccept, string srcDir = null)
    {
      var fileNames = new List<TestFileName>();

      srcDir = srcDir ?? TestDirName;
      var filePaths = FileUtil.GetFilePaths(srcDir);
      // Every file in the directory is parsed, including names that do not fit the format;
      // cbAccept alone decides which ones are kept.
      foreach (var filePath in filePaths)
      {
        var testFileName = new TestFileName(filePath);
        if(cbAccept(testFileName))
          fileNames.Add(testFileName);
      }

      return fileNames;
    }

    public static TestFileName GetUniqueRq(string svcName) { return GetUnique(svcName, TestRecordType.Rq);     }
    public static TestFileName GetMatchingLastRp(TestFileName fileName)
    {
      // The clone keeps the directory, timestamp, counter and service, so only the last name
      // segment changes. The RecordType setter clears the cached name so it is rebuilt.
      var lastRpFileName = fileName.Clone();
      lastRpFileName.RecordType = TestRecordType.LastRp;
      return lastRpFileName;
    }
    public static TestFileName GetMatchingExpectedRp(TestFileName fileName)
    {
      var expectedRpFileName = fileName.Clone();
      expectedRpFileName.RecordType = TestRecordType.ExpectedRp;
      return expectedRpFileName;
    }

    public TestFileName(string fileNameOrPath) { setFileName(fileNameOrPath); }
    public TestFileName(string svcName, TestRecordType recordType, DateTime timeStamp, int counter)
    {
      // myFileName is null, so the name is built on first read. myFileDir stays null, so the
      // directory falls back to the test folder.
      myTimeStamp = new TestTimeStamp(timeStamp);
      myCounter = counter;
      mySvcName = svcName;
      myRecordType = recordType;
      myFileName = null;
    }

    public TestFileName(TestFileName other)
    {
      myFileDir = other.myFileDir;
      myFileName = other.myFileName;
      // The timestamp object is cloned because the TimeStamp setter mutates it in place; sharing
      // it would change both names.
      myTimeStamp = other.myTimeStamp == null ? null : other.myTimeStamp.Clone();
      myCounter = other.myCounter;
      myRecordType = other.myRecordType;
      mySvcName = other.mySvcName;
    }

    public TestFileName Clone() { return new TestFileName(this); }

    public string FileName { get { return getFileName(); } set { setFileName(value); } }

    public string FileDir  { get { return getFileDir();  } set { setFileDir(value);  } }

    public string FilePath { get { return getFilePath(); } }

    /// <summary>
    /// Each setter clears the cached name so FileName and FilePath reflect the new parts.
    /// </summary>
    public DateTime TimeStamp      { get { return myTimeStamp.Value; } set { myTimeStamp.Value = value;   myFileName = null; } }
    public int    Counter        { get { return myCounter;         } set { myCounter  = value;          myFileName = null; } }
    public string SvcName        { get { return mySvcName;         } set { mySvcName  = value;          myFileName = null; } }
    public TestRecordType RecordType { get { return myRecordType;      } set { myRecordType  = value;       myFileName = null; } }

    /// <summary>
    /// File name with refTime, counter  in format: <timeStamp>.<counter>
    /// </summary>
    public string UserName        { get { return joinUserName(myTimeStamp, Counter); } }

    public bool Exists             {get {return FileUtil.Exists(FilePath);}}
    /// <summary>
    /// False both when no timestamp was parsed and when the parsed one is not valid.
    /// </summary>
    public bool HasTimeStampInName { get {return myTimeStamp != null && myTimeStamp.IsValid;}}

    private string getFilePath()
    {
      return Path.Combine(getFileDir(), getFileName());
    }

    private string getFileDir()
    {
      if (!string.IsNullOrEmpty(myFileDir))
        return myFileDir;

      return TestDirName;
    }

    private void setFileDir(string fileDir)
    {
      myFileDir = fileDir;
    }

    private string getFileName()
    {
      // A name set through FileName is kept verbatim until a part setter clears it; only then is
      // it rebuilt from the parts.
      if (string.IsNullOrEmpty(myFileName))
        myFileName = joinT(myTimeStamp, myCounter, mySvcName, myRecordType);
      return myFileName;
    }

    private void setFileName(string fileNameOrPath)
    {
      myFileDir = FileUtil.GetDir(fileNameOrPath);
      myFileName = FileUtil.GetFileName(fileNameOrPath);
      // The parts are whatever splitT leaves. For a name that does not match, they keep splitT's
      // defaults or partial values, for example type None and counter 0.
      splitT(myFileName, out myTimeStamp, out myCounter, out mySvcName, out myRecordType);
    }

    private static string joinUserName(TestTimeStamp timeStamp, int counter)
    {
      // Counter 7 becomes "0007", and with a valid timestamp T the result is "T.0007". PadLeft
      // only pads, so counters above 9999 keep all their digits.
      var strCounter = counterToString(counter);
      return timeStamp != null && timeStamp.IsValid
        ? timeStamp.StrValue + "." + strCounter
        : strCounter;
    }

    private static string joinT(TestTimeStamp timeStamp, int counter, string svcName, TestRecordType recordType)
    {
      var strUserName = joinUserName(timeStamp, counter);
      // The record type's Name is written, so ExpectedRp appears as "ExpRp", for example
      // "T.0007.svc.ExpRp".
      var testRecordType = recordType.ToString();
      return strUserName + "." + svcName + "." + testRecordType;
    }

    /// <summary>
    /// Fails when the counter is not an integer or the type name is unknown. An unparseable or
    /// missing timestamp alone does not fail; it just leaves the timestamp null.
    /// </summary>
    private static bool splitT(StrView fileName, out TestTimeStamp timeStamp, out int counter, out string svcName,
      out TestRecordType fileType)
    {
      timeStamp = null;
      counter = 0;
      svcName = null;
      fileType = TestRecordType.None;

      string strTimeStamp;
      string strCounter;
      string strTestRecordType;
      if (!split(fileName, out strTimeStamp, out strCounter, out svcName, out strTestRecordType))
        return false;

      // When the timestamp text is missing or cannot be parsed, the record has no timestamp.
      if (!TestTimeStamp.TryParse(strTimeStamp, out timeStamp))
        timeStamp = null;

      if (!int.TryParse(strCounter, out counter))
        return false;

      fileType = TestRecordType.Parse(strTestRecordType);
      if (!fileType.IsValid)
        return false;

      return true;
    }

    /// <summary>
    /// For "T.0007.svc.Rq" this gives type "Rq", service "svc", counter "0007" and timestamp "T".
    /// For "0007.svc.Rq" the remainder "0007" has no dot, so it becomes the counter and the
    /// timestamp stays null. Fewer than three segments fails.
    /// </summary>
    private static bool split(StrView fileName, out string timeStamp, out string counter, out string svcName,
      out string fileType)
    {
      timeStamp = null;
      counter = null;
      svcName = null;
      var sv = fileName;
      if (!splitRightmost(ref sv, out fileType))
        return false;
      if (!splitRightmost(ref sv, out svcName))
        return false;
      if (!splitRightmost(ref sv, out counter))
      {
        counter = sv.ToString();
        return true;
      }
      timeStamp = sv.ToString();
      return true;
    }

    private static StrView[] split(StrView fileName)
    {
      return fileName.Split(',');
    }

    /// <summary>
    /// Uses the same right-to-left peeling but stops after the type and service, returning
    /// timestamp and counter together as userName.
    /// </summary>
    private static bool splitFileName(string filePath, out string svcName, out string fileType, out string userName)
    {
      svcName = null;
      fileType = null;
      userName = null;
      var fileName = FileUtil.GetFileName(filePath);

      var sv = new StrView(fileName);
      if (!splitRightmost(ref sv, out fileType))
        return false;
      if (!splitRightmost(ref sv, out svcName))
        return false;
      userName = sv.ToString();
      return true;
    }

    /// <summary>
    /// On success src shrinks to the text left of the last '.'; on failure src is left as it was.
    /// </summary>
    private static bool splitRightmost(ref StrView src, out string strRightmost)
    {
      StrView dst;
      StrView rightmost;
      if (!src.SplitRightmost(out dst, out rightmost, '.'))
      {
        strRightmost = null;
        return false;
      }
      src = dst;
      strRightmost = rightmost.ToString();
      return true;
    }

    private static string counterToString(int counter)
    {
      // Invariant culture keeps the digits independent of the user's locale.
      return counter.ToString(CultureInfo.InvariantCulture)
        .PadLeft(4, '0');
    }

    private string myFileDir;
    private string myFileName;
    private TestTimeStamp myTimeStamp;
    private int myCounter;
    private TestRecordType myRecordType;
    private string mySvcName;
  }
}
