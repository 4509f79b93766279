/*
 * Reads and writes named values under the Run key for each registry key that a TRegRoot maps to,
 * and splits, joins and extends command lines for those values. TRegUnit_AutoRun builds a command
 * line from a resolved file path and fixed parameters and writes it under the current-user or
 * machine root, chosen by CmdLineHive.IsCU. Clearing always deletes the current-user value and
 * deletes the machine-wide ones only when they exist. Logging and Run read the union of LM and CU
 * in the X6432 view.
 */
using CU.Logger;
using System.Text;
using CU.Core;

namespace CU.RegUtil
{
  //============================================================================
  // Type: AutoRun

  public class AutoRunUtil
  {
    private static TRegPath RegPath_AutoRun = new TRegPath(
      "Software", "Microsoft", "Windows", "CurrentVersion", "Run");

    /// <summary>
    /// Writes to every key even after a failure, and returns false if any single write failed.
    /// </summary>
    public static bool Set(TRegRoot root, string name, string cmdLine)
    {
      bool result = true;

      foreach (var key in root.ToRegKeyList(RegPath_AutoRun))
      {
        var stat = key.SetValue(name, cmdLine);
        if (!stat)
          result = false;
      }

      return result;
    }

    /// <summary>
    /// Returns the first string value found, in the order ToRegKeyList gives the keys. A value that
    /// is not a string is skipped because the as cast turns it into null.
    /// </summary>
    public static string Get(TRegRoot root, string name)
    {
      foreach (var key in root.ToRegKeyList(RegPath_AutoRun))
      {
        var value = key.GetValue(name) as string;
        if (value != null)
          return value;
      }

      return null;
    }

    public static bool Exists(TRegRoot root, string name)
    {
      return Get(root, name) != null;
    }

    /// <summary>
    /// Success is judged by reading the value back afterwards, not by the results of the
    /// DeleteValue calls.
    /// </summary>
    public static bool Delete(TRegRoot root, string name)
    {
      foreach (var key in root.ToRegKeyList(RegPath_AutoRun))
        key.DeleteValue(name);

      return !Exists(root, name);
    }

    public static void LogAll(TRegRoot root)
    {
      foreach (var key in root.ToRegKeyList(RegPath_AutoRun))
        key.LogAll();
    }

    public static void LogValue(TRegRoot root, string name, bool skipIfMissing = false)
    {
      foreach (var key in root.ToRegKeyList(RegPath_AutoRun))
        key.LogValue(name, skipIfMissing);
    }

    public static bool CmdLineSplit(string cmdLine, out string exePath, out string paramList)
    {
      return CmdLineSplitter.Split(cmdLine, out exePath, out paramList);
    }

    /// <summary>
    /// The path is trimmed and taken as an unquoted token, and quotes are added back only when it
    /// contains a space. The parameters are joined with single spaces and never quoted. An empty
    /// path returns null.
    /// </summary>
    public static string CmdLineJoin(string exePath, params string[] paramList)
    {
      var pathView = new StrView(exePath);
      pathView = pathView.Trim();
      var pathToken = pathView.Unquoted;
      if (pathToken.IsEmpty)
        return null;

      var sb = new StringBuilder();
      // For example, C:\Program Files\a.exe with "-x" gives "C:\Program Files\a.exe" -x, while
      // C:\a.exe stays unquoted as C:\a.exe -x.
      if (pathToken.Contains(SV_RegUtil.s_Space))
      {
        sb.Append('"');
        sb.Append(pathToken.ToString());
        sb.Append('"');
      }
      else
        sb.Append(pathToken.ToString());

      if (paramList.Length > 0)
      {
        var paramText = string.Join(" ", paramList);
        sb.Append(' ');
        sb.Append(paramText);
      }

      return sb.ToString();
    }

    /// <summary>
    /// Splits the line, appends the new parameters after any existing ones and joins again. The
    /// existing parameter string is passed to CmdLineJoin as one element. For example, app.exe -a
    /// with -b gives app.exe -a -b. Returns null if the split fails.
    /// </summary>
    public static string CmdLineAppendParams(string cmdLine, params string[] paramsToAppend)
    {
      string exePath, paramList;
      var stat = CmdLineSplit(cmdLine, out exePath, out paramList);
      if (!stat)
        return null;

      if (paramsToAppend.Length > 0)
      {
        var paramsAppendText = paramsToAppend.Length > 0 ? string.Join(" ", paramsToAppend) : null;
        if (string.IsNullOrWhiteSpace(paramList))
          paramList = paramsAppendText;
        else
          paramList = paramList + " " + paramsAppendText;
      }

      return CmdLineJoin(exePath, paramList);
    }

