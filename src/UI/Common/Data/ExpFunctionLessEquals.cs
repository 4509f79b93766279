/*
 * The function "LessEquals" takes exactly two arguments, passed to ExpNodeLessEquals in their
 * given order. When the count is not two, Create returns an ExpNodeInvalid with "Invalid parameter
 * count".
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpFunctionLessEquals : IExpFunction 
    {

        public virtual string Name { get { return "LessEquals"; } }

        public virtual int MinParameters { get { return 2; } }

        public virtual int MaxParameters { get { return 2; } }

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters) return new ExpNodeInvalid { ErrorMessage = "Invalid parameter count" };
            return new ExpNodeLessEquals(parameters[0], parameters[1]);
        }
 
    }
}
