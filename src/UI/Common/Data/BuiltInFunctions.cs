/*
 * Holds the names of the built-in expression operators as string constants and builds, once, the
 * set of built-in function objects. GetBuiltInFunctions creates one instance of each of the
 * seventeen ExpFunction classes, wraps them in an ExpFunctionSet and caches that set in a static
 * field. Later calls hand back that same set object, so every caller shares it.
 */
using System.Collections.Generic;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public static class BuiltInFunctions
    {
        public const string ADD = "Add";
        public const string SUBSTRACT = "Substract";
        public const string MULTIPLY = "Multiply";
        public const string DIVIDE = "Divide";
        public const string EXPONENT = "Exponent";
        public const string EQUALS = "Equals";
        public const string NOT_EQUALS = "NotEquals";
        public const string AND = "And";
        public const string OR = "Or";
        public const string CONDITIONAL_OPERATOR = "If";
        public const string GREATER = "Greater";
        public const string GREATER_EQUALS = "GreaterEquals";
        public const string LESS = "Less";
        public const string LESS_EQUALS = "LessEquals";
        public const string UNARY_MINUS = "UnaryMinus";
        public const string UNARY_PLUS = "UnaryPlus";
        public const string NOT = "Not";

        /// <summary>
        /// Null until the first GetBuiltInFunctions call, and afterwards the cached set that every
        /// call returns.
        /// </summary>
        static ExpFunctionSet myBuiltInFunctions;

        public static ExpFunctionSet GetBuiltInFunctions()
        {
            if (myBuiltInFunctions != null)
                return myBuiltInFunctions;

            // The list is in alphabetical order of class name; this order is what ExpFunctionSet
            // receives.
            List<IExpFunction> lst = new List<IExpFunction>();
            lst.Add(new ExpFunctionAdd());
            lst.Add(new ExpFunctionCondAnd());
            lst.Add(new ExpFunctionCondOperator());
            lst.Add(new ExpFunctionCondOr());
            lst.Add(new ExpFunctionDivide());
            lst.Add(new ExpFunctionEquals());
            lst.Add(new ExpFunctionExponent());
            lst.Add(new ExpFunctionGreater());
            lst.Add(new ExpFunctionGreaterEquals());
            lst.Add(new ExpFunctionLess());
            lst.Add(new ExpFunctionLessEquals());
            lst.Add(new ExpFunctionMultiply());
            lst.Add(new ExpFunctionNotEquals());
            lst.Add(new ExpFunctionSubstract());
            lst.Add(new ExpFunctionUnaryMinus());
            lst.Add(new ExpFunctionUnaryNot());
            lst.Add(new ExpFunctionUnaryPlus());
            myBuiltInFunctions = new ExpFunctionSet(lst);

            return myBuiltInFunctions;
        }
    }
}
