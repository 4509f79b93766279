/*
 * Holds an immutable sequence of same-typed parameters with list arithmetic: Add concatenates,
 * Subtract takes a set difference, and multiplying by a number scales each element. List-by-list
 * multiply and divide throw. Elements are indexed by an Integer parameter and printed as a
 * bracketed, comma-separated list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    /// <summary>
    /// Reprezentuje listę parametrów wraz z dodatkowymi operatorami
    /// </summary>
    public sealed class List<T> : Parameter<List<T>>, IEnumerable<T> where T : IParameter
    {
        private readonly IList<T> _value;

        #region public api

        public override object Value => _value;

        /// <summary>
        /// The source is copied into a read-only list, so later changes to the passed sequence do
        /// not show here.
        /// </summary>
        public List(IEnumerable<T> value) => _value = new System.Collections.Generic.List<T>(value).AsReadOnly();

        public override List<T> Add(List<T> addend) => new List<T>(_value.Concat(addend._value));

        public override List<T> Divide(List<T> divisor) => throw new NotSupportedEEException(message: "Unable to divide lists.", innerException: null);
        /// <summary>
        /// Each element's result is cast back to T, which throws InvalidCastException if an
        /// element's Multuply returns another type.
        /// </summary>
        public override IParameter Multuply(long coef) => new List<T>(_value.Select(it => (T)it.Multuply(coef)));

        public override List<T> Multuply(List<T> factor) => throw new NotSupportedEEException(message: "Unable to multuply lists.", innerException: null);

        /// <summary>
        /// Except also drops duplicates and keeps first occurrences in order: [1, 1, 2, 3] minus
        /// [2] gives [1, 3].
        /// </summary>
        public override List<T> Subtract(List<T> subtrahend) => new List<T>(_value.Except(subtrahend._value));

        /// <summary>
        /// A non-Integer identifier is first converted with Convert&lt;Integer&gt;, and the long
        /// index is then cast to int. An out-of-range index makes the list indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override IParameter ElementAt(IParameter identifier) => identifier.TryCast(out Integer intIdentifier) ? (IParameter)_value[(int)(long)intIdentifier] : (IParameter)_value[(int)(long)identifier.Convert<Integer>()];

        public override String ToStringParameter() => new String(value: $"[{(_value != null ? string.Join(separator: ", ", values: _value.Select(it => it.ToStringParameter().Value)) : string.Empty)}]");

        #region overrides

        public override string ToString() => $"[{(_value != null ? string.Join(separator: ", ", values: _value.Select(it => $"{it.Value}")) : string.Empty)}]";

        #endregion

        #region interfaces

        public IEnumerator<T> GetEnumerator() => _value.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _value.GetEnumerator();
        #endregion

        #region operators

        public static explicit operator List<T>(System.Collections.Generic.List<T> value) => new List<T>(value: value);

        public static implicit operator System.Collections.Generic.List<T>(List<T> value) => value._value?.ToList();
        #endregion

        #endregion
    }
}
