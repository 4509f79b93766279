/*
 * Starts the publisher process. It sets DPI awareness and visual styles, migrates files from the
 * old branding folders, and installs crash reporting and exception handlers. It then takes a named
 * mutex, and an instance that cannot get it within three seconds exits with code 0. Next it starts
 * settings, the heartbeat, the node runner, the message poster and the RTD bus. Command-line
 * switches may end the run early; otherwise the main form runs until closed. A finally block stops
 * services and releases the mutex before the process forcibly exits.
 */
#region

using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CommonUtility;
using CrashReporting;
using CU.WinForms;
using DORLABEX.Common.Processors;
using RenviRio;
using DradaVo.Utility;
#endregion

namespace WeldeFen {
internal static class Program {
  /// <summary>
  /// Named system mutex shared by every copy of the program; it is created unowned here, and Main
  /// acquires it.
  /// </summary>
  private static Mutex mutex = new Mutex(false, "CU_7CE7A9BD-495B-4E23-8F67-CA9BE7A40C1C");
  /// <summary>
  /// Return codes of the command-line handlers: ContinueRunning keeps startup going, while ExitNow
  /// ends Main and doubles as its exit code.
  /// </summary>
  private const int ContinueRunning = -1;
  private const int ExitNow = 0;

  /// <summary>
  /// The main entry point for the application.
  /// </summary>
  [STAThread]
  private static int Main() {
    // 1. make GUI rendering sharp on Win11
    try { SetProcessDpiAwarenessContext(DPI_AWARENESS_CONTEXT_SYSTEM_AWARE); } catch { }

    Application.EnableVisualStyles();
    Application.SetCompatibleTextRenderingDefault(false);
    // Runs before the single-instance check, so even an instance that is about to exit performs
    // the branding file migration.
    BrandingUpgrade.CheckBrandingUpgrade();
    // Sends UI-thread exceptions to Application.ThreadException instead of the default error
    // dialog; this must be set before any window is created.
    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
    CrashReporter.Instance.Init();

    AttachGlobalExceptionHandlers();

    bool b;
    try {
      // Waits up to three seconds for a previous instance to release the mutex.
      b = mutex.WaitOne(3000, true); // 3 secs
    }
    catch (AbandonedMutexException) {
      // An abandoned mutex means the previous owner ended without releasing it; the wait still
      // grants ownership, so this counts as acquired.
      b = true; // Hmm... previous run still running, but we can't wait for it?
    }
    catch {
      // Any other failure counts as not acquired, so this instance exits.
      b = false;
    }

    if (!b) {
      // exit
      return 0;
    }

    XLGlobalSettings.Instance.Initialize();
    // The publisher is identified by its own process id.
    XLGlobalSettings.Instance.PublisherId = (long)Process.GetCurrentProcess().Id;

    var heartbeat = CommonUtility.HeartbeatManager.Instance;
    heartbeat.Start();

    CU.Core.CoreXLUtil.SetFactory(XL.Common.XLEasyFactory.Instance);

    var sdkRunner = new WinFormsNodeRunner();
    sdkRunner.Start(true);

    DalleZo.Utility.MessageQueuePoster.Init();
    if (b) {
      FSXLBus.Instance.Start();
    }

    string[] arguments = Environment.GetCommandLineArgs();
    // The first argument is the executable path, so only later arguments are joined with single
    // spaces; the original quoting is lost.
    if (arguments.Length > 1) {
      string cmdLine = string.Join(" ", arguments.Skip(1));
      int retVal = ProcessCmdLine(cmdLine);
      if (retVal == ExitNow) {
        // Setup runs that finish early stop the bus already started above before returning.
        FSXLBus.Instance.Stop();
        return retVal;
      }
    }
    CommonUtility.UpdatesChecker.CheckAtStartup();

    try {
      var form = new FPMainForm();
      Application.Run(form);
    }
    catch (ObjectDisposedException) {
      Trace.TraceInformation("WeldeFen has been disposed.");
    }
    finally {
      // Teardown runs whether the form closes normally or throws; the provider node stops first,
      // then the SDK runner, connection settings, bus and heartbeat.
      ProviderNode.Instance.Stop(1000);

      sdkRunner.Stop();
      NorneNex.ConnectionSettings.ConnectionSettings.Instance.Dispose();
      FSXLBus.Instance.Stop();
      CommonUtility.HeartbeatManager.Instance.Dispose();

      //Reset Settings
      DradaVo.Utility.XLGlobalSettings.Instance.SetLongAction(0);
      // Shared settings are zeroed before disposal so no stale publisher id or long-action state
      // stays behind.
      DradaVo.Utility.XLGlobalSettings.Instance.PublisherId = 0;
      DradaVo.Utility.XLGlobalSettings.Instance.Dispose();

      DradaVo.GlobalProcess.SoftExit = true;
      RenviRio.LoggerSettings.TryGetInstance()?.Flush();
      // b is true on this path, so the mutex taken earlier is released before the forced exit.
      if (b) {
        mutex.ReleaseMutex();
      }
    }

    //it helps to collect all asynchronous messages sent to GUI objects
    System.Threading.Thread.Sleep(2000);
    //it helps to stop application normally
    System.Environment.Exit(0);
    return 0;
  }

