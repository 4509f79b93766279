/*
 * Wraps a .NET string as a parameter that supports concatenation, repetition by a count and
 * single-character indexing. Subtraction, multiplication and division between strings throw.
 */
using System;
using System.Linq;
using System.Text;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    public sealed class String : Parameter<String>
    {
        private readonly string _value;
        public string StringValue => _value;

        public override object Value => _value;

        public String(string value)
        {
            _value = value;
        }

        public override String Add(String addend)
        {
            // Example: "ab" plus "c" gives "abc", and the result converts back through the
            // implicit operator.
            return $"{this._value}{addend._value}";
        }

        public override String Subtract(String subtrahend)
        {
            throw new NotSupportedEEException($"Unable to subtract {GetType().Name}s.");
        }

        public override String Multuply(String factor)
        {
            throw new NotSupportedEEException($"Unable to multuply {GetType().Name}s.");
        }

        public override String Divide(String divisor)
        {
            throw new NotSupportedEEException($"Unable to divide {GetType().Name}s.");
        }

        public override IParameter Multuply(long coef)
        {
            // Zero or negative counts give an empty string.
            if (coef <= 0)
                return (String)"";
            StringBuilder stringBuilder = new StringBuilder(_value);
            // The builder already holds one copy, so "ab" with count 3 appends twice to give
            // "ababab".
            for(long i = 1; i < coef; i++)
                stringBuilder.Append(_value);
            return (String)stringBuilder.ToString();
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            if (!identifier.TryCast(out Integer intParam))
                intParam = identifier.Convert<Integer>();
            // The long index is narrowed to int, and an index outside the string throws from the
            // indexer, so "abc" at 1 gives "b".
            return new String(_value[(int)(long)intParam].ToString());
        }

        public static String Parse(string value)
        {
            return new String(value);
        }

        /// <summary>
        /// Returns this same instance, since it is already a String.
        /// </summary>
        public override String ToStringParameter() => this;

        public sealed override string ToString()
        {
            return $"{Value}";
        }

        public static implicit operator String(string value)
        {
            return new String(value);
        }

        public static implicit operator string(String value)
        {
            return value._value;
        }
    }
}
