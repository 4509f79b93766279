/*
 * Registers, detects and removes an RTD server implemented as a .NET class, using a
 * TRegNode_RtdServerCLR built from the public fields. Each operation rebuilds the node through
 * getNode, which copies ProgID, ClsID, Class, Assembly and RuntimeVersion and turns FileName into
 * a code base. If FileName can't be found, it falls back to the code base already recorded for
 * ProgID. The target root combines the command-line hive (current user or local machine) with the
 * view chosen by RegViewTarget. Clear and the status queries check both the current-user and
 * local-machine hives, while LogRegistry reports their union.
 */
using Microsoft.Win32;
using CU.Logger;
using System;

namespace CU.RegUtil
{
  public class TRegUnit_RtdServerCLR
    : TRegUnit
  {
    public string ProgID;
    public string ClsID;
    public string Class;
    public string Assembly;
    public string RuntimeVersion;
    public string FileName;

    public enum ERegViewTarget
    {
      Excel = 0,
      X6432 = 1
    }

    /// <summary>
    /// Fixed at construction; getRegView maps it to the registry view that Register and the status
    /// queries use.
    /// </summary>
    public readonly ERegViewTarget RegViewTarget;

    public TRegUnit_RtdServerCLR(string name, ERegViewTarget viewTarget = ERegViewTarget.Excel)
      : base(name, "RtdServerCLR")
    {
      RegViewTarget = viewTarget;
    }

    public override string[] FileNames => new string[] { FileName };

    TRegData_RtdServerCLR getData()
    {
      var res = new TRegData_RtdServerCLR();
      res.ProgID = ProgID;
      res.ClsID = ClsID;
      res.Class = Class;
      res.Assembly = Assembly;
      res.RuntimeVersion = RuntimeVersion;
      var regFile = getFile();
      regFile.Resolve();
      res.CodeBase = regFile.FilePath;
      // When FileName can't be resolved on disk, the code base already stored for this ProgID is
      // reused. That lets Clear and IsRegistered still build a node matching the existing entry;
      // it stays null if no entry exists.
      if (res.CodeBase == null)
        res.CodeBase = resolveCodeBase();
      return res;
    }

    string resolveCodeBase()
    {
      var node = loadNode();
      if (node == null)
        return null;
      return node.NodeClsIDCLR.CodeBase.AsString;
    }

    TRegNode_RtdServerCLR getNode()
        => new TRegNode_RtdServerCLR(getData());

    TRegNode_RtdServerCLR loadNode()
        => TRegNode_RtdServerCLR.Load(ProgID, GetCmdLineRoot());

    TRegFile getFile()
        => new TRegFile(FileName);

    /// <summary>
    /// Current user is chosen only when the command line asks for it; every other hive choice
    /// targets local machine.
    /// </summary>
    TRegHive getRegHive()
        => (CmdLineHive.IsCU) ? TRegHive.CU : TRegHive.LM;

    TRegView getRegView()
    {
      switch (RegViewTarget) 
        {
          case ERegViewTarget.Excel: return TRegView.Excel;
          case ERegViewTarget.X6432: return TRegView.X6432;
        }
      // Reached only for an enum value outside the two named cases, which falls back to the Excel
      // view.
      return TRegView.Excel;
    }

    TRegRoot getRegRoot()
        => new TRegRoot(getRegHive(), getRegView());
    
    public override bool Register()
    {
      var root = getRegRoot();
      var node = getNode();
      return node.Write(root);
    }

    public bool IsRegistered(TRegRoot root)
    {
      var node = getNode();
      return node.AnyExists(root);
    }

    public override bool IsRegisteredLM()
        => IsRegistered(getRegRoot().ForceLM());

    public bool IsRegisteredCU()
        => IsRegistered(getRegRoot().ForceCU());

    public override bool IsRegistered()
        => IsRegisteredCU()
        || IsRegisteredLM();

    public bool Clear(TRegRoot root)
    {
      var node = getNode();
      return node.Delete(root);
    }

    public override bool Clear()
    {
      // Machine-wide entries are removed from both the LM and AU roots only when an LM
      // registration is detected; the CU entry is always removed. The result is true once no
      // registration remains in either hive.
      if (IsRegisteredLM())
      {
        Clear(getRegRoot().ForceLM());
        Clear(getRegRoot().ForceAU());
      }
      Clear(getRegRoot().ForceCU());

      return !IsRegistered();
    }

    public override bool CanUpdate()
        => getFile().Resolve();

    public override void LogInfo()
    {
      Log.Write("Name: " + Name);
      Log.Write("Type: " + Type);
      Log.Write("ProgID", ProgID);
      Log.Write("ClsID", ClsID);
      Log.Write("Class", Class);
      Log.Write("Assembly", Assembly);
      Log.Write("RuntimeVersion", RuntimeVersion);
      Log.Write("FileName", FileName);
    }

    public override void LogFiles()
    {
      var regFile = getFile();
      var codeBase = regFile.FilePath;
      if (string.IsNullOrEmpty(codeBase))
        codeBase = resolveCodeBase();
      var filePath = string.IsNullOrEmpty(codeBase) ? "Missing" : codeBase;
      Log.Write(FileName + " => " + filePath);
    }

    public override void LogRegistry()
    {
      var hive = TRegHive.Union(TRegHive.LM, TRegHive.CU);
      var view = TRegView.X6432;
      var root = new TRegRoot(hive, view);
      var node = getNode();
      node.LogWrite(root, true);
    }
  }
}
