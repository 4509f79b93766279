/*
 * A ShortNodeUnfinished subtype that adds nothing, so only its type sets it apart.
 */
namespace UI.Common.Data
{
    public class ShortNodeUnfinishedFactor : ShortNodeUnfinished
    {
        public ShortNodeUnfinishedFactor()
        {
        }
    }
}
