/*
 * Column node; ShortNodeSymbol and ShortNodeStudy read its Name when it is their Member.
 */
namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeColumn : ShortNode
    {
        public IShortNode ParentNode { get; set; }
        public string Name { get; set; }
    }
}
