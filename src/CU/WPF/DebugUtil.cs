/*
 * Puts a WPF information message box into the core debug hook on Init, and clears that hook again
 * on Deinit.
 */
using System.Windows;

namespace CU.WPF;

public class DebugUtil
{
    static void ShowInfoBox(string text, string title)
    {
        MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Information);
    }

    public static void Init()
    {
        Core.DebugUtil.DShowInfoBox = ShowInfoBox;
    }

    public static void Deinit()
    {
        Core.DebugUtil.DShowInfoBox = null;
    }

}
