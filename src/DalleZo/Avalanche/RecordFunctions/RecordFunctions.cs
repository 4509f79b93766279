/*
 * Exposes the operators and functions of an expression language over record data sources.
 * Aggregation modifiers rewrite a function collection for a chosen period. Implicit conversions
 * turn symbols, booleans and chart sources into record sources. Arithmetic, comparison and logical
 * operators build a new data source node around their operands and, in most cases, then drop the
 * caller's reference count on each operand. The per-value math is done by the nested compute
 * function classes. Each one reads its operands from a values array. The stateless ones are shared
 * through static Instance fields, while the ones that carry a constant are created on each call.
 */
using System;
using CommonUtility;
using DalleZo.Avalanche.BooleanExpressions;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.Charts.Expressions;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche.RecordFunctions
{
	/// <summary>
	/// Several public methods share one OverrideFunctionName and differ only in parameter types.
	/// For example "+" has four: record plus record, record plus constant, constant plus record,
	/// and the unary form.
	/// </summary>
	public class RecordFunctions
	{
		/// <summary>
		/// Read only by Convert1 and Convert2, which need it to build symbol-bound sources.
		/// </summary>
		private readonly Kit myKit;

		public RecordFunctions(Kit kit)
		{
			// The kit is passed to Param.NotNull before it is stored, and the field is never
			// reassigned afterwards.
			Param.NotNull(kit);
			myKit = kit;
		}

		/// <summary>
		/// Only a FunctionCollection can be rewritten for an aggregation. Any other finder is
		/// returned as it came in, so the modifier has no effect on it.
		/// </summary>
		private FunctionFinder AggregationModifierImpl(FunctionFinder finder, Aggregation ag)
		{
			// A null finder fails the type test and is returned as null, not rejected.
			if (!(finder is FunctionCollection))
				return finder;
			return RecordExpressionCreator.GetAggregationModifierExpressionFunctions(finder
				as FunctionCollection, ag);
		}

		/// <summary>
		/// Every fixed-period modifier forwards a predefined Aggregation to
		/// AggregationModifierImpl. Intraday is the only modifier that takes an extra argument.
		/// </summary>
		[FunctionDisplayName("Tick")]
		[OverrideFunctionName("TICK")]
		[AggregationModifier]
		public FunctionFinder Tick(FunctionFinder finder)
		{
			return AggregationModifierImpl(finder, Aggregation.Tick);
		}

		[FunctionDisplayName("Daily")]
		[OverrideFunctionName("DAILY")]
		[AggregationModifier]
		public FunctionFinder Daily(FunctionFinder finder)
		{
			return AggregationModifierImpl(finder, Aggregation.Daily);
		}

		[FunctionDisplayName("Weekly")]
		[OverrideFunctionName("WEEKLY")]
		[AggregationModifier]
		public FunctionFinder Weekly(FunctionFinder finder)
		{
			return AggregationModifierImpl(finder, Aggregation.Weekly);
		}

		[OverrideFunctionName("MONTHLY")]
		[FunctionDisplayName("Monthly")]
		[AggregationModifier]
		public FunctionFinder Monthly(FunctionFinder finder)
		{
			return AggregationModifierImpl(finder, Aggregation.Monthly);
		}

		[FunctionDisplayName("Quarterly")]
		[OverrideFunctionName("QUARTERLY")]
		[AggregationModifier]
		public FunctionFinder Quarterly(FunctionFinder finder)
		{
			return AggregationModifierImpl(finder, Aggregation.Quarterly);
		}

		[OverrideFunctionName("SEMIANNUALLY")]
		[AggregationModifier]
		[FunctionDisplayName("Semiannually")]
		public FunctionFinder Semiannually(FunctionFinder finder)
		{
			return AggregationModifierImpl(finder, Aggregation.Semiannually);
		}

		[FunctionDisplayName("Annually")]
		[OverrideFunctionName("ANNUALLY")]
		[AggregationModifier]
		public FunctionFinder Annually(FunctionFinder finder)
		{
			return AggregationModifierImpl(finder, Aggregation.Annually);
		}

		[OverrideFunctionName("INTRADAY")]
		[AggregationModifier]
		[FunctionDisplayName("Intraday")]
		public FunctionFinder Intraday(FunctionFinder finder, int minutes)
		{
			// The minute count goes into the Aggregation without any check here, and the alignment
			// is left null. For example, INTRADAY with 15 builds an intraday aggregation with 15
			// minutes.
			Aggregation aggregation = new Aggregation(AggregationType.Intraday, minutes, (IntradayAlignment)null
				);
			return AggregationModifierImpl(finder, aggregation);
		}

		[ImplicitConversion]
		public SymbolBoundRecordDataSource Convert1(SymbolToken t)
		{
			// The raw token text becomes the symbol name. The result is a bare record source with
			// no field chosen, and no reference count is touched because no source was received.
			SymbolName symbol = new SymbolName(t.Value);
			return new SymbolBoundRecordDataSource(myKit, symbol);
		}

		/// <summary>
		/// Takes the same token type as Convert1 but yields a source that already has the LAST
		/// field selected. The two methods differ only in return type.
		/// </summary>
		[ImplicitConversion]
		public RecordWithFieldDataSource Convert2(SymbolToken t)
		{
			SymbolName symbol = new SymbolName(t.Value);
			SymbolBoundRecordDataSource symbolSource = new SymbolBoundRecordDataSource(myKit, symbol
				);
			RecordWithFieldDataSource rwfds = new RecordWithFieldDataSource(symbolSource, StandardRecordFields
				.LAST);
			// The intermediate symbol source is created here, so this method owns a reference to
			// it. That reference is released once the source is wrapped, leaving the wrapper as
			// its user.
			symbolSource.DecrementRefCount();
			return rwfds;
		}

		[ImplicitConversion]
		public RecordWithFieldDataSource Convert(RecordDataSource ds)
		{
			// A record used where a single field is required defaults to its LAST field.
			RecordWithFieldDataSource rwfds = new RecordWithFieldDataSource(ds, StandardRecordFields
				.LAST);
			// The decrement comes after the wrapper is built, so the input is still counted while
			// the wrapper is built from it.
			ds.DecrementRefCount();
			return rwfds;
		}

		[ImplicitConversion]
		public BooleanConstantDataSource Convert(bool val)
		{
			// A plain bool needs no reference counting, because nothing is released.
			return new BooleanConstantDataSource(val);
		}

		[ImplicitConversion]
		public ChartDataSourceBasedRecordDataSource Convert(ChartDataSource cds)
		{
			// Adapts a chart source to the record interface. The caller's reference to the chart
			// source is released after the adapter is built.
			ChartDataSourceBasedRecordDataSource recordSource = new ChartDataSourceBasedRecordDataSource
				(cds);
			cds.DecrementRefCount();
			return recordSource;
		}

		[ImplicitConversion]
		public ChartDataSourceBasedRecordDataSource Convert(ChartDataSourceAndField dsaf)
		{
			// Two sources take part here, plus the one obtained from the field pair, and each
			// reference is released once it has been wrapped.
			ChartDataSource cds1 = dsaf.GetDataSource();
			// The field is turned into an expression over the chart source by prefixing "=" to the
			// name as entered. For example, a field entered as Close gives the expression text
			// "=Close".
			ChartDataSource cds2 = new ExpressionChartDataSource(cds1, "=" + dsaf.GetNameAsEntered
				());
			cds1.DecrementRefCount();
			// Both the source taken out of the pair and the pair itself are released only after
			// cds2 has been built from them.
			dsaf.DecrementRefCount();
			ChartDataSourceBasedRecordDataSource recordSource = new ChartDataSourceBasedRecordDataSource
				(cds2);
			cds2.DecrementRefCount();
			return recordSource;
		}

		/// <summary>
		/// Handles the "," operator, which overrides the number of decimal places used to format
		/// the wrapped value. For example, a record followed by ",2" gives 2 decimal places.
		/// </summary>
		[OverrideFunctionName(",")]
		public RecordDataSource OverrideFormatDef(RecordDataSource o, int decimalPlaces)
		{
			FormatDefOverrideRecordDataSource formatOverride = new FormatDefOverrideRecordDataSource(o, decimalPlaces);
			o.DecrementRefCount();
			return formatOverride;
		}

		[OverrideFunctionName("+")]
		public RecordDataSource Add(RecordDataSource o1, RecordDataSource o2)
		{
			// The character is the operator symbol kept on the node. The shared AddFunction does
			// the per-value work on the two operand values.
			BinaryOperationResultRecordDataSource sbrds = new BinaryOperationResultRecordDataSource
				(o1, o2, '+', AddFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("-")]
		public RecordDataSource Subtract(RecordDataSource o1, RecordDataSource o2)
		{
			BinaryOperationResultRecordDataSource sbrds = new BinaryOperationResultRecordDataSource
				(o1, o2, '-', SubtractFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("*")]
		public RecordDataSource Multiply(RecordDataSource o1, RecordDataSource o2)
		{
			BinaryOperationResultRecordDataSource sbrds = new BinaryOperationResultRecordDataSource
				(o1, o2, '*', MultiplyFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("/")]
		public RecordDataSource Divide(RecordDataSource o1, RecordDataSource o2)
		{
			BinaryOperationResultRecordDataSource sbrds = new BinaryOperationResultRecordDataSource
				(o1, o2, '/', DivideFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("+")]
		public RecordDataSource Add(RecordDataSource o, double d)
		{
			// The record is on the left of the operator, so the constant is marked as the Right
			// parameter.
			BinaryOperationResultRecordDataSource2 sbrds = new BinaryOperationResultRecordDataSource2
				(o, d, '+', new AddConstantFunction(d), ParameterPosition.Right);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("+")]
		public RecordDataSource Add(double d, RecordDataSource o)
		{
			// The constant is written on the left, so it is marked Left. Addition does not depend
			// on order, so the same AddConstantFunction serves both overloads.
			BinaryOperationResultRecordDataSource2 sbrds = new BinaryOperationResultRecordDataSource2
				(o, d, '+', new AddConstantFunction(d), ParameterPosition.Left);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("-")]
		public RecordDataSource Subtract(RecordDataSource o, double d)
		{
			// Computes record minus constant. For example, a record value of 3 minus 10 gives -7.
			BinaryOperationResultRecordDataSource2 sbrds = new BinaryOperationResultRecordDataSource2
				(o, d, '-', new SubtractConstantFunction(d), ParameterPosition.Right);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("-")]
		public RecordDataSource Subtract(double d, RecordDataSource o)
		{
			// The order of the operands matters here, so a different function is used.
			// SubtractFromConstantFunction computes constant minus record, so 10 minus a record
			// value of 3 gives 7.
			BinaryOperationResultRecordDataSource2 sbrds = new BinaryOperationResultRecordDataSource2
				(o, d, '-', new SubtractFromConstantFunction(d), ParameterPosition.Left);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("*")]
		public RecordDataSource Multiply(RecordDataSource o, double d)
		{
			BinaryOperationResultRecordDataSource2 sbrds = new BinaryOperationResultRecordDataSource2
				(o, d, '*', new MultiplyByConstantFunction(d), ParameterPosition.Right);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("*")]
		public RecordDataSource Multiply(double d, RecordDataSource o)
		{
			// Multiplication does not depend on order either, so MultiplyByConstantFunction is
			// reused and only the position changes.
			BinaryOperationResultRecordDataSource2 sbrds = new BinaryOperationResultRecordDataSource2
				(o, d, '*', new MultiplyByConstantFunction(d), ParameterPosition.Left);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("/")]
		public RecordDataSource Divide(RecordDataSource o, double d)
		{
			// Computes record divided by constant. For example, a record value of 8 divided by 4
			// gives 2.
			BinaryOperationResultRecordDataSource2 sbrds = new BinaryOperationResultRecordDataSource2
				(o, d, '/', new DivideByConstantFunction(d), ParameterPosition.Right);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("/")]
		public RecordDataSource Divide(double d, RecordDataSource o)
		{
			// DivideConstantFunction puts the constant in the numerator. For example, 4 divided by
			// a record value of 8 gives 0.5.
			BinaryOperationResultRecordDataSource2 sbrds = new BinaryOperationResultRecordDataSource2
				(o, d, '/', new DivideConstantFunction(d), ParameterPosition.Left);
			o.DecrementRefCount();
			return sbrds;
		}

		/// <summary>
		/// No node is built and no count is changed. The caller's reference simply passes through
		/// to the result.
		/// </summary>
		[OverrideFunctionName("+")]
		public RecordDataSource UnaryPlus(RecordDataSource o)
		{
			return o;
		}

		[OverrideFunctionName("-")]
		public RecordDataSource UnaryMinus(RecordDataSource o)
		{
			UnaryMinusResultRecordDataSource sbrds = new UnaryMinusResultRecordDataSource(o);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("()")]
		public RecordDataSource Parenthesis(RecordDataSource o)
		{
			// Unlike UnaryPlus, grouping wraps the operand in a node of its own even though the
			// value is the same.
			ParenthesisRecordDataSource sbrds = new ParenthesisRecordDataSource(o);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName(".")]
		public RecordDataSource FieldAccess(RecordDataSource src, IdentifierToken field)
		{
			// The identifier text is used for both name arguments of the field. The field is typed
			// as Price whatever name is given, so a.Volume gives a Price-typed field named Volume.
			RecordWithFieldDataSource sbrds = new RecordWithFieldDataSource(src, new RecordField
				(field.Value, field.Value, typeof(Price)));
			src.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName(">")]
		public BooleanDataSource GreaterThan(RecordDataSource o1, RecordDataSource o2)
		{
			// Comparison nodes carry the operator as a string, unlike arithmetic nodes, which use
			// a char.
			RecordBinaryOperationResultBooleanDataSource sbrds = new RecordBinaryOperationResultBooleanDataSource
				(o1, o2, ">", GreaterThanFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName(">")]
		public BooleanDataSource GreaterThan(RecordDataSource o, double d)
		{
			// The comparisons against a constant reuse the two-operand Instance functions. The
			// ParameterPosition tells which side of the operator the constant stands on.
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, ">", GreaterThanFunction.Instance, ParameterPosition.Right);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName(">")]
		public BooleanDataSource GreaterThan(double d, RecordDataSource o)
		{
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, ">", GreaterThanFunction.Instance, ParameterPosition.Left);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("<")]
		public BooleanDataSource LessThan(RecordDataSource o1, RecordDataSource o2)
		{
			RecordBinaryOperationResultBooleanDataSource sbrds = new RecordBinaryOperationResultBooleanDataSource
				(o1, o2, "<", LessThanFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("<")]
		public BooleanDataSource LessThan(RecordDataSource o, double d)
		{
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, "<", LessThanFunction.Instance, ParameterPosition.Right);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("<")]
		public BooleanDataSource LessThan(double d, RecordDataSource o)
		{
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, "<", LessThanFunction.Instance, ParameterPosition.Left);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName(">=")]
		public BooleanDataSource GreaterThanOrEqualTo(RecordDataSource o1, RecordDataSource
			 o2)
		{
			RecordBinaryOperationResultBooleanDataSource sbrds = new RecordBinaryOperationResultBooleanDataSource
				(o1, o2, ">=", GreaterThanOrEqualToFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName(">=")]
		public BooleanDataSource GreaterThanOrEqualTo(RecordDataSource o, double d)
		{
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, ">=", GreaterThanOrEqualToFunction.Instance, ParameterPosition.Right);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName(">=")]
		public BooleanDataSource GreaterThanOrEqualTo(double d, RecordDataSource o)
		{
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, ">=", GreaterThanOrEqualToFunction.Instance, ParameterPosition.Left);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("<=")]
		public BooleanDataSource LessThanOrEqualTo(RecordDataSource o1, RecordDataSource o2
			)
		{
			RecordBinaryOperationResultBooleanDataSource sbrds = new RecordBinaryOperationResultBooleanDataSource
				(o1, o2, "<=", LessThanOrEqualToFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("<=")]
		public BooleanDataSource LessThanOrEqualTo(RecordDataSource o, double d)
		{
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, "<=", LessThanOrEqualToFunction.Instance, ParameterPosition.Right);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("<=")]
		public BooleanDataSource LessThanOrEqualTo(double d, RecordDataSource o)
		{
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, "<=", LessThanOrEqualToFunction.Instance, ParameterPosition.Left);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("=")]
		public BooleanDataSource EqualTo(RecordDataSource o1, RecordDataSource o2)
		{
			RecordBinaryOperationResultBooleanDataSource sbrds = new RecordBinaryOperationResultBooleanDataSource
				(o1, o2, "=", EqualToFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("=")]
		public BooleanDataSource EqualTo(RecordDataSource o, double d)
		{
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, "=", EqualToFunction.Instance, ParameterPosition.Right);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("=")]
		public BooleanDataSource EqualTo(double d, RecordDataSource o)
		{
			RecordBinaryOperationResultBooleanDataSource2 sbrds = new RecordBinaryOperationResultBooleanDataSource2
				(o, d, "=", EqualToFunction.Instance, ParameterPosition.Left);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("AND")]
		public BooleanDataSource And(BooleanDataSource o1, BooleanDataSource o2)
		{
			// The logical operators accept only boolean sources. A bool literal reaches them
			// through Convert(bool).
			BinaryOperationResultBooleanDataSource sbrds = new BinaryOperationResultBooleanDataSource
				(o1, o2, "AND", AndFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("OR")]
		public BooleanDataSource Or(BooleanDataSource o1, BooleanDataSource o2)
		{
			BinaryOperationResultBooleanDataSource sbrds = new BinaryOperationResultBooleanDataSource
				(o1, o2, "OR", OrFunction.Instance);
			o1.DecrementRefCount();
			o2.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("NOT")]
		public BooleanDataSource Not(BooleanDataSource o)
		{
			// The NOT node wraps the operand's result. An undefined comparison gives false there,
			// so NOT of it gives true.
			UnaryNotResultBooleanDataSource sbrds = new UnaryNotResultBooleanDataSource(o);
			o.DecrementRefCount();
			return sbrds;
		}

		[OverrideFunctionName("()")]
		public BooleanDataSource Parenthesis(BooleanDataSource o)
		{
			// This is the boolean counterpart of the record Parenthesis: the operand is wrapped
			// and the caller's reference is released.
			ParenthesisBooleanDataSource sbrds = new ParenthesisBooleanDataSource(o);
			o.DecrementRefCount();
			return sbrds;
		}

		/// <summary>
		/// Returns its single operand unchanged.
		/// </summary>
		[Serializable]
		internal class PlusFunction : RecordComputeFunction
		{
			public static readonly RecordFunctions.PlusFunction Instance = new PlusFunction
				();

			public double Compute(double[] values)
			{
				return values[0];
			}
		}

		/// <summary>
		/// Negates its single operand; for example, 5 gives -5.
		/// </summary>
		[Serializable]
		internal class MinusFunction : RecordComputeFunction
		{
			public static readonly RecordFunctions.MinusFunction Instance = new MinusFunction
				();

			public double Compute(double[] values)
			{
				return -values[0];
			}
		}

		/// <summary>
		/// Reads exactly two entries, values[0] as the left operand and values[1] as the right.
		/// </summary>
		[Serializable]
		internal class AddFunction : RecordComputeFunction
		{
			public static readonly RecordFunctions.AddFunction Instance = new AddFunction(
				);

			public double Compute(double[] values)
			{
				return values[0] + values[1];
			}
		}

		[Serializable]
		internal class SubtractFunction : RecordComputeFunction
		{
			public static readonly RecordFunctions.SubtractFunction Instance = new SubtractFunction
				();

			public double Compute(double[] values)
			{
				return values[0] - values[1];
			}
		}

		[Serializable]
		internal class MultiplyFunction : RecordComputeFunction
		{
			public static readonly RecordFunctions.MultiplyFunction Instance = new MultiplyFunction
				();

			public double Compute(double[] values)
			{
				return values[0] * values[1];
			}
		}

		[Serializable]
		internal class DivideFunction : RecordComputeFunction
		{
			public static readonly RecordFunctions.DivideFunction Instance = new DivideFunction
				();

			/// <summary>
			/// Uses plain double division, so a divisor of 0 gives infinity or NaN instead of
			/// throwing. For example, 1/0 gives positive infinity and 0/0 gives NaN.
			/// </summary>
			public double Compute(double[] values)
			{
				return values[0] / values[1];
			}
		}

		/// <summary>
		/// Carries its constant in an instance field, so each call site makes a new instance, and
		/// that field is serialized along with it. Only values[0] is read.
		/// </summary>
		[Serializable]
		internal class AddConstantFunction : RecordComputeFunction
		{
			private readonly double myConstant;

			public AddConstantFunction(double constant)
			{
				myConstant = constant;
			}

			public double Compute(double[] values)
			{
				return values[0] + myConstant;
			}
		}

		[Serializable]
		internal class SubtractConstantFunction : RecordComputeFunction
		{
			private readonly double myConstant;

			public SubtractConstantFunction(double constant)
			{
				myConstant = constant;
			}

			public double Compute(double[] values)
			{
				return values[0] - myConstant;
			}
		}

		/// <summary>
		/// The operands are reversed compared with SubtractConstantFunction: the stored constant is
		/// the minuend.
		/// </summary>
		[Serializable]
		internal class SubtractFromConstantFunction : RecordComputeFunction
		{
			private readonly double myConstant;

			public SubtractFromConstantFunction(double constant)
			{
				myConstant = constant;
			}

			public double Compute(double[] values)
			{
				return myConstant - values[0];
			}
		}

		[Serializable]
		internal class MultiplyByConstantFunction : RecordComputeFunction
		{
			private readonly double myConstant;

			public MultiplyByConstantFunction(double constant)
			{
				myConstant = constant;
			}

			public double Compute(double[] values)
			{
				return values[0] * myConstant;
			}
		}

		[Serializable]
		internal class DivideByConstantFunction : RecordComputeFunction
		{
			private readonly double myConstant;

			public DivideByConstantFunction(double constant)
			{
				myConstant = constant;
			}

			public double Compute(double[] values)
			{
				return values[0] / myConstant;
			}
		}

		/// <summary>
		/// The stored constant is the dividend, so a record value of 0 gives infinity or NaN, as
		/// plain double division does.
		/// </summary>
		[Serializable]
		internal class DivideConstantFunction : RecordComputeFunction
		{
			private readonly double myConstant;

			public DivideConstantFunction(double constant)
			{
				myConstant = constant;
			}

			public double Compute(double[] values)
			{
				return myConstant / values[0];
			}
		}

		/// <summary>
		/// Value.IsDefined is checked for both operands before comparing. Undefined input makes the
		/// result false instead of taking part in the comparison.
		/// </summary>
		[Serializable]
		internal class GreaterThanFunction : BooleanComputeFunctionDoubleParams
		{
			public static readonly RecordFunctions.GreaterThanFunction Instance = new
				GreaterThanFunction();

			public bool Compute(double[] values)
			{
				// Because every undefined case returns false, both a > b and a <= b are false when
				// either side is undefined. A comparison and its opposite therefore are not always
				// complements of each other.
				if (!Value.IsDefined(values[0]) || !Value.IsDefined(values[1]))
					return false;
				return values[0] > values[1];
			}
		}

		/// <summary>
		/// Unlike the Instance comparisons, this one holds its threshold in a field and checks only
		/// values[0] for definedness.
		/// </summary>
		[Serializable]
		internal class GreaterThanConstantFunction : BooleanComputeFunctionDoubleParams
		{
			private readonly double myConstant;

			public GreaterThanConstantFunction(double constant)
			{
				myConstant = constant;
			}

			public bool Compute(double[] values)
			{
				if (!Value.IsDefined(values[0]))
					return false;
				return values[0] > myConstant;
			}
		}

		[Serializable]
		internal class GreaterThanOrEqualToFunction : BooleanComputeFunctionDoubleParams
		{
			public static readonly RecordFunctions.GreaterThanOrEqualToFunction Instance = new
				GreaterThanOrEqualToFunction();

			public bool Compute(double[] values)
			{
				if (!Value.IsDefined(values[0]) || !Value.IsDefined(values[1]))
					return false;
				return values[0] >= values[1];
			}
		}

		[Serializable]
		internal class LessThanFunction : BooleanComputeFunctionDoubleParams
		{
			public static readonly RecordFunctions.LessThanFunction Instance = new LessThanFunction
				();

			public bool Compute(double[] values)
			{
				if (!Value.IsDefined(values[0]) || !Value.IsDefined(values[1]))
					return false;
				return values[0] < values[1];
			}
		}

		[Serializable]
		internal class LessThanOrEqualToFunction : BooleanComputeFunctionDoubleParams
		{
			public static readonly RecordFunctions.LessThanOrEqualToFunction Instance = new
				LessThanOrEqualToFunction();

			public bool Compute(double[] values)
			{
				if (!Value.IsDefined(values[0]) || !Value.IsDefined(values[1]))
					return false;
				return values[0] <= values[1];
			}
		}

		/// <summary>
		/// Compares with exact double equality, so values that differ in the last bit are unequal.
		/// For example, 0.1 + 0.2 does not equal 0.3.
		/// </summary>
		[Serializable]
		internal class EqualToFunction : BooleanComputeFunctionDoubleParams
		{
			public static readonly RecordFunctions.EqualToFunction Instance = new EqualToFunction
				();

			public bool Compute(double[] values)
			{
				if (!Value.IsDefined(values[0]) || !Value.IsDefined(values[1]))
					return false;
				return values[0] == values[1];
			}
		}

		/// <summary>
		/// Both operands arrive already evaluated in the array, so &amp;&amp; only skips reading
		/// values[1]. There is no definedness check on bool operands.
		/// </summary>
		[Serializable]
		internal class AndFunction : BooleanComputeFunctionBooleanParams
		{
			public static readonly RecordFunctions.AndFunction Instance = new AndFunction();

			public bool Compute(bool[] values)
			{
				return values[0] && values[1];
			}
		}

		/// <summary>
		/// As with AndFunction, both entries have already been computed before Compute runs.
		/// </summary>
		[Serializable]
		internal class OrFunction : BooleanComputeFunctionBooleanParams
		{
			public static readonly RecordFunctions.OrFunction Instance = new OrFunction();

			public bool Compute(bool[] values)
			{
				return values[0] || values[1];
			}
		}
	}
}
