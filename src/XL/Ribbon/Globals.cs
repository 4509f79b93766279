namespace XL.Ribbon
{
    /// <summary>The add-in's global objects.</summary>
    internal static partial class Globals
    {
        /// <summary>The loaded add-in (set on its startup).</summary>
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
