using System;

namespace JaltaZa.Implementation.ExpressionUnits
{
    /// <summary>
    /// Type of token
    /// </summary>
    public enum FormulaConstType
    {
        /// <summary>
        /// the token was recognized as a number
        /// </summary>
        Number,

        /// <summary>
        /// the token was recognized as an operator or a part of a multioperator (e.g. unfinished multioperator returns Operator too)
        /// </summary>
        Operator,
        /// <summary>
        /// the token was recognized as a punctuation (e.g. '(')
        /// </summary>
        Punctation, 
        
        /// <summary>
        /// the token was not recognized as anything
        /// </summary>
        Invalid
    }

}
