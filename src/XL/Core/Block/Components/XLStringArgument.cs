/*
 * A formula string literal: strips outer double quotes, then wraps the text in one pair. Null
 * stays null.
 */
namespace XL.Core.Block.Components
{
    using XL.Core.Block.Interfaces;

    public class XLStringArgument : XLValue<string>, IXLArgument
    {
        public XLStringArgument(string value)
            : base(value != null ? $"\"{value.Trim('"')}\"" : null)
        {
        }
    }
}
