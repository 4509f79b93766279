using System;
using System.Collections.Generic;
using System.Linq;

namespace UI.Common.Data
{
    /// <summary>
    /// Factory Method for various Token Values
    /// </summary>
    public static class ValueFactory
    {
        /// <summary>
        /// Each field below is assigned exactly once in the static constructor and then only
        /// exposed through its read-only property, so every caller shares the same ExpTokenType
        /// instance for a kind.
        /// </summary>
        private static readonly ExpTokenType myNumericType;
        private static readonly ExpTokenType myInvalidType;
        private static readonly ExpTokenType myUndefinedType;

        private static readonly ExpTokenType myNameType;
        private static readonly ExpTokenType myFunctionType;
        private static readonly ExpTokenType myStudyType;
        private static readonly ExpTokenType myReservedWordType;
        private static readonly ExpTokenType myColumnType;
        private static readonly ExpTokenType mySymbolColumnType;
        private static readonly ExpTokenType myStudyColumnType;
        private static readonly ExpTokenType mySymbolType;

        private static readonly ExpTokenType myPunctationOrOperatorType;
        private static readonly ExpTokenType myOperatorType;
        private static readonly ExpTokenType myPunctationType;
        private static readonly ExpTokenType myEmptyType;
        private static readonly ExpTokenType myLeftParenthesisType;
        private static readonly ExpTokenType myRightParenthesisType;
        private static readonly ExpTokenType myDotType;
        private static readonly ExpTokenType myCommaType;
        private static readonly ExpTokenType myNotType;
        private static readonly ExpTokenType myOrType;
        private static readonly ExpTokenType myAndType;
        private static readonly ExpTokenType myEqualsType;
        private static readonly ExpTokenType myNotEqualsType;
        private static readonly ExpTokenType myGreaterType;
        private static readonly ExpTokenType myGreaterEqualType;
        private static readonly ExpTokenType myLessType;
        private static readonly ExpTokenType myLessEqualType;
        private static readonly ExpTokenType myConditionalOperatorType;
        private static readonly ExpTokenType myPlusType;
        private static readonly ExpTokenType myMinusType;
        private static readonly ExpTokenType myMultiplyType;
        private static readonly ExpTokenType myDivideType;

