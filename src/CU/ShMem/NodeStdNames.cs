/*
 * Builds the names of shared named objects under one common prefix: fixed names for the global
 * mutex and store, and names keyed by a uint ID, a node ID or a process ID. GlobalLocker binds the
 * named-mutex lock to the global mutex name.
 */
namespace CU.ShMem
  {
  static class StdName
    {
    public  const string         Prefix   = @"Local\XL";
  
    public static string         GlobalMutex             => $@"{Prefix}.MT";
    public static string         GlobalStore             => $@"{Prefix}.GS";

    public static string         FileByID        (uint id)     => $@"{Prefix}.{id}";
    public static string         NodeEvent       (ushort nodeID)   => $@"{Prefix}.{nodeID}.EV";

    public static string         ProcStore       (int procID)      => $@"{Prefix}.PS.{procID}";
    public static string         ProcMutex       (int procID)      => $@"{Prefix}.PM.{procID}";
    }

  public class GlobalLocker: CU.Core.NamedMutexLocker
    {
    public GlobalLocker(): base(StdName.GlobalMutex) {}
    }
  }
