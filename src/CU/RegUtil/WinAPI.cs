/*
 * Declares the user32 calls to find a top-level window by class or title and send it a message,
 * with message codes such as WM_CLOSE.
 */
using System;
using System.Runtime.InteropServices;

namespace CU.RegUtil
{
  class WinAPI
  {
    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

    public static int WM_CLOSE = 0x10;
    public static int WM_QUERYENDSESSION = 0x0011;
    public static int WM_QUIT = 0x12;
  }
}
