/*
 * Builds the classic floor pivot levels for one symbol as a composite expression tree. CreateRoot
 * evaluates the call's arguments, splits off a trailing Integer as the series id, and passes the
 * rest to the enumerator-based CreateNodes, which checks the argument shape and fills in default
 * field names and displacement. The second CreateNodes turns High, Low and Last into displaced
 * time series nodes and combines them into five formula nodes. The base class evaluates those
 * nodes, and Calculate wraps the resulting columns in a PivotPointOutputParameter.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using System.Linq;
using Add = ExpressionEngine.Functions.Add;
using Function = ExpressionEngine.Functions.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class PivotPoint : CompositeStudy
    {
        // Camel naming convention is not used here so that formulas created with other software like ProRealTime, TOS and TTool will
        // work without renaming.
        #region Constants

        public const string ID = "PIVOT";
        public const string DEFAULT_HIGH_FIELD = "High";
        public const string DEFAULT_LOW_FIELD = "Low";
        public const string DEFAULT_LAST_FIELD = "Last";
        public const int DEFAULT_DISPLACEMENT = 1;

        #endregion Constants

        public override string Name { get { return ID; } }
        protected override bool OnlyFirstParamAsTimeSeries { get { return false; } }

        public PivotPoint(ExpressionEngine engine) : base(engine)
        {
        }

        // This static method makes it possible to call this function from C# code.
        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // Every argument node is evaluated once and disposed straight away, so only the
            // resulting values are used from here on.
            IParameter[] eParameters = parameters.Select(it =>
            {
                using (INode node = it)
                {
                    return node.GetValue();
                }
            }).ToArray();
            IParameter id = null;
            // The last argument is taken as the id whenever it is an Integer, even in a call like
            // (symbol, 2): there 2 becomes the id and the displacement stays at its default of 1.
            // In (symbol, 2, 7), 2 is the displacement and 7 is the id.
            if (eParameters != null && eParameters.LastOrDefault().TryCast(out Integer iValue))
            {
                id = iValue;
            }
            else
            {
                id = NULL.Instance;
            }

            // TakeWhile stops at the first argument that is the same instance as id, which cuts
            // the trailing id off before the shape check.
            return base.CreateRoot(creationString, CreateNodes(Engine, eParameters.TakeWhile(it => it != id).GetEnumerator(), id).ToArray());
        }

        private static IEnumerable<INode> CreateNodes(IExpressionEngine e, IEnumerator<IParameter> parameters, IParameter id)
        {
            // The symbol must come first as a String; any other first argument, or no arguments at
            // all, is a syntax error.
            if (!parameters.MoveNext() || !parameters.Current.TryCast(out String symbol))
            {
                throw new SyntaxError(message: "Invalid input: String type.");
            }

            String highField = null, lowField = null, lastField = null;
            Integer displacement = null;
            if (!parameters.MoveNext())
            {
                return CreateNodes(e, symbol, highField, lowField, lastField, displacement, id);
            }

            // Accepted shapes include symbol alone, symbol with exactly three field names, and
            // either of these followed by one Integer displacement. When a field check fails,
            // Current still holds that argument, and it is then tested as the displacement.
            if (parameters.Current.TryCast(out highField) && parameters.MoveNext()
                && parameters.Current.TryCast(out lowField) && parameters.MoveNext()
                && parameters.Current.TryCast(out lastField) && !parameters.MoveNext())
            {
                return CreateNodes(e, symbol, highField, lowField, lastField, displacement, id);
            }

            if (!parameters.Current.TryCast(out displacement))
            {
                throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
            }

            if (parameters.MoveNext())
            {
                throw new SyntaxError(message: "Parameter count mismatch.");
            }

            return CreateNodes(e, symbol, highField, lowField, lastField, displacement, id);
        }

        private static IEnumerable<INode> CreateNodes(IExpressionEngine e, String symbol, String highField, String lowField, String lastField, Integer displacement, IParameter id)
        {
            // Null fields and a null displacement fall back to the defaults, so a bare call reads
            // High, Low and Last, each shifted by 1.
            INode highDtsNode = CreateDTSNode(e, symbol, highField?? DEFAULT_HIGH_FIELD, displacement?? DEFAULT_DISPLACEMENT, id);
            INode lowDtsNode = CreateDTSNode(e, symbol, lowField ?? DEFAULT_LOW_FIELD, displacement ?? DEFAULT_DISPLACEMENT, id);
            INode lastDtsNode = CreateDTSNode(e, symbol, lastField ?? DEFAULT_LAST_FIELD, displacement ?? DEFAULT_DISPLACEMENT, id);
            
            // Calculate PP.
            INode pp = Div.Invoke(e, Add.Invoke(e, highDtsNode, lowDtsNode, lastDtsNode), Constant.Invoke(new Integer(3)));

            // Calculate support and resistance.
            INode s1 = Sub.Invoke(e, Mul.Invoke(e, Constant.Invoke(new Integer(2)), pp.Clone()), highDtsNode.Clone());
            // Worked example with H=110, L=90 and Last=100: PP=100, S1=2*100-110=90,
            // S2=100-(110-90)=80, R1=2*100-90=110, R2=100+20=120. Reused nodes are cloned so that
            // each node in the tree has a single parent.
            INode s2 = Sub.Invoke(e, pp.Clone(), Sub.Invoke(e, highDtsNode.Clone(), lowDtsNode.Clone()));
            INode r1 = Sub.Invoke(e, Mul.Invoke(e, Constant.Invoke(new Integer(2)), pp.Clone()), lowDtsNode.Clone());
            INode r2 = Add.Invoke(e, pp.Clone(), Sub.Invoke(e, highDtsNode.Clone(), lowDtsNode.Clone()));
            // Results come out in the order PP, S1, S2, R1, R2. Because this is an iterator, the
            // nodes are only built when CreateRoot enumerates it with ToArray.
            yield return pp;
            yield return s1;
            yield return s2;
            yield return r1;
            yield return r2;
        }

        private static INode CreateDTSNode(IExpressionEngine e, String symbol, String field, Integer displacement, IParameter id)
        {
            // Combines the symbol, "." and the field into the series name, loads that series for
            // id, then runs it through DisplacedStudy with 0 and the displacement.
            INode expression = Add.Invoke(e, Constant.Invoke(symbol), Constant.Invoke(new String(".")), Constant.Invoke(field));
            INode timeSeriesNode = TimeSeries.Invoke(e, expression, Constant.Invoke(id));
            return DisplacedStudy.Invoke(e, timeSeriesNode, Constant.Invoke(new Integer(0)), Constant.Invoke(displacement));
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
        {
            // The columns computed from the five nodes, in their yielded order, go into the output
            // parameter.
            return new Parameters.PivotPointOutputParameter(parameters);
        }
    }
}
