/*
 * Registered as UnaryMinus, this factory wraps exactly one operand node in an ExpNodeUnaryMinus.
 * Calling it with zero or two parameters gives an ExpNodeInvalid.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionUnaryMinus : IExpFunction
    {
        public virtual string Name => "UnaryMinus";
        public virtual int MinParameters => 1;
        public virtual int MaxParameters => 1;

        public virtual IExpNode Create(params IExpNode[] parameters)
        {
            // MinParameters and MaxParameters are both 1, so only a one-element array passes and
            // reaches parameters[0].
            if (parameters.Length < this.MinParameters || parameters.Length > this.MaxParameters)
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };

            return new ExpNodeUnaryMinus(parameters[0]);
        }
    }
}
