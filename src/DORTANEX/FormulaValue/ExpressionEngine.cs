/*
 * Turns spreadsheet-style formulas into evaluated expression trees. A caller's params are pushed
 * on the shared ArgumentStack, keyed by formula text together with an id. Preprocess takes that
 * entry and stores the params again under the id. It then rewrites bare symbols into TS(...) calls
 * and gives function calls the id as an extra final argument. After evaluation, each
 * IInitializable found in a result tree is initialized, and values built through GetValue also get
 * InitializePeriod. When a formula throws, the entries under its id are removed from the stack
 * before the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DORLABEX.Base;
using DORTANEX.FormulaValue.ArithmeticTree;
using DORTANEX.FormulaValue.Parser;
using ExpressionEngine;
using ExpressionEngine.ArithmeticTree;
using Interfaces = ExpressionEngine.Interfaces;
using Exceptions = ExpressionEngine.Exceptions;

namespace DORTANEX.FormulaValue
{
    public class ExpressionEngine : global::ExpressionEngine.ExpressionEngine, Interfaces.IExpressionEngine
    {
        /// <summary>
        /// Ready only when the process-wide ArgumentStack is empty; the engine keeps no state of
        /// its own for this.
        /// </summary>
        public bool IsReady => ArgumentStack.Instance.IsEmpty;
        // The back end is one assembly: the base constructor's scan of it already registers DORTANEX.FormulaValue's
        // functions (with this engine) and parameters, so a second scan would register every name twice.
        public ExpressionEngine() : base(true, new Parser.Parser(","))
        {
        }
        /// <summary>
        /// Evaluates every formula of the params under one fresh id from the stack, so all TS calls
        /// they produce share that id; results keep the order of params.Formulas.
        /// </summary>
        public IList<Interfaces.IValue> Get(XLFormulaValueParamsView @params)
        {
            var tokens = @params.Formulas;
            var count = tokens.Count;
            var result = new Interfaces.IValue[count];

            var argId = ArgumentStack.Instance.GetNextId();
            try
            {
                for (uint index = 0; index < count; index++)
                {
                    var formula = tokens.GetStringAt(index);
                    // Preprocess looks up its entry by the expression text, so the formula string
                    // itself is the key that links these params to this evaluation.
                    ArgumentStack.Instance.Add(@params, formula, argId);
                    result[index] = base.Get(formula);
                }
                // Initialization waits until every formula has been evaluated; if any formula
                // throws, nothing is initialized.
                Initialize(result);
                return result;
            }
            catch
            {
                // Removes the entries under this id before rethrowing, so the stack does not keep
                // params for a call that failed.
                ArgumentStack.Instance.Remove(argId);
                throw;
            }
        }
        /// <summary>
        /// Same flow as the first overload, but it also reports which symbol fields the new trees
        /// reference.
        /// </summary>
        public IList<Interfaces.IValue> Get(XLFormulaValueParamsView @params, out string[] symbolFieldTokens)
        {
            var tokens = @params.Formulas;
            var count = tokens.Count;
            var result = new Interfaces.IValue[count];

            var argId = ArgumentStack.Instance.GetNextId();
            try
            {
                for (uint index = 0; index < count; index++)
                {
                    var formula = tokens.GetStringAt(index);
                    ArgumentStack.Instance.Add(@params, formula, argId);
                    result[index] = base.Get(formula);
                }
                Initialize(result);
                // From all nodes in the shared NodeContainer, keeps the TimeSeriesNodes tagged
                // with this call's id and formats each as Symbol.Field. For example, symbol ABC
                // with field Close gives "ABC.Close". Duplicates are kept.
                symbolFieldTokens = NodeContainer.Instance.GetAllNodes()
                    .Select(it => it)
                    .OfType<TimeSeriesNode>()
                    .Where(it => it.TS_Id == argId)
                    .Select(it => $"{it.Symbol}.{it.Field}")
                    .ToArray();
                return result;
            }
            catch
            {
                ArgumentStack.Instance.Remove(argId);
                throw;
            }
        }
        /// <summary>
        /// Lets the caller choose the id instead of drawing a fresh one; with no formulas nothing
        /// is added to the stack and an empty array is returned.
        /// </summary>
        public IList<Interfaces.IValue> Get(XLFormulaValueParamsView @params, ushort id)
        {
            var tokens = @params.Formulas;
            var count = tokens.Count;
            var result = new Interfaces.IValue[count];

            if (count > 0)
            {
                var formula = tokens.GetStringAt(0);
                // A zero id means none was given, so the stack assigns one; later formulas reuse
                // the id returned for the first formula.
                var argId = id > 0 ? ArgumentStack.Instance.Add(@params, formula, id) : ArgumentStack.Instance.Add(@params, formula);
                try
                {
                    // The first formula is handled before the loop because the id the rest reuse
                    // is only known after the first Add returns it.
                    result[0] = base.Get(formula);
                    for (uint index = 1; index < count; index++)
                    {
                        formula = tokens.GetStringAt(index);
                        ArgumentStack.Instance.Add(@params, formula, argId);
                        result[index] = base.Get(formula);
                    }
                }
                catch
                {
                    ArgumentStack.Instance.Remove(argId);
                    throw;
                }
            }
            Initialize(result);
            return result;
        }
        /// <summary>
        /// Evaluates one formula under a caller-chosen id, or a stack-assigned one when id is zero,
        /// and goes through the public Get so the result tree is initialized.
        /// </summary>
        public Interfaces.IValue Get(string formula, XLFormulaValueParamsView @params, ushort id)
        {
            var argId = id > 0 ? ArgumentStack.Instance.Add(@params, formula, id) : ArgumentStack.Instance.Add(@params, formula);
            try
            {
                return Get(formula);
            }
            catch
            {
                ArgumentStack.Instance.Remove(argId);
                throw;
            }
        }
        /// <summary>
        /// Interface calls go to the public Get so they also get the initialization pass.
        /// </summary>
        Interfaces.IValue Interfaces.IExpressionEngine.Get(string expression) => Get(expression);
        /// <summary>
        /// Evaluates and then initializes the single result tree; it adds nothing to the
        /// ArgumentStack itself.
        /// </summary>
        public Interfaces.IValue Get(string expression)
        {
            var result = base.Get(expression);
            Initialize(new[] { result });
            return result;
        }
        /// <summary>
        /// Each value built through this override has its period set up right after the base builds
        /// it.
        /// </summary>
        protected override Interfaces.INValue GetValue(string expression)
        {
            var value = base.GetValue(expression);
            InitializePeriod(value);
            return value;
        }
        /// <summary>
        /// Calls InitializePeriod on each IInitializable among the node's descendants, then on the
        /// node itself; a node whose This is null is skipped.
        /// </summary>
        private static void InitializePeriod(Interfaces.INValue node)
        {
            var nodeThis = ((Interfaces.INode)node).This;
            if (nodeThis is null)
                return;

            // Distinct keeps an object reached through several descendants from being handled
            // twice; descendants go first and the root last.
            foreach (var initializable in nodeThis.AllDescendants.Select(it => it.This).OfType<IInitializable>().Distinct())
                initializable.InitializePeriod();

            (nodeThis.This as IInitializable)?.InitializePeriod();
        }
        /// <summary>
        /// Same walk as InitializePeriod but calling Initialize, over each result that is a node;
        /// plain values are dropped by OfType.
        /// </summary>
        private static void Initialize(IEnumerable<Interfaces.IValue> values)
        {
            foreach (var value in values.OfType<Interfaces.INode>())
            {
                var nodeThis = value.This;
                if (nodeThis is null)
                    continue;

                foreach (var initializable in nodeThis.AllDescendants.Select(it => it.This).OfType<IInitializable>().Distinct())
                    initializable.Initialize();

                (nodeThis.This as IInitializable)?.Initialize();
            }
        }

        /// <summary>
        /// Characters that end a token in Preprocess; the dot is absent, so ABC.Close stays one
        /// token.
        /// </summary>
        private static readonly HashSet<char> _separators = new HashSet<char>
        (
            new[] { '+', '-', '*', '/', '^', '=', '<', '>', '(', ')', ',' }
        );

        /// <summary>
        /// Rewrites the formula in one left-to-right pass: index marks where the current token
        /// starts, and each separator flushes the text before it. With id 7, "ABC + 1" becomes
        /// TS("ABC",7)+1 and "AVG(ABC, 5)" becomes AVG("ABC",5, 7).
        /// </summary>
        protected override string Preprocess(string expression)
        {
            long? argId = null;
            // The pending entry is taken by its text and stored again under its id; without an
            // entry argId stays null and TS calls get no id argument.
            if (ArgumentStack.Instance.TryRemove(expression, out ArgumentStack.Param param))
            {
                argId = param.Id;
                ArgumentStack.Instance.Add(param.Id, param.Params);
            }

            var expressionBuilder = new StringBuilder();
            // Holds the trimmed name before each open parenthesis: an empty name marks grouping, a
            // non-empty one a function call whose bare-word arguments become string literals.
            var parnthsStack = new Stack<string>();

            var index = 0;
            var count = expression.Length;

            var isQuote = false;
            for (var i = 0; i < count; i++)
            {
                var symbol = expression[i];
                if (isQuote)
                {
                    if (symbol == '\"')
                    {
                        isQuote = false;
                        // The token runs from the opening quote through the closing one; inside a
                        // function call it is kept as a string literal, otherwise it becomes a TS
                        // call on the quoted symbol.
                        var token = expression.Substring(index, i - index + 1);
                        if (parnthsStack.Count > 0 && !string.IsNullOrWhiteSpace(parnthsStack.Peek()))
                            expressionBuilder.Append(token);
                        else
                            ProcessSymbol(token, expressionBuilder, argId);

                        index = i + 1;
                    }
                }
                else if (symbol == '\"')
                {
                    // Only whitespace may sit between the previous token and an opening quote, so
                    // text like ab"c" is rejected.
                    if (!string.IsNullOrWhiteSpace(expression.Substring(index, i - index)))
                        throw new Exceptions.SyntaxError($"Invalid input: Syntax error at position {i}.");

                    isQuote = true;
                    index = i;
                }
                else if (_separators.Contains(symbol))
                {
                    // A minus glued to the previous character and followed by a letter, as in
                    // ABC-DEF, belongs to the symbol: continue leaves index alone, so the token
                    // just grows.
                    if (symbol == '-' && i > 0 && !char.IsWhiteSpace(expression[i - 1]) && i + 1 != expression.Length && char.IsLetter(expression[i + 1]))
                        continue;

                    var symbolIndex = i - index;

                    var token = expression.Substring(index, symbolIndex);
                    switch (symbol)
                    {
                        case '(':
                            // The text before '(' is the function name, empty for plain grouping;
                            // the paren itself is appended after the switch.
                            var function = token.Trim();
                            parnthsStack.Push(function);
                            expressionBuilder.Append(function);
                            break;
                        case ')':
                            if (parnthsStack.Count == 0)
                                throw new Exceptions.SyntaxError($"Invalid input: Syntax error at position {i}.");
                            // The last argument is treated as a string when the paren closes a
                            // function call, and the id is then appended as that call's extra
                            // final argument.
                            var arguments = parnthsStack.Pop();
                            var hasArguments = !string.IsNullOrWhiteSpace(arguments);
                            Process(token, hasArguments, expressionBuilder, argId);
                            if (hasArguments)
                                expressionBuilder.Append($", {argId}");
                            break;
                        default:
                            // A token before a comma or operator is a string literal when the
                            // innermost open paren belongs to a function; otherwise it is a
                            // number, date or symbol.
                            var isFunctionArg = parnthsStack.Count > 0 && !string.IsNullOrWhiteSpace(parnthsStack.Peek());
                            Process(token, isFunctionArg, expressionBuilder, argId);
                            break;
                    }

                    index = i + 1;
                    expressionBuilder.Append(symbol);
                }
            }

            // Text after the last separator is processed outside function context; for example, a
            // trailing .Close after a closing paren becomes ."Close".
            if (index < count)
                Process(expression.Substring(index, count - index), false, expressionBuilder, argId);

            return expressionBuilder.ToString();
        }

        /// <summary>
        /// Classifies one trimmed token. Numbers and dates pass through, and a leading dot makes a
        /// quoted member name. With strAsStr it becomes a string literal; anything else becomes a
        /// TS call. Whitespace-only tokens add nothing.
        /// </summary>
        private static void Process(string token, bool strAsStr, StringBuilder expressionBuilder, long? id)
        {
            var value = token.Trim();
            if (value == string.Empty)
                return;

            if (Microsoft.VisualBasic.Information.IsNumeric(value) || Microsoft.VisualBasic.Information.IsDate(value))
            {
                expressionBuilder.Append(value);
            }
            else if (value[0] == '.')
            {
                // Existing quotes are trimmed first, so .Close and ."Close" both give ."Close".
                expressionBuilder.Append($".\"{value.Substring(1).Trim('\"')}\"");
            }
            else if (strAsStr)
            {
                expressionBuilder.Append($"\"{value.Trim('\"')}\"");
            }
            else
            {
                ProcessSymbol(value, expressionBuilder, id);
            }
        }
        /// <summary>
        /// Writes TS("token") or TS("token",id), adding a quote only on a side that lacks one, so
        /// an already quoted token is not double-quoted.
        /// </summary>
        private static void ProcessSymbol(string token, StringBuilder expressionBuilder, long? id)
        {
            expressionBuilder
                .Append("TS").Append('(');

            if (token.Length > 0)
            {
                if (token[0] != '"')
                    expressionBuilder.Append('"');

                expressionBuilder.Append(token);

                if (token[token.Length - 1] != '"')
                    expressionBuilder.Append('"');
            }
            else
            {
                expressionBuilder.Append(token);
            }

            if (id != null)
                expressionBuilder
                    .Append(',')
                    .Append(id.Value);

            expressionBuilder
                .Append(')');
        }
    }
}
