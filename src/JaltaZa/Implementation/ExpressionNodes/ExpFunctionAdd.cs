/*
 * Turns a parsed call named "Add" into an ExpNodeAdd over exactly two argument nodes, passed in
 * their given order.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionAdd : IExpFunction
    {
        public virtual string Name => "Add";

        public virtual int MinParameters => 2;

        public virtual int MaxParameters => 2;

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            // The bounds are read through the virtual properties, so a subclass overriding them
            // changes this check; a wrong count returns an error node, not an exception.
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
            {
                return new ExpNodeInvalid() {ErrorMessage = "Invalid parameter count"};
            }

            return new ExpNodeAdd(parameters[0], parameters[1]);
        }
    }
}
