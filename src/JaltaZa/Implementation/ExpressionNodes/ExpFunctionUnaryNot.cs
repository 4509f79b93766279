/*
 * Registered under the name Not, not UnaryNot, this factory wraps one operand in an
 * ExpNodeUnaryNot. Any other count gives an ExpNodeInvalid.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionUnaryNot : IExpFunction
    {
        public virtual string Name => "Not";
        public virtual int MinParameters => 1;
        public virtual int MaxParameters => 1;

        public virtual IExpNode Create(params IExpNode[] parameters)
        {
            // This rejects any length other than 1, so the later parameters[0] access cannot go
            // out of range.
            if (parameters.Length < this.MinParameters || parameters.Length > this.MaxParameters)
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };

            return new ExpNodeUnaryNot(parameters[0]);
        }
    }
}
