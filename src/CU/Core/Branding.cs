/*
 * Nested classes hold fixed company and product name constants, version strings read from
 * VersionInfo.Instance, and folder paths computed once when the type initializes. Folder chooses a
 * local root, and the company, product, data, log and test folders are all nested beneath it.
 * GetDataFilePath and GetLogFilePath only join a file name onto the Data or Log folder.
 */
using System.IO;

namespace CU.Core;

public class Branding
{
  #region Company

  public class Company
  {
    public const string Name = "Fabrikam Analytics";
    public const string ShortName = "FAB";
  };

  #endregion

  #region Product

  public class Product
  {
    public const string Name = "Fabrikam XL";
    public const string Description = "Fabrikam Analytics Excel Add-In";

    public class Version
    {
      public static string Major { get { return VersionInfo.Instance.Major; } }
      public static string Minor { get { return VersionInfo.Instance.Minor; } }
      public static string Revision { get { return VersionInfo.Instance.Revision; } }
      public static string BuildNumber { get { return VersionInfo.Instance.BuildNumber; } }
      /// <summary>
      /// These readonly fields are computed once, when Version is first initialized, while the
      /// properties above re-read VersionInfo.Instance on every access; with Major "2" and Minor
      /// "5", MajorMinor is "2.5".
      /// </summary>
      public static readonly string MajorMinor = string.Join(".", Major, Minor);
      public static readonly string MajorMinorRevision = string.Join(".", Major, Minor, Revision);
      public static readonly string Full = string.Join(".", Major, Minor, Revision, BuildNumber);
    }
  };

  #endregion

  #region Folder

  public class Folder
  {
    private const string CompanyOneDriveFolderName = "OneDrive - Fabrikam Corp";
    private const string AutomatedTestCasesFolderName = "Automated Test Cases";

    /// <summary>
    /// Folder name (not a path) of the FSXL add-in under Company.
    /// </summary>
    public const string FSXL = "FSXL";

    private static string Combine(params string[] paths) { return Path.Combine(paths); }

    /// <summary>
    /// Static initializers run in textual order, so UserProfile must stay above LocalAppData, which
    /// reads it.
    /// </summary>
    static readonly string UserProfile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
    /// <summary>
    /// If a file named UseUserData exists in the application base directory, every path rooted here
    /// moves under the user profile instead of the local application data folder.
    /// </summary>
    readonly static string LocalAppData =
      new FileInfo(Combine(System.AppDomain.CurrentDomain.BaseDirectory, "UseUserData")).Exists
      ? UserProfile
      : System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

    public readonly static string LocalRoot = LocalAppData;
    /// <summary>
    /// The Branding qualifier is needed because inside Folder the name Company refers to this
    /// field, not the nested class.
    /// </summary>
    public readonly static string Company = Combine(LocalAppData, Branding.Company.Name);
    public readonly static string Product = Combine(LocalAppData, Branding.Company.Name, Branding.Product.Name);
    public readonly static string Data = Combine(Product, "Data");
    public readonly static string Log = Combine(Product, "Log");

    public readonly static string TestData = Combine(Product, "Test");
    /// <summary>
    /// This path is rooted at UserProfile, so the UseUserData switch does not affect it.
    /// </summary>
    public readonly static string SharedTestData = Combine(UserProfile, CompanyOneDriveFolderName, AutomatedTestCasesFolderName);

    public static string GetDataFilePath(string fileName)
    {
      return Combine(Data, fileName);
    }

    public static string GetLogFilePath(string fileName)
    {
      return Combine(Log, fileName);
    }
  };
  #endregion
};
