/*
 * Wraps ETestRecordTypeID as a value type. It maps each id to the short name that forms the last
 * segment of test file names and their file extension, and parses those names back
 * case-insensitively. An id with no name, meaning None or any value not in the switch, yields a
 * null Name and FileExt; IsValid tests exactly that, so TestFileName rejects such names.
 */
namespace CU.Core.Test
{
  public struct TestRecordType
  {
    // ReSharper disable once InconsistentNaming
    public static readonly TestRecordType None = ETestRecordTypeID.None;
    // ReSharper disable once InconsistentNaming
    public static readonly TestRecordType Rq = ETestRecordTypeID.Rq;
    // ReSharper disable once InconsistentNaming
    public static readonly TestRecordType LastRp = ETestRecordTypeID.LastRp;
    // ReSharper disable once InconsistentNaming
    public static readonly TestRecordType ExpectedRp = ETestRecordTypeID.ExpectedRp;
    // ReSharper disable once InconsistentNaming
    public static readonly TestRecordType Report = ETestRecordTypeID.Report;
    // ReSharper disable once InconsistentNaming
    public static readonly TestRecordType StringList = ETestRecordTypeID.StringList;

    /// <summary>
    /// Holds four types; None and StringList are not included.
    /// </summary>
    public static readonly TestRecordType[] All = {Rq, LastRp, ExpectedRp, Report};

    private const string RqName = "Rq";
    private const string LastRpName = "LastRp";
    private const string ExpectedRpName = "ExpRp";
    private const string ReportName = "Report";
    private const string StringListName = "sl";

    /// <summary>
    /// Lets the static fields above be initialised directly from enum values.
    /// </summary>
    public static implicit operator TestRecordType(ETestRecordTypeID id) { return new TestRecordType(id); }

    public TestRecordType(ETestRecordTypeID recordType)
    {
      ID = recordType;
    }

    public ETestRecordTypeID ID { get; set; }

    public string Name { get { return getName(); } }
    public string FileExt { get { return getFileExt(); } }
    public bool IsFileExt(string filePath)
    {
      var fileExt = getFileExt();
      if (fileExt == null)
        return false;

      // "x.0001.svc.exprp" matches ExpectedRp because the extension ".ExpRp" is compared ignoring
      // case.
      return filePath.EndsWith(fileExt, System.StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// False for None and for any id the switch does not name.
    /// </summary>
    public bool IsValid { get { return Name != null;} }
    /// <summary>
    /// Returns null for invalid types; joinT then concatenates it as empty text, so the name ends
    /// with ".".
    /// </summary>
    public override string ToString() { return Name; }

    private string getName()
    {
      switch (ID)
      {
        case ETestRecordTypeID.Rq: return RqName;
        case ETestRecordTypeID.LastRp: return LastRpName;
        case ETestRecordTypeID.ExpectedRp: return ExpectedRpName;
        case ETestRecordTypeID.Report: return ReportName;
        case ETestRecordTypeID.StringList: return StringListName;
      }
      return null;
    }

    private string getFileExt()
    {
      var name = getName();
      if (name == null)
        return null;

      return "." + name;
    }

    public static bool IsAnyFileExtMatch(System.Collections.Generic.IEnumerable<TestRecordType> testRecordTypes, string filePath)
    {
      // Stops at the first type whose extension ends the path; an empty sequence gives false.
      foreach (var t in testRecordTypes)
      {
        if (t.IsFileExt(filePath))
          return true;
      }

      return false;
    }

    public static TestRecordType Parse(string strTestRecordType)
    {
      // "rq" and "RQ" both give Rq. The file name "ExpRp", not the id name "ExpectedRp", maps to
      // ExpectedRp. Null or unknown text gives None.
      if (isEqualCI(strTestRecordType, RqName)) return TestRecordType.Rq;
      if (isEqualCI(strTestRecordType, LastRpName)) return TestRecordType.LastRp;
      if (isEqualCI(strTestRecordType, ExpectedRpName)) return TestRecordType.ExpectedRp;
      if (isEqualCI(strTestRecordType, ReportName)) return TestRecordType.Report;
      if (isEqualCI(strTestRecordType, StringListName)) return TestRecordType.StringList;
      return None;
    }

    private static bool isEqualCI(string s1, string s2)
    {
      return string.Equals(s1, s2, System.StringComparison.OrdinalIgnoreCase);
    }
  }
}
