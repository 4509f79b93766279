/*
 * Turns a parsed call named "Divide" into an ExpNodeDivide over exactly two argument nodes, passed
 * in their given order.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionDivide : IExpFunction
    {
        public virtual string Name => "Divide";

        public virtual int MinParameters => 2;

        public virtual int MaxParameters => 2;

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            // The check reads the virtual bounds, so a subclass can change it; a wrong count
            // returns an error node instead of throwing.
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
            {
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };
            }

            return new ExpNodeDivide(parameters[0], parameters[1]);
        }
    }
}
