/*
 * Wraps a fixed parameter value as a function that ignores its inputs and always returns that
 * value, named by the value's runtime type and contents.
 */
using System.Collections.Generic;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Functions
{
    public class Constant : Function
    {
        public readonly string _id;
        private readonly IParameter _value;

        public override string Name => _id;

        public sealed override bool IsConstant => true;
        public sealed override IParameter DefaultValue => _value;

        public Constant(IParameter value)
        {
            // Example: Integer 5 gives a name like "ExpressionEngine.Parameters.Integer(5)", and a
            // null value leaves the name null.
            if (value != null)
                _id = $"{value.GetType()}({value.Value})";
            _value = value;
        }

        public static INode Invoke(IParameter parameter)
        {
            return
                Function.Invoke(
                    new Constant(parameter),
                    new List<INode>().AsReadOnly());
        }

        public sealed override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            return _value;
        }
    }
}
