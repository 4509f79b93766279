/*
 * Models an infix operator as a function whose argument text joins its operands' argument strings
 * with the operator symbol.
 */
using System.Collections.Generic;
using System.Linq;
using XL.Core.Block.Interfaces;

namespace XL.Core.Block.Components
{
    public class XLOperator : XLFunction, IXLCell, IXLArgument
    {
        #region Public Constructors

        public XLOperator(string operatorSymbol, params IXLArgument[] operands)
            : base(operatorSymbol, operands) { }

        public XLOperator(string operatorSymbol, IEnumerable<IXLArgument> operands)
            : base(operatorSymbol, operands) { }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// For example, Name "+" with operands rendering "A1" and "2" gives "A1+2"; no parentheses
        /// are added around the result.
        /// </summary>
        string IXLArgument.ToArgumentString(IXLBlock xlBlock)
            => string.Join(Name, Arguments.Select(it => it.ToArgumentString(xlBlock)));

        #endregion Public Methods
    }
}
