/*
 * Invalid node that also keeps a ParentNode reference; the analyzer treats it as invalid.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeInvalidMember : ShortNodeInvalid
    {
        public IShortNode ParentNode { get; set; }
    }
}
