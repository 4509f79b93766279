/*
 * Inherits Name from ShortNodeName and adds nothing, so only the type differs.
 */
namespace UI.Common.Data
{
    public class ShortNodeReservedWord : ShortNodeName
    {
    }
}
