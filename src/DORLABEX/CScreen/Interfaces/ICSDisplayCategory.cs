namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// A node in the tree of display categories.
    /// </summary>
    public interface ICSDisplayCategory
    {
        string DisplayName { get; }
        string Key { get; }
        ICSDisplayCategory[] SubCategories { get; }
        int? UnderlyingID { get; }
    }
}
