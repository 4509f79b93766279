/*
 * Wraps one value of any type as a cell and formula argument: content and cell object are the raw
 * value, and text forms use the invariant culture.
 */
using System;
using System.Globalization;
using XL.Core.Block.Interfaces;

namespace XL.Core.Block.Components
{
    public class XLValue<T> : IXLValueCell, IXLArgument
    {
        #region Private Fields

        private readonly T _value;

        #endregion Private Fields

        #region Public Constructors

        public XLValue(T value)
        {
            _value = value;
        }

        #endregion Public Constructors

        #region Private Properties

        bool IXLCell.IsFormula
        {
            get
            {
                string str = _value?.ToString();
                // True only for text starting with "=" and longer than that sign alone: "=A1" is a
                // formula, while "=", null or whitespace are not.
                return !string.IsNullOrWhiteSpace(str)
                    && str.StartsWith("=", StringComparison.InvariantCulture)
                    && "=" != str;
            }
        }
        #endregion Private Properties

        #region Public Methods

        object IXLValueCell.GetContent() => _value;

        object IXLCell.ToXLObject(IXLBlock xlBlock)
            => _value;

        /// <summary>
        /// A double 1.5 renders as "1.5" under any current culture; a null value renders as an
        /// empty string.
        /// </summary>
        string IXLArgument.ToArgumentString(IXLBlock xlBlock)
            => string.Format(CultureInfo.InvariantCulture, "{0}", _value);

        string IXLCell.ToXLString(IXLBlock xlBlock)
            => ((IXLArgument)this).ToArgumentString(xlBlock);

        public override string ToString() => _value?.ToString();

        #endregion Public Methods
    }
}
