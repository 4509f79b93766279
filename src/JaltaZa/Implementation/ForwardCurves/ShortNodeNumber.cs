/*
 * Marker node that adds nothing to ShortNode; only its type sets it apart.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeNumber : ShortNode
    {
    }
}
