using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CU.Core.Test {
  public class TestFile : ITestFile {
    private const string LegacyDescriptionStart = "/*";
    private const string LegacyDescriptionEnd = "*/";
    private const string LegacyRuleStart = "//**";
    private const string LegacyRuleEnd = "**//";
    private const string RecordStart = "{";
    private const string RecordEnd = "}";
    /// <summary>
    /// Setting DirName to null falls back to the application test data folder.
    /// </summary>
    public static string DirName { get => ourDirName ?? FileUtil.AppTestDataFolder; set => ourDirName = value; }
    public static string? OutDirName { get => ourOutDirName; set => ourOutDirName = value; }
    protected SimpleFile myFile;

    
    /// <summary>
    /// With svcName "Login" the pattern is "*.Login." followed by the type's text. A null or empty
    /// svcName gives "*.*." followed by it.
    /// </summary>
    public static string GetFileNamePattern(string? svcName, TestRecordType fileType) {
      return joinFilePattern(svcName, fileType.ToString());
    }

    private static bool isOutputType(TestRecordType recordType) => recordType.ID == ETestRecordTypeID.LastRp || recordType.ID == ETestRecordTypeID.Report;
    /// <summary>
    /// Only LastRp and Report types are redirected, and only while OutDirName is non-null.
    /// </summary>
    private static string getEffectiveDir(TestRecordType recordType) => ourOutDirName != null && isOutputType(recordType) ? ourOutDirName : DirName;

    private static IEnumerable<string> safeGetFilePaths(string dir, string? fileNamePattern = null) {
      // A directory that does not exist gives an empty sequence instead of reaching FileUtil.
      if (!Directory.Exists(dir)) { return Array.Empty<string>(); }
      return fileNamePattern == null ? FileUtil.GetFilePaths(dir) : FileUtil.GetFilePaths(dir, fileNamePattern);
    }

    public static bool DeleteAll(TestRecordType recordType) {
      var allOk = true;
      var dir = getEffectiveDir(recordType);
      // Every file in the folder is checked against the type's extension. A failed delete sets the
      // result to false, but the remaining files are still processed.
      foreach (var filePath in safeGetFilePaths(dir)) {
        if (recordType.IsFileExt(filePath) && !FileUtil.Delete(filePath)) {
          allOk = false;
        }
      }      
      return allOk;
    }

    /// <summary>
    /// Full paths with trailing separators removed make "dir" and "dir\" compare equal. The caller
    /// also ignores case.
    /// </summary>
    private static string normalizeDirPath(string dir) => Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

    public static bool DeleteAll(IEnumerable<TestRecordType> recordTypes) {
      var allOk = true;
      var dirs = safeGetFilePaths(DirName);
      // The output folder is added only when it differs from DirName, so no file is visited twice.
      if (ourOutDirName != null && !string.Equals(normalizeDirPath(ourOutDirName), normalizeDirPath(DirName), StringComparison.OrdinalIgnoreCase)) {
        dirs = dirs.Concat(safeGetFilePaths(ourOutDirName));
      }
      foreach (var filePath in dirs) {
        if (TestRecordType.IsAnyFileExtMatch(recordTypes, filePath) && !FileUtil.Delete(filePath)) {
          allOk = false;
        }
      }
      return allOk;
    }

    public static bool DeleteAll() => DeleteAll(TestRecordType.All);

    public static IEnumerable<string> GetFilePaths(TestRecordType recordType) {      
      var fileExt = recordType.FileExt;
      // A type with no file extension has no files.
      if (fileExt == null) { return Array.Empty<string>(); } //NA      
      // An extension ".x" gives the pattern "*.x".
      var fileExtPattern = "*" + fileExt;
      var dir = getEffectiveDir(recordType);      
      return safeGetFilePaths(dir, fileExtPattern);
    }

    public static IEnumerable<string> GetRqFilePaths() => GetFilePaths(TestRecordType.Rq);

    public static List<string> GetRqFileNames() {
      var list = new List<string>();
      foreach (var filePath in GetRqFilePaths()) {
        var fileName = FileUtil.GetFileName(filePath);
        list.Add(fileName);
      }
      return list;
    }

    public static List<string> GetRqFileNames(string?  svcName) {
      if (svcName == null) { return GetRqFileNames(); }
      var list = new List<string>();
      foreach (var filePath in GetRqFilePaths()) {
        // Files whose names do not split into three dot-separated parts never match. The service
        // part is compared ignoring case.
        if (isSvcName(filePath, svcName)) {
          var fileName = FileUtil.GetFileName(filePath);
          list.Add(fileName);
        }
      }
      return list;
    }
    public static List<TestFile> GetRqFiles() {
      var list = new List<TestFile>();
      foreach (var fileName in GetRqFileNames()) {
        var file = new TestFile(fileName);
        list.Add(file);
      }
      return list;
    }
    public static List<TestFile> GetRqFiles(string? svcName) {
      if (svcName == null) { return GetRqFiles(); }
      var list = new List<TestFile>();
      foreach (var fileName in GetRqFileNames(svcName)) {
        var file = new TestFile(fileName);
        list.Add(file);
      }
      return list;
    }

    public static bool CopyAllFrom(string srcDir, bool recursive, IProgressInfo progressInfo) {
      if (!Directory.Exists(srcDir)) { return false; }
      if(!MakeSureDirectoryExists()) { return false; }
      bool allOk = true;
      List<string> fullFileNames = new List<string>();      
      // Files from each folder returned by FileUtil.GetSubFolders are gathered first, then those
      // of srcDir itself.
      if (recursive) {//first process sub folders
        foreach (var subDir in FileUtil.GetSubFolders(srcDir).ToArray()) {
          fullFileNames.AddRange(FileUtil.GetFilePaths(subDir));
        }
      }
      //now the topfolder
      fullFileNames.AddRange(FileUtil.GetFilePaths(srcDir));
      int nFiles = fullFileNames.Count;
      int iFile = 0;
      foreach (var fileFullName in fullFileNames) {
        // An abort returns the result so far, which is true if no copy had failed yet.
        if (progressInfo.ShouldAbort) { return allOk; }
        // Every file lands in DirName. A failed copy sets the result to false, and copying
        // continues.
        if(!FileUtil.CopyTo(fileFullName, DirName)) { allOk = false; }
        ++iFile;
        // Progress is reported after each file, counting from 1 up to nFiles.
        progressInfo.UpdateProgressInfo(fileFullName, iFile, nFiles);
      }
      return allOk;
    }

    public static bool CopyAllFromShared(IProgressInfo progressInfo) => CopyAllFrom(TestFile.SharedDir, recursive: true, progressInfo);

    public static string SharedDir = FileUtil.AppTestDataShareFolder;

    public static bool ImportAllFrom(string srcDir, bool recursive, IProgressInfo progressInfo) {
      if (!Directory.Exists(srcDir)) { return false; }
      if (!MakeSureDirectoryExists()) { return false; }
      bool allOk = true;
      List<string> fullFileNames = new List<string>();
      if (recursive) {//first process sub folders
        foreach (var subDir in FileUtil.GetSubFolders(srcDir).ToArray()) {
          fullFileNames.AddRange(FileUtil.GetFilePaths(subDir));
        }
      }
      //now the topfolder
      fullFileNames.AddRange(FileUtil.GetFilePaths(srcDir));
      int nFiles = fullFileNames.Count;
      int iFile = 0;
      foreach (var fileFullName in fullFileNames) {
        if (progressInfo.ShouldAbort) { return allOk; }
        // Unlike CopyAllFrom, each destination path comes from TestFileName.ImportDstFilePath.
        string? dstFilePath = TestFileName.ImportDstFilePath(fileFullName);
        if (! FileUtil.Copy(fileFullName, dstFilePath)) { allOk = false; }
        ++iFile;
        progressInfo.UpdateProgressInfo(fileFullName, iFile, nFiles);
      }
      return allOk;
    }

    public static bool ImportAllFromTDrive(IProgressInfo progressInfo) => 
      ImportAllFrom("\\\\testshare.example\\Shared\\Automation_test_cases", true, progressInfo);

    public static bool MakeSureDirectoryExists() {
      if (!Directory.Exists(DirName)) {
        try {
          Directory.CreateDirectory(DirName);
        } catch {//sharing violation or something          
          return false;
        }
      }
      return true;
    }

    public TestFile(TestRecordType fileType, string? svcName, string? userName=null) {
      // SvcName and FileType are assigned first because safeUserName reads them.
      SvcName = svcName; FileType = fileType;UserName = safeUserName(userName);
      myFile = new SimpleFile(getFilePath());
    }
    public TestFile(string fileName) {
      // The name is parsed into user, service and type. If it does not split into three parts,
      // those properties keep their defaults.
      FileName = fileName;      
      myFile = new SimpleFile(getFilePath());
    }

    /// <summary>
    /// Computed once from the upper-cased file name and then cached.
    /// </summary>
    public string Key => getKey();
    public string? SvcName { get; private set; }
    public TestRecordType FileType { get; private set; }
    public string FileTypeStr { get => FileType.ToString(); set => FileType = TestRecordType.Parse(value); }
    public string UserName { get; private set; }
    public string FileName { get => getFileName(); private set => setFileName(value); }
    public string FilePath => getFilePath();

    public DateTime LastWriteTime => myFile.LastWriteTime;
    public bool Exists => myFile.Exists;

    public bool Delete() => myFile.Delete();
    public bool Clear() => myFile.Clear();
    public string? Read() => myFile.Read();
    public bool Write(string text) => myFile.Write(text);

    public bool Read(ITestRecord record) {      
      var text = myFile.Read();
      StrView textView = (StrView) text;
      StrReader rd = (StrReader)textView;
      rd.SkipBlanks();
      // Leading whitespace is ignored when the format is detected. A legacy file clears the
      // record's values, sets Description and Rule only when their blocks are present, and passes
      // the rest to ReadExtra.
      if (isLegacyFormat((StrView)(text?.TrimStart()))) {
        record.ClearValues();        
        if (!splitLegacyContent(text, out string? description, out string? rule, out string? remainingContent)) { return false; }
        if (description != null) { record.SetValue("Description", description); }
        if (rule != null) { record.SetValue("Rule", rule); }
        if(!record.ReadExtra(remainingContent)) { return false; }
        return true;
      } else {//plain
        return record.Load(rd);
      }

    }
    public bool Write(ITestRecord record) {
      StrWriter wr = new StrWriter();
      record.Save(wr);
      var s = wr.ToString();
      return myFile.Write(s);
    }
    public bool WriteTo(TestFile other) {
      var text = Read();
      return other.Write(text!);
    }

    private static bool isLegacyFormat(StrView s) => 
    s.StartsWith((StrView)LegacyDescriptionStart, false) || s.StartsWith((StrView) LegacyRuleStart, false) 
    || !s.StartsWith((StrView)RecordStart, false);
    private static bool splitLegacyContent(string? text, out string? description, out string? rule, out string? remainingContent) {
      description = null; rule = null; remainingContent = null;
      if (text == null) { return false; }
      StrReader rd = new StrReader((StrView)text);
      rd.Blanks.Skip();
      StrView view;
      // The markers are matched ignoring case. Each block is optional, but the description block
      // must come before the rule block.
      if (rd.Skip((StrView)LegacyDescriptionStart, ignoreCase: true)) {
        view = rd.ReadTo(LegacyDescriptionEnd, false);
        view = view.TrimRight(2); //note, LegacyDescriptionEnd is already consumed, because it was ReadTo
        description = view.ToString();
        if (description == null) { return false; }
        rd.Blanks.Skip();
      }
      if (rd.Skip((StrView)LegacyRuleStart, ignoreCase: true)) {
        view = rd.ReadTo(LegacyRuleEnd, false);
        // Four characters are trimmed because the text returned for the rule still ends with
        // LegacyRuleEnd, which is four characters long.
        view = view.TrimRight(4);
        rule = view.ToString();
        if (rule == null) { return false; }
        rd.Blanks.Skip();
      }
      view = rd.ReadToEnd();
      remainingContent = view.ToString();
      if (remainingContent == null) { return false; }
      return true;
    }

    private string getFilePath() {
      // User "0001", service "Login" and type text "Rq" give "0001.Login.Rq", placed under the
      // output folder for LastRp and Report types and under DirName otherwise.
      var fileName = joinFileName(SvcName, FileTypeStr, UserName);
      var dir = ourOutDirName != null && (FileType.ID == ETestRecordTypeID.LastRp || FileType.ID == ETestRecordTypeID.Report) ? ourOutDirName : DirName;
      return Path.Combine(dir, fileName);
    }
    private string getFileName() {
      return joinFileName(SvcName, FileTypeStr, UserName);
    }
    private bool setFileName(string fileName) {
      if (!splitFileName(fileName, out var svcName, out var dataTypeStr, out var userName)) { return false; }
      this.SvcName = svcName;FileTypeStr = dataTypeStr;UserName = userName;
      return true;
    }

    private string safeUserName(string? userName) {
      // A null, empty or whitespace-only name is replaced by a unique one from
      // TestFileName.GetUnique.
      if (!string.IsNullOrWhiteSpace(userName)) { return userName; }
      return TestFileName.GetUnique(SvcName, FileType).UserName;
    }

    private string getKey() {
      if(myKey== null) { myKey= calcKey(); }
      return myKey;
    }
    private string calcKey() {
      return myFile.FileName.ToUpper();
    }
    private static bool isSvcName(string filePath, string svcName) {
      var curSvcName = extractSvcName(filePath);
      return curSvcName != null && StringComparer.OrdinalIgnoreCase.Equals(curSvcName, svcName);
    }
    private static string? extractSvcName(string filePath) {
      if (!splitFileName(filePath, out var svcName, out var dataType, out var userName)) { return null; }
      return svcName;
    }

    private static string joinFilePath(string svcName, string dataType, string userName) {
      var filename = joinFileName(svcName, dataType, userName);
      return Path.Combine(DirName, filename);
    }
    private static string joinFileName(string svcName, string dataType, string userName) {
      return userName + "." + svcName + "." + dataType;
    }
    private static string patternStr(string? s) => string.IsNullOrEmpty(s) ? "*" : s;
    private static string joinFilePattern(string? svcName = null, string? dataType = null) {
      var userName = "*";
      var svcName2 = patternStr(svcName);
      var dataType2 = patternStr(dataType);
      return joinFileName(svcName2, dataType2, userName);      
    }

    private static bool splitRightmost(ref StrView src, out StrView rightPart, char splitChar = SplitChar_Default) {
      // For "0001.Login.Rq", rightPart becomes "Rq" and src becomes "0001.Login". Without a dot it
      // returns false and src is left unchanged.
      var n = src.LastIndexOf(splitChar);
      if (n < 0) { rightPart = StrView.Null; return false; }

      rightPart = src.Mid(n + 1);
      src = src.Left(n);
      return true;
    }
    private static bool splitRightmost(ref StrView src, out string? rightPart) {
      if (!splitRightmost(ref src, out StrView rightPart2)) {
        rightPart = null; return false;
      }
      rightPart = rightPart2.ToString();
      return true;
    }
    private static bool splitFileName(string filePath, out string? svcName, out string? fileType, out string? userName) {
      svcName = null; fileType = null; userName = null;
      var fileName = FileUtil.GetFileName(filePath);
      var x = new StrView(fileName);
      // The parts are split from the right, so dots stay in the user name. For example,
      // "a.b.Login.Rq" gives user "a.b", service "Login" and type "Rq".
      if (!splitRightmost(ref x, out fileType)) { return false; }
      if (!splitRightmost(ref x, out svcName)) { return false; }
      userName = x.ToString();
      return true;
    }

    private static TestFileName getUniqueUserName(string svcName, TestRecordType recordType) {
      return TestFileName.GetUnique(svcName, recordType);
    }
    private static string getUniqueUserName(string svcName, string dataType) {
      string userName;
      do {
        // Counter value 7 gives "0007". Past 9999 the name simply grows longer, because PadLeft
        // never truncates. The loop runs until no file with that name exists in DirName.
        userName= userNameCounter++.ToString().PadLeft(4, '0'); 
      } while (FileUtil.Exists(joinFilePath(svcName, dataType, userName)));
      return userName;
    }
    private static string? ourDirName = null;
    private static string? ourOutDirName = null;


    const char SplitChar_Default = '.';
    private string? myKey;

    static volatile int userNameCounter = 0;
  }
}
