using System;

namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// A column a CScreen screen can show.
    /// </summary>
    public interface ICSField
    {
        string Name { get; }
        string DisplayName { get; }
        Type Type { get; }
        bool IsPresentable { get; }
        int FieldID { get; }
        int LegsNo { get; }
    }
}
