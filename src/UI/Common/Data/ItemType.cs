/*
 * Numbers the item kinds explicitly, so each keeps its value even if the members are reordered.
 */
namespace UI.Common.Data
{
    public enum ItemType
    {
        Symbol = 0,
        Field = 1,
        Formula = 2,
        FC = 3,
    }
}
