/*
 * Wraps a caller-supplied delegate as an engine function named by the given id. Invoke passes the
 * parameter sequence straight to the delegate and returns its result.
 */
using System;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Functions
{
    public class GenericFunction : Function
    {
        /// <summary>Represents logic related to function.</summary>
        private readonly Func<System.Collections.Generic.IEnumerable<IParameter>, IParameter> _func;

        /// <summary>Backert field of Name property</summary>
        private readonly string _id;

        /// <summary>Initializes GenericFunction object.</summary>
        public GenericFunction(string id, Func<System.Collections.Generic.IEnumerable<IParameter>, IParameter> func)
        {
            _id = id;
            _func = func;
        }

        public override string Name => _id;

        public override IParameter Invoke(System.Collections.Generic.IEnumerable<IParameter> parameters)
        {
            // The delegate receives the sequence exactly as passed, so any checks on argument
            // count or type are left to it.
            return _func(parameters);
        }
    }
}
