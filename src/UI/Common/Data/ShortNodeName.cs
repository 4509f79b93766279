/*
 * A ShortNode subtype holding a name string; ShortNodeReservedWord derives from it.
 */
namespace UI.Common.Data
{
    public class ShortNodeName : ShortNode
    {
        public string Name { get; set; }
    }
}
