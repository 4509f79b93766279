/*
 * Wraps a .NET time interval as a parameter that can be added to and subtracted from other
 * intervals but not multiplied or divided. It reads as a number in milliseconds and parses from
 * text, wrapping parse failures in ArgumentEEException.
 */
using System;
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    public sealed class TimeSpan : Parameter<TimeSpan>
    {
        private readonly System.TimeSpan _value;

        public System.TimeSpan TimeSpanValue => _value;

        public override object Value => _value;

        /// <summary>
        /// A DateTime parameter becomes the span whose length equals that date's tick count,
        /// reading the wrapped value as System.DateTime.
        /// </summary>
        public TimeSpan(DateTime value) : this(System.TimeSpan.FromTicks(((System.DateTime)value.Value).Ticks)) { } 

        public TimeSpan(System.TimeSpan value)
        {
            _value = value;
        }

        public override bool TryGetDoubleValue(out double value)
        {
            // Always succeeds, so 1.5 seconds reads as 1500.
            value = _value.TotalMilliseconds;
            return true;
        }

        public override TimeSpan Add(TimeSpan addend)
        {
            // Same-type addition and subtraction use .NET interval arithmetic, so 1 minute plus 30
            // seconds gives 1:30.
            return new TimeSpan(_value + addend._value);
        }

        public override TimeSpan Subtract(TimeSpan subtrahend)
        {
            return new TimeSpan(_value - subtrahend._value);
        }

        public override TimeSpan Multuply(TimeSpan factor)
        {
            throw new NotSupportedEEException("Unable to multuply TimeSpans.");
        }

        public override TimeSpan Divide(TimeSpan divisor)
        {
            throw new NotSupportedEEException("Unable to divide TimeSpans.");
        }

        public override IParameter Multuply(long coef)
        {
            // Scaling by a count is also rejected, unlike String repetition.
            throw new NotSupportedEEException("Unable to multuply TimeSpans.");
        }

        public static bool TryParse(string value, out TimeSpan result)
        {
            // Uses the current culture's formatting rules, and on failure the result is null.
            if(System.TimeSpan.TryParse(value, out var time))
            { 
                result = new TimeSpan(time);
                return true;
            }
            result = default(TimeSpan);
            return false;
        }

        public static TimeSpan Parse(string value, IFormatProvider formatProvider)
        {
            try
            {
                // Any failure, including null input, format or overflow errors, becomes
                // ArgumentEEException holding the original exception.
                var time = System.TimeSpan.Parse(value, formatProvider);
                return new TimeSpan(time);
            }
            catch (Exception ex)
            {
                throw new ArgumentEEException($"Unable to parse from string \"{value}\" to {nameof(Parameters)}.{nameof(TimeSpan)} value!", ex);
            }
        }

        public static TimeSpan Parse(string value)
        {
            try
            {
                // Works like the overload above but with the current culture.
                var time = System.TimeSpan.Parse(value);
                return new TimeSpan(time);
            }
            catch (Exception ex)
            {
                throw new ArgumentEEException($"Unable to parse from string \"{value}\" to {nameof(Parameters)}.{nameof(TimeSpan)} value!", ex);
            }
        }

        public static implicit operator TimeSpan(System.TimeSpan value)
        {
            return new TimeSpan(value);
        }

        public static implicit operator System.TimeSpan(TimeSpan value)
        {
            return value._value;
        }
    }
}
