/*
 * Wraps an arbitrary object as a parameter that carries a value but refuses every arithmetic
 * operation with NotSupportedEEException. Equality, hashing, text and indexing come from
 * Parameter. Two Objects are therefore equal when their wrapped values are equal, and indexing
 * throws as unsupported.
 */
using System;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    public sealed class Object : Parameter
    {
        private readonly object _value;
        public override object Value => _value;

        public Object(object value)
        {
            _value = value;
        }

        public override IParameter Add(IParameter addend)
        {
            throw new NotSupportedEEException("Unable to add objects.");
        }

        public override IParameter Divide(IParameter divisor)
        {
            throw new NotSupportedEEException("Unable to divide objects.");
        }

        public override IParameter Multuply(long coef)
        {
            // Unlike String, repetition by a count is rejected as well.
            throw new NotSupportedEEException("Unable to multuply objects.");
        }

        public override IParameter Multuply(IParameter factor)
        {
            throw new NotSupportedEEException("Unable to multuply objects.");
        }

        public override IParameter Subtract(IParameter subtrahend)
        {
            throw new NotSupportedEEException("Unable to subtract objects.");
        }
    }
}
