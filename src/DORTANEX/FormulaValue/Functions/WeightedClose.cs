/*
 * Builds the weighted close study as an expression tree, (High + Low + 2 × Last) / 4, over time
 * series columns named symbol + "." + field. CreateRoot evaluates and disposes each argument node
 * and treats a trailing Integer as the series identifier. It parses the rest as a symbol and
 * optional field names, then passes the single resulting tree to the CompositeStudy base. Every
 * TimeSeries node receives the same identifier.
 */
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using System.Linq;
using DORTANEX.FormulaValue.Functions.Common;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
	class WeightedClose : CompositeStudy
	{
		public const string ID = "WTCL";
		public const string DEFAULT_LAST_FIELD = "Last";
		public const string DEFAULT_HIGH_FIELD = "High";
		public const string DEFAULT_LOW_FIELD = "Low";
		public override string Name
		{
			get
			{
				return WeightedClose.ID;
			}
		}

		protected override bool OnlyFirstParamAsTimeSeries
		{
			get { return false; }
		}

		public WeightedClose(ExpressionEngine engine) : base(engine)
		{
		}
		public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
		{
			return Function.Invoke(eng, WeightedClose.ID, parameters);
		}
		protected override INode CreateRoot(string creationString, IList<INode> parameters)
		{
			IParameter id = null;
			var pp = parameters.Select(it =>
			{
				using (it)
					return it.GetValue();
			}).ToArray();
			Integer wn;
			// Without a trailing Integer the identifier is NULL.Instance, so every TimeSeries node
			// is built with NULL.
			if (pp != null && pp.LastOrDefault().TryCast(out wn))
				id = wn;
			else
				id = NULL.Instance;

			// TakeWhile stops at the first value that is the same object as id, which drops the
			// trailing Integer. With a NULL id, any argument that evaluated to NULL.Instance would
			// end the list there.
			return base.CreateRoot(creationString, new INode[] { CreateNode(Engine, pp.TakeWhile(it => it != id).GetEnumerator(), id) });
		}
		/// <summary>
		/// Reads the symbol, then optional last, high and low field names in that order. A missing
		/// or non-String symbol raises SyntaxError, a non-String field raises ArgumentEEException,
		/// and a fifth argument raises SyntaxError.
		/// </summary>
		private static INode CreateNode(IExpressionEngine e, IEnumerator<IParameter> parameters, IParameter id)
		{
			String symbol;
			if (!parameters.MoveNext() || !parameters.Current.TryCast(out symbol))
				throw new SyntaxError("Invalid input: Expected String type.");

			String lastField = null;
			String highField = null;
			String lowField = null;

			if (!parameters.MoveNext())
				return CreateNode(e, symbol, lastField, highField, lowField, id);
			else
				if (!parameters.Current.TryCast(out lastField))
				throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
			else if (parameters.MoveNext())
				if (!parameters.Current.TryCast(out highField))
					throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
				else if (parameters.MoveNext())
					if (!parameters.Current.TryCast(out lowField))
						throw new ArgumentEEException("Parameter type mismatch. Expected String type.");
					else if (parameters.MoveNext())
						throw new SyntaxError("Parameter count mismatch.");

			return CreateNode(e, symbol, lastField, highField, lowField, id);
		}
		/// <summary>
		/// Null fields fall back to Last, High and Low. For example, High 12, Low 8 and Last 10
		/// give (12 + 8 + 20) / 4 = 10.
		/// </summary>
		private static INode CreateNode(IExpressionEngine e, String symbol, String lastField, String highField, String lowField, IParameter id)
		{
			var last = CreateTSNode(e, symbol, lastField ?? DEFAULT_LAST_FIELD, id);
			var high = CreateTSNode(e, symbol, highField ?? DEFAULT_HIGH_FIELD, id);
			var low = CreateTSNode(e, symbol, lowField ?? DEFAULT_LOW_FIELD, id);

			return Div.Invoke(e,
				Add.Invoke(e,
					high,
					low,
					Mul.Invoke(e,
						Constant.Invoke((global::ExpressionEngine.Parameters.Integer)2),
						last)),
				Constant.Invoke((global::ExpressionEngine.Parameters.Integer)4));
		}
		private static INode CreateTSNode(IExpressionEngine e, String symbol, String field, IParameter id)
		{
			var columnName = Add.Invoke(e,
				Constant.Invoke(symbol),
				Constant.Invoke((global::ExpressionEngine.Parameters.String)"."),
				Constant.Invoke(field));

			return TimeSeries.Invoke(e, columnName, Constant.Invoke(id));
		}
	}
}
