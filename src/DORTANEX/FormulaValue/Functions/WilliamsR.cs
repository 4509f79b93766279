/*
 * Builds Williams %R as an expression tree over unevaluated argument nodes. A trailing Integer or
 * NULL node becomes the identifier passed to HighestHighLowestLow and TimeSeries. The remaining
 * arguments are a symbol, up to three field names for high, low and last, and an Integer period
 * that defaults to 10. The tree divides highest minus last by lowest minus highest, with 0.01
 * passed as Div's third operand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using DORTANEX.FormulaValue.Parameters;
using DORTANEX.FormulaValue.Functions.Common;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
	class WilliamsR : CompositeStudy
	{
		public const string ID = "PR";
		public const string DEFAULT_HIGH_FIELD = "High";
		public const string DEFAULT_LOW_FIELD = "Low";
		public const string DEFAULT_LAST_FIELD = "Last";
		public const int DEFAULT_PERIOD = 10;
		public override string Name
		{
			get
			{
				return WilliamsR.ID;
			}
		}
		protected override int DefaultPeriod
		{
			get
			{
				return WilliamsR.DEFAULT_PERIOD;
			}
		}

		protected override bool OnlyFirstParamAsTimeSeries
		{
			get { return false; }
		}

		public WilliamsR(ExpressionEngine engine) : base(engine)
		{
		}
		public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
		{
			return Function.Invoke(eng, WilliamsR.ID, parameters);
		}
		protected override INode CreateRoot(string creationString, IList<INode> parameters)
		{
			int len = parameters?.Count ?? 0;
			if (len < 1) throw new SyntaxError("Parameter count mismatch.");

			INode period;
			// Because a trailing Integer is taken as the identifier, the arguments (symbol, 14)
			// set id to 14 and leave the period at 10. A period is read only when an Integer or
			// NULL follows it.
			if (parameters[len - 1].IsInteger() || parameters[len - 1].IsNULL())
				period = parameters[--len];
			else
				period = Constant.Invoke(NULL.Instance);

			return base.CreateRoot(creationString, new INode[] { CreateNode(Engine, parameters.Take(len).GetEnumerator(), period) });
		}
		/// <summary>
		/// String arguments fill high, low and last in order. The first non-String argument must be
		/// an Integer and becomes the period, and anything after it raises SyntaxError.
		/// </summary>
		private static INode CreateNode(IExpressionEngine e, IEnumerator<INode> parameters, INode id)
		{
			if (!parameters.MoveNext() || !parameters.Current.IsString())
				throw new SyntaxError("Invalid input: Expected String type.");

			var symbol = parameters.Current;

			INode highField = null;
			INode lowField = null;
			INode lastField = null;
			INode period = null;

			if (!parameters.MoveNext())
				return CreateNode(e, symbol, highField, lowField, lastField, period, id);
			else if (parameters.Current.IsString())
			{
				highField = parameters.Current;

				if (!parameters.MoveNext())
					return CreateNode(e, symbol, highField, lowField, lastField, period, id);
				else if (parameters.Current.IsString())
				{
					lowField = parameters.Current;

					if (!parameters.MoveNext())
						return CreateNode(e, symbol, highField, lowField, lastField, period, id);
					else if (parameters.Current.IsString())
					{
						lastField = parameters.Current;

						if (!parameters.MoveNext())
							return CreateNode(e, symbol, highField, lowField, lastField, period, id);
					}
				}
			}

			if (!parameters.Current.IsInteger())
				throw new ArgumentEEException("Parameter type mismatch. Expected Integer type.");
			period = parameters.Current;

			if (parameters.MoveNext()) throw new SyntaxError("Parameter count mismatch.");

			return CreateNode(e, symbol, highField, lowField, lastField, period, id);
		}
		private static INode CreateNode(IExpressionEngine e, INode symbol, INode highField, INode lowField, INode lastField, INode period, INode id)
		{
			if (highField == null)
				highField = Constant.Invoke((global::ExpressionEngine.Parameters.String)DEFAULT_HIGH_FIELD);
			if (lowField == null)
				lowField = Constant.Invoke((global::ExpressionEngine.Parameters.String)DEFAULT_LOW_FIELD);
			if (lastField == null)
				lastField = Constant.Invoke((global::ExpressionEngine.Parameters.String)DEFAULT_LAST_FIELD);

			if (period == null)
				period = Constant.Invoke((global::ExpressionEngine.Parameters.Integer)DEFAULT_PERIOD);

			// Element 0 of the HighestHighLowestLow result is used as the highest value and
			// element 1 as the lowest. Nodes used twice (highLow, symbol, id, highest) are cloned
			// for their second use, so each parent gets its own node.
			var highLow = HighestHighLowestLow.Invoke(e, symbol, highField, lowField, period, id);
			var highest = ElementAt.Invoke(e, highLow, Constant.Invoke((global::ExpressionEngine.Parameters.Integer)0));
			var lowest = ElementAt.Invoke(e, highLow.Clone(), Constant.Invoke((global::ExpressionEngine.Parameters.Integer)1));
			var symbolLast = Add.Invoke(e, symbol.Clone(), Constant.Invoke((global::ExpressionEngine.Parameters.String)"."), lastField);

			// For example, highest 20, lowest 10 and last 15 give the operands 20 − 15 = 5 and 10
			// − 20 = −10.
			return Div.Invoke(e,
				Sub.Invoke(e, highest, TimeSeries.Invoke(e, symbolLast, id.Clone())),
				Sub.Invoke(e, lowest, highest.Clone()),
				Constant.Invoke((global::ExpressionEngine.Parameters.Double)0.01));
		}
	}
}
