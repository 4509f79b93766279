/*
 * Declares user32 interop to find a top-level window and send it messages; the constants are the
 * Win32 WM_CLOSE and WM_QUERYENDSESSION ids.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonUtility
{
    class WinAPI
    {
        public static int WM_QUERYENDSESSION = 0x11;
        public static int WM_CLOSE = 0x10;

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}
