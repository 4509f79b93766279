/*
 * Loads a bitness-specific RtdLibCLR assembly at runtime and creates its client, active client,
 * autosuggest and server objects by reflection. Factory builds one Loader lazily on first use. The
 * Loader tries to preload C++ runtime DLLs from a vcredist subfolder beside this assembly, then
 * loads the x64 or x32 assembly from the same folder and looks up four types by full name. Each
 * Create method hands its arguments to Activator.CreateInstance, so they must match a constructor
 * of the looked-up type in count, order and type.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;
using RtdLibCLR;
using System.Reflection;
using System.Windows.Forms;

namespace RtdLibProxy {
  public static class Factory {
    /// <summary>
    /// Built on first access to Loader, so no native or managed library is loaded until the first
    /// object is created.
    /// </summary>
    private static Loader loader;
    internal static Loader Loader {
      get {
        if (loader == null) {
          loader = new Loader();
        }
        return loader;
      }
    }
    public static object CreateClient(bool isFSXL, string sid, string name, bool isPublisher, bool isSubscriber) {
      Type rtd_client_type = Loader.RtdClientType;
      object client = Activator.CreateInstance(rtd_client_type, isFSXL, sid, name, isPublisher, isSubscriber);
      return client;
    }
    public static object CreateActiveClient(bool isFSXL, string sid, string name, bool isPublisher) {
      Type rtd_client_type = Loader.RtdActiveClientType;
      object client = Activator.CreateInstance(rtd_client_type, isFSXL, sid, name, isPublisher);
      return client;
    }
    public static object CreateActiveClient(bool isFSXL, string sid, string name, bool isPublisher, Control evInvoker) {
      Type rtd_client_type = Loader.RtdActiveClientType;
      object client = Activator.CreateInstance(rtd_client_type, isFSXL, sid, name, isPublisher, evInvoker);
      return client;
    }
    public static IRtdAutosuggest CreateAutosuggest(bool isFSXL) {
      Type rtd_autosuggest_type = Loader.RtdAutosuggestType;
      object o_autosuggester = Activator.CreateInstance(rtd_autosuggest_type, isFSXL);
      // The as cast gives null, not an exception, if the created object does not implement
      // IRtdAutosuggest.
      return o_autosuggester as IRtdAutosuggest;
    }

    public static IRtdServerCLR CreateServer(bool isFSXL, bool isGLOBAL, bool start) {
      Type rtd_server_type = Loader.RtdServerType;
      object o_server = Activator.CreateInstance(rtd_server_type, isFSXL, isGLOBAL, start);
      return o_server as IRtdServerCLR;
    }

    public static IRtdServerCLR CreateFSXLServer(bool start) {
      // Same as CreateServer with isFSXL true and isGLOBAL false.
      return CreateServer(true, false, start);
    }
  }

  internal class Loader {
    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern IntPtr LoadLibrary(string libname);

    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    private static extern bool FreeLibrary(IntPtr hModule);

    public Loader() {
      // Runs before LoadDll so the runtime DLLs are already in the process when the assembly
      // loads.
      TryLoadVCRuntime();
      // IntPtr.Size is 8 only in a 64-bit process, so the choice follows the process bitness, not
      // the OS.
      RtdLibAssembly = Is64Bit() ? LoadDll("RtdLibCLR_x64.dll") : LoadDll("RtdLibCLR_x32.dll");
      extractClientTypes();
    }
    public Assembly RtdLibAssembly { get; private set; }
    public Type RtdClientType { get; private set; }
    public Type RtdActiveClientType { get; private set; }
    public Type RtdAutosuggestType { get; private set; }
    public Type RtdServerType { get; private set; }

    private void extractClientTypes() {
      // GetType returns null for a name it cannot find, and CreateInstance would then throw
      // ArgumentNullException.
      RtdClientType = RtdLibAssembly.GetType("RtdLibCLR.RtdClientCLR");
      RtdActiveClientType = RtdLibAssembly.GetType("RtdLibCLR.RtdActiveClientCLR");
      RtdAutosuggestType = RtdLibAssembly.GetType("RtdLibCLR.RtdAutosuggest");
      RtdServerType = RtdLibAssembly.GetType("RtdLibCLR.RtdServerCLR");
    }

    private static string removeFilePrefix(string path) {

      string pfx = "file:";
      if (path.StartsWith(pfx)) {
        path = new Uri(path).LocalPath;
      }
      return path;
    }

    private static string GetCurrentAssemblyFolder() {
      return Path.GetDirectoryName(removeFilePrefix(Assembly.GetExecutingAssembly().GetName().CodeBase));
    }

    private Assembly LoadDll(string dllName) {
      string folder = GetCurrentAssemblyFolder();
      return Assembly.LoadFrom(Path.Combine(folder, dllName));
    }

    private static bool Is64Bit() {
      return (IntPtr.Size == 8);
    }

    private static IntPtr TryLoadNativeDll(string dir, string fileName) {
      try {
        // An exception from Path.Combine, for example on invalid path characters, is reported as
        // IntPtr.Zero like a missing file.
        return TryLoadNativeDll(Path.Combine(dir, fileName));
      } catch {
        return IntPtr.Zero;
      }
    }

    private static IntPtr TryLoadNativeDll(string dllPath) {
      try {
        if (File.Exists(dllPath)) {
          // LoadLibrary also returns IntPtr.Zero on failure, so callers see one result for every
          // kind of failure.
          return LoadLibrary(dllPath);
        } else {
          return IntPtr.Zero;
        }
      } catch {
        return IntPtr.Zero;
      }
    }
    private static bool TryUnloadNativeDll(IntPtr hModule) {
      if (hModule == IntPtr.Zero)
        return false;

      try {
        return FreeLibrary(hModule);
      } catch {
        return false;
      }
    }


    private static string[] GetVCRuntimeFileNames() {

      List<string> fileNames = new List<string>() { "msvcp140.dll", "vcruntime140.dll", "ucrtbase.dll" };

      return fileNames.ToArray();
    }

    private static void TryLoadVCRuntime(string folder) {
      string[] names = GetVCRuntimeFileNames();
      foreach (var name in names) {
        // Handles are discarded and never freed, so each DLL that loads stays in the process for
        // its lifetime.
        TryLoadNativeDll(folder, name);
      }
    }
    public static void TryLoadVCRuntime() {
      string subdir = Is64Bit() ? "vcredist.64" : "vcredist.32";
      string folder = Path.Combine(GetCurrentAssemblyFolder(), subdir);
      TryLoadVCRuntime(folder);
    }
  }
}
