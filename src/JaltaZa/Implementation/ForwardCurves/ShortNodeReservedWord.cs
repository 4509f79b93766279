/*
 * ShortNodeName subtype that adds nothing; only its type sets it apart.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeReservedWord : ShortNodeName
    {
    }
}