  #region Unhandled exceptions handling
  /// <summary>
  /// Removing before adding keeps repeated calls from registering a handler twice; removing a
  /// handler that was never attached does nothing.
  /// </summary>
  public static void AttachGlobalExceptionHandlers() {
    System.Windows.Forms.Application.ThreadException -= new ThreadExceptionEventHandler(OnThreadException);
    System.AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(OnUnhandledException);
    Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
    System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
  }

  public static void DetachGlobalExceptionHandlers() {
    System.Windows.Forms.Application.ThreadException -= new ThreadExceptionEventHandler(OnThreadException);
    System.AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(OnUnhandledException);
  }

  // Monitor thread where the exception was thrown on.
  private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) {
    // Nothing happens after tracing unless the crash reporter asks for a restart. In that case the
    // RTD provider and bus are torn down, the reason is flushed to the log, and the process
    // restarts.
    System.Diagnostics.Trace.WriteLine(e.ExceptionObject);
    if (CrashReporter.Instance.Report(e.ExceptionObject)) {
      CrashReporter.Instance.ExitingFromCrash = true;
      RtdDataProvider.DeinitInstance();
      FSXLBus.Instance.Dispose();

      var log = RenviRio.LoggerFactory.GetLogger(typeof(WeldeFen.Program));
      log.warn($"Publisher will restart. Reason: {(e?.ExceptionObject?.ToString() ?? "An unhandled exception thrown:")}.");
      log.Flush();

      DradaVo.GlobalProcess.SoftExit = true;
      // The restarted process gets the SSO token only when no launcher connection manager exists;
      // with one, null is passed.
      ProcessUtility.ApplicationRestart(ConnectionManager.Instance.LauncherConnectionManager == null
        ? ConnectionManager.Instance?.SSOConnectionManager?.Output?.Token
        : null);
    }
  }

  // Handle the UI exceptions by reporting them and restarting when the crash reporter asks for it.
  private static void OnThreadException(object sender, ThreadExceptionEventArgs e) {
    System.Diagnostics.Trace.WriteLine(e.Exception);
    // Same restart sequence as OnUnhandledException, for exceptions raised on the UI thread.
    if (CrashReporter.Instance.Report(e.Exception)) {
      CrashReporter.Instance.ExitingFromCrash = true;
      RtdDataProvider.DeinitInstance();
      FSXLBus.Instance.Dispose();

      var log = RenviRio.LoggerFactory.GetLogger(typeof(WeldeFen.Program));
      log.warn($"Publisher will restart. Reason: {$"ThreadException: {e?.Exception?.Message ?? e?.Exception?.ToString()}"}.");
      log.Flush();

      DradaVo.GlobalProcess.SoftExit = true;
      ProcessUtility.ApplicationRestart(ConnectionManager.Instance.LauncherConnectionManager == null
        ? ConnectionManager.Instance?.SSOConnectionManager?.Output?.Token
        : null);
    }
  }

  private static int ProcessCmdLine(string cmdline) {
    // Matching is a case-insensitive substring search, and the first switch found wins, in the
    // order shown. For example, "/SilentSetup /test" returns from SilentSetup, so TestMode stays
    // unset, and "/testing" also turns TestMode on.
    var cmd = cmdline.ToLowerInvariant();
    if (cmd.IndexOf("/invokesetupdialog") >= 0) { return InvokeSetupDialog(false); }
    if (cmd.IndexOf("/smartinvokesetupdialog") >= 0) { return InvokeSetupDialog(true); }
    if (cmd.IndexOf("/silentsetup") >= 0) { return SilentSetup(cmdline); }
    if (cmd.IndexOf("/test") >= 0) {
      FPMainForm.TestMode = true;
    }

    return ContinueRunning; // Continue startup.
  }

  private static int InvokeSetupDialog(bool skipIfParamsPresent) {
    // With skip set, it exits at once without loading or checking any settings.
    if (skipIfParamsPresent) { return ExitNow; } // Just exit. Params were specified before - nothing to do.
    // Stored settings prefill the dialog when they load; otherwise the defaults do.
    FSSettings settings = CommonUtility.FSSettingsManager.Instance.LoadSettings() ? FSSettingsManager.Instance.FSSettings : FSSettings.CreateDefault();

    using (SetupUserParametersDialog dialog = new SetupUserParametersDialog()) {
      dialog.ServerURL = settings.ServerURL;
      dialog.Username = settings.Username;
      dialog.Password = settings.Password;
      if (dialog.ShowDialog() == DialogResult.OK) {
        // A fresh settings object replaces the stored one, so any fields the dialog does not set
        // take the new instance's values.
        var newFSSettings = new FSSettings();
        newFSSettings.ServerURL = dialog.ServerURL;
        newFSSettings.Username = dialog.Username;
        newFSSettings.Password = dialog.Password;
        if (dialog.ParamsTested) {
          newFSSettings.IsAutoConnect = newFSSettings.IsAutoMinimize = true;
        }
        FSSettingsManager.Instance.FSSettings = newFSSettings;
        FSSettingsManager.Instance.SaveSettings();
      }
    }
    // Both paths end the process, whether the dialog was confirmed or cancelled.
    return ExitNow;
  }

