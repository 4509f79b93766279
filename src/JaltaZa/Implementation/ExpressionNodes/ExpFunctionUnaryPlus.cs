/*
 * Registered as UnaryPlus, this factory wraps exactly one operand node in an ExpNodeUnaryPlus. Any
 * other parameter count gives an ExpNodeInvalid with a message.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionUnaryPlus : IExpFunction
    {
        public virtual string Name => "UnaryPlus";
        public virtual int MinParameters => 1;
        public virtual int MaxParameters => 1;

        public virtual IExpNode Create(params IExpNode[] parameters)
        {
            // An empty array fails here and never reaches the parameters[0] access.
            if (parameters.Length < this.MinParameters || parameters.Length > this.MaxParameters)
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };

            return new ExpNodeUnaryPlus(parameters[0]);
        }
    }
}
