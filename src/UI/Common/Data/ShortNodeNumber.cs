/*
 * A ShortNode subtype that adds no members, so its type alone marks the node.
 */
namespace UI.Common.Data
{
    public class ShortNodeNumber : ShortNode
    {
    }
}
