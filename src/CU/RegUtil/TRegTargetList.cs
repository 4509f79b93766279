/*
 * Keeps one shared static instance of each registration target and groups them into fixed lists,
 * one for each command. The main list is built on first use and cached, and so is the info list:
 * the 5.0 registration list plus the shared and external WebICE servers. The 5.0 and Python lists
 * are rebuilt on each call. Each command wraps its work in a named log block and logs one status
 * line per unit. Clear commands check first whether any unit in the main list has machine-wide
 * entries, and if so they need admin rights before running.
 */
using System.Collections.Generic;
using System.Linq;
using CU.Core;
using CU.Logger;

namespace CU.RegUtil
{
  //============================================================================

  public class TRegTargetList
  {
    /// <summary>
    /// Each target is created once, so the same object appears in several of the lists below and
    /// keeps its state across commands.
    /// </summary>
    private static readonly TRegTarget_ESRtdServer ESRtdServer = new TRegTarget_ESRtdServer();
    private static readonly TRegTarget_ICEXLRtdServer IceXLRtdServer = new TRegTarget_ICEXLRtdServer();
    private static readonly TRegTarget_FSXLRtdServer FsxlRtdServer = new TRegTarget_FSXLRtdServer();
    private static readonly TRegTarget_FSXLRtdServer5 FsxlRtdServer5 = new TRegTarget_FSXLRtdServer5();
    private static readonly TRegTarget_Python4 PythonRtdServer4 = new TRegTarget_Python4();
    private static readonly TRegTarget_Python5 PythonRtdServer5 = new TRegTarget_Python5();
    private static readonly TRegTarget_ESRtdAddIn ESRtdAddIn = new TRegTarget_ESRtdAddIn();
    private static readonly TRegTarget_ICERtdAddIn IceRtdAddIn = new TRegTarget_ICERtdAddIn();
    private static readonly TRegTarget_DradaVo_XLAddIn DradaVo_XLAddIn = new TRegTarget_DradaVo_XLAddIn();
    private static readonly TRegTarget_WeldeFen WeldeFen = new TRegTarget_WeldeFen();

    private static readonly TRegTarget_XLReg XLReg = new TRegTarget_XLReg();
    private static readonly TRegTarget_XLRibbon XLRibbon5 = new TRegTarget_XLRibbon();
    private static readonly TRegTarget_RENNEZA RenneZa5 = new TRegTarget_RENNEZA();

    private static readonly TRegTarget_CURtd CURtdServer = new TRegTarget_CURtd();
    private static readonly TRegTarget_IXLRtd IXLRtdServer = new TRegTarget_IXLRtd();
    private static readonly TRegTarget_CXRtd CXRtdServer = new TRegTarget_CXRtd();
    public static readonly TRegTarget_ExternalWebIceRtdServer ExternalWebIceRtdServer = new TRegTarget_ExternalWebIceRtdServer();
    private static readonly TRegTarget_SeparateWebIceRtdServer SeparateWebIceRtdServer = new TRegTarget_SeparateWebIceRtdServer();
    private static readonly TRegTarget_SharedWebIceRtdServer SharedWebIceRtdServer = new TRegTarget_SharedWebIceRtdServer();
    private static readonly TRegTarget_CUPublisher CUPublisher = new TRegTarget_CUPublisher();
    private static readonly TRegTarget_BrariVan BrariVan = new TRegTarget_BrariVan();

    /// <summary>
    /// Built by buildList on the first getList call and returned unchanged from then on.
    /// </summary>
    private static IRegUnit[] ourList;
    /// <summary>
    /// Built on the first getInfoList call from a fresh copy of the 5.0 registration list, then
    /// extended with two more units.
    /// </summary>
    private static List<IRegUnit> ourInfoList;

  /// <summary>
  /// Walks the info list, not the main list, so it also covers the 5.0 units and both WebICE
  /// servers.
  /// </summary>
  public static void LogRegistry()
  {
    using (Log.GetAutoBlock("Registry"))
    {
      var list = getInfoList();

      foreach (var unit in list)
      {
        using (Log.GetAutoBlock("RegUnit " + unit.Name + " : " + unit.Type))
          unit.LogRegistry();
      }
    }
  }

    /// <summary>
    /// Walks only the main list, and each unit writes its own status with no extra block around it.
    /// </summary>
    public static void LogStatus()
    {
      using (Log.GetAutoBlock("Target Status"))
      {
        var list = getList();

        foreach (var unit in list)
          unit.LogStatus();
      }
    }

    /// <summary>
    /// Each unit gets a log block titled with its own StatusLine.
    /// </summary>
    public static void LogInfo()
    {
      using (Log.GetAutoBlock("Target Info"))
      {
        var list = getInfoList();

        foreach (var unit in list)
        {
          using (Log.GetAutoBlock(unit.StatusLine))
            unit.LogInfo();
        }
      }
    }

    public static void LogFiles()
    {
      using (Log.GetAutoBlock("Files"))
      {
        var list = getInfoList();

        foreach (var unit in list)
        {
          using (Log.GetAutoBlock("RegUnit " + unit.Name + " : " + unit.Type))
            unit.LogFiles();
        }
      }
    }

