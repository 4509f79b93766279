/*
 * Wraps a System.DateTime as a parameter whose arithmetic treats the second operand as a duration:
 * its tick count from DateTime.MinValue is added or subtracted. This matches values built from a
 * TimeSpan parameter. Multiplication and division throw NotSupportedEEException, and parse
 * failures are wrapped in ArgumentEEException.
 */
using System;

using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    /// <summary>
    /// Reprezentuje wartość daty i czasu wraz z dodatkowymi operatorami {+,-}
    /// </summary>
    public sealed class DateTime : Parameter<DateTime>
    {
        /// <summary>
        /// When built from a TimeSpan parameter, the ticks here are that duration, so a one-day
        /// span gives one day after DateTime.MinValue.
        /// </summary>
        private readonly global::System.DateTime _value;

        public override object Value => _value;

        /// <summary>
        /// Konstruktor parametru Parameters.DateTime
        /// </summary>
        /// <param name="value">Wartość TimeSpan</param>
        public DateTime(TimeSpan value) : this(value: new global::System.DateTime(((global::System.TimeSpan)value.Value).Ticks)) { }

        /// <summary>
        /// Konstruktor parametru Parameters.DateTime
        /// </summary>
        /// <param name="value">Wartość DateTime</param>
        public DateTime(global::System.DateTime value) => _value = value;

        /// <summary>
        /// Próbuje pobrać wartość double
        /// </summary>
        /// <param name="value">Wartość wyjściowa</param>
        /// <returns>Prawda jeżeli operacja powiodła się fałsz jeżeli operacja się nie powiodła</returns>
        public override bool TryGetDoubleValue(out double value)
        {
            // Reported as an OLE Automation date, a day count whose fraction is the time of day,
            // so dates can take part in numeric work.
            value = _value.ToOADate();
            return true;
        }

        /// <summary>
        /// The addend's ticks are added as a TimeSpan, so adding a value built from a two-hour span
        /// moves this value two hours later. A result past DateTime.MaxValue makes DateTime.Add
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public override DateTime Add(DateTime addend) => new DateTime(_value.Add(global::System.TimeSpan.FromTicks(value: addend._value.Ticks)));
        /// <summary>
        /// Uses the same tick-based reading; a subtrahend later than this value would leave fewer
        /// than zero ticks, so DateTime.Subtract throws ArgumentOutOfRangeException.
        /// </summary>
        public override DateTime Subtract(DateTime subtrahend) => new DateTime(value: _value.Subtract(global::System.TimeSpan.FromTicks(value: subtrahend._value.Ticks)));
        public override DateTime Multuply(DateTime factor) => throw new NotSupportedEEException(message: "Unable to multuply DateTimes.", innerException: null);
        public override DateTime Divide(DateTime divisor) => throw new NotSupportedEEException(message: "Unable to divide DateTimes.", innerException: null);

        public override IParameter Multuply(long coef) => throw new NotSupportedEEException(message: "Unable to multuply DateTimes.", innerException: null);

        #region static methods

        /// <summary>
        /// Parses with the current culture; on failure, result is null and false is returned.
        /// </summary>
        public static bool TryParse(string value, out DateTime result)
        {
            if (global::System.DateTime.TryParse(s: value, out global::System.DateTime parsedValue))
            {
                result = new DateTime(value: parsedValue);
                return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Any failure from DateTime.Parse, null input included, is rethrown as ArgumentEEException
        /// carrying the original exception.
        /// </summary>
        public static DateTime Parse(string value, IFormatProvider formatProvider)
        {
            try
            {
                return new DateTime(value: global::System.DateTime.Parse(s: value, provider: formatProvider));
            }
            catch (Exception exc)
            {
                throw new ArgumentEEException(message: $"Unable to parse from string \"{value}\" to {nameof(Parameters)}.{nameof(DateTime)} value!", innerException: exc);
            }
        }
        public static DateTime Parse(string value)
        {
            try
            {
                return new DateTime(value: global::System.DateTime.Parse(s: value));
            }
            catch (Exception exc)
            {
                throw new ArgumentEEException(message: $"Unable to parse from string \"{value}\" to {nameof(Parameters)}.{nameof(DateTime)} value!", innerException: exc);
            }
        }
        #endregion

        #region operators
        public static implicit operator DateTime(global::System.DateTime value) => new DateTime(value: value);
        public static implicit operator global::System.DateTime(DateTime value) => value._value;
        #endregion
    }
}