  private static int SilentSetup(string cmdline) { // enforces connecting with server and credentials from BrariVanFSParameters.xml
    CommonUtility.FSSettingsManager.AutomationMode = true; //allows operations with credentials and server pushed by the TestAuto.
    // Overrides from the command line are applied first, so the check below already sees them.
    ApplyAutomationArgs(cmdline);

    // TestAuto may supply TESTAUTO_ICEXL_USERNAME and TESTAUTO_ICEXL_PASSWORD.
    // Both are expected together; a lone one is only reported in the log.
    string envUser = Environment.GetEnvironmentVariable("TESTAUTO_ICEXL_USERNAME");
    string envPass = Environment.GetEnvironmentVariable("TESTAUTO_ICEXL_PASSWORD");
    bool userPresent = !string.IsNullOrEmpty(envUser);
    bool passPresent = !string.IsNullOrEmpty(envPass);
    if (userPresent != passPresent) {
      System.Diagnostics.Trace.TraceWarning(
        "[Program] Only one of TESTAUTO_ICEXL_USERNAME / TESTAUTO_ICEXL_PASSWORD is set — " +
        "credential override requires both. BrariVan will start using FSParameters.xml credentials.");
    }

    // Startup continues when any override source is present, even a lone credential variable. For
    // example, "/silentsetup /server:" continues because the prefix appears, although its empty
    // value was ignored.
    if (!string.IsNullOrEmpty(CommonUtility.FSSettingsManager.OverrideEnvironment) ||
        CommonUtility.FSSettingsManager.OverridePreferLORRETOR.HasValue ||
        userPresent || passPresent ||
        cmdline.IndexOf("/server:", StringComparison.OrdinalIgnoreCase) >= 0 ||
        cmdline.IndexOf("/preferlorretor:", StringComparison.OrdinalIgnoreCase) >= 0) {
      return ContinueRunning; // if provided, continue startup.
    }
    return ExitNow; // else does not continue execution
  }

  private static void ApplyAutomationArgs(string cmdline) {
    var server = GetArgValue(cmdline, "/server:");
    if (server != null) {
      // The value ends at the first space, so a whitespace-only value can only come from other
      // whitespace such as a tab.
      if (!string.IsNullOrWhiteSpace(server)) {
        CommonUtility.FSSettingsManager.OverrideEnvironment = server.Trim();
      } else {
        System.Diagnostics.Trace.TraceWarning("[Program] /server: is present but has no value — override ignored.");
      }
    }

    var preferLorreTor = GetArgValue(cmdline, "/preferlorretor:");
    if (preferLorreTor != null) {
      // bool.TryParse accepts "true" or "false" in any letter case; anything else leaves the
      // override unset.
      if (bool.TryParse(preferLorreTor, out var parsed)) {
        CommonUtility.FSSettingsManager.OverridePreferLORRETOR = parsed;
      } else {
        System.Diagnostics.Trace.TraceWarning($"[Program] /preferlorretor: value '{preferLorreTor}' is not a valid bool (expected true or false) — override ignored.");
      }
    }
  }

  // Extracts the whitespace-delimited token after "<prefix>" in the command
  // line, case-insensitive. Returns null if the prefix isn't present.
  private static string GetArgValue(string cmdline, string prefix) {
    // Only the first occurrence counts. Example: in "/silentsetup /server:UAT /x", idx is 13,
    // start is 21 and the next space is at 24, so the result is "UAT". A value containing spaces
    // gets cut at the first space.
    int idx = cmdline.IndexOf(prefix, StringComparison.OrdinalIgnoreCase);
    if (idx < 0) return null;
    int start = idx + prefix.Length;
    int end = cmdline.IndexOf(' ', start);
    return (end < 0 ? cmdline.Substring(start) : cmdline.Substring(start, end - start));
  }
  #endregion
  /// <summary>
  /// Main wraps the call in try/catch because a Windows version without this export throws instead
  /// of returning false.
  /// </summary>
  [DllImport("user32.dll", SetLastError = true)]
  private static extern bool SetProcessDpiAwarenessContext(IntPtr value);

  private static readonly IntPtr DPI_AWARENESS_CONTEXT_SYSTEM_AWARE = new IntPtr(-2);
}
}
