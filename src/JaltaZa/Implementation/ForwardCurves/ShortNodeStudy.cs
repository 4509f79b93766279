/*
 * Named node with a Member. OutputField gives the Member's Name when the Member is a
 * ShortNodeColumn and null otherwise. ShortNodeAnalyzer searches Member after Parameters.
 */
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Implementation.ExpressionUnits;

namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeStudy : ShortNode, IShortNodeWithMember
    {
        public string Name { get; set; }

        public string OutputField
        {
            get
            {
                if (Member is ShortNodeColumn)
                    return (Member as ShortNodeColumn).Name;

                return null;
            }
        }

        public IShortNode Member { get; set; }
    }
}
