/*
 * Node for a named function; its arguments sit in the inherited Parameters array.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeFunction : ShortNode
    {
        public string Name { get; set; }
    }
}
