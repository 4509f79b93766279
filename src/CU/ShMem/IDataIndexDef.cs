/*
 * Shared definition of an index: its name view and key FlatType view.
 */
namespace CU.ShMem
{
	public interface IDataIndexDef
    {
        TStringView NameView { get; }
        TScalarView<FlatType> KeyType { get; }
    }
}