        static ValueFactory()
        {
            // Numeric, Invalid and Undefined are root kinds with no parent types.
            myNumericType = new ExpTokenType(typeof(string), "Numeric", Enumerable.Empty<ExpTokenType>());
            myInvalidType = new ExpTokenType(typeof(string), "Invalid", Enumerable.Empty<ExpTokenType>());
            myUndefinedType = new ExpTokenType(typeof(string), "Undefined", Enumerable.Empty<ExpTokenType>());

            // Order matters in this block: each parent list reads a property such as NameType,
            // which returns the backing field. So a parent must be assigned above any type that
            // lists it, or the child would get a null parent.
            myNameType = new ExpTokenType(typeof(string), "Name", Enumerable.Empty<ExpTokenType>());
            // Function is a kind of Name, and Study is a kind of Function below, so a study is
            // also a Name through Function.
            myFunctionType = new ExpTokenType(typeof(string), "Function", new List<ExpTokenType>() { NameType });
            myStudyType = new ExpTokenType(typeof(string), "Study", new List<ExpTokenType>() { FunctionType });
            myReservedWordType = new ExpTokenType(typeof(string), "ReservedWord", new List<ExpTokenType>() { NameType });
            myColumnType = new ExpTokenType(typeof(string), "Column", new List<ExpTokenType>() { NameType });
            // SymbolColumn and StudyColumn list both Name and Column directly, although Column
            // already has Name as its parent.
            mySymbolColumnType = new ExpTokenType(typeof(string), "SymbolColumn", new List<ExpTokenType>() { NameType, ColumnType });
            myStudyColumnType = new ExpTokenType(typeof(string), "StudyColumn", new List<ExpTokenType>() { NameType, ColumnType });
            mySymbolType = new ExpTokenType(typeof(string), "Symbol", new List<ExpTokenType>() { NameType });

            // Root of all operator and punctuation kinds, which keeps them apart from the Name
            // hierarchy.
            myPunctationOrOperatorType = new ExpTokenType(typeof(string), "OperatorOrPunctation", Enumerable.Empty<ExpTokenType>());
            myOperatorType = new ExpTokenType(typeof(string), "Operator", new List<ExpTokenType>() { PunctationOrOperatorType });
            myPunctationType = new ExpTokenType(typeof(string), "Punctation", new List<ExpTokenType>() { PunctationOrOperatorType });
            // Empty has no parent, like the roots above, but is given its own empty list rather
            // than Enumerable.Empty.
            myEmptyType = new ExpTokenType(typeof(string), "Empty", new List<ExpTokenType>());
            // The punctuation kinds below depend on PunctationType, and the operator kinds on
            // OperatorType, so those two must stay assigned above them.
            myLeftParenthesisType = new ExpTokenType(typeof(string), "LeftParenthesis", new List<ExpTokenType>() { PunctationType });
            myRightParenthesisType = new ExpTokenType(typeof(string), "RightParenthesis", new List<ExpTokenType>() { PunctationType });
            myDotType = new ExpTokenType(typeof(string), "Dot", new List<ExpTokenType>() { PunctationType });
            myCommaType = new ExpTokenType(typeof(string), "Comma", new List<ExpTokenType>() { PunctationType });
            myNotType = new ExpTokenType(typeof(string), "Not", new List<ExpTokenType>() { OperatorType });
            myOrType = new ExpTokenType(typeof(string), "Or", new List<ExpTokenType>() { OperatorType });
            myAndType = new ExpTokenType(typeof(string), "And", new List<ExpTokenType>() { OperatorType });
            myEqualsType = new ExpTokenType(typeof(string), "Equals", new List<ExpTokenType>() { OperatorType });
            myNotEqualsType = new ExpTokenType(typeof(string), "NotEquals", new List<ExpTokenType>() { OperatorType });
            myGreaterType = new ExpTokenType(typeof(string), "Greater", new List<ExpTokenType>() { OperatorType });
            myGreaterEqualType = new ExpTokenType(typeof(string), "GreaterEqual", new List<ExpTokenType>() { OperatorType });
            myLessType = new ExpTokenType(typeof(string), "Less", new List<ExpTokenType>() { OperatorType });
            myLessEqualType = new ExpTokenType(typeof(string), "LessEqual", new List<ExpTokenType>() { OperatorType });
            myConditionalOperatorType = new ExpTokenType(typeof(string), "ConditionalOperator", new List<ExpTokenType>() { OperatorType });
            myPlusType = new ExpTokenType(typeof(string), "Plus", new List<ExpTokenType>() { OperatorType });
            myMinusType = new ExpTokenType(typeof(string), "Minus", new List<ExpTokenType>() { OperatorType });
            myMultiplyType = new ExpTokenType(typeof(string), "Multiply", new List<ExpTokenType>() { OperatorType });
            myDivideType = new ExpTokenType(typeof(string), "Divide", new List<ExpTokenType>() { OperatorType });
        }

        /// <summary>
        /// Creates the symbol value.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateSymbolValue(string symbol)
        {
            // The factory methods below only pair the text with a shared kind instance. The text
            // is passed through without checks, so null or empty input is handed on to
            // ExpTokenValue as is.
            return new ExpTokenValue(symbol, SymbolType);
        }

        /// <summary>
        /// Creates the study value.
        /// </summary>
        /// <param name="study">The study.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateStudyValue(string study)
        {
            return new ExpTokenValue(study, StudyType);
        }

        /// <summary>
        /// Creates the function value.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateFunctionValue(string function)
        {
            return new ExpTokenValue(function, FunctionType);
        }


        /// <summary>
        /// Creates the operator value.
        /// </summary>
        /// <param name="oper">The operator.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateOperatorValue(string oper)
        {
            // Always tags the token with the generic OperatorType, never a specific kind such as
            // PlusType. A caller needing the finer kind must build the value itself.
            return new ExpTokenValue(oper, OperatorType);
        }

        /// <summary>
        /// Creates the punctation value.
        /// </summary>
        /// <param name="punctation">The punctation.</param>
        /// <returns></returns>
        public static ExpTokenValue CreatePunctationValue(string punctation)
        {
            // Likewise this uses the generic PunctationType, not Comma, Dot or a parenthesis kind.
            return new ExpTokenValue(punctation, PunctationType);
        }

        /// <summary>
        /// Creates the column value.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateColumnValue(string column)
        {
            // Uses plain ColumnType; SymbolColumnType and StudyColumnType have no factory method
            // here.
            return new ExpTokenValue(column, ColumnType);
        }

