/*
 * Exactly two arguments make Create return an ExpNodeAdd over the first and second in the order
 * given. Any other count gives an ExpNodeInvalid with "Invalid parameter count", never null.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpFunctionAdd : IExpFunction 
    {

        public virtual string Name { get { return "Add"; } }

        public virtual int MinParameters { get { return 2; } }

        public virtual int MaxParameters { get { return 2; } }

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters) return new ExpNodeInvalid { ErrorMessage = "Invalid parameter count" };
            return new ExpNodeAdd(parameters[0], parameters[1]);
        }

    }
}
