/*
 * Supplies the names of the built-in functions and a lazily built, shared ExpFunctionSet holding
 * one factory for each, plus the factory for GreaterEquals. Every call to GetBuiltInFunctions
 * after the first returns the same set, so functions added to or overridden in it are seen by all
 * callers. Each factory checks the argument count, then wraps its operands in a matching node or
 * returns an ExpNodeInvalid.
 */
using JaltaZa.Interfaces;
using System.Collections.Generic;

namespace JaltaZa.Implementation.ExpressionNodes
{
    /// <summary>
    /// Defines the string names for the built-in functions
    /// </summary>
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
        private static ExpFunctionSet myBuiltInFunctions;

        /// <summary>
        /// Returns a reference to the built-in functions in this actual engine
        /// </summary>
        /// <returns></returns>
        public static ExpFunctionSet GetBuiltInFunctions()
        {
            var result = myBuiltInFunctions;
            // The first call builds the set and later calls reuse the cached field.
            if (result == null)
            {
                // ExpFunctionSet keys each factory by its lowercased Name and keeps the first of
                // any duplicate, so lookups ignore case.
                result = new ExpFunctionSet(new List<IExpFunction>()
                {
                    new ExpFunctionAdd(),
                    new ExpFunctionCondAnd(),
                    new ExpFunctionCondOperator (),
                    new ExpFunctionCondOr (),
                    new ExpFunctionDivide (),
                    new ExpFunctionEquals (),
                    new ExpFunctionExponent (),
                    new ExpFunctionGreater (),
                    new ExpFunctionGreaterEquals (),
                    new ExpFunctionLess (),
                    new ExpFunctionLessEquals(),
                    new ExpFunctionMultiply (),
                    new ExpFunctionNotEquals (),
                    new ExpFunctionSubstract (),
                    new ExpFunctionUnaryMinus(),
                    new ExpFunctionUnaryNot(),
                    new ExpFunctionUnaryPlus()

                });

                // The set is cached only after the whole list has been registered.
                myBuiltInFunctions = result;
            }

            return result;
        }
    }

    public class ExpFunctionGreaterEquals : IExpFunction
    {
        public virtual string Name => "GreaterEquals";
        public virtual int MinParameters => 2;
        public virtual int MaxParameters => 2;

        /// <summary>
        /// With two operands this returns an ExpNodeGreaterEquals over them in order. With one or
        /// three it returns an ExpNodeInvalid whose calculated value is an Error carrying the
        /// message.
        /// </summary>
        public virtual IExpNode Create(IExpNode[] parameters)
        {
            // Make sure that:
            // 1. There is at least one parameters
            // 2. We have at least the minimum parameters
            // 3. We don't exceed the maximum number of parameters
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };

            return new ExpNodeGreaterEquals(parameters[0], parameters[1]);
        }
    }
}
