/*
 * Subtype of ShortNodeInvalid, so the analyzer treats it as invalid as well.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeInvalidFactor : ShortNodeInvalid
    {
    }
}