        /// <summary>
        /// Creates the name value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateNameValue(string name)
        {
            return new ExpTokenValue(name, NameType);
        }

        /// <summary>
        /// Creates the name of the reserved word value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateReservedWordValue(string name)
        {
            return new ExpTokenValue(name, ReservedWordType);
        }

        /// <summary>
        /// Creates the invalid value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateInvalidValue(String value)
        {
            return new ExpTokenValue(value, InvalidType);
        }

        /// <summary>
        /// Creates the undefined value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateUndefinedValue(String value)
        {
            return new ExpTokenValue(value, UndefinedType);
        }

        /// <summary>
        /// Creates the numeric value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static ExpTokenValue CreateNumericValue(String value)
        {
            return new ExpTokenValue(value, NumericType);
        }

        /// <summary>
        /// Creates the empty value.
        /// </summary>
        /// <returns></returns>
        public static ExpTokenValue CreateEmptyValue()
        {
            // The only factory taking no input; its text is always string.Empty.
            return new ExpTokenValue(string.Empty, EmptyType);
        }

        /// <summary>
        /// Gets the type of the numeric.
        /// </summary>
        /// <value>The type of the numeric.</value>
        public static ExpTokenType NumericType
        {
            get
            {
                return myNumericType;
            }
        }

        /// <summary>
        /// Gets the type of the invalid.
        /// </summary>
        /// <value>The type of the invalid.</value>
        public static ExpTokenType InvalidType
        {
            get
            {
                return myInvalidType;
            }
        }

        /// <summary>
        /// Gets the type of the undefined.
        /// </summary>
        /// <value>The type of the undefined.</value>
        public static ExpTokenType UndefinedType
        {
            get
            {
                return myUndefinedType;
            }
        }

        /// <summary>
        /// Gets the type of the name.
        /// </summary>
        /// <value>The type of the name.</value>
        public static ExpTokenType NameType
        {
            get
            {
                return myNameType;
            }
        }

        /// <summary>
        /// Gets the type of the function.
        /// </summary>
        /// <value>The type of the function.</value>
        public static ExpTokenType FunctionType
        {
            get
            {
                return myFunctionType;
            }
        }

        /// <summary>
        /// Gets the type of the study.
        /// </summary>
        /// <value>The type of the study.</value>
        public static ExpTokenType StudyType
        {
            get
            {
                return myStudyType;
            }
        }

        /// <summary>
        /// Gets the type of the reserved word.
        /// </summary>
        /// <value>The type of the reserved word.</value>
        public static ExpTokenType ReservedWordType
        {
            get
            {
                return myReservedWordType;
            }
        }

        /// <summary>
        /// Gets the type of the column.
        /// </summary>
        /// <value>The type of the column.</value>
        public static ExpTokenType ColumnType
        {
            get
            {
                return myColumnType;
            }
        }


        /// <summary>
        /// Gets the type of the symbol column.
        /// </summary>
        /// <value>The type of the symbol column.</value>
        public static ExpTokenType SymbolColumnType
        {
            get
            {
                return mySymbolColumnType;
            }
        }

        /// <summary>
        /// Gets the type of the study column.
        /// </summary>
        /// <value>The type of the study column.</value>
        public static ExpTokenType StudyColumnType
        {
            get
            {
                return myStudyColumnType;
            }
        }


        /// <summary>
        /// Gets the type of the symbol.
        /// </summary>
        /// <value>The type of the symbol.</value>
        public static ExpTokenType SymbolType
        {
            get
            {
                return mySymbolType;
            }
        }

        /// <summary>
        /// Gets the type of the punctation or operator.
        /// </summary>
        /// <value>The type of the punctation or operator.</value>
        public static ExpTokenType PunctationOrOperatorType
        {
            get
            {
                return myPunctationOrOperatorType;
            }
        }

        /// <summary>
        /// Gets the type of the operator.
        /// </summary>
        /// <value>The type of the operator.</value>
        public static ExpTokenType OperatorType
        {
            get
            {
                return myOperatorType;
            }
        }

        /// <summary>
        /// Gets the type of the punctation.
        /// </summary>
        /// <value>The type of the punctation.</value>
        public static ExpTokenType PunctationType
        {
            get
            {
                return myPunctationType;
            }
        }

