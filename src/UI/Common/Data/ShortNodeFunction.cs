/*
 * A ShortNode subtype that carries a name string beside the base node data.
 */
namespace UI.Common.Data
{
    public class ShortNodeFunction : ShortNode
    {
        public string Name { get; set; }
    }
}
