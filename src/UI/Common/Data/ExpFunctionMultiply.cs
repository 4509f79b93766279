/*
 * The function "Multiply" requires exactly two arguments and returns an ExpNodeMultiply over the
 * first and second. A wrong number of arguments yields an ExpNodeInvalid error node instead of
 * throwing.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpFunctionMultiply : IExpFunction 
    {

        public virtual string Name { get { return "Multiply"; } }

        public virtual int MinParameters { get { return 2; } }

        public virtual int MaxParameters { get { return 2; } }

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters) return new ExpNodeInvalid { ErrorMessage = "Invalid parameter count" };
            return new ExpNodeMultiply(parameters[0], parameters[1]);
        }
 
    }
}
