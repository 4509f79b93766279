/*
 * Wraps a 64-bit integer as an expression parameter that does same-type arithmetic with long
 * operators and promotes itself to Double whenever the other operand is a Double. Other operand
 * types go through the generic dispatch of the base class. Implicit conversions from int and long
 * let the typed operations return raw long results. Parsing, comparison and equality also treat
 * Double as a numeric peer.
 */
using System;
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    public sealed class Integer : Parameter<Integer>, IComparable
    {
        private readonly long _value;

        public long IntegerValue { get { return _value; } }

        public override object Value { get { return _value; } }

        public Integer(long value)
        {
            _value = value;
        }

        /// <summary>
        /// Always succeeds, but longs above 2^53 in magnitude may round when widened to double.
        /// </summary>
        public override bool TryGetDoubleValue(out double value)
        {
            value = _value;
            return true;
        }

        public override IParameter Add(IParameter addend)
        {
            // Promoting first means 1 + 2.5 yields Double 3.5 instead of converting 2.5 to
            // Integer.
            if (addend != null && addend is Double)
                return new Double(_value).Add(addend);
            return base.Add(addend);
        }

        public override IParameter Subtract(IParameter subtrahend)
        {
            if (subtrahend != null && subtrahend is Double)
                return new Double(_value).Subtract(subtrahend);
            return base.Subtract(subtrahend);
        }

        public override IParameter Multuply(IParameter factor)
        {
            if (factor != null && factor is Double)
                return new Double(_value).Multuply(factor);
            return base.Multuply(factor);
        }

        public override IParameter Divide(IParameter divisor)
        {
            if (divisor != null && divisor is Double)
                return new Double(_value).Divide(divisor);
            return base.Divide(divisor);
        }

        public override Integer Add(Integer addend)
        {
            // The long result converts to Integer through the implicit operator below.
            return _value + addend._value;
        }

        public override Integer Subtract(Integer subtrahend)
        {
            return _value - subtrahend._value;
        }

        public override Integer Multuply(Integer factor)
        {
            return _value * factor._value;
        }

        /// <summary>
        /// Long division truncates toward zero, so 7 / -2 gives -3, and a zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public override Integer Divide(Integer divisor)
        {
            return _value / divisor._value;
        }

        public override IParameter Multuply(long coef)
        {
            return (Integer)(_value * coef);
        }

        public static bool TryParse(string value, out Integer result)
        {
            if (Int64.TryParse(value, out var num))
            {
                result = new Integer(num);
                return true;
            }
            // On failure the result is null, since Integer is a class.
            result = default(Integer);
            return false;
        }

        public static Integer Parse(string value)
        {
            try
            {
                var num = Int64.Parse(value);
                return new Integer(num);
            }
            catch (Exception ex)
            {
                // Any parse failure, including overflow or null input, surfaces as
                // ArgumentEEException with the original as the inner exception.
                throw new ArgumentEEException($"Unable to parse from string \"{value}\" to {nameof(Parameters)}.{nameof(Integer)} value!", ex);
            }
        }

        public static implicit operator Integer(int value)
        {
            return new Integer(value);
        }

        public static implicit operator Integer(long value)
        {
            return new Integer(value);
        }

        public static implicit operator long(Integer value)
        {
            return value._value;
        }

        public int CompareTo(object obj)
        {
            // A Double is compared from its own side as doubles and the sign is flipped, so
            // Integer 2 against Double 2.5 gives a negative result.
            if (obj is Integer t)
                return _value.CompareTo(t._value);
            if (obj is Double db)
                return -1 * ((double)db).CompareTo((double)_value);
            // Any instance sorts after null, and all other types throw.
            if (obj is null)
                return 1;
            throw new ArgumentEEException($"Unable to compare parameters: \"{this}\", \"{obj}\".");
        }

        public override bool Equals(object obj)
        {
            if (obj is Integer t)
                return _value == t._value;
            // Equality with Double is numeric, so Integer 2 equals Double 2.0.
            if (obj is Double db)
                return _value == (double)db;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
    }
}
