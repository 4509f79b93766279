using ExpressionEngine.ArithmeticTree;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExpressionEngine.Parameters;
using IronyParser = ExpressionEngine.Parser.Parser;

namespace ExpressionEngine
{
    /// <summary>
    /// Evaluates expressions by preprocessing the text, building a node tree, and resolving
    /// function names first locally and then in chained engines.
    /// </summary>
    public class ExpressionEngine : IExpressionEngine, IParser, IDisposable
    {
        #region comparer
        private class ExpressionEngineComparer : IComparer<IExpressionEngine>
        {
            public int Compare(IExpressionEngine x, IExpressionEngine y)
            {
                // Higher ChainedPriority sorts first, so GetFunction and GetFunctions consult
                // higher-priority chained engines before lower ones.
                if (y.ChainedPriority < x.ChainedPriority)
                    return -1;

                // Compare never returns 0 for equal finite priorities, so SortedSet keeps engines
                // with the same priority instead of dropping them as duplicates.
                if ((float.IsInfinity(y.ChainedPriority) && y.ChainedPriority == x.ChainedPriority))
                    return 0;

                // With equal finite priorities this returns 1, so an engine added later sorts
                // after an earlier one with the same priority.
                return 1;
            }
        }
        #endregion

        /// <summary>
        /// Drugi enginy do których odwołuje się obecny engine
        /// </summary>
        private readonly SortedSet<IExpressionEngine> _children;

        private readonly FunctionContainer _functions;
        private readonly IParser _parser;

        public ExpressionEngine() : this(registerBaseFunctions: true) { }

        protected ExpressionEngine(bool registerBaseFunctions, IParser parser = null)
        {
            _parser = parser ?? IronyParser.Instance;
            // The set is ordered by the comparer, so a child's ChainedPriority should be set
            // before ChainExpressionEngine; changing it afterwards does not reorder the set.
            _children = new SortedSet<IExpressionEngine>(new ExpressionEngineComparer());
            _functions = new FunctionContainer();

            // NULL and UNKNOWN are registered before the assembly scan, so the Boolean static
            // constructor can find an UNKNOWN factory to wrap.
            RegisterParameter(typeof(NULL), _ => NULL.Instance);
            RegisterParameter(typeof(UNKNOWN), _ => UNKNOWN.Instance);

            if (registerBaseFunctions)
            {
                // With base functions enabled, both the functions and the parameter types of this
                // assembly are registered; otherwise only its parameter types are.
                var assembly = Assembly.GetExecutingAssembly();
                RegisterFunctions(assembly);
                RegisterParameters(assembly);
            }
            else
            {
                RegisterParameters(Assembly.GetExecutingAssembly());
            }
        }

        #region public functions

        /// <summary>
        /// Rejestruje funkcję
        /// </summary>
        /// <param name="function">Funkcja do zarejestrowania</param>
        public void RegisterFunction(IFunction function)
        {
            _functions.Register(function: function);
        }

        /// <summary>
        /// Rejestruje funkcje pod podanego assemblera
        /// </summary>
        /// <param name="assembly">Assemler z funkcjami</param>
        public void RegisterFunctions(Assembly assembly)
        {
            // Registers the assembly's functions twice, once without and once with this engine
            // passed in.
            _functions.Register(assembly: assembly);
            _functions.Register(assembly: assembly, engine: this);
        }

        /// <summary>
        /// Sprawdza czy istnieje funkcja o podanej nazwie
        /// </summary>
        /// <param name="functionName">Nazwa funkcji</param>
        /// <returns>Prawda jeżeli funkcja istnieje, fałsz jeżeli funkcja nie istnieje</returns>
        public bool IsRegistered(string functionName) => _functions.IsRegistered(functionName: functionName);

        /// <summary>
        /// Rejestruje funkcję nadpisując istniejącą jeżeli taka istnieje
        /// </summary>
        /// <param name="function">Funkcja do nadpisania</param>
        protected void RegisterOverrideFunction(IFunction function) => _functions.RegisterOverride(function);

        /// <summary>
        /// Rejestruje typy parametrów znajdujących się w podanym assamblerze
        /// </summary>
        /// <param name="assembly">Assembler z parametrami</param>
        public void RegisterParameters(Assembly assembly) => ParametersFactory.Instance.Register(assembly: assembly);

