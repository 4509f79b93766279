/*
 * The function "Not" accepts exactly one argument and returns an ExpNodeUnaryNot around it. Any
 * other argument count produces an ExpNodeInvalid error node rather than null.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpFunctionUnaryNot : IExpFunction 
    {

        public virtual string Name { get { return "Not"; } }

        public virtual int MinParameters { get { return 1; } }

        public virtual int MaxParameters { get { return 1; } }

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters) return new ExpNodeInvalid { ErrorMessage = "Invalid parameter count" };
            return new ExpNodeUnaryNot(parameters[0]);
        }
 
    }
}
