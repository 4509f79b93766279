/*
 * Turns a parsed call named "Equals" into an ExpNodeEquals over exactly two argument nodes, passed
 * in their given order.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionEquals : IExpFunction
    {
        public virtual string Name => "Equals";

        public virtual int MinParameters => 2;

        public virtual int MaxParameters => 2;

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            // The check uses the virtual bounds, so overriding them changes it; a wrong count
            // returns an error node rather than an exception.
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
            {
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };
            }

            return new ExpNodeEquals(parameters[0], parameters[1]);
        }
    }
}
