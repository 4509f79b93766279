namespace XL.Core.Block.Components
{
    using XL.Core.Block.Interfaces;

    /// <summary>
    /// Shortcut for <see cref="object"/> <see cref="XLValue{TValue}"/>.
    /// Use <c>null</c> value to leave the cell blank.
    /// </summary>
    public class XLValue : XLValue<object>
    {
        /// <summary>
        /// A null value leaves the cell blank.
        /// </summary>
        public XLValue(object value)
            : base(value)
        {
        }
    }
}
