/*
 * Collects crash details and shows them to the user in dialogs owned by a dedicated background
 * thread. The constructor starts that thread, which creates the dialogs, the shared text buffer
 * and a GUID stored in the data folder, then signals initialization and waits on a stop event and
 * a report event, pumping messages every 500 ms when idle. Report hands an object to that thread
 * and blocks until its dialog closes, returning whether the user chose Abort. RunReport and
 * ProblemReport assemble the same kind of plain-text report into the preview dialog, and Deinit
 * stops the thread.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using CommonUtility;

namespace CrashReporting
{
	public class CrashReporter
	{
		/// <summary>
		/// Created on first use by Instance; the constructor stays public, so other instances, each
		/// with its own worker thread, can still be made.
		/// </summary>
		private static CrashReporter ourInstance; 
		/// <summary>
		/// Optional; when null, RunReport skips the HandleCrash callback and only shows the dialog.
		/// </summary>
		private CrashReportHandler myReportHandler;
        public CrashReporter()
		{
			// start background main thread
			myMainThread = new Thread(new ThreadStart(MainThread));
			// A background thread does not keep the process alive, so the process can still end
			// without Deinit.
			myMainThread.IsBackground = true;
			myMainThread.Name = "CrashReporter";
			myMainThread.Start();
		}

		public void Init()
		{

		}

		/// <summary>
		/// The first access constructs the reporter and so starts its worker thread.
		/// </summary>
		public static CrashReporter Instance
		{
			get
			{
				if (ourInstance == null)
				{
					ourInstance = new CrashReporter();
				}

				return ourInstance;
			}
		}

		public void SetReportHandler(CrashReportHandler handler)
		{
			myReportHandler = handler;
		}

		/// <summary>
		/// Win32 call returning how many GDI (flag 0) or USER (flag 1) objects a process holds;
		/// read by GetPerformanceParams.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern uint GetGuiResources(IntPtr processHandle, uint flags);
		private const uint GR_GDIOBJECTS = 0;
		private const uint GR_USEROBJECTS = 1;

		public string VersionString { get; set; }

		public bool ExitingFromCrash;

		private CrashReportDialog myReportDialog;
		private CrashReportPreviewDialog myPreviewDialog;
		private CrashReportProgressDialog myProgressDialog;
		/// <summary>
		/// Auto-reset events release one wait and reset themselves: the report event wakes the
		/// worker for one RunReport, and the finished event releases the one Report call waiting
		/// for it.
		/// </summary>
		private AutoResetEvent myReportEvent = new AutoResetEvent(false);
		private AutoResetEvent myStopEvent = new AutoResetEvent(false);
		private AutoResetEvent myReportFinishedEvent = new AutoResetEvent(false);
		/// <summary>
		/// Manual-reset, so once the worker has built its dialogs and buffer, every later wait on
		/// it returns at once.
		/// </summary>
		private ManualResetEvent myInitializedEvent = new ManualResetEvent(false);
		private object myReportingObject;
		/// <summary>
		/// Shared by RunReport and ProblemReport; allocated on the worker thread with room for 20 ×
		/// 1024 characters and cleared by setting Length to 0 before each report.
		/// </summary>
		private StringBuilder myStringBuilder;
		private string myUsername = "_unknown_";
		private string myGUID;
		private Thread myMainThread;
		private IAsyncResult myAsr;
		/// <summary>
		/// Set by RunReport when the report dialog returns DialogResult.Abort, and passed back as
		/// Report's result.
		/// </summary>
		private bool myAbort;
		private bool myInsideReporting;

		/// <summary>
		/// Blocks the caller until the worker has run RunReport and the user has closed the dialog.
		/// Returns false without reporting for a ThreadAbortException or while an earlier call is
		/// still waiting; otherwise true only if the dialog ended with Abort.
		/// </summary>
		public bool Report(object reportingObject)
		{
			if (reportingObject is ThreadAbortException)
			{
				return false;
			}

			if (myInsideReporting)
			{
				return false;
			}
			myInsideReporting = true;
			// The object must be stored before the event is set, because the worker reads it as
			// soon as it wakes.
			myReportingObject = reportingObject;
			myReportEvent.Set();
			myReportFinishedEvent.WaitOne();
			myInsideReporting = false;
			return myAbort;
		}

		/// <summary>
		/// Builds the same report as RunReport plus runtime and GetExcelVersion lines, but on the
		/// calling thread; it only attaches the preview dialog to a new ProblemReportDialog,
		/// without showing it or calling the report handler.
		/// </summary>
		public void ProblemReport(Exception ex)
		{
			var problemReport = new ProblemReportDialog();

			GetPerformanceParams(out var vmsize, out var gcmemsize, out var gdihandles, out var userguihandles);
			var exceptionType = ex.GetType().ToString();
			var exceptionMessage = ex.Message;
			var stackTrace = GetStackTrace(ex);
			var assemblies = GetAssemblies();
			// The buffer is created by the worker thread, so wait until that thread has set it up.
			myInitializedEvent.WaitOne();
			myStringBuilder.Length = 0;
			myStringBuilder.Append("Operating System: " + GetOSVersion() + "\n");
			myStringBuilder.Append("Application Version: " + GetVersionString() + "\n\n");
			myStringBuilder.Append("Excel Version: " + GetExcelVersion() + "\n\n");
			myStringBuilder.Append("DotNet Version: " + GetDotNetVersion() + "\n\n");
			myStringBuilder.Append(exceptionType + ": " + exceptionMessage + "\n\n");
			myStringBuilder.Append("Stack Trace:\n");
			for (var i = 0; i < stackTrace.Length; i++)
			{
				myStringBuilder.Append(stackTrace[i] + "\n");
			}
			myStringBuilder.Append("\nLoaded Assemblies:\n");
			for (var i = 0; i < assemblies.Length; i++)
			{
				myStringBuilder.Append(assemblies[i] + "\n");
			}

			myStringBuilder.Append("\nVirtual Memory Size: " + vmsize.ToString());
			myStringBuilder.Append("\nGC Allocated Memory Size: " + gcmemsize.ToString());
			myStringBuilder.Append("\nGDI Handles: " + gdihandles.ToString());
			myStringBuilder.Append("\nUser GUI Handles: " + userguihandles.ToString());

			myStringBuilder.Append("\n\nUsername: " + myUsername + "\n");
			myStringBuilder.Append("\nGUID: " + myGUID + "\n");

			myPreviewDialog.ReportText = myStringBuilder.ToString();
			problemReport.PreviewDialog = myPreviewDialog;
		}

		/// <summary>
		/// Setting the stop event ends the worker loop and Join waits for the thread, so if a
		/// report dialog is open, Deinit returns only after it closes.
		/// </summary>
		public void Deinit()
		{
			myStopEvent.Set();
			myMainThread.Join();
		}

		public string Username
		{
			get { return myUsername; }
			// Null becomes an empty string; before any set, reports show _unknown_.
			set { myUsername = (value == null ? "" : value); }
		}

		/// <summary>
		/// All dialogs are created here, so they belong to this thread, which later shows them and
		/// pumps their messages.
		/// </summary>
		private void MainThread()
		{
			myReportDialog = new CrashReportDialog();
			myReportDialog.CreateControl();

			myPreviewDialog = new CrashReportPreviewDialog();
			myPreviewDialog.CreateControl();

			myProgressDialog = new CrashReportProgressDialog();
			myProgressDialog.CreateControl();

			myStringBuilder = new StringBuilder(20 * 1024);

			// The GUID must exist before initialization is signaled, because ProblemReport reads
			// it right after its wait.
			GetOrCreateGUID();
			myInitializedEvent.Set();

			var handles = new WaitHandle[]
			{
				myStopEvent,
				myReportEvent
			};


			// WaitAny returns the lowest signaled index, so a pending stop wins over a pending
			// report; a 500 ms timeout runs Application.DoEvents to process this thread's window
			// messages.
			while (true)
			{
				var timeout = 500;

				var clean = false;
				var ret = WaitHandle.WaitAny(handles, timeout, clean);

				if (ret == 0)
				{
					// exit 
					break;
				}

				if (ret == 1)
				{
					RunReport();
					// Released only after the dialog closes, so Report's caller reads the final
					// myAbort.
					myReportFinishedEvent.Set();
				}
				else if (ret == WaitHandle.WaitTimeout)
				{
					Application.DoEvents();
				}
				else
				{
					System.Threading.Thread.Sleep(1000);
				}
			}
		}

		/// <summary>
		/// The first run writes a new GUID to CRGuid.dat, and later runs read its first line back,
		/// so reports keep the same identifier. An empty file yields null, printed as an empty
		/// GUID.
		/// </summary>
		private void GetOrCreateGUID()
		{
			var pcDir = new DirectoryInfo(CommonUtility.Constants.DataFolder);
			if (pcDir.Exists == false)
            {
				pcDir.Create();
            }
			var guidFile = new FileInfo(pcDir.FullName + "\\CRGuid.dat");
			if (guidFile.Exists == false)
            {
				myGUID = Guid.NewGuid().ToString();
				var sw = new StreamWriter(guidFile.FullName);
				sw.Write(myGUID);
				sw.Close();
			}
            else
            {
				var sr = new StreamReader(guidFile.FullName);
				myGUID = sr.ReadLine();
				sr.Close();
			}
		}

		private void RunReport()
		{
			GetPerformanceParams(out var vmsize, out var gcmemsize, out var gdihandles, out var userguihandles);
			string exceptionType, exceptionMessage;
			string[] stackTrace, assemblies;

			if (myReportingObject is Exception)
			{
				var ex = myReportingObject as Exception;
				exceptionType = ex.GetType().ToString();
				exceptionMessage = ex.Message;
				stackTrace = GetStackTrace(ex);
			}
			else
			{
				// Non-exception objects are reported by type name and ToString with no stack, e.g.
				// Report(42) gives "System.Int32: 42"; null gives <null> for both.
				exceptionType = (myReportingObject == null ? "<null>" : myReportingObject.GetType().ToString());
				exceptionMessage = (myReportingObject == null ? "<null>" : myReportingObject.ToString());
				stackTrace = new string[0];
			}

			// Called before the dialog is shown, with the summary line, the stack joined by
			// newlines and the virtual memory size in MB.
			myReportHandler?.HandleCrash(exceptionType + ": " + exceptionMessage, String.Join("\n", stackTrace), vmsize.ToString());

			assemblies = GetAssemblies();

			myStringBuilder.Length = 0;
			myStringBuilder.Append("Operating System: " + GetOSVersion() + "\n");
			myStringBuilder.Append("Application Version: " + GetVersionString() + "\n\n");
			myStringBuilder.Append(exceptionType + ": " + exceptionMessage + "\n\n");
			myStringBuilder.Append("Stack Trace:\n");
			for (var i = 0; i < stackTrace.Length; i++)
			{
				myStringBuilder.Append(stackTrace[i] + "\n");
			}

			myStringBuilder.Append("\nLoaded Assemblies:\n");
			for (var i = 0; i < assemblies.Length; i++)
			{
				myStringBuilder.Append(assemblies[i] + "\n");
			}

			myStringBuilder.Append("\nVirtual Memory Size: " + vmsize.ToString());
			myStringBuilder.Append("\nGC Allocated Memory Size: " + gcmemsize.ToString());
			myStringBuilder.Append("\nGDI Handles: " + gdihandles.ToString());
			myStringBuilder.Append("\nUser GUI Handles: " + userguihandles.ToString());

			myStringBuilder.Append("\n\nUsername: " + myUsername + "\n");
			myStringBuilder.Append("\nGUID: " + myGUID + "\n");

			myPreviewDialog.ReportText = myStringBuilder.ToString();
			myReportDialog.PreviewDialog = myPreviewDialog;
			myReportDialog.TopMost = true;
			myReportDialog.ShowInTaskbar = true;


			// ShowDialog blocks the worker until the user closes the dialog; any result but Abort
			// makes Report return false.
			var result = myReportDialog.ShowDialog();
			myAbort = (result == DialogResult.Abort);
		}

		private string[] GetStackTrace(Exception ex)
		{
			var lines = new ArrayList();
			if (ex == null)
			{
				// A null exception gives one <null> line; recursion only passes non-null inner
				// exceptions.
				return new string[] { "<null>" };
			}
			var sb = new StringBuilder(100);
			var st = new StackTrace(ex, true);
			for (var i = 0; i < st.FrameCount; i++)
			{
				sb.Length = 0;
				var sf = st.GetFrame(i);
				var mb = sf.GetMethod();
				var filename = sf.GetFileName();
				var lineNumber = sf.GetFileLineNumber();
				var columnNumber = sf.GetFileColumnNumber();
				var ilOffset = sf.GetILOffset();
				if (mb != null)
				{
					if (mb.DeclaringType != null)
					{
						sb.Append(mb.DeclaringType.FullName);
						sb.Append(".");
					}
					sb.Append(mb.Name);
					var pis = mb.GetParameters();
					sb.Append(" (");
					for (var j = 0; j < pis.Length; j++)
					{
						if (j != 0)
						{
							sb.Append(", ");
						}
						sb.Append(pis[j].ParameterType.Name);
					}
					sb.Append(")");
				}
				else
				{
					sb.Append("{Method details not available}");
				}
				if (filename != null)
				{
					sb.Append(" in ");
					sb.Append(filename);
					sb.Append(" : ");
					sb.Append(lineNumber.ToString());
					sb.Append(", ");
					sb.Append(columnNumber.ToString());
				}
				else if (ilOffset >= 0)
				{
					sb.Append(" [+");
					sb.Append(ilOffset.ToString());
					sb.Append(" IL]");
				}
				lines.Add(sb.ToString());
			}
			if (ex.InnerException != null)
			{
				lines.Add("--->" + ex.InnerException.GetType().ToString() + ": " + ex.InnerException.Message);
				lines.AddRange(GetStackTrace(ex.InnerException));
			}
			return (string[])lines.ToArray(typeof(string));
		}

		/// <summary>
		/// One line per loaded assembly: its full name, plus location and file version when
		/// Location is non-empty.
		/// </summary>
		private string[] GetAssemblies()
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			var entries = new ArrayList();
			foreach (var assembly in assemblies)
			{
				var str = assembly.FullName;
				// If reading Location or the version info throws, the exception is swallowed and
				// the entry keeps whatever was appended so far.
				try
				{
					if (assembly.Location.Trim() != "")
					{
						str = str + ", located in " + assembly.Location;
						var vi = FileVersionInfo.GetVersionInfo(assembly.Location);
						str = str + "; File Version = " + vi.FileVersion;
					}
				}
				catch
				{
				}
				entries.Add(str);
			}
			return (string[])entries.ToArray(typeof(string));
		}

		private string EncodeXmlAttributeString(string s)
		{
			if (s == null)
			{
				return "";
			}
			// The "&" is replaced last, so the "&" in "&lt" and "&gt" becomes "&amp" too; the
			// replacements also have no ";".
			if (s.IndexOf('<') >= 0)
			{
				s = s.Replace("<", "&lt");
			}
			if (s.IndexOf('>') >= 0)
			{
				s = s.Replace(">", "&gt");
			}
			if (s.IndexOf('&') >= 0)
			{
				s = s.Replace("&", "&amp");
			}
			return s;
		}

		/// <summary>
		/// xmlStartTag(button, "Control") thus gives &lt;Control
		/// type="System.Windows.Forms.Button"&gt;, while a null control gives a bare tag such as
		/// &lt;ActiveForm/&gt;.
		/// </summary>
		private string xmlControlAttributes(Control ctrl)
		{
			if (ctrl == null)
			{
				return "";
			}
			var typename = ctrl.GetType().ToString();

			return " type=\"" + typename + "\"";
		}

		private string xmlStartTag(Control ctrl, string xmlTag)
		{
			return "<" + xmlTag + xmlControlAttributes(ctrl) + ">";
		}

		private string xmlEndTag(string xmlTag)
		{
			return "</" + xmlTag + ">";
		}

		private string xmlEmptyTag(Control ctrl, string xmlTag)
		{
			return "<" + xmlTag + xmlControlAttributes(ctrl) + "/>";
		}

		/// <summary>
		/// Appends an XML-like fragment for ctrl and its descendants to al. Only ContainerControl
		/// children and MDI child forms are walked; other controls, such as a Panel, become one
		/// empty tag even if they hold children.
		/// </summary>
		private void AddControlsFor(ArrayList al, Control ctrl)
		{
			var container = ctrl as ContainerControl;
			var haveChildControls = ((container != null) && (container.Controls.Count > 0));

			var form = ctrl as Form;
			var haveChildForms = ((form != null) && (form.IsMdiContainer) && (form.MdiChildren.Length > 0));

			if (!haveChildControls && !haveChildForms)
			{
				al.Add(xmlEmptyTag(ctrl, "Control"));
				return;
			}
			al.Add(xmlStartTag(ctrl, "Control"));
			if (haveChildControls)
			{
				al.Add("<ChildControls>");
				foreach (Control child in container.Controls)
				{
					AddControlsFor(al, child);
				}
				al.Add("</ChildControls>");
			}
			if (haveChildForms)
			{
				al.Add("<ChildForms>");
				foreach (Form child in form.MdiChildren)
				{
					AddControlsFor(al, child);
				}
				al.Add("</ChildForms>");
			}
			al.Add(xmlEndTag("Control"));
		}

		/// <summary>
		/// Lists the active form, the innermost focused control with its parents outward, and the
		/// top form's control tree. With no active form, only &lt;ActiveForm/&gt; and
		/// &lt;ActiveControl/&gt; are produced.
		/// </summary>
		private string[] GetConfigTree()
		{
			var al = new ArrayList();
			var activeForm = Form.ActiveForm;
			al.Add(xmlEmptyTag(activeForm, "ActiveForm"));
			var activeControl = (activeForm != null ? activeForm.ActiveControl : null);
			if (activeControl == null)
			{
				al.Add("<ActiveControl/>");
			}
			else
			{
				var o = activeControl;
				// Descends through nested containers to the control that actually holds focus.
				while ((o is ContainerControl) && (((ContainerControl)o).ActiveControl != null))
				{
					o = ((ContainerControl)o).ActiveControl;
				}
				al.Add(xmlStartTag(o, "ActiveControl"));
				var parent = o.Parent;
				while (parent != null)
				{
					al.Add(xmlEmptyTag(parent, "ContainedIn"));
					parent = parent.Parent;
				}
				al.Add(xmlEndTag("ActiveControl"));
			}
			if (Form.ActiveForm != null)
			{
				var topForm = Form.ActiveForm;
				while (topForm.Parent != null)
				{
					topForm = (Form)topForm.Parent;
				}
				al.Add("<ControlTree>");
				AddControlsFor(al, topForm);
				al.Add("</ControlTree>");
			}

			return (string[])al.ToArray(typeof(string));
		}

		private string GetVersionString()
		{
			return VersionString;
		}

		private string GetOSVersion()
		{
			return Environment.OSVersion.ToString() + (Environment.Is64BitOperatingSystem ? "; 64bit" : "; 32bit");
		}

		/// <summary>
		/// Returns the name of the first subkey under SOFTWARE\Microsoft\Office in the given view
		/// that parses as a positive number and has an Excel\InstallRoot child, e.g. "16.0", or
		/// null. Enumeration order decides which wins when several match.
		/// </summary>
		private string GetExcelVersionFromRegistry(RegistryView regView)
		{
			using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView))
			{
				using (var officeKey = localKey.OpenSubKey(@"SOFTWARE\Microsoft\Office"))
				{
					if (officeKey == null)
					{
						return null;
					}
					foreach (var key in officeKey.GetSubKeyNames())
					{
						if (!double.TryParse(key, out var d))
						{
							continue;
						}
						if (d <= 0)
						{
							continue;
						}
						var root = officeKey.OpenSubKey(key + @"\Excel\InstallRoot");
						if (root != null)
						{
							root.Dispose();
							return key;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Tries the 32-bit view first and searches the 64-bit view only on a 64-bit OS; results
		/// carry a "; 32bit" or "; 64bit" suffix, or read "Unknown".
		/// </summary>
		private string GetExcelVersion()
		{
			var version = GetExcelVersionFromRegistry(RegistryView.Registry32);
			if (version != null)
			{
				return version + "; 32bit";
			}
			if (!Environment.Is64BitOperatingSystem)
			{
				return "Unknown";
			}
			using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
			{
				using (var officeKey = localKey.OpenSubKey(@"SOFTWARE\Microsoft\Office"))
				{
					if (officeKey == null)
					{
						return "Unknown";
					}
					foreach (var key in officeKey.GetSubKeyNames())
					{
						if (!double.TryParse(key, out var d))
						{
							continue;
						}
						if (d <= 0)
						{
							continue;
						}
						var root = officeKey.OpenSubKey(key + @"\Excel\InstallRoot");
						if (root != null)
						{
							root.Dispose();
							return key + "; 64bit";
						}
					}
				}
			}
			return "Unknown";
		}

		private string GetDotNetVersion()
		{
			return Environment.Version.ToString();
		}

		/// <summary>
		/// Gives virtual memory and GC heap size in whole megabytes, truncated (1,610,612,736 bytes
		/// gives 1536), plus GDI and USER handle counts. All start at 0; if a step throws, it and
		/// later values stay 0.
		/// </summary>
		private void GetPerformanceParams(out int vmsize, out int gcmemsize, out int gdihandles, out int userguihandles)
		{
			vmsize = gcmemsize = gdihandles = userguihandles = 0;

			var process = Process.GetCurrentProcess();
			try
			{
				vmsize = (int)(((double)process.VirtualMemorySize64) / 1024.0 / 1024.0);
				// false forces no collection first, so garbage not yet collected is included.
				gcmemsize = (int)(((double)GC.GetTotalMemory(false)) / 1024.0 / 1024.0);
				gdihandles = (int)GetGuiResources(process.Handle, GR_GDIOBJECTS);
				userguihandles = (int)GetGuiResources(process.Handle, GR_USEROBJECTS);
			}
			catch
			{
			}
		}
	}
}