        /// <summary>
        /// Gets the type of the empty.
        /// </summary>
        /// <value>The type of the empty.</value>
        public static ExpTokenType EmptyType
        {
            get
            {
                return myEmptyType;
            }
        }


        /// <summary>
        /// Gets the left parenthesis.
        /// </summary>
        /// <value>The left parenthesis.</value>
        public static ExpTokenType LeftParenthesis
        {
            // Unlike the other properties, these two names omit the Type suffix, but they return
            // the matching kind instances.
            get
            {
                return myLeftParenthesisType;
            }
        }

        /// <summary>
        /// Gets the right parenthesis.
        /// </summary>
        /// <value>The right parenthesis.</value>
        public static ExpTokenType RightParenthesis
        {
            get
            {
                return myRightParenthesisType;
            }
        }

        /// <summary>
        /// Gets the type of the dot.
        /// </summary>
        /// <value>The type of the dot.</value>
        public static ExpTokenType DotType
        {
            get
            {
                return myDotType;
            }
        }


        /// <summary>
        /// Gets the type of the comma.
        /// </summary>
        /// <value>The type of the comma.</value>
        public static ExpTokenType CommaType
        {
            get
            {
                return myCommaType;
            }
        }

        /// <summary>
        /// Gets the type of the not.
        /// </summary>
        /// <value>The type of the not.</value>
        public static ExpTokenType NotType
        {
            get
            {
                return myNotType;
            }
        }

        /// <summary>
        /// Gets the type of the or.
        /// </summary>
        /// <value>The type of the or.</value>
        public static ExpTokenType OrType
        {
            get
            {
                return myOrType;
            }
        }

        /// <summary>
        /// Gets the type of the and.
        /// </summary>
        /// <value>The type of the and.</value>
        public static ExpTokenType AndType
        {
            get
            {
                return myAndType;
            }
        }


        /// <summary>
        /// Gets the type of the equals.
        /// </summary>
        /// <value>The type of the equals.</value>
        public static ExpTokenType EqualsType
        {
            get
            {
                return myEqualsType;
            }
        }

        /// <summary>
        /// Gets the type of the not equals.
        /// </summary>
        /// <value>The type of the not equals.</value>
        public static ExpTokenType NotEqualsType
        {
            get
            {
                return myNotEqualsType;
            }
        }

        /// <summary>
        /// Gets the type of the greater.
        /// </summary>
        /// <value>The type of the greater.</value>
        public static ExpTokenType GreaterType
        {
            get
            {
                return myGreaterType;
            }
        }

        /// <summary>
        /// Gets the type of the greater equal.
        /// </summary>
        /// <value>The type of the greater equal.</value>
        public static ExpTokenType GreaterEqualType
        {
            get
            {
                return myGreaterEqualType;
            }
        }


        /// <summary>
        /// Gets the type of the less.
        /// </summary>
        /// <value>The type of the less.</value>
        public static ExpTokenType LessType
        {
            get
            {
                return myLessType;
            }
        }

        /// <summary>
        /// Gets the type of the less equal.
        /// </summary>
        /// <value>The type of the less equal.</value>
        public static ExpTokenType LessEqualType
        {
            get
            {
                return myLessEqualType;
            }
        }

        /// <summary>
        /// Gets the type of the conditional operator.
        /// </summary>
        /// <value>The type of the conditional operator.</value>
        public static ExpTokenType ConditionalOperatorType
        {
            get
            {
                return myConditionalOperatorType;
            }
        }

        /// <summary>
        /// Gets the type of the plus.
        /// </summary>
        /// <value>The type of the plus.</value>
        public static ExpTokenType PlusType
        {
            get
            {
                return myPlusType;
            }
        }

        /// <summary>
        /// Gets the type of the minus.
        /// </summary>
        /// <value>The type of the minus.</value>
        public static ExpTokenType MinusType
        {
            get
            {
                return myMinusType;
            }
        }

        /// <summary>
        /// Gets the type of the multiply.
        /// </summary>
        /// <value>The type of the multiply.</value>
        public static ExpTokenType MultiplyType
        {
            get
            {
                return myMultiplyType;
            }
        }

        /// <summary>
        /// Gets the type of the divide.
        /// </summary>
        /// <value>The type of the divide.</value>
        public static ExpTokenType DivideType
        {
            get
            {
                return myDivideType;
            }
        }
    }
}
