/*
 * Enables the restore and backup privileges for the whole process while at least one holder needs
 * them. A shared static count lets holders nest: the first Acquire enables both privileges and the
 * matching last Release disables them. Acquire and Release calls must therefore pair up, and
 * instances wrap that pair for using blocks.
 */
using System;
using System.Runtime.InteropServices;

namespace CU.RegUtil
{
  /// <summary>
  /// This class auto-passes the Backup and Restore privileges to the current process.
  /// Create instance to acquire the privileges, dispose instance to return them.
  /// </summary>
  class TRegPrivilege : IDisposable
  {
    [DllImport("ntdll.dll", SetLastError = true)]
    static extern IntPtr RtlAdjustPrivilege(int Privilege, bool bEnablePrivilege, bool IsThreadPrivilege, out bool PreviousValue);
    [DllImport("advapi32.dll")]
    static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, ref ulong lpLuid);
    [DllImport("advapi32.dll")]
    static extern bool LookupPrivilegeValue(IntPtr lpSystemName, string lpName, ref ulong lpLuid);

    private static int ourRefCount = 0;

    public TRegPrivilege() { Acquire(); }
    public void Dispose() { Release(); }
    /// <summary>
    /// Post-increment means only the call that finds the count at zero enables the privileges.
    /// </summary>
    public static void Acquire() { if (ourRefCount++ == 0) AcquirePrivileges(); }
    public static void Release() { if (--ourRefCount == 0) ReturnPrivileges(); }

    private static void AcquirePrivileges() {
      ulong luid = 0;
      LookupPrivilegeValue(IntPtr.Zero, "SeRestorePrivilege", ref luid);
      // Passing false for IsThreadPrivilege targets the process token; the returned status and
      // previous state are ignored.
      RtlAdjustPrivilege((int)luid, true, false, out _);
      LookupPrivilegeValue(IntPtr.Zero, "SeBackupPrivilege", ref luid);
      RtlAdjustPrivilege((int)luid, true, false, out _);
    }
    private static void ReturnPrivileges() {
      ulong luid = 0;
      LookupPrivilegeValue(IntPtr.Zero, "SeRestorePrivilege", ref luid);
      RtlAdjustPrivilege((int)luid, false, false, out _);
      LookupPrivilegeValue(IntPtr.Zero, "SeBackupPrivilege", ref luid);
      RtlAdjustPrivilege((int)luid, false, false, out _);
    }
  }
}
