using System.Drawing;
using System.Resources;

namespace XL.Ribbon.Properties
{
    /// <summary>
    /// The ribbon's images, read from the assembly's resources "XL.Ribbon.Properties.Resources" by
    /// name; an image the resources do not hold comes back null.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager ourResourceManager;

        internal static ResourceManager ResourceManager =>
            ourResourceManager ?? (ourResourceManager = new ResourceManager("XL.Ribbon.Properties.Resources", typeof(Resources).Assembly));

        private static Bitmap get(string name)
        {
            try
            {
                return (Bitmap)ResourceManager.GetObject(name);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        internal static Bitmap AutoUpdIcon => get("AutoUpdIcon");
        internal static Bitmap Chat_32 => get("Chat_32");
        internal static Bitmap DataPoint => get("DataPoint");
        internal static Bitmap FixedIncome => get("FixedIncome");
        internal static Bitmap FixedIncomeWarnRed => get("FixedIncomeWarnRed");
        internal static Bitmap FixedIncomeWarnYellow => get("FixedIncomeWarnYellow");
        internal static Bitmap FormulaBuilder => get("FormulaBuilder");
        internal static Bitmap ForwardCurves => get("ForwardCurves");
        internal static Bitmap IPA_32x32 => get("IPA_32x32");
        internal static Bitmap Launcher => get("Launcher");
        internal static Bitmap Options => get("Options");
        internal static Bitmap QuoteTable => get("QuoteTable");
        internal static Bitmap Quoteboard_32_32 => get("Quoteboard_32_32");
        internal static Bitmap Settings => get("Settings");
        internal static Bitmap SettingsError => get("SettingsError");
        internal static Bitmap SettingsHibernating => get("SettingsHibernating");
        internal static Bitmap SettingsWarning => get("SettingsWarning");
        internal static Bitmap TimeAndSales => get("TimeAndSales");
        internal static Bitmap TimeSeries => get("TimeSeries");
        internal static Bitmap _08_Refresh => get("_08_Refresh");
        internal static Bitmap _09_Download => get("_09_Download");
        internal static Bitmap _11_Help => get("_11_Help");
        internal static Bitmap marketDepth_64x64 => get("marketDepth_64x64");
        internal static Bitmap training => get("training");
        internal static Bitmap waterfall_64x64 => get("waterfall_64x64");
    }
}
