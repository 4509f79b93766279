/*
 * Turns a parsed call named "If" into an ExpNodeCondOperator; the first argument is the condition,
 * and the second and third are the values for true and false.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionCondOperator : IExpFunction
    {
        public virtual string Name => "If";

        public virtual int MinParameters => 3;

        public virtual int MaxParameters => 3;

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            // Exactly three arguments are required; any other count returns an error node rather
            // than throwing.
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
            {
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };
            }

            return new ExpNodeCondOperator(parameters[0], parameters[1], parameters[2]);
        }
    }
}
