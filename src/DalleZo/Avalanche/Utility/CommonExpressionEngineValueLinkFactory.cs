/*
 * Provides one process-wide expression node factory, built once in the static constructor with the
 * named functions and arithmetic operator functions that expressions can use, plus helpers that
 * create time-series or forward-curve value links. Each Create method first stores the given kit
 * in the shared CurrentKit slot, so the slot holds whichever kit was passed most recently. It then
 * returns a snapshot link when isSnapshot is true and an expression link otherwise.
 */
namespace DalleZo.Avalanche.Utility
{
    using JaltaZa.Implementation.ExpressionNodes;
    using JaltaZa.Interfaces;
    using DalleZo.Avalanche.KitSupport;

    public class CommonExpressionEngineValueLinkFactory
    {
        private static IExpNodeFactory ourExpNodeFactory;
        /// <summary>
        /// Shared by all callers and overwritten by every Create call and by the CurrentKit setter.
        /// </summary>
        private static Kit ourCurrentKit;

        public static INameProvider NameProvider;

        static CommonExpressionEngineValueLinkFactory()
        {
            ourExpNodeFactory = new ExpNodeFactory();

            // functions
            ourExpNodeFactory.Functions.Add(new ExpFunction("Quote", 1, 2, new QuoteFunctionCalculatorFactory()), false);
            // Each named function is registered with its calculator factory and false as the
            // second argument.
            ourExpNodeFactory.Functions.Add(new ExpFunction("TimeSeries", 3, 5, new TimeSeriesFunctionCalculatorFactory()), false);
            ourExpNodeFactory.Functions.Add(new ExpFunction("Study", 1, 12, new StudyCalculatorFactory()), false);
            ourExpNodeFactory.Functions.Add(new ExpFunction("SymbolNames", 1, 1, new SymbolNamesCalculatorFactory()), false);
            ourExpNodeFactory.Functions.Add(new ExpFunction("ElementAt", 3, 4, new ExpFunctionElementAtFactory()), false);
            ourExpNodeFactory.Functions.Add(new ExpFunction("Snapshot", 3, 3, new SnapshotCalculatorFactory()), false);
            ourExpNodeFactory.Functions.Add(new ExpFunction("UnitOfMeasure", 2, 2, new UnitOfMeasureCalculatorFactory()), false);

            // The CDS variants of unary minus and plus and of the four arithmetic operators are
            // registered with true as the second argument, unlike the named functions above.
            ourExpNodeFactory.Functions.Add(new ExpFunctionUnaryMinusCDS(), true);
            ourExpNodeFactory.Functions.Add(new ExpFunctionUnaryPlusCDS(), true);
            ourExpNodeFactory.Functions.Add(new ExpFunctionAddCDS(), true);
            ourExpNodeFactory.Functions.Add(new ExpFunctionSubstractCDS(), true);
            ourExpNodeFactory.Functions.Add(new ExpFunctionMultiplyCDS(), true);
            ourExpNodeFactory.Functions.Add(new ExpFunctionDivideCDS(), true);

            // A default NameProvider is assigned after the functions; because it is a public
            // static field, any caller can replace it.
            NameProvider = new NameProvider();
        }

        public static IValueLink CreateTimeSeriesValueLink(Kit kit, string expression, bool isSnapshot)
        {
            ourCurrentKit = kit;
            if (!isSnapshot)
            {
                return new TimeSeriesExpressionValueLink(expression);
            }

            return new TimeSeriesSnapshotValueLink(expression);
        }

        public static IValueLink CreateForwardCurvesValueLink(Kit kit, string expression, bool isSnapshot)
        {
            ourCurrentKit = kit;
            if (!isSnapshot)
            {
                return new ForwardCurvesExpressionValueLink(expression);
            }

            return new ForwardCurvesSnapshotValueLink(expression);
        }

        public static Kit CurrentKit
        {
            get
            {
                return ourCurrentKit;
            }

            set
            {
                ourCurrentKit = value;
            }
        }

        /// <summary>
        /// Exposes the single factory filled by the static constructor; there is no setter, so
        /// every caller gets the same instance.
        /// </summary>
        public static IExpNodeFactory ExpNodeFactory
        {
            get
            {
                return ourExpNodeFactory;
            }
        }
    }
}
