using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunctionGreater : IExpFunction
    {
        public virtual string Name => "Greater";
        public virtual int MinParameters => 2;
        public virtual int MaxParameters => 2;

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            // Make sure that:
            // 1. There is at least one parameters
            // 2. We have at least the minimum parameters
            // 3. We don't exceed the maximum number of parameters
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };

            // Parameter order matters: the first argument is compared against the second.
            return new ExpNodeGreater(parameters[0], parameters[1]);
        }
    }
}
