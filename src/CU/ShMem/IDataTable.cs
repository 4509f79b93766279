using CU.ShMem;

namespace CU.ShMem
{
    /// <summary>
    /// Named table stored as a flat object.
    /// </summary>
    public interface IDataTable : IFlatObject
    {
        TStringView NameView { get; }

        string Name { get; } /* name of the table */
    }
}
