/*
 * Holds one ExpTokenType instance for each kind of expression token, built once in the static
 * constructor and handed out through static read-only properties. Create helpers pair a text with
 * one of these kinds as a new ExpTokenValue. Each kind is built from typeof(string), a display
 * name and a list of other kinds. These lists link kinds into chains, such as LeftParenthesis to
 * Punctation to PunctationOrOperator, or SymbolColumn to Name and Column. Every read of a property
 * returns the same instance, so all tokens of one kind share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionTokens
{
    public static class ValueFactory
    {
        /// <summary>
        /// The order of statements matters: a list that names another kind reads it through its
        /// property, which returns the backing field, so that field must already be assigned.
        /// Moving myNameType below myFunctionType would put null into Function's list, because an
        /// unassigned static field is null.
        /// </summary>
        static ValueFactory()
        {
            // Numeric, Invalid, Undefined and Name get an empty enumerable, so their lists name no
            // other kind.
            myNumericType = new ExpTokenType(typeof(string), "Numeric", Enumerable.Empty<ExpTokenType>());
            myInvalidType = new ExpTokenType(typeof(string), "Invalid", Enumerable.Empty<ExpTokenType>());
            myUndefinedType = new ExpTokenType(typeof(string), "Undefined", Enumerable.Empty<ExpTokenType>());
            myNameType = new ExpTokenType(typeof(string), "Name", Enumerable.Empty<ExpTokenType>());
            myFunctionType = new ExpTokenType(typeof(string), "Function", new List<ExpTokenType>() { NameType });
            // Study names only Function; Name appears in Function's list, not directly in Study's.
            myStudyType = new ExpTokenType(typeof(string), "Study", new List<ExpTokenType>() { FunctionType });
            myReservedWordType = new ExpTokenType(typeof(string), "ReservedWord", new List<ExpTokenType>() { NameType });
            myColumnType = new ExpTokenType(typeof(string), "Column", new List<ExpTokenType>() { NameType });
            // SymbolColumn and StudyColumn list Name explicitly next to Column, even though
            // Column's own list already holds Name.
            mySymbolColumnType = new ExpTokenType(typeof(string), "SymbolColumn", new List<ExpTokenType>() { NameType, ColumnType });
            myStudyColumnType = new ExpTokenType(typeof(string), "StudyColumn", new List<ExpTokenType>() { NameType, ColumnType });
            mySymbolType = new ExpTokenType(typeof(string), "Symbol", new List<ExpTokenType>() { NameType });
            // The display name reads "OperatorOrPunctation", in the reverse order from the
            // property name PunctationOrOperatorType, which matters when searching by name.
            myPunctationOrOperatorType = new ExpTokenType(typeof(string), "OperatorOrPunctation", Enumerable.Empty<ExpTokenType>());
            // Operator and Punctation both list this combined kind, so it must be assigned before
            // them.
            myOperatorType = new ExpTokenType(typeof(string), "Operator", new List<ExpTokenType>() { PunctationOrOperatorType });
            myPunctationType = new ExpTokenType(typeof(string), "Punctation", new List<ExpTokenType>() { PunctationOrOperatorType });
            // Empty gets a new empty List rather than Enumerable.Empty; either way its list names
            // no other kind.
            myEmptyType = new ExpTokenType(typeof(string), "Empty", new List<ExpTokenType>());
            // The parenthesis, dot and comma kinds list Punctation, which is assigned two
            // statements earlier.
            myLeftParenthesisType = new ExpTokenType(typeof(string), "LeftParenthesis", new List<ExpTokenType>() { PunctationType });
            myRightParenthesisType = new ExpTokenType(typeof(string), "RightParenthesis", new List<ExpTokenType>() { PunctationType });
            myDotType = new ExpTokenType(typeof(string), "Dot", new List<ExpTokenType>() { PunctationType });
            myCommaType = new ExpTokenType(typeof(string), "Comma", new List<ExpTokenType>() { PunctationType });
            // Every operator kind from Not through Divide lists only OperatorType, assigned above
            // at the start of the operator block.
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
            myPlusType = new ExpTokenType(typeof(string), "Plus", new List<ExpTokenType> { OperatorType });
            myMinusType = new ExpTokenType(typeof(string), "Minus", new List<ExpTokenType> { OperatorType });
            myMultiplyType = new ExpTokenType(typeof(string), "Multiply", new List<ExpTokenType> { OperatorType });
            myDivideType = new ExpTokenType(typeof(string), "Divide", new List<ExpTokenType> { OperatorType });
        }

        /// <summary>
        /// Each Create helper builds a fresh ExpTokenValue from the given text and one fixed kind;
        /// no helper returns a value tagged with a specific operator or punctuation kind.
        /// </summary>
        public static ExpTokenValue CreateSymbolValue(string symbol) => new ExpTokenValue(symbol, ValueFactory.SymbolType);

        public static ExpTokenValue CreateStudyValue(string study) => new ExpTokenValue(study, ValueFactory.StudyType);

        public static ExpTokenValue CreateFunctionValue(string function) => new ExpTokenValue(function, ValueFactory.FunctionType);

        /// <summary>
        /// Every operator text gets the general Operator kind here, not Plus, Minus, Equals or
        /// another specific kind.
        /// </summary>
        public static ExpTokenValue CreateOperatorValue(string oper) => new ExpTokenValue(oper, ValueFactory.OperatorType);

        /// <summary>
        /// Likewise, parentheses, dots and commas made here all carry the general Punctation kind.
        /// </summary>
        public static ExpTokenValue CreatePunctationValue(string punctation) => new ExpTokenValue(punctation, ValueFactory.PunctationType);

        public static ExpTokenValue CreateColumnValue(string column) => new ExpTokenValue(column, ValueFactory.ColumnType);

        public static ExpTokenValue CreateNameValue(string name) => new ExpTokenValue(name, ValueFactory.NameType);

        /// <summary>
        /// The parameter is called name, but the value is tagged ReservedWord, not Name.
        /// </summary>
        public static ExpTokenValue CreateReservedWordValue(string name) => new ExpTokenValue(name, ValueFactory.ReservedWordType);

        /// <summary>
        /// Invalid and Undefined are separate kinds, and neither lists another kind.
        /// </summary>
        public static ExpTokenValue CreateInvalidValue(string value) => new ExpTokenValue(value, ValueFactory.InvalidType);

        public static ExpTokenValue CreateUndefinedValue(string value) => new ExpTokenValue(value, ValueFactory.UndefinedType);

        public static ExpTokenValue CreateNumericValue(string value) => new ExpTokenValue(value, ValueFactory.NumericType);

        /// <summary>
        /// Takes no text: the token text is String.Empty and the kind is Empty.
        /// </summary>
        public static ExpTokenValue CreateEmptyValue() => new ExpTokenValue(String.Empty, ValueFactory.EmptyType);

        /// <summary>
        /// Each property returns its backing field as it is, so a read after type initialization
        /// always yields the instance built in the static constructor.
        /// </summary>
        public static ExpTokenType NumericType { get { return myNumericType; } }

        public static ExpTokenType InvalidType { get { return myInvalidType; } }

        public static ExpTokenType UndefinedType { get { return myUndefinedType; } }

        public static ExpTokenType NameType { get { return myNameType; } }

        public static ExpTokenType FunctionType { get { return myFunctionType; } }

        public static ExpTokenType StudyType { get { return myStudyType; } }

        public static ExpTokenType ReservedWordType { get { return myReservedWordType; } }

        public static ExpTokenType ColumnType { get { return myColumnType; } }

        /// <summary>
        /// Only the static constructor uses these two kinds in this class; no Create helper here
        /// returns them.
        /// </summary>
        public static ExpTokenType SymbolColumnType { get { return mySymbolColumnType; } }

        public static ExpTokenType StudyColumnType { get { return myStudyColumnType; } }

        public static ExpTokenType SymbolType { get { return mySymbolType; } }

        public static ExpTokenType PunctationOrOperatorType { get { return myPunctationOrOperatorType; } }

        public static ExpTokenType OperatorType { get { return myOperatorType; } }

        public static ExpTokenType PunctationType { get { return myPunctationType; } }

        public static ExpTokenType EmptyType { get { return myEmptyType; } }

        /// <summary>
        /// These two properties lack the Type suffix the others carry; they return the
        /// LeftParenthesis and RightParenthesis kinds.
        /// </summary>
        public static ExpTokenType LeftParenthesis { get { return myLeftParenthesisType; } }

        public static ExpTokenType RightParenthesis { get { return myRightParenthesisType; } }

        public static ExpTokenType DotType { get { return myDotType; } }

        public static ExpTokenType CommaType { get { return myCommaType; } }

        public static ExpTokenType NotType { get { return myNotType; } }

        public static ExpTokenType OrType { get { return myOrType; } }

        public static ExpTokenType AndType { get { return myAndType; } }

        public static ExpTokenType EqualsType { get { return myEqualsType; } }

        public static ExpTokenType NotEqualsType { get { return myNotEqualsType; } }

        public static ExpTokenType GreaterType { get { return myGreaterType; } }

        public static ExpTokenType GreaterEqualType { get { return myGreaterEqualType; } }

        public static ExpTokenType LessType { get { return myLessType; } }

        public static ExpTokenType LessEqualType { get { return myLessEqualType; } }

        /// <summary>
        /// No Create helper in this class tags a value with this kind; callers must use the
        /// property with the ExpTokenValue constructor directly.
        /// </summary>
        public static ExpTokenType ConditionalOperatorType { get { return myConditionalOperatorType; } }

        public static ExpTokenType PlusType { get { return myPlusType; } }

        public static ExpTokenType MinusType { get { return myMinusType; } }

        public static ExpTokenType MultiplyType { get { return myMultiplyType; } }

        public static ExpTokenType DivideType { get { return myDivideType; } }

        /// <summary>
        /// The backing fields are private and assigned only in the static constructor, so they stay
        /// fixed once the type is initialized.
        /// </summary>
        private static ExpTokenType myNumericType;

        private static ExpTokenType myInvalidType;

        private static ExpTokenType myUndefinedType;

        private static ExpTokenType myNameType;

        private static ExpTokenType myFunctionType;

        private static ExpTokenType myStudyType;

        private static ExpTokenType myReservedWordType;

        private static ExpTokenType myColumnType;

        private static ExpTokenType mySymbolColumnType;

        private static ExpTokenType myStudyColumnType;

        private static ExpTokenType mySymbolType;

        private static ExpTokenType myPunctationOrOperatorType;

        private static ExpTokenType myOperatorType;

        private static ExpTokenType myPunctationType;

        private static ExpTokenType myEmptyType;

        private static ExpTokenType myLeftParenthesisType;

        private static ExpTokenType myRightParenthesisType;

        private static ExpTokenType myDotType;

        private static ExpTokenType myCommaType;

        /// <summary>
        /// The operator fields from here down are assigned in the same order as their statements in
        /// the static constructor.
        /// </summary>
        private static ExpTokenType myNotType;

        private static ExpTokenType myOrType;

        private static ExpTokenType myAndType;

        private static ExpTokenType myEqualsType;

        private static ExpTokenType myNotEqualsType;

        private static ExpTokenType myGreaterType;

        private static ExpTokenType myGreaterEqualType;

        private static ExpTokenType myLessType;

        private static ExpTokenType myLessEqualType;

        private static ExpTokenType myConditionalOperatorType;

        private static ExpTokenType myPlusType;

        private static ExpTokenType myMinusType;

        private static ExpTokenType myMultiplyType;

        /// <summary>
        /// Assigned last, and no other kind's list refers to it.
        /// </summary>
        private static ExpTokenType myDivideType;
    }
}
