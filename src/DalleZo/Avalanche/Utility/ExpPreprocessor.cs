/*
 * Parses expression text into units and passes the top-level formulas to the subclass's unit-level
 * Preprocess. It also sorts names into categories by priority: reserved words first, then
 * functions, studies, fields and finally symbols. Each IsExactly check is true only when the name
 * provider accepts the name and no higher-priority category claims it.
 */
using System.Collections.Generic;
using JaltaZa.Implementation.ExpressionUnits;
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Interfaces;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Utility
{
    public abstract class ExpPreprocessor : IExpPreprocessor
    {
        protected INameProvider myNameProvider;
        public bool SkipErrors { get; set; }

        public ExpPreprocessor(INameProvider nameProvider)
        {
            myNameProvider = nameProvider;
        }

        /// <summary>
        /// When the parsed result is not an ExpUnitRoot, the input code is returned unchanged with
        /// an empty error message.
        /// </summary>
        public string Preprocess(string code, IExpPreprocessOptions options, out string errorMessage)
        {
            var tokenizer = new Tokenizer(code, true);
            var expToken = tokenizer.Tokenize();
            var unit = new ExpUnitParser(expToken, 0, 0).Parse();

            if (unit is ExpUnitRoot)
            {
                ExpUnitRoot root = unit as ExpUnitRoot;
                return Preprocess(root.Formulas, options, out errorMessage);
            }
            errorMessage = string.Empty;
            return code;
        }
        public abstract string Preprocess(IEnumerable<ExpUnit> expUnits, IExpPreprocessOptions options, out string errorMessage);


        /// <summary>
        /// Suppose the provider reports a name as both a function and a symbol. IsExactlyFunction
        /// is then true, so this returns false and the name is treated only as a function.
        /// </summary>
        public bool IsExactlySymbol(string name)
        {
            return !IsExactlyStudy(name) && !IsExactlyFunction(name) && !IsExactlyReserved(name) &&
                !IsExactlyField(name) && myNameProvider.IsSymbol(name);
        }

        public bool IsExactlyField(string name)
        {
            return !IsExactlyStudy(name) && !IsExactlyFunction(name) && !IsExactlyReserved(name) && myNameProvider.IsField(name);
        }

        public bool IsExactlyStudy(string name)
        {
            return !IsExactlyFunction(name) && !IsExactlyReserved(name) && myNameProvider.IsStudy(name);
        }

        public bool IsExactlyFunction(string name)
        {
            return !IsExactlyReserved(name) && myNameProvider.IsFunction(name);
        }

        public bool IsExactlyReserved(string name)
        {
            return myNameProvider.IsReservedWord(name);
        }
    }
}