    /// <summary>
    /// If any unit in the main list has machine-wide entries and the user is not an admin, this
    /// asks for an elevated restart and returns without clearing anything in this process.
    /// </summary>
    public static void Clear()
    {
      if (IsRegisteredLM())
      {
        if (!WindowsProfile.IsAdminUser)
        {
          Log.Write("Operation requires admin rights");
          ProcUtil.RestartAsAdmin();
          return;
        }
      }

      using (Log.GetAutoBlock("Clear"))
      {
        var list = getList();

        foreach (var unit in list)
        {
          var stat = unit.Clear() ? "Cleared" : "Clear FAILED";
          Log.Write(unit.Name + " => " + stat);
        }
      }
    }

    /// <summary>
    /// A failed Register is retried once, after Clear and CanUpdate; the result of CanUpdate is
    /// ignored. The logged result comes from the second attempt.
    /// </summary>
    public static void Register()
    {
      using (Log.GetAutoBlock("Register"))
      {
        var list = getList();

        foreach (var unit in list)
        {
          var stat = unit.Register();
          if (!stat)
          {
            unit.Clear();
            unit.CanUpdate();
            stat = unit.Register();
          }

          var statLine = stat ? "Registered" : "Registration FAILED";
          Log.Write(unit.Name + " => " + statLine);
        }
      }
    }

    /// <summary>
    /// True as soon as one unit in the main list reports machine-wide entries; Any stops at the
    /// first match.
    /// </summary>
    public static bool IsRegisteredLM()
    {
      return (from unit in getList()
        where unit.IsRegisteredLM()
        select unit).Any();
    }

    /// <summary>
    /// Units that cannot update are skipped. The admin check is made for each unit. At the first
    /// machine-wide unit met without admin rights the loop breaks after asking for a restart, so
    /// the units before it are already updated and the rest are left as they were.
    /// </summary>
    public static void Update()
    {
      using (Log.GetAutoBlock("Update"))
      {
        var list = getList();

        foreach (var unit in list)
        {
          if (!unit.CanUpdate())
          {
            Log.Write(unit.Name + " => Skipped");
            continue;
          }

          if (unit.IsRegisteredLM())
          {
            if (!WindowsProfile.IsAdminUser)
            {
              Log.Write("Operation requires admin rights");
              ProcUtil.RestartAsAdmin();
              break;
            }
          }

          // Reached only for units that passed CanUpdate and either have no machine-wide entries
          // or are run by an admin.
          var stat = unit.Update() ? "Updated" : "Update FAILED";
          Log.Write(unit.Name + " => " + stat);
        }
      }
    }

    /// <summary>
    /// Excel and the two 5.0 processes are stopped, each with the argument 5000, before anything is
    /// written. The retry rule is the same as in Register.
    /// </summary>
    public static void Register5()
    {
      using (Log.GetAutoBlock("Register 5.0 Extensions"))
      {
        Excel.Stop(5000);
        Stop5();

        var list = getRegister5List();

        foreach (var unit in list)
        {
          var stat = unit.Register();
          if (!stat)
          {
            unit.Clear();
            unit.CanUpdate();
            stat = unit.Register();
          }

          var statLine = stat ? "Registered" : "Registration FAILED";
          Log.Write(unit.Name + " => " + statLine);
        }
      }
    }

    /// <summary>
    /// The admin check looks at the main list before the 5.0 processes are stopped and the 5.0
    /// clear list is walked.
    /// </summary>
    public static void Clear5()
    {
      if (IsRegisteredLM())
      {
        if (!WindowsProfile.IsAdminUser)
        {
          Log.Write("Operation requires admin rights");
          ProcUtil.RestartAsAdmin();
          return;
        }
      }

      using (Log.GetAutoBlock("Clear 5.0 Extensions"))
      {
        Excel.Stop(5000);
        Stop5();

        var list = getClear5List();

        foreach (var unit in list)
        {
          var stat = unit.Clear() ? "Cleared" : "Clear FAILED";
          Log.Write(unit.Name + " => " + stat);
        }
      }
    }

    /// <summary>
    /// Stops the publisher and then BrariVan, passing 5000 to each.
    /// </summary>
    public static void Stop5()
    {
      CUPublisher.Stop(5000);
      BrariVan.Stop(5000);
    }

    /// <summary>
    /// Registers BrariVan and the version 5 Python server, with one retry after Clear and
    /// CanUpdate, as in Register.
    /// </summary>
    public static void RegisterPython()
    {
      using (Log.GetAutoBlock("Register ICE Python"))
      {
        var list = getRegisterPythonList();

        foreach (var unit in list)
        {
          var stat = unit.Register();
          if (!stat)
          {
            unit.Clear();
            unit.CanUpdate();
            stat = unit.Register();
          }

          var statLine = stat ? "Registered" : "Registration FAILED";
          Log.Write(unit.Name + " => " + statLine);
        }
      }
    }

