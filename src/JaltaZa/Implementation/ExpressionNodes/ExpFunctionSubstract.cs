/*
 * Registered under the name Substract, this factory builds an ExpNodeSubstract from exactly two
 * operand nodes. Any other count gives an ExpNodeInvalid carrying an error message.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionSubstract : IExpFunction
    {
        public virtual string Name => "Substract";
        public virtual int MinParameters => 2;
        public virtual int MaxParameters => 2;

        public virtual IExpNode Create(params IExpNode[] parameters)
        {
            if (parameters.Length < this.MinParameters || parameters.Length > this.MaxParameters)
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };

            // Order matters here: parameters[0] is the minuend and parameters[1] the subtrahend.
            return new ExpNodeSubstract(parameters[0], parameters[1]);
        }
    }
}
