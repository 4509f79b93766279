using System.Drawing;

namespace UI.Settings.Properties
{
    /// <summary>
    /// The settings status icons (normal, warning, error). Their images are not in the project, so
    /// each is a blank 16x16 placeholder of its own.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Settings => new Bitmap(16, 16);
        internal static Bitmap SettingsWarn => new Bitmap(16, 16);
        internal static Bitmap SettingsError => new Bitmap(16, 16);
    }
}
