/*
 * Wraps a double as a parameter with IEEE arithmetic. It compares and tests equality against
 * Integer parameters by numeric value, so 2.0 equals Integer 2. Because the class implements
 * IComparable, Extensions.CompareTo uses the CompareTo defined here.
 */
using System;

using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    /// <summary>
    /// Reprezentuje wartość double wraz z dodatkowymi operatorami {*,/,-}
    /// </summary>
    public sealed class Double : Parameter<Double>, IComparable
    {
        private readonly double _value;

        #region public api

        public double DoubleValue => _value;
        public override object Value => _value;

        /// <summary>
        /// Integer.Value is unboxed straight to long, which succeeds only when that object is a
        /// boxed long.
        /// </summary>
        public Double(Integer value) : this(value: (long)value.Value) { }
        public Double(int value) : this(value: (double)value) { }
        public Double(long value) : this(value: (double)value) { }
        public Double(double value) => _value = value;

        public override bool TryGetDoubleValue(out double value)
        {
            value = _value;
            return true;
        }

        public override Double Add(Double addend) => (Double)(_value + addend._value);
        public override Double Subtract(Double subtrahend) => (Double)(_value - subtrahend._value);
        public override Double Multuply(Double factor) => (Double)(_value * factor._value);
        /// <summary>
        /// Division follows IEEE rules and does not throw: 1/0 gives +Infinity and 0/0 gives NaN.
        /// </summary>
        public override Double Divide(Double divisor) => (Double)(_value / divisor._value);

        /// <summary>
        /// The coefficient is converted to double, so longs beyond 2^53 lose precision.
        /// </summary>
        public override IParameter Multuply(long coef) => new Double(value: _value * coef);

        #region tostring methods

        /// <summary>
        /// Konwersja z obiektu string
        /// </summary>
        /// <param name="value">Obiekt String zawierający reprezentację Double</param>
        /// <returns>Prawda jeżeli konwersja się powiodła fałsz jeżli nie</returns>
        public static bool TryParse(string value, out Double result)
        {
            // Parses with the current culture, so the decimal separator depends on it; on failure,
            // result is left null.
            if (double.TryParse(s: value, out double parsedValue))
            {
                result = new Double(value: parsedValue);
                return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Konwersja do obiektu Double
        /// </summary>
        /// <param name="value">Obiekt Double zawierający reprezentację String</param>
        /// <returns>Wartość Double</returns>
        public static Double Parse(string value)
        {
            try
            {
                // Errors from double.Parse, such as null or non-numeric text, are rethrown as
                // ArgumentEEException.
                return new Double(value: double.Parse(s: value));
            }
            catch (Exception exc)
            {
                throw new ArgumentEEException(message: $"Unable to parse from string \"{value}\" to {nameof(Parameters)}.{nameof(Double)} value!", innerException: exc);
            }
        }
        #endregion

        #region operators
        public static implicit operator Double(double value) => new Double(value: value);
        public static implicit operator double(Double value) => value._value;
        #endregion

        #region overrides

        /// <summary>
        /// Orders against Double and Integer by numeric value. A null argument returns +1, placing
        /// null below every Double, and any other type throws ArgumentEEException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Double dblObj)
                return _value.CompareTo(value: dblObj._value);
            if (obj is Integer intObj)
                return _value.CompareTo(value: (double)intObj);
            if (obj == null)
                return +1;

            throw new ArgumentEEException(
                    message: $"Unable to compare parameters: \"{this}\", \"{obj}\".",
                    innerException: null);
        }

        /// <summary>
        /// Uses ==, so NaN equals nothing, itself included; objects of other types fall back to the
        /// base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Double dblObj)
                return this._value == dblObj._value;
            if (obj is Integer intObj)
                return this._value == (double)intObj;

            return base.Equals(obj);
        }

        public override int GetHashCode() => _value.GetHashCode();
        #endregion

        #endregion
    }
}
