/*
 * Holds a boolean parameter that may instead be unknown, and gives it three-valued logic: Add
 * works as OR and Multuply as AND. A known true (for OR) or a known false (for AND) settles the
 * result even when the other side is unknown. The &, | and ! operators route to these methods, and
 * the static constructor hooks the shared UNKNOWN factory so that it produces unknown Booleans.
 */
using System;

using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    /// <summary>
    /// Reprezentuje wartość boolean wraz z dodatkowymi operatorami {&&,||,!}
    /// </summary>
    public sealed class Boolean : Parameter<Boolean>
    {
        private readonly bool _value;
        private bool _isUnknown;

        /// <summary>
        /// Shared unknown instance, built on first use; Add, Multuply and ! return it, whereas the
        /// UNKNOWN constructor always makes a new object.
        /// </summary>
        private static readonly Lazy<Boolean> _unknownValue;
        public static Boolean Unknown => _unknownValue.Value;

        #region public api

        /// <summary>
        /// An unknown Boolean reports UNKNOWN.Instance here rather than a bool.
        /// </summary>
        public override object Value => !_isUnknown ? (object)_value : UNKNOWN.Instance;

        public bool IsUnknown => _isUnknown;

        /// <summary>
        /// Statyczna metoda rejestrujaca typ wartości parametru
        /// </summary>
        static Boolean()
        {
            _unknownValue = new Lazy<Boolean>(valueFactory: () => new Boolean(unknown: UNKNOWN.Instance), isThreadSafe: true);
            new Boolean(unknown: UNKNOWN.Instance);
            Type unknownType = typeof(UNKNOWN);
            // The UNKNOWN factory is wrapped only if it is already registered. After that, a
            // Boolean argument yields a new unknown Boolean, and any other argument, null
            // included, goes to the earlier factory.
            if (ParametersFactory.Instance.IsRegistered(type: unknownType))
            {
                Func<IParameter, IParameter> factoryMethod = ParametersFactory.Instance.GetRegisteredMethod(type: unknownType);
                ParametersFactory.Instance.Register(
                    type: unknownType,
                    factoryMethod: param => param?.GetType() == typeof(Boolean) ? new Boolean(unknown: UNKNOWN.Instance) : factoryMethod(arg: param));
            }
        }

        public Boolean(UNKNOWN unknown)
        {
            _isUnknown = true;
        }

        public Boolean(bool value)
        {
            _isUnknown = false;
            _value = value;
        }

        /// <summary>
        /// OR over three values: Unknown | true gives true, Unknown | false gives the shared
        /// Unknown, and false | false gives false.
        /// </summary>
        public override Boolean Add(Boolean addend)
        {
            if (!IsUnknown && _value == true)
                return new Boolean(value: true);

            if (!addend.IsUnknown && addend._value == true)
                return new Boolean(value: true);

            if (IsUnknown || addend.IsUnknown)
                return Unknown;

            return new Boolean(value: false);
        }

        public override Boolean Subtract(Boolean subtrahend) => throw new NotSupportedEEException(message: "Unable to subtract booleans.", innerException: null);

        /// <summary>
        /// AND over three values: Unknown &amp; false gives false, and Unknown &amp; true gives the
        /// shared Unknown.
        /// </summary>
        public override Boolean Multuply(Boolean factor)
        {
            if (!IsUnknown && _value == false)
                return new Boolean(value: false);

            if (!factor.IsUnknown && factor._value == false)
                return new Boolean(value: false);

            if (IsUnknown || factor.IsUnknown)
                return Unknown;

            return new Boolean(value: true);
        }

        public override Boolean Divide(Boolean divisor) => throw new NotSupportedEEException(message: "Unable to divide booleans.", innerException: null);

        /// <summary>
        /// The coefficient plays no part; the result is a copy of this value, or Unknown.
        /// </summary>
        public override IParameter Multuply(long coef)
        {
            if (IsUnknown)
                return Unknown;

            return new Boolean(value: _value);
        }

        #region static methods

        public static bool TryParse(string value, out Boolean result)
        {
            if (bool.TryParse(value: value, out bool parsedValue))
            {
                result = new Boolean(value: parsedValue);
                return true;
            }
            result = null;
            return false;
        }

        public static Boolean Parse(string value)
        {
            try
            {
                return new Boolean(value: bool.Parse(value: value));
            }
            catch (Exception exc)
            {
                throw new ArgumentEEException(message: $"Unable to parse from string \"{value}\" to {nameof(Parameters)}.{nameof(Boolean)} value!", innerException: exc);
            }
        }
        #endregion

        #region operators

        public static implicit operator Boolean(bool value) => new Boolean(value: value);
        /// <summary>
        /// An unknown Boolean converts to false, since its _value is never set.
        /// </summary>
        public static implicit operator bool(Boolean value) => value._value;

        public static Boolean operator &(Boolean fst, Boolean snd) => fst.Multuply(factor: snd);

        public static Boolean operator |(Boolean fst, Boolean snd) => fst.Add(addend: snd);

        /// <summary>
        /// Negation keeps unknown as unknown and flips only a known value.
        /// </summary>
        public static Boolean operator !(Boolean value)
        {
            if (value.IsUnknown)
                return Unknown;
            return new Boolean(value: !value._value);
        }
        #endregion

        #endregion
    }
}
