/*
 * A ShortNodeInvalid subtype that adds no members, so only its type sets it apart.
 */
namespace UI.Common.Data
{
    public class ShortNodeInvalidFactor : ShortNodeInvalid
    {
        public ShortNodeInvalidFactor()
        {
        }
    }
}
