/*
 * The function "Substract" takes exactly two arguments, passed to ExpNodeSubstract in the order
 * given, since swapping them changes the meaning. A wrong count returns an ExpNodeInvalid instead.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpFunctionSubstract : IExpFunction 
    {

        public virtual string Name { get { return "Substract"; } }

        public virtual int MinParameters { get { return 2; } }

        public virtual int MaxParameters { get { return 2; } }

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters) return new ExpNodeInvalid { ErrorMessage = "Invalid parameter count" };
            return new ExpNodeSubstract(parameters[0], parameters[1]);
        }

    }
}
