/*
 * Holds a collection of test case records and loads them from request files, saves new requests,
 * filters them and runs them. A static Master list is built on first access from every request
 * file in the test data folder. Select, SelectSvcName and SelectKeys copy matching records out of
 * Master or a given list into a new list, sharing the same record objects. Load methods add each
 * record that reads successfully through Replace and return false if any read failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core.Test {
  public class TestCaseRecordList : TestRecordList<TestCaseRecord> {
    public TestCaseRecordList() : base() { }
    public TestCaseRecordList(IEnumerable<TestCaseRecord> records) : base(records) { }    

    public IList<ITestResultRecordView> ResultList {
      get {
        // A new list is built on every access. Null entries, and entries without a last result,
        // are skipped.
        var list = new List<ITestResultRecordView>();
        for (int i = 0; i < Count; i++) {
          var rp = GetAt(i)?.LastRp;
          if (rp != null) {
            list.Add(rp);
          }
        }
        return list;
      }
    }

    public bool LoadAll(string? svcName = null) {
      var allOk = true;
      // Existing entries are cleared inside the update bracket. A null svcName loads every request
      // file. Otherwise only files whose service part matches are loaded, ignoring case.
      BeginUpdate(); Clear();      
      foreach (var name in TestFile.GetRqFileNames(svcName)) {
        var tcRecord= new TestCaseRecord(name);
        var ok = tcRecord.ReadFromFile();
        if(ok) { Replace(tcRecord); }
        allOk &= ok;
      }
      EndUpdate();
      return allOk;
    }

    public bool LoadRq(string? svcName = null) => Load(TestRecordType.Rq, svcName);
    public bool Load(TestRecordType recordType, string? svcName) {
      return Load(TestFile.GetFileNamePattern(svcName, recordType));
    }

    public bool Load(string?  fileNamePattern = null) {
      try {
        return load(fileNamePattern);
      } catch {
        return false;
      }
    }

    public bool SaveRq<T>(string svcName, T rq) where T:IStrSave {
      var wr = new StrWriter();
      // The request is serialized through its Save method, and the resulting text is stored as the
      // request string.
      rq.Save(wr);
      var rqText = wr.ToString();
      return SaveRq(svcName, rqText);
    }
    public bool SaveRq(string svcName, string rqText) {
      var tcRecord = TestCaseRecord.Construct(svcName);
      tcRecord.RqStr = rqText;
      // The record joins the list only after its file has been written successfully.
      var ok = tcRecord.WriteToFile();
      if (!ok) { return false; }
      Replace(tcRecord);
      return true;
    }

    /// <summary>
    /// With no pattern every request file is read. Records that fail to read are left out, but the
    /// failure still makes the result false.
    /// </summary>
    private bool load(string? fileNamePattern = null) {
      var allOk = true;
      // Files are always enumerated in TestFile.DirName, and only the file name part is handed to
      // each record.
      foreach (var filePath in FileUtil.GetFilePaths(TestFile.DirName, fileNamePattern ?? TestFile.GetFileNamePattern(null, TestRecordType.Rq))) {
        var tcRecord = new TestCaseRecord(FileUtil.GetFileName(filePath));
        var ok = tcRecord.ReadFromFile();
        if (ok) { Replace(tcRecord); }
        allOk &= ok;
      }
      return allOk;
    }


    public static TestCaseRecordList Master => getMaster();

    public static TestCaseRecordList Construct(IEnumerable<TestCaseRecord> records) {
      return new TestCaseRecordList(records);
    }

    public static TestCaseRecordList Select(DAcceptTestCaseRecord cbAccept, TestCaseRecordList? from = null) {
      var list = new TestCaseRecordList();
      // A null source means Master, which loads every request file on its first use.
      var src = from ?? Master;
      for (int i = 0; i < src.Count; i++) {
        var item = src[i];
        if (cbAccept(item)) {
          list.Replace(item);
        }
      }
      return list;
    }
    public static TestCaseRecordList SelectSvcName(string?  svcName, TestCaseRecordList? from = null) {
      // Names are compared ordinally, ignoring case. A null svcName matches only records whose
      // SvcName is also null.
      return Select(tcRecord=>string.Equals(svcName, tcRecord.SvcName, StringComparison.OrdinalIgnoreCase), from);      
    }
    public static TestCaseRecordList SelectKeys(IEnumerable<string> keys, TestCaseRecordList? from=null) {
      var list = new TestCaseRecordList();
      var src = from ?? Master;      
      foreach (var key in keys) {
        // Keys with no matching record are skipped without affecting the result.
        var item = src.GetForKey(key);
        if (item != null) {
          list.Replace(item);
        }
      }
      return list;
    }
    
    public bool Run(IProgressInfo progressInfo) {
      var allOk = true;
      for (int i = 0; i < Count; ++i) {
        // The abort flag is checked before each record. An abort returns false even if every case
        // run so far passed. Failures do not stop the loop.
        if (progressInfo.ShouldAbort) { return false; }
        var tcRecord= GetAt(i);
        progressInfo.UpdateProgressInfo("Executing "+tcRecord.File.FileName, i, Count);
        var ok = tcRecord.Execute();
        allOk &= ok;
      }
      return allOk;
    }

    public bool Run() {      
      var allOk = true;
      for (int i = 0; i < Count; ++i) {
        var tcRecord = GetAt(i);
        var ok = tcRecord.Execute();
        allOk &= ok;
      }
      return allOk;
    }

    public void GenerateReport() {
      for (int i = 0; i < Count; i++) {
        var tc = GetAt(i);
        // The cast holds because LastRp of a TestCaseRecord is backed by a TestResultRecord field.
        TestReport.ReportTestResult((TestResultRecord)tc.LastRp);
      }
    }

    public static bool RunAll(string? svcName, TestCaseRecordList? from=null) {
      // The records are picked from Master unless another list is given.
      return SelectSvcName(svcName, from).Run();
    }


    public static void ReloadMaster() {      
      // The first access to Master builds and loads it. The list is then cleared and refilled from
      // all request files.
      Master.loadAll();
    }
    private bool loadAll() {
      var allOk = true;
      Clear();
      var names = TestFile.GetRqFileNames();
      BeginUpdate();
      foreach (string name in names) {        
        var tcRecord = new TestCaseRecord(name);
        var ok = tcRecord.ReadFromFile();
        if (ok) { Replace(tcRecord); }
        allOk &= ok;
      }
      EndUpdate();      
      return allOk;
    }

    private static TestCaseRecordList getMaster() {
      if (ourMaster == null) {
        // The test data directory is created before the first load.
        TestFile.MakeSureDirectoryExists();
        ourMaster = new TestCaseRecordList();
        ourMaster.loadAll();
      }
      return ourMaster;
    }
    private static TestCaseRecordList? ourMaster;
  }
}
