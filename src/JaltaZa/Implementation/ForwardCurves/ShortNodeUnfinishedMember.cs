/*
 * Unfinished node that also keeps a ParentNode reference.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeUnfinishedMember : ShortNodeUnfinished
    {
        public IShortNode ParentNode { get; set; }
    }
}
