/*
 * Broadcasts workbook, worksheet and selection refresh events to a set of registered targets. Also
 * gives static access to position and block parsing through a factory, plus a flag telling whether
 * the code runs inside a process named EXCEL.
 */
using System;
using System.Collections.Generic;

namespace CU.Core {

public class CoreXLRefreshTargetSet {
    /// <summary>
    /// Keyed by target ID, so adding a second target with the same ID replaces the first, and
    /// Remove drops whatever target holds that ID.
    /// </summary>
    private Dictionary<UInt32, ICoreXLRefreshTarget> myTargets = new Dictionary<UInt32, ICoreXLRefreshTarget>();

    public void Add(ICoreXLRefreshTarget t) { myTargets[t.ID] = t; }
    public void Remove(ICoreXLRefreshTarget t) { myTargets.Remove(t.ID); }

    public void OnRefreshWorkbook(ICoreXLBlock selection) {
        foreach (ICoreXLRefreshTarget t in myTargets.Values) { t.OnRefreshWorkbook(selection); }
    }
    public void OnRefreshWorksheet(ICoreXLBlock selection) {
        foreach (ICoreXLRefreshTarget t in myTargets.Values) { t.OnRefreshWorksheet(selection); }
    }
    public void OnRefreshSelection(ICoreXLMultiBlock selection) {
        foreach (ICoreXLRefreshTarget t in myTargets.Values) { t.OnRefreshSelection(selection); }
    }
}

public class CoreXLUtil {
    private static ICoreXLFactory ourFactory;
    public static void SetFactory(ICoreXLFactory factory) { ourFactory = factory; }

    /// <summary>
    /// Returns null until SetFactory has supplied a factory.
    /// </summary>
    public static ICoreXLPosition ParsePosition(string strPosition) { return ourFactory?.ParsePosition(strPosition); }
    public static ICoreXLBlock ParseBlock(string strBlock) { return ourFactory?.ParseBlock(strBlock); }
    public static ICoreXLMultiBlock ParseMultiBlock(string strMultiBlock) { return ourFactory?.ParseMultiBlock(strMultiBlock); }

    private static bool ourIsInExcelProcess;
    /// <summary>
    /// The process name is checked once, when the class is first used, and cached.
    /// </summary>
    static CoreXLUtil() {
        ourIsInExcelProcess = checkIsInExcelProcess();
    }

    private static bool checkIsInExcelProcess() { return String.Equals(SystemUtil.CurrentProcessName, "EXCEL", StringComparison.OrdinalIgnoreCase); }
    public static bool IsInExcelProcess { get { return ourIsInExcelProcess; } }
}

} // namespace CU.Core
