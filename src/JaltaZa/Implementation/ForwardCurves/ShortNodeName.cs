/*
 * Node that carries a name string and no behaviour of its own.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeName : ShortNode
    {
        public string Name { get; set; }
    }
}
