/*
 * A ShortNode subtype with no members of its own, the base for unfinished-node kinds.
 */
namespace UI.Common.Data
{
    public class ShortNodeUnfinished : ShortNode
    {
    }
}
