/*
 * Registers an Excel XLL add-in through XLLUtil's OPEN values, picking the 32-bit or 64-bit file
 * name by Excel's bitness. Register resolves that file and appends an OPEN value for the all-users
 * or current-user scope given on the command line. Clear deletes the values for both file names.
 * Status checks and file logging read only the current-user OPEN values.
 */
using CU.Logger;

namespace CU.RegUtil
{
  public class TRegUnit_XLL
      : TRegUnit
  {
    public readonly string File32;
    public readonly string File64;

    public TRegUnit_XLL(string name, string file32, string file64)
      : base(name, "XLL")
    {
      File32 = file32;
      File64 = file64;
    }

    public override string[] FileNames => new string[] { File32, File64 };

    /// <summary>
    /// Picks File32 for 32-bit Excel, otherwise File64; Register, IsRegistered and CanUpdate all go
    /// through it.
    /// </summary>
    public string XLFile => NBits.Excel.Is32 ? File32 : File64;

    public override bool Register()
    {
      var regFile = resolveFile();
      if (regFile == null)
        return false;

      return XLLUtil.AppendOpenValue(IsCmdLineAU, regFile);
    }

    public override bool IsRegisteredLM()
    {
      // OPEN values are never reported as machine-wide, so this is always false.
      return false;
    }

    public override bool IsRegistered()
    {
      return XLLUtil.ContainsOpenValueCU(XLFile);
    }

    public override bool Clear()
    {
      XLLUtil.DeleteOpenValue(IsCmdLineAU, File32);
      XLLUtil.DeleteOpenValue(IsCmdLineAU, File64);
      return !IsRegistered();
    }

    public override bool CanUpdate()
        => resolveFile() != null;

    public override void LogInfo()
    {
      Log.Write("Name: " + Name);
      Log.Write("Type: " + Type);

      Log.Write("File32", File32);
      Log.Write("File64", File64);
    }

    public override void LogRegistry()
    {
      XLLUtil.LogOpenValues(new string[] { File32, File64 });
    }

    public override void LogFiles()
    {
      var filePath32 = loadFilePath32();
      var filePath64 = loadFilePath64();

      var filePath32String = string.IsNullOrEmpty(filePath32) ? "Missing" : filePath32;
      var filePath64String = string.IsNullOrEmpty(filePath64) ? "Missing" : filePath64;

      Log.Write(File32 + " => " + filePath32String);
      Log.Write(File64 + " => " + filePath64String);
    }

    string resolveFile()
    {
      var res = new TRegFile(XLFile);
      res.Resolve();
      return res.FilePath;
    }

    string loadFilePath32()
        => XLLUtil.FindOpenValueCU(File32, true);

    string loadFilePath64()
        => XLLUtil.FindOpenValueCU(File64, true);

    bool IsCmdLineAU => CmdLineHive.IsAU;
  }
}
