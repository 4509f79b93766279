/*
 * A ShortNode subtype carrying error message text, the base for specific invalid-node kinds.
 */
namespace UI.Common.Data
{
    public class ShortNodeInvalid: ShortNode
    {
        public string ErrorMessage { get; set; }
    }
}
