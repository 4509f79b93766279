/*
 * The function "If" needs exactly three arguments, passed to ExpNodeCondOperator as condition,
 * then-branch and else-branch in that order. Any other count produces an ExpNodeInvalid reporting
 * "Invalid parameter count".
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpFunctionCondOperator : IExpFunction 
    {

        public virtual string Name { get { return "If"; } }

        public virtual int MinParameters { get { return 3; } }

        public virtual int MaxParameters { get { return 3; } }

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters) return new ExpNodeInvalid { ErrorMessage = "Invalid parameter count" };
            return new ExpNodeCondOperator(parameters[0], parameters[1], parameters[2]);
        }
  
    }
}
