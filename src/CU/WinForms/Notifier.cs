using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CU.WinForms
{
    /// <summary>
    /// A hidden window, found by its name, through which another process sends a program a number
    /// (Notify); the receiving program gets it as OnNotified.
    /// </summary>
    public class Notifier : NativeWindow, IDisposable
    {
        private const int WM_NOTIFY_ID = 0x0400 + 0x1F0; // WM_USER based

        public event Action<int> OnNotified;

        public Notifier(string windowName)
        {
            CreateHandle(new CreateParams { Caption = windowName });
        }

        /// <summary>Posts the number to every window of that name that belongs to a process of that name.</summary>
        public static void Notify(string processName, string windowName, int id)
        {
            var processIds = Process.GetProcessesByName(processName).Select(p => p.Id).ToList();
            IntPtr hwnd = IntPtr.Zero;
            while ((hwnd = FindWindowEx(IntPtr.Zero, hwnd, null, windowName)) != IntPtr.Zero)
            {
                GetWindowThreadProcessId(hwnd, out uint pid);
                if (processIds.Contains((int)pid))
                    PostMessage(hwnd, WM_NOTIFY_ID, new IntPtr(id), IntPtr.Zero);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NOTIFY_ID)
            {
                OnNotified?.Invoke(m.WParam.ToInt32());
                return;
            }
            base.WndProc(ref m);
        }

        public void Dispose()
        {
            DestroyHandle();
            GC.SuppressFinalize(this);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint processId);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
