/*
 * A formula cell that prints a function call: the name, then each argument's ToArgumentString
 * joined by commas inside parentheses. When it is written as a cell, "=" is put in front.
 * XLAddress and XLRange derive from it with a null name and replace the argument text.
 */
#nullable enable

namespace XL.Core.Block.Components
{
    using System.Collections.Generic;
    using System.Linq;

    using XL.Core.Block.Interfaces;

    public class XLFunction : IXLCell, IXLArgument
    {
        private readonly string _functionName;

        private readonly IEnumerable<IXLArgument> _arguments;

        protected string Name => _functionName;

        protected IEnumerable<IXLArgument> Arguments => _arguments;

        bool IXLCell.IsFormula => true;

        public XLFunction(string functionName, params IXLArgument[] arguments)
            : this(functionName, (IEnumerable<IXLArgument>) arguments)
        {
        }

        public XLFunction(string functionName, IEnumerable<IXLArgument> arguments)
        {
            _functionName = functionName;

            _arguments = arguments;
        }

        /// <summary>
        /// A null argument prints as nothing. So with arguments x and null, "SUM" gives "SUM(x,)",
        /// where x is x's own argument text.
        /// </summary>
        string IXLArgument.ToArgumentString(IXLBlock xlBlock) =>
            _functionName + "("
            + string.Join(",", _arguments.Select(it => it?.ToArgumentString(xlBlock) ?? string.Empty))
            + ")";

        string IXLCell.ToXLString(IXLBlock xlBlock) => "=" + ((IXLArgument) this).ToArgumentString(xlBlock);

        /// <summary>
        /// The object written to the cell is the same "=" formula string.
        /// </summary>
        object IXLCell.ToXLObject(IXLBlock xlBlock) => ((IXLCell) this).ToXLString(xlBlock);
    }
}
