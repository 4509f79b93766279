/*
 * The function "UnaryMinus" takes exactly one argument and wraps it in an ExpNodeUnaryMinus. Zero
 * or several arguments give an ExpNodeInvalid with "Invalid parameter count" instead.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpFunctionUnaryMinus : IExpFunction 
    {

        public virtual string Name { get { return "UnaryMinus"; } }

        public virtual int MinParameters { get { return 1; } }

        public virtual int MaxParameters { get { return 1; } }

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters) return new ExpNodeInvalid { ErrorMessage = "Invalid parameter count" };
            return new ExpNodeUnaryMinus(parameters[0]);
        }
 
    }
}
