/*
 * Builds expression trees for a family of three composite studies. Ichimoku (ICH) combines
 * Ichimoku1, Ichimoku2 and Ichimoku3 into five children. Ichimoku2 (ICH2) builds on Ichimoku1
 * (ICH1), and Ichimoku1 builds on HighestHighLowestLow. In each class, CreateRoot takes a trailing
 * Integer or NULL argument off as an id. The enumerator overload of CreateChildren then parses the
 * rest in this order: symbol, optional high and low field names, then integer periods. The second
 * overload fills defaults and builds the child nodes passed to base.CreateRoot. Calculate wraps
 * the evaluated time-series columns in the class's own output parameter type.
 */
using System.Collections.Generic;
using System.Linq;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Functions.Core;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using Add = ExpressionEngine.Functions.Add;
using Constant = ExpressionEngine.Functions.Constant;
using Div = ExpressionEngine.Functions.Div;
using ElementAt = ExpressionEngine.Functions.ElementAt;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    /// <summary>
    /// Top-level study: its children are the TRN and STD lines from Ichimoku1, the LS1 and LS2
    /// lines from Ichimoku2, and the Ichimoku3 node, in that order.
    /// </summary>
    class Ichimoku : CompositeStudy
    {
        /// <summary>
        /// Hides the base ID; Name and Invoke both use this value, so the three classes are told
        /// apart by it.
        /// </summary>
        public new const string ID = "ICH";

        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const int DEFAULT_PERIOD = 10;
        public const int DEFAULT_DISPL = 10;

        public override string Name => ID;

        protected override int DefaultPeriod => DEFAULT_PERIOD;
        protected override bool OnlyFirstParamAsTimeSeries => false;

        public Ichimoku(ExpressionEngine engine) : base(engine) {}

        /// <summary>
        /// Builds a call node for this study by its ID, so other studies can nest it like any
        /// engine function.
        /// </summary>
        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            var count = parameters?.Count ?? 0;

            if (count < 1) throw new SyntaxError("Parameter count mismatch.");
            
            // Any trailing Integer or NULL is taken as the id, and count drops by one so it is not
            // parsed as a period. For example, ("ABC", "High", "Low", 9, 26, 52, 26) makes the
            // last 26 the id and leaves lsDispl to its default. Otherwise the id is a NULL
            // constant.
            INode id = (parameters[count - 1].IsInteger() || parameters[count - 1].IsNULL()) ? parameters[--count] : Constant.Invoke(NULL.Instance);

            // Take(count) leaves the id out of the enumerator. ToArray forces the lazy child
            // iterator to run here, so parse errors are raised inside CreateRoot.
            return base.CreateRoot(creationString, CreateChildren(Engine, parameters.Take(count).GetEnumerator(), id).ToArray());
        }

        /// <summary>
        /// Walks the arguments once. A String must come first, up to two more Strings are field
        /// names, and everything after them must be Integer periods. Any argument past lsDispl
        /// raises SyntaxError.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<INode> parameters, INode id)
        {
            if (!parameters.MoveNext() || !parameters.Current.IsString())
                throw new SyntaxError("Invalid input: Expected String type.");

            INode symbol = parameters.Current,
                  highField = null,
                  lowField = null,
                  trnPeriod = null,
                  stdPeriod = null,
                  ls2Period = null,
                  lsDispl = null;

            // A symbol alone is valid; every field and period then comes from the defaults.
            if (!parameters.MoveNext())
                return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);

            // A second String is the high field. If the element after it is not a String, that
            // element stays current and falls through to the Integer check below as trnPeriod.
            if (parameters.Current.IsString())
            {
                highField = parameters.Current;

                if (parameters.MoveNext())
                {
                    if (parameters.Current.IsString())
                    {
                        lowField = parameters.Current;

                        // With both field names given and nothing after them, all periods use
                        // defaults.
                        if (!parameters.MoveNext())
                            return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);
                    }
                }
                else
                    return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);
            }

            // Reached with the first non-field argument current, so a String in third position
            // after two field names ends up here and is rejected.
            if (!parameters.Current.IsInteger()) 
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");

            trnPeriod = parameters.Current;

            // Each later period is checked only if present; the assignment reads Current after the
            // call either way.
            if (parameters.MoveNext() && !parameters.Current.IsInteger()) 
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            stdPeriod = parameters.Current;

            if (parameters.MoveNext() && !parameters.Current.IsInteger()) 
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            ls2Period = parameters.Current;

            if (parameters.MoveNext() && !parameters.Current.IsInteger()) 
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            lsDispl = parameters.Current;

            // More than four periods is an error, because the id was already removed.
            if (parameters.MoveNext())
                throw new SyntaxError("Parameter count mismatch.");

            return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);
        }

        /// <summary>
        /// Fills every unset argument with a Constant node and builds the five children; values
        /// given by the caller are used as they are.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, INode symbol, INode highField, INode lowField,
          INode trnPeriod, INode stdPeriod, INode ls2Period, INode lsDispl, INode id)
        {
            if (highField == null)
                highField = Constant.Invoke((String) DEFAULT_HIGH_FIELD);

            if (lowField == null)
                lowField = Constant.Invoke((String) DEFAULT_LOW_FIELD);

            if (trnPeriod == null)
                trnPeriod = Constant.Invoke((Integer)DEFAULT_PERIOD);

            if (stdPeriod == null)
                stdPeriod = Constant.Invoke((Integer)DEFAULT_PERIOD);

            if (ls2Period == null)
                ls2Period = Constant.Invoke((Integer)DEFAULT_PERIOD);

            // lsDispl defaults to DEFAULT_PERIOD, which equals DEFAULT_DISPL (both 10).
            if (lsDispl == null)
                lsDispl = Constant.Invoke((Integer)DEFAULT_PERIOD);

            // The id goes last, so Ichimoku1's CreateRoot removes it again as its own id.
            var hhllTrn = Ichimoku1.Invoke(e, symbol, highField, lowField, trnPeriod, stdPeriod, id);
            // Clones keep Ichimoku2's arguments apart from the nodes already placed under
            // Ichimoku1, so no node instance has two parents.
            var hhllStd = Ichimoku2.Invoke(e, symbol.Clone(), highField.Clone(), lowField.Clone(), trnPeriod.Clone(), stdPeriod.Clone(), ls2Period, lsDispl, id.Clone());
            // Ichimoku3 gets a list whose first element is an Add of the symbol, a "." constant
            // and the high field, followed by cloned periods and id.
            var chikuo = Ichimoku3.Invoke(e, new System.Collections.Generic.List<INode>
            {
                Add.Invoke(e, symbol.Clone(), Constant.Invoke((String) "."), highField.Clone()),
                trnPeriod.Clone(),
                stdPeriod.Clone(),
                ls2Period.Clone(),
                lsDispl.Clone(),
                id.Clone()
            });

            // The Ichimoku1 node is passed to Point twice, labelled TRN and STD, and the Ichimoku2
            // node twice, labelled LS1 and LS2. Each second use is a clone.
            yield return Point.Invoke(e, hhllTrn, Constant.Invoke((String) "TRN"));
            yield return Point.Invoke(e, hhllTrn.Clone(),  Constant.Invoke((String) "STD"));
            yield return Point.Invoke(e, hhllStd, Constant.Invoke((String)"LS1"));
            yield return Point.Invoke(e, hhllStd.Clone(), Constant.Invoke((String)"LS2"));
            yield return chikuo;
        }

        /// <summary>
        /// The evaluated children reach IchimokuOutputParameter as time-series columns.
        /// </summary>
        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters) => new IchimokuOutputParameter(parameters);
    }

    /// <summary>
    /// Computes two midpoint lines, one over trnPeriod and one over stdPeriod, from
    /// HighestHighLowestLow. Any ls2Period and lsDispl given are passed on unchanged as extra
    /// children.
    /// </summary>
    class Ichimoku1 : CompositeStudy
    {
        public new const string ID = "ICH1";

        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const int DEFAULT_PERIOD = 10;

        public override string Name => ID;

        protected override int DefaultPeriod => DEFAULT_PERIOD;
        protected override bool OnlyFirstParamAsTimeSeries => false;

        public Ichimoku1(ExpressionEngine engine) : base(engine) {}

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            var count = parameters?.Count ?? 0;

            if (count < 1) throw new SyntaxError("Parameter count mismatch.");
            
            // Same id rule as in Ichimoku: a trailing Integer or NULL is taken off as the id.
            INode id = (parameters[count - 1].IsInteger() || parameters[count - 1].IsNULL()) ? parameters[--count] : Constant.Invoke(NULL.Instance);

            return base.CreateRoot(creationString, CreateChildren(Engine, parameters.Take(count).GetEnumerator(), id).ToArray());
        }

        /// <summary>
        /// Parses like Ichimoku up to stdPeriod. After that, ls2Period and lsDispl are optional and
        /// are not type-checked.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<INode> parameters, INode id)
        {
            if (!parameters.MoveNext() || !parameters.Current.IsString())
                throw new SyntaxError("Invalid input: Expected String type.");

            INode symbol = parameters.Current,
                  highField = null,
                  lowField = null,
                  trnPeriod = null,
                  stdPeriod = null,
                  ls2Period = null,
                  lsDispl = null;

            if (!parameters.MoveNext())
                return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);

            if (parameters.Current.IsString())
            {
                highField = parameters.Current;

                if (parameters.MoveNext())
                {
                    if (parameters.Current.IsString())
                    {
                        lowField = parameters.Current;

                        if (!parameters.MoveNext())
                            return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);
                    }
                }
                else
                    return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);
            }

            if (!parameters.Current.IsInteger()) 
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");

            trnPeriod = parameters.Current;

            if (parameters.MoveNext() && !parameters.Current.IsInteger()) 
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            stdPeriod = parameters.Current;

            // Optional trailing arguments are kept as given, not defaulted, so the child count
            // depends on how many were supplied.
            if (parameters.MoveNext())
            {
                ls2Period = parameters.Current;

                if (parameters.MoveNext())
                {
                    lsDispl = parameters.Current;
                }
            }

            if (parameters.MoveNext())
                throw new SyntaxError("Parameter count mismatch.");

            return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);
        }

        /// <summary>
        /// Only the fields, trnPeriod and stdPeriod get defaults; ls2Period and lsDispl stay null
        /// when absent.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, INode symbol, INode highField, INode lowField,
          INode trnPeriod, INode stdPeriod, INode ls2Period, INode lsDispl, INode id)
        {
            if (highField == null)
                highField = Constant.Invoke((String) DEFAULT_HIGH_FIELD);

            if (lowField == null)
                lowField = Constant.Invoke((String) DEFAULT_LOW_FIELD);

            if (trnPeriod == null)
                trnPeriod = Constant.Invoke((Integer) DEFAULT_PERIOD);

            if (stdPeriod == null)
                stdPeriod = Constant.Invoke((Integer) DEFAULT_PERIOD);

            // Both HighestHighLowestLow nodes share symbol, fields and id by cloning; they differ
            // only in period.
            var hhllTrn = HighestHighLowestLow.Invoke(e, symbol, highField, lowField, trnPeriod, id);
            var hhllStd = HighestHighLowestLow.Invoke(e, symbol.Clone(), highField.Clone(), lowField.Clone(), stdPeriod, id.Clone());

            // Each line is (element 0 + element 1) / 2 of its HighestHighLowestLow node. For
            // example, elements 120 and 100 give 110. The first use is a clone, so the node is not
            // shared between the two ElementAt calls.
            yield return Div.Invoke(e, Add.Invoke(e, ElementAt.Invoke(e, hhllTrn, Constant.Invoke((Integer)0)), ElementAt.Invoke(e, hhllTrn.Clone(), Constant.Invoke((Integer)1))), Constant.Invoke((Integer)2));
            yield return Div.Invoke(e, Add.Invoke(e, ElementAt.Invoke(e, hhllStd, Constant.Invoke((Integer)0)), ElementAt.Invoke(e, hhllStd.Clone(), Constant.Invoke((Integer)1))), Constant.Invoke((Integer)2));
            // Passed through only if the caller supplied them, after the two midpoint lines.
            if (ls2Period != null)
                yield return ls2Period;
            if (lsDispl != null)
                yield return lsDispl;
        }

        /// <summary>
        /// The evaluated children reach Ichimoku1OutputParameter.
        /// </summary>
        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters) => new Ichimoku1OutputParameter(parameters);
    }

    /// <summary>
    /// Builds two displaced lines. LS1 averages Ichimoku1's two midpoints, and LS2 is the midpoint
    /// of HighestHighLowestLow over ls2Period. Both go through DisplacedStudy.
    /// </summary>
    class Ichimoku2 : CompositeStudy
    {
        public new const string ID = "ICH2";

        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const int DEFAULT_PERIOD = 10;

        public override string Name => ID;

        protected override int DefaultPeriod => DEFAULT_PERIOD;
        protected override bool OnlyFirstParamAsTimeSeries => false;

        public Ichimoku2(ExpressionEngine engine) : base(engine) {}

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            var count = parameters?.Count ?? 0;

            if (count < 1) throw new SyntaxError("Parameter count mismatch.");
            
            // Same id rule as the other two classes.
            INode id = (parameters[count - 1].IsInteger() || parameters[count - 1].IsNULL()) ? parameters[--count] : Constant.Invoke(NULL.Instance);

            return base.CreateRoot(creationString, CreateChildren(Engine, parameters.Take(count).GetEnumerator(), id).ToArray());
        }

        /// <summary>
        /// Requires trnPeriod, stdPeriod and ls2Period as Integers when present. lsDispl is
        /// optional and not type-checked, and anything after it is a SyntaxError.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, IEnumerator<INode> parameters, INode id)
        {
            if (!parameters.MoveNext() || !parameters.Current.IsString())
                throw new SyntaxError("Invalid input: Expected String type.");

            INode symbol = parameters.Current,
                  highField = null,
                  lowField = null,
                  trnPeriod = null,
                  stdPeriod = null,
                  ls2Period = null,
                  lsDispl = null;

            if (!parameters.MoveNext())
                return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);

            if (parameters.Current.IsString())
            {
                highField = parameters.Current;

                if (parameters.MoveNext())
                {
                    if (parameters.Current.IsString())
                    {
                        lowField = parameters.Current;

                        if (!parameters.MoveNext())
                            return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);
                    }
                }
                else
                    return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);
            }

            if (!parameters.Current.IsInteger()) 
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");

            trnPeriod = parameters.Current;

            if (parameters.MoveNext() && !parameters.Current.IsInteger()) 
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            stdPeriod = parameters.Current;

            if (parameters.MoveNext() && !parameters.Current.IsInteger()) 
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            ls2Period = parameters.Current;

            // lsDispl is read only if another argument exists; it is never defaulted in this
            // class.
            if (parameters.MoveNext())
            {
                lsDispl = parameters.Current;
            }

            if (parameters.MoveNext())
                throw new SyntaxError("Parameter count mismatch.");

            return CreateChildren(e, symbol, highField, lowField, trnPeriod, stdPeriod, ls2Period, lsDispl, id);
        }

        /// <summary>
        /// Defaults the fields and the first three periods, but not lsDispl, which stays null when
        /// absent.
        /// </summary>
        private static IEnumerable<INode> CreateChildren(IExpressionEngine e, INode symbol, INode highField, INode lowField,
          INode trnPeriod, INode stdPeriod, INode ls2Period, INode lsDispl, INode id)
        {
            if (highField == null)
                highField = Constant.Invoke((String) DEFAULT_HIGH_FIELD);

            if (lowField == null)
                lowField = Constant.Invoke((String) DEFAULT_LOW_FIELD);

            if (trnPeriod == null)
                trnPeriod = Constant.Invoke((Integer) DEFAULT_PERIOD);

            if (stdPeriod == null)
                stdPeriod = Constant.Invoke((Integer) DEFAULT_PERIOD);

            if (ls2Period == null)
                ls2Period = Constant.Invoke((Integer) DEFAULT_PERIOD);

            // This nested Ichimoku1 yields the TRN and STD midpoints as its elements 0 and 1.
            var hhllTrn = Ichimoku1.Invoke(e, symbol, highField, lowField, trnPeriod, stdPeriod, id);

            // Averages the two midpoints. For example, TRN 110 and STD 106 give 108.
            var ls1 = Div.Invoke(e, Add.Invoke(e, ElementAt.Invoke(e, hhllTrn, Constant.Invoke((Integer)0)), ElementAt.Invoke(e, hhllTrn.Clone(), Constant.Invoke((Integer)1))), Constant.Invoke((Integer)2));

            // DisplacedStudy gets a NULL second argument and stdPeriod as its third, so both lines
            // use stdPeriod here, not lsDispl.
            yield return DisplacedStudy.Invoke(e, ls1, Constant.Invoke(NULL.Instance), stdPeriod.Clone());

            // Cloned inputs keep this subtree apart from the nodes already used inside the
            // Ichimoku1 call.
            var hhllLs2 = HighestHighLowestLow.Invoke(e, symbol.Clone(), highField.Clone(), lowField.Clone(), ls2Period, id.Clone());

            // Same midpoint formula as in Ichimoku1, over ls2Period.
            var ls2 = Div.Invoke(e, Add.Invoke(e, ElementAt.Invoke(e, hhllLs2, Constant.Invoke((Integer)0)), ElementAt.Invoke(e, hhllLs2.Clone(), Constant.Invoke((Integer)1))), Constant.Invoke((Integer)2));

            // A fresh clone of stdPeriod is used because the first DisplacedStudy call already
            // holds one.
            yield return DisplacedStudy.Invoke(e, ls2, Constant.Invoke(NULL.Instance), stdPeriod.Clone());
            // lsDispl is only passed on as a trailing child when supplied.
            if (lsDispl != null)
                yield return lsDispl;
        }

        /// <summary>
        /// The evaluated children reach Ichimoku2OutputParameter.
        /// </summary>
        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters) => new Ichimoku2OutputParameter(parameters);
    }
}