        /// <summary>
        /// Rejestruje typ parametru wraz z metodą fabrykującą nowe instancje parametru
        /// </summary>
        /// <param name="type">Typ parametru</param>
        /// <param name="factoryMethod">Metoda fabrykująca</param>
        public void RegisterParameter(Type type, Func<IParameter, IParameter> factoryMethod) => ParametersFactory.Instance.Register(type: type, factoryMethod: factoryMethod);
        #endregion

        #region protected functions

        /// <summary>
        /// Przetwarzanie wejściowego wyrażenia
        /// </summary>
        /// <param name="expression">Wejściowe wyrażenie</param>
        /// <returns>Przetworzony tekst wejściowy</returns>
        protected virtual string Preprocess(string expression)
        {
            // Whitespace is stripped before quoting, so quotes are added around indexes that no
            // longer contain spaces.
            expression = expression.RemoveWhiteSpaces();
            expression = expression.AddQuotesAroundIndexes();

            return expression;
        }

        /// <summary>
        /// Metoda odpowiedzialna za wytworzenie wewnętrznej wartości
        /// </summary>
        /// <param name="expression">Wyrażenie z którego tworzona jest wewnętrzna wartość</param>
        /// <returns>Opakowana wartość konwertowanego wyrażenia</returns>
        protected virtual INValue GetValue(string expression) => NodeFactory.CreateProxyNode(expression: expression, engine: this);

        /// <summary>
        /// Tworzenie nowego węzełu reprezentującego funkcję z podanymi argumentami
        /// </summary>
        /// <param name="function">Docelowa funkcja</param>
        /// <param name="arguments">Argumenty wywołania funkcji</param>
        /// <returns>Opakowana wartość funkcji</returns>
        protected virtual INValue GetValue(IFunction function, IList<INode> arguments) => NodeFactory.CreateProxyNode(function: function, arguments: arguments);
        #endregion

        #region interfaces

        #region IParser
        /// <summary>
        /// Parsing goes to the injected parser, or the shared Irony singleton when none was given.
        /// </summary>
        Irony.Parsing.ParseTree IParser.Parse(string expression) => _parser.Parse(expression: expression);
        #endregion

        #region IExpressionEngine

        public IValue Get(string expression) => GetValue(expression: Preprocess(expression: expression));

        public IValue Get(IFunction function, IEnumerable<IValue> arguments)
        {
            // Every argument must already be a native INode; any other IValue throws
            // InvalidCastEEException.
            var childrenArguments = arguments.Select(arg =>
            {
                if (arg is INode node)
                {
                    return node;
                }
                throw new InvalidCastEEException(
                    message: $"Unable to find native node for value: \"{arg}\". " +
                             $"Reason: Node has never been registered or already been disposed.",
                    innerException: null);
            });

            // ToArray forces the lazy Select, so a bad argument throws here rather than later
            // during evaluation.
            return GetValue(function: function, arguments: childrenArguments.ToArray());
        }

        public float ChainedPriority { get; set; }

        public IEnumerable<IExpressionEngine> ChainedEngines => _children;

        public void ChainExpressionEngine(IExpressionEngine child) => _children.Add(child);

        /// <summary>
        /// isBinaryOperation is ignored, so unary and binary uses resolve to the same function by
        /// name.
        /// </summary>
        IFunction IExpressionEngine.GetFunction(string functionName, bool isBinaryOperation) => GetFunction(functionName: functionName);

        public virtual IFunction GetFunction(string functionName)
        {
            // Local functions take precedence over functions of the same name in chained engines.
            var result = _functions.GetFunction(name: functionName);
            if (result != null)
            {
                return result;
            }

            // Children are searched in descending priority, and the first match wins.
            foreach (var engine in _children)
            {
                result = engine.GetFunction(name: functionName);
                if (result != null)
                    return result;
            }

            return null;
        }

        public virtual IEnumerable<IFunction> GetFunctions()
        {
            // Union removes duplicates that exist in both the local functions and the children.
            var childEngines = _children.SelectMany(it => it.GetFunctions()).Distinct();
            return _functions.GetAllFunctions().Union(childEngines);
        }

        public virtual void Dispose() { }
        #endregion

        #endregion
    }
}
