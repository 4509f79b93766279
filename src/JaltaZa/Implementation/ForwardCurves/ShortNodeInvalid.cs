/*
 * Node for text that failed; ShortNodeAnalyzer reports its ErrorMessage when it is the root.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeInvalid : ShortNode
    {
        public string ErrorMessage { get; set; }
    }
}