    /// <summary>
    /// Clears the same two units that RegisterPython registers, after the same admin check against
    /// the main list.
    /// </summary>
    public static void ClearPython()
    {
      if (IsRegisteredLM())
      {
        if (!WindowsProfile.IsAdminUser)
        {
          Log.Write("Operation requires admin rights");
          ProcUtil.RestartAsAdmin();
          return;
        }
      }

      using (Log.GetAutoBlock("Clear Python"))
      {
        var list = getRegisterPythonList();

        foreach (var unit in list)
        {
          var stat = unit.Clear() ? "Cleared" : "Clear FAILED";
          Log.Write(unit.Name + " => " + stat);
        }
      }
    }

    /// <summary>
    /// A single attempt, with no retry and no admin check.
    /// </summary>
    public static void RegisterSharedWebIceRtdServer()
    {
      using (Log.GetAutoBlock("Register Shared WebIceRtd Server"))
      {
        var stat = SharedWebIceRtdServer.Register() ? "Registered" : "Registration FAILED";
        Log.Write(SharedWebIceRtdServer.Name + " => " + stat);
      }
    }

    /// <summary>
    /// Deletes the shared server's entries, with no admin check.
    /// </summary>
    public static void ClearSharedWebIceRtdServer()
    {
      using (Log.GetAutoBlock("Clear Shared WebIceRtd Server"))
      {
        var stat = SharedWebIceRtdServer.Clear() ? "Cleared" : "Clear FAILED";
        Log.Write(SharedWebIceRtdServer.Name + " => " + stat);
      }
    }

    /// <summary>
    /// Registers when asked; with false it clears the shared server, only while ICE.RTD names its
    /// class ID, so an ICE.RTD of the external WebICE server is left in place.
    /// </summary>
    public static void FixSharedWebIceRtdServer(bool shouldRegister)
    {
      // The block is titled for clearing even when shouldRegister is true; registration then opens
      // its own nested block.
      using (Log.GetAutoBlock("Clear Shared WebIceRtd Server"))
      {
        if (shouldRegister)
          RegisterSharedWebIceRtdServer();
        else if (string.Equals(TRegNode_ProgID.Load(SharedWebIceRtdServer.ProgID, TRegUnit.GetCmdLineRoot())?.ClsId.Value,
                               SharedWebIceRtdServer.ClsID, System.StringComparison.OrdinalIgnoreCase))
          ClearSharedWebIceRtdServer();
      }
    }

    /// <summary>
    /// A new array on every call, so changing it in one place cannot affect the other lists.
    /// </summary>
    private static IRegUnit[] getRegisterPythonList()
    {
      return new IRegUnit[]
      {
        BrariVan,
        PythonRtdServer5
      };
    }

    /// <summary>
    /// Units are registered in this order: the ribbon and RenneZa come first, and the separate
    /// WebICE server comes last.
    /// </summary>
    private static IRegUnit[] getRegister5List()
    {
      return new IRegUnit[]
      {
        XLRibbon5,
        RenneZa5,
        IXLRtdServer,
        CXRtdServer,
        FsxlRtdServer5,
        PythonRtdServer5,
        BrariVan,
        ESRtdServer,
        ESRtdAddIn,
        SeparateWebIceRtdServer
      };
    }

    /// <summary>
    /// Holds more units than the 5.0 registration list: it adds CURtd, the older FSXL server, the
    /// external and shared WebICE servers and the publisher, so clearing also removes entries that
    /// Register5 never writes.
    /// </summary>
    private static IRegUnit[] getClear5List()
    {
      return new IRegUnit[]
      {
        XLRibbon5,
        RenneZa5,
        CURtdServer,
        IXLRtdServer,
        CXRtdServer,
        FsxlRtdServer5,
        FsxlRtdServer,
        PythonRtdServer5,
        ExternalWebIceRtdServer,
        SeparateWebIceRtdServer,
        SharedWebIceRtdServer,
        CUPublisher,
        BrariVan,
        ESRtdServer,
        ESRtdAddIn
      };
    }

    /// <summary>
    /// The thirteen units handled by Clear, Register, Update and IsRegisteredLM.
    /// </summary>
    private static IRegUnit[] buildList()
    {
      return new IRegUnit[]
      {
        ESRtdServer,
        ExternalWebIceRtdServer,
        IceXLRtdServer,
        PythonRtdServer4,
        ESRtdAddIn,
        IceRtdAddIn,
        DradaVo_XLAddIn,
        WeldeFen,
        XLRibbon5,
        RenneZa5,
        CURtdServer,
        IXLRtdServer,
        BrariVan,
      };
    }

    /// <summary>
    /// Every command that uses the main list gets this same cached array.
    /// </summary>
    private static IRegUnit[] getList()
    {
      if (ourList == null)
        ourList = buildList();

      return ourList;
    }

    private static List<IRegUnit> getInfoList()
    {
      if (ourInfoList == null)
      {
        // Ten 5.0 units plus the two WebICE servers added next make twelve units.
        ourInfoList = new List<IRegUnit>(getRegister5List());
        ourInfoList.Add(SharedWebIceRtdServer);
        ourInfoList.Add(ExternalWebIceRtdServer);
      }
      
      return ourInfoList;
    }
  }
}
