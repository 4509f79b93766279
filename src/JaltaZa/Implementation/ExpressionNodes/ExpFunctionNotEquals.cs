/*
 * Registered under the name NotEquals, this factory builds an ExpNodeNotEquals from two operand
 * nodes. Any other count gives an ExpNodeInvalid with an error message instead of throwing.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionNotEquals : IExpFunction
    {
        public virtual string Name => "NotEquals";
        public virtual int MinParameters => 2;
        public virtual int MaxParameters => 2;

        public virtual IExpNode Create(params IExpNode[] parameters)
        {
            if (parameters.Length < this.MinParameters || parameters.Length > this.MaxParameters)
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };

            // The first parameter becomes the left operand and the second the right one.
            return new ExpNodeNotEquals(parameters[0], parameters[1]);
        }
    }
}
