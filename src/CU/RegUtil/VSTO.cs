/*
 * Checks whether a usable VSTO runtime is present by reading the Version values under the v4 and
 * v4R runtime setup keys in HKLM and taking the higher one. ConsiderValid also passes when either
 * key reports a permission issue. Helpers look for the default VSTO installer under the Program
 * Files folders.
 */
using System;

namespace CU.RegUtil
{
  public class VSTO
  {
    private static readonly Version EmptyVersion = new Version(0, 0, 0, 0);
    /// <summary>
    /// Parsed as 10.0.40820 with the revision left undefined, so an installed 10.0.40820.x compares
    /// greater than or equal to it.
    /// </summary>
    private static readonly Version MinVersion = new Version("10.0.40820");

    public static bool ConsiderValid
    {
      get 
      {
        return IsValidVersionInstalled 
          || IsRegistryPermissionIssue();
      }
    }

    public static Version InstalledVersion
        => Max(Version_v4, Version_v4R);

    public static string InstalledVersionString
        => InstalledVersion.ToString(3);

    public static bool IsValidVersionInstalled
        => InstalledVersion.CompareTo(MinVersion) >= 0;

    public static bool IsRegistryPermissionIssue()
    {
      var isV4Issue =  RegKey_v4.TestPermissionIssue(false);
      var isV4RIssue =  RegKey_v4R.TestPermissionIssue(false);
      return isV4Issue | isV4RIssue;
    }

    static TRegKey RegKey_VstoRoot
        => new TRegKey(TRegKey.LM, "SOFTWARE", "Microsoft", "VSTO Runtime Setup");

    static TRegKey RegKey_v4
        => RegKey_VstoRoot.GetChild("v4");

    static TRegKey RegKey_v4R
        => RegKey_VstoRoot.GetChild("v4R");

    static string VersionString_v4
        => RegKey_v4.GetValue("Version") as string;

    static string VersionString_v4R
        => RegKey_v4R.GetValue("Version") as string;

    static Version safeParseVersion(string versionString)
    {
      try
      {
        return Version.Parse(versionString);
      }
      catch
      {
        return EmptyVersion;
      }
    }

    static Version Version_v4
        => safeParseVersion(VersionString_v4);

    static Version Version_v4R
        => safeParseVersion(VersionString_v4R);

    static private Version Max(Version v1, Version v2)
    {
      return (v1.CompareTo(v2) < 0) ? v2 : v1;
    }

    static string ProgramFilesDir
        => Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

    static string ProgramFilesX86Dir
        => Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

    static bool FileExists(params string[] paths)
    {
      try
      {
        return System.IO.File.Exists(System.IO.Path.Combine(paths));
      }
      catch
      {
        return false;
      }
    }

    static bool FileExistsInProgramFiles(string subPath)
    {
      if (FileExists(ProgramFilesDir, subPath))
        return true;
      // The x86 folder is checked only from a 64-bit process, where ProgramFiles names the 64-bit
      // folder.
      if (Environment.Is64BitProcess && FileExists(ProgramFilesX86Dir, subPath))
        return true;
      return false;
    }

    static string DefaultVstoInstallerPathExtension
        => @"Common Files\Microsoft Shared\VSTO\10.0\VSTOInstaller.exe";

    static bool DefaultInstallerFileExists
        => FileExistsInProgramFiles(DefaultVstoInstallerPathExtension);
  }
}