    /// <summary>
    /// Returns false without starting anything when the command line cannot be split.
    /// </summary>
    public static bool CmdLineRun(string cmdLine)
    {
      string exePath, paramList;
      var stat = CmdLineSplit(cmdLine, out exePath, out paramList);
      if (!stat)
        return false;

      return ProcUtil.Start(exePath, paramList);
    }
  }

  //---------------------------------------------------------------------------
  public class TRegUnit_AutoRun : TRegUnit
  {
    public readonly string FileName;
    public readonly string[] ParamList;

    public TRegUnit_AutoRun(string entryName, string fileName, params string[] paramList)
      : base(entryName, "AutoRun")
    {
      FileName = fileName;
      ParamList = paramList;
    }

    public string EntryName { get { return Name; } }

    public string FilePath { get { return TRegFile.ResolveFilePath(FileName); } }

    public override string[] FileNames { get { return new string[] { FileName }; } }

    //-------------------------------------------------------------------------
    private TRegRoot getRoot()
    {
      if (!CmdLineHive.IsCU)
        return TRegRoot.LM.OS;

      return TRegRoot.CU.OS;
    }

    //-------------------------------------------------------------------------
    // Actions

    public bool Register(string moreParams)
    {
      var cmdLine = AutoRunUtil.CmdLineJoin(FilePath, ParamList);
      if (cmdLine == null)
        return false;

      if (!string.IsNullOrEmpty(moreParams))
        cmdLine = AutoRunUtil.CmdLineAppendParams(cmdLine, moreParams);

      return AutoRunUtil.Set(getRoot(), Name, cmdLine);
    }

    public override bool Register()
    {
      return Register(string.Empty);
    }

    /// <summary>
    /// The check uses the chosen root forced to LM, so it looks machine-wide whichever hive the
    /// command line picked.
    /// </summary>
    public override bool IsRegisteredLM()
    {
      return AutoRunUtil.Exists(getRoot().ForceLM(), Name);
    }

    public bool IsRegisteredCU()
    {
      return AutoRunUtil.Exists(getRoot().ForceCU(), Name);
    }

    public override bool IsRegistered()
    {
      return IsRegisteredLM() || IsRegisteredCU();
    }

    /// <summary>
    /// LM and AU values are deleted only when an LM value exists. The result reflects only whether
    /// the current-user value is gone, so a machine-wide value that remains does not make this
    /// return false.
    /// </summary>
    public override bool Clear()
    {
      if (IsRegisteredLM())
      {
        AutoRunUtil.Delete(getRoot().ForceLM(), Name);
        AutoRunUtil.Delete(getRoot().ForceAU(), Name);
      }

      return AutoRunUtil.Delete(getRoot().ForceCU(), Name);
    }

    /// <summary>
    /// Update is possible only when TRegFile resolves FileName to a path.
    /// </summary>
    public override bool CanUpdate()
    {
      return FilePath != null;
    }

    //---------------------------------------------------------------------------
    public string regCmdLine()
    {
      var hive = TRegHive.Union(TRegHive.LM, TRegHive.CU);
      var view = TRegView.X6432;
      return AutoRunUtil.Get(new TRegRoot(hive, view), EntryName);
    }

    public override bool IsRunnable { get { return true; } }

    /// <summary>
    /// Runs what is stored in the registry, not a command line rebuilt from FileName and ParamList.
    /// </summary>
    public override bool Run()
    {
      return AutoRunUtil.CmdLineRun(regCmdLine());
    }

    public override void LogInfo()
    {
      Log.Write("Name: " + Name);
      Log.Write("Type: " + Type);
      Log.Write("FileName: " + FileName);
      Log.Write("ParamList: " + string.Join(", ", ParamList));
    }

    /// <summary>
    /// Shows the configured file name against the registered command line, or "Missing" when no
    /// entry is found.
    /// </summary>
    public override void LogFiles()
    {
      var cmdLine = regCmdLine();
      if (cmdLine == null)
        cmdLine = "Missing";

      Log.Write(FileName + " => " + cmdLine);
    }

    /// <summary>
    /// skipIfMissing is true, so keys without the entry add nothing to the log.
    /// </summary>
    public override void LogRegistry()
    {
      var hive = TRegHive.Union(TRegHive.LM, TRegHive.CU);
      var view = TRegView.X6432;
      AutoRunUtil.LogValue(new TRegRoot(hive, view), Name, true);
    }

    /// <summary>
    /// Nests the info, file and registry output in one block titled with the unit's StatusLine.
    /// </summary>
    public void LogDetails()
    {
      using (Log.GetAutoBlock(StatusLine))
      {
        using (Log.GetAutoBlock("Info"))
          LogInfo();

        using (Log.GetAutoBlock("Files"))
          LogFiles();

       using (Log.GetAutoBlock("Registry"))
          LogRegistry();
      }
    }
  }    
}
