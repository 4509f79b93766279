/*
 * Turns parsed chart-expression pieces into data-source objects. The methods carry attributes
 * naming the operator or function they stand for, such as "+", ">", "AND", "INTERSECT" or "DAILY".
 * Aggregation modifiers pass a FunctionFinder through ChartDataSourceCreator for a chosen
 * Aggregation. Implicit conversions turn tokens, plain sources and booleans into the shapes the
 * operators take. Arithmetic and comparison operators come in overloads for chart–chart,
 * chart–constant and chart–record operands, and each builds a wrapper source around a small
 * serializable compute function. The only shared state is the kit and time-series properties,
 * which are used when building symbol sources; operators call DecrementRefCount on their inputs
 * once the result has been built.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

using Param=CommonUtility.Param;

using FS=DalleZo;
using DalleZo;
using DalleZo.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.BooleanExpressions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Functions;

using CBOBDS = DalleZo.Avalanche.Charts.Expressions.ChartBinaryOperationResultBooleanDataSource;
using CBOBDS2 = DalleZo.Avalanche.Charts.Expressions.ChartBinaryOperationResultBooleanDataSource2;
using CBOBDS3 = DalleZo.Avalanche.Charts.Expressions.ChartBinaryOperationResultBooleanDataSource3;
using BOBDS = DalleZo.Avalanche.BooleanExpressions.BinaryOperationResultBooleanDataSource;

namespace DalleZo.Avalanche.Charts.Expressions
{
    /// <summary>
    /// Instance methods rather than static ones, because the symbol conversions need the kit and
    /// time-series properties given at construction. Several methods share a name across overloads
    /// and differ only in operand types, so the operand shapes decide which one applies.
    /// </summary>
    public class DataSourceFunctions
    {
        /// <summary>
        /// Passed to every SymbolChartDataSource built from a symbol token; fixed for the object's
        /// lifetime.
        /// </summary>
        private readonly Kit myKit;
        /// <summary>
        /// Also passed to every SymbolChartDataSource built here; it is stored without a null
        /// check, unlike the kit.
        /// </summary>
        private readonly TimeSeriesProperties myTimeSeriesProperties;

        /// <summary>
        /// Only the kit goes through Param.NotNull; a null timeSeriesProperties is accepted and
        /// stored as is.
        /// </summary>
        public DataSourceFunctions( Kit kit, TimeSeriesProperties timeSeriesProperties )
        {
            Param.NotNull(kit);

            myKit = kit;
            myTimeSeriesProperties = timeSeriesProperties;
        }

        /// <summary>
        /// Shared body of every aggregation modifier below. A finder that is not a
        /// FunctionCollection, including a null finder (null is never "is" any type), comes back
        /// unchanged. A FunctionCollection is handed to ChartDataSourceCreator along with the
        /// aggregation, and whatever finder that returns is used instead.
        /// </summary>
        private FunctionFinder AggregationModifierImpl( FunctionFinder finder, Aggregation ag )
        {
            if( !( finder is FunctionCollection ) )
            {
                return finder;
            }
            // The "is" test above guarantees the "as" cast here is not null.
            return ChartDataSourceCreator.GetAggregationModifierExpressionFunctions( finder as FunctionCollection, ag );
        }
        /// <summary>
        /// Tick through Annually differ only in the Aggregation value they pass. Each is tagged
        /// with an upper-case name for expressions and a display name.
        /// </summary>
        [AggregationModifier]
        [OverrideFunctionName("TICK")]
        [FunctionDisplayName("Tick")]
        public FunctionFinder Tick( FunctionFinder finder )
        {
            return AggregationModifierImpl( finder, Aggregation.Tick );
        }
        [AggregationModifier]
        [OverrideFunctionName("DAILY")]
        [FunctionDisplayName("Daily")]
        public FunctionFinder Daily( FunctionFinder finder )
        {
            return AggregationModifierImpl( finder, Aggregation.Daily );
        }
        [AggregationModifier]
        [OverrideFunctionName("WEEKLY")]
        [FunctionDisplayName("Weekly")]
        public FunctionFinder Weekly( FunctionFinder finder )
        {
            return AggregationModifierImpl( finder, Aggregation.Weekly );
        }
        [AggregationModifier]
        [OverrideFunctionName("MONTHLY")]
        [FunctionDisplayName("Monthly")]
        public FunctionFinder Monthly( FunctionFinder finder )
        {
            return AggregationModifierImpl( finder, Aggregation.Monthly);
        }
        [AggregationModifier]
        [OverrideFunctionName("QUARTERLY")]
        [FunctionDisplayName("Quarterly")]
        public FunctionFinder Quarterly( FunctionFinder finder )
        {
            return AggregationModifierImpl( finder, Aggregation.Quarterly);
        }
        [AggregationModifier]
        [OverrideFunctionName("SEMIANNUALLY")]
        [FunctionDisplayName("Semiannually")]
        public FunctionFinder Semiannually( FunctionFinder finder )
        {
            return AggregationModifierImpl( finder, Aggregation.Semiannually);
        }
        [AggregationModifier]
        [OverrideFunctionName("ANNUALLY")]
        [FunctionDisplayName("Annually")]
        public FunctionFinder Annually( FunctionFinder finder )
        {
            return AggregationModifierImpl( finder, Aggregation.Annually);
        }
        /// <summary>
        /// The only modifier that takes an argument: the interval length in minutes, so an
        /// expression like INTRADAY(...,5) becomes a five-minute Intraday aggregation. No range
        /// check is done here on minutes.
        /// </summary>
        [AggregationModifier]
        [OverrideFunctionName("INTRADAY")]
        [FunctionDisplayName("Intraday")]
        public FunctionFinder Intraday( FunctionFinder finder, int minutes )
        {
            // The null alignment is cast to IntradayAlignment so that the null argument has a type
            // when the constructor is chosen.
            Aggregation ag = new Aggregation( AggregationType.Intraday, minutes, (IntradayAlignment)null );
            return AggregationModifierImpl( finder, ag );
        }

        /// <summary>
        /// Named Convert1 rather than Convert because Convert2 takes the same SymbolToken and C#
        /// cannot overload on return type alone. The token's text becomes a SymbolName and the new
        /// source is returned without any DecrementRefCount, unlike Convert2.
        /// </summary>
        [ImplicitConversion]
        public SymbolChartDataSource Convert1( SymbolToken t )
        {
            return new SymbolChartDataSource( new SymbolName( t.Value ), myTimeSeriesProperties, myKit );
        }
        /// <summary>
        /// Builds one SymbolChartDataSource per token, keeping token order. An empty array yields
        /// an empty array, and a null array throws on tokens.Length.
        /// </summary>
        [ImplicitConversion]
        public ChartDataSource[] Convert( SymbolToken[] tokens )
        {
            ChartDataSource[] dataSources = new ChartDataSource[ tokens.Length ];
            // The != bound works because i starts at zero and rises by one, so it stops exactly at
            // Length.
            for( int i=0; i!=tokens.Length; ++i )
            {
                dataSources[i] = new SymbolChartDataSource( new SymbolName( tokens[i].Value ), myTimeSeriesProperties, myKit );
            }
            return dataSources;
        }
        /// <summary>
        /// Returns only the raw text of each token, in order, without building any data source; a
        /// SymbolToken array can therefore become either sources or strings depending on which
        /// parameter type is wanted.
        /// </summary>
        [ImplicitConversion]
        public String[] Convert1( SymbolToken[] tokens )
        {
            String[] terms = new string[ tokens.Length ];
            for( int i=0; i!=tokens.Length; ++i )
            {
                terms[i] = tokens[i].Value;
            }
            return terms;
        }
        /// <summary>
        /// Pairs a new symbol source with StandardFields.DefaultDoubleField, so a bare symbol can
        /// act as a single numeric series in arithmetic.
        /// </summary>
        [ImplicitConversion]
        public ChartDataSourceAndField Convert2( SymbolToken t )
        {
            SymbolChartDataSource ds = new SymbolChartDataSource( new SymbolName( t.Value ), myTimeSeriesProperties, myKit );
            ChartDataSourceAndField dsaf = new ChartDataSourceAndField( ds, StandardFields.DefaultDoubleField );
            // The symbol source is built here and then decremented once the pair has been made
            // from it, so the method returns only the pair.
            ds.DecrementRefCount();
            return dsaf;
        }
        /// <summary>
        /// Same pairing as Convert2 but for a source that already exists: the input's count is
        /// decremented after the pair is built, so the caller's reference is consumed.
        /// </summary>
        [ImplicitConversion]
        public ChartDataSourceAndField Convert( ChartDataSource ds )
        {
            ChartDataSourceAndField dsaf = new ChartDataSourceAndField( ds, StandardFields.DefaultDoubleField );
            ds.DecrementRefCount();
            return dsaf;
        }
        /// <summary>
        /// Opposite direction: takes the source back out of the pair and then decrements the pair.
        /// The source taken out is returned without a matching decrement.
        /// </summary>
        [ImplicitConversion]
        public ChartDataSource Convert( ChartDataSourceAndField dsaf )
        {
            ChartDataSource ds = dsaf.GetDataSource();
            dsaf.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// An identifier converts to its raw text, with no lookup.
        /// </summary>
        [ImplicitConversion]
        public String Convert( IdentifierToken token )
        {
            return token.Value;
        }
        /// <summary>
        /// Lets the literals true and false stand where a BooleanDataSource is expected.
        /// </summary>
        [ImplicitConversion]
        public BooleanConstantDataSource Convert( bool val )
        {
            return new BooleanConstantDataSource( val );
        }

        /// <summary>
        /// The "," operator attaches a number of decimal places to a series, for example x,2 for
        /// two places. The series is decremented once the override source has been built over it.
        /// </summary>
        [OverrideFunctionName(",")]
        public ChartDataSource OverrideFormatDef( ChartDataSourceAndField o, int decimalPlaces )
        {
            FormatDefOverrideChartDataSource ds = new FormatDefOverrideChartDataSource( o, decimalPlaces );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// The "|" operator joins two series into one composite source; both inputs are decremented
        /// after the composite has been built.
        /// </summary>
        [OverrideFunctionName("|")]
        public ChartDataSource Compose( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            CompositeChartDataSource ds = new CompositeChartDataSource( o1, o2 );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Per-point arithmetic for the chart–chart and chart–record "+" overloads. values[0] is
        /// the left operand and values[1] the right; the DateTime is ignored.
        /// </summary>
        [Serializable]
        private class AddFunction : TimeSeriesComputeFunction
        {
            /// <summary>
            /// A single stateless instance is shared by every "+" source built here, since it holds
            /// no per-operation data.
            /// </summary>
            public readonly static AddFunction Instance = new AddFunction();
            public double Compute( double[] values, DateTime at )
            {
                return values[0] + values[1];
            }
        }
        /// <summary>
        /// Chart–chart addition. The '+' char is handed to the result together with the compute
        /// function. Both operands are decremented only after the result has been built, and the
        /// same order is kept in every operator below.
        /// </summary>
        [OverrideFunctionName("+")]
        public ChartDataSource Add( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            BinaryOperationResultChartDataSource ds = new BinaryOperationResultChartDataSource( o1, o2, '+', AddFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Order matters here: the result is values[0] - values[1], so the left operand must come
        /// first.
        /// </summary>
        [Serializable]
        private class SubtractFunction : TimeSeriesComputeFunction
        {
            public readonly static SubtractFunction Instance = new SubtractFunction();
            public double Compute( double[] values, DateTime at )
            {
                return values[0] - values[1];
            }
        }
        [OverrideFunctionName("-")]
        public ChartDataSource Subtract( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            BinaryOperationResultChartDataSource ds = new BinaryOperationResultChartDataSource( o1, o2, '-', SubtractFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Stateless per-point product shared by the chart–chart and chart–record "*" overloads.
        /// </summary>
        [Serializable]
        private class MultiplyFunction : TimeSeriesComputeFunction
        {
            public readonly static MultiplyFunction Instance = new MultiplyFunction();
            public double Compute( double[] values, DateTime at )
            {
                return values[0] * values[1];
            }
        }
        [OverrideFunctionName("*")]
        public ChartDataSource Multiply( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            BinaryOperationResultChartDataSource ds = new BinaryOperationResultChartDataSource( o1, o2, '*', MultiplyFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Division that gives NaN instead of an infinity when the divisor is exactly zero. For
        /// example 6 and 3 give 2, while 6 and 0, or 0 and 0, give NaN.
        /// </summary>
        [Serializable]
        private class DivideFunction : TimeSeriesComputeFunction
        {
            public readonly static DivideFunction Instance = new DivideFunction();
            public double Compute( double[] values, DateTime at )
            {
                double d = values[1];
                // Only an exact 0.0 is caught; a tiny non-zero divisor still divides and can give
                // a very large result.
                if( d == 0.0 )
                {
                    return Double.NaN;
                }
                return values[0] / d;
            }
        }
        /// <summary>
        /// Chart–chart division; per-point results come from DivideFunction, so a zero right-hand
        /// value gives NaN at that point.
        /// </summary>
        [OverrideFunctionName("/")]
        public ChartDataSource Divide( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            BinaryOperationResultChartDataSource ds = new BinaryOperationResultChartDataSource( o1, o2, '/', DivideFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// The "." operator picks a named field from a source, as in src.Close. The field is built
        /// from the identifier's text with type double, so any field read this way is treated as
        /// numeric. The source is decremented after the pair holds it.
        /// </summary>
        [OverrideFunctionName(".")]
        public ChartDataSourceAndField FieldAccess( ChartDataSource src, IdentifierToken field )
        {
            ChartDataSourceAndField result = new ChartDataSourceAndField( src, new TimeSeriesField( field.Value, typeof(double), false, "" ) );
            src.DecrementRefCount();
            return result;
        }
        /// <summary>
        /// Unlike the shared stateless functions, this one holds the constant, so each
        /// chart–constant "+" gets its own instance. It reads only values[0], the single series
        /// value.
        /// </summary>
        [Serializable]
        private class AddConstantFunction : TimeSeriesComputeFunction
        {
            private readonly double myConstant;
            public AddConstantFunction( double constant )
            {
                myConstant = constant;
            }
            public double Compute( double[] values, DateTime at )
            {
                return values[0] + myConstant;
            }
        }
        /// <summary>
        /// Series plus constant. The constant is passed both to the source (with
        /// ParameterPosition.Right, marking it as the right operand) and to the compute function
        /// that does the arithmetic.
        /// </summary>
        [OverrideFunctionName("+")]
        public ChartDataSource Add( ChartDataSourceAndField o, double d )
        {
            BinaryOperationResultChartDataSource2 ds = new BinaryOperationResultChartDataSource2( o, d, '+', new AddConstantFunction( d ), ParameterPosition.Right );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Constant plus series uses the same AddConstantFunction, since addition gives the same
        /// sum either way; only ParameterPosition.Left differs, marking the constant as the left
        /// operand.
        /// </summary>
        [OverrideFunctionName("+")]
        public ChartDataSource Add( double d, ChartDataSourceAndField o )
        {
            BinaryOperationResultChartDataSource2 ds = new BinaryOperationResultChartDataSource2( o, d, '+', new AddConstantFunction( d ), ParameterPosition.Left );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Series plus a record source. The chart operand is always passed first and the record
        /// second, whichever side the record was written on; ParameterPosition.Right says the
        /// record was on the right. Both inputs are decremented after construction.
        /// </summary>
        [OverrideFunctionName("+")]
        public ChartDataSource Add( ChartDataSourceAndField o, RecordDataSource r )
        {
            BinaryOperationResultChartDataSource3 ds = new BinaryOperationResultChartDataSource3( o, r, '+', AddFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Same constructor order as the overload above, but with ParameterPosition.Left because
        /// the record appeared on the left.
        /// </summary>
        [OverrideFunctionName("+")]
        public ChartDataSource Add( RecordDataSource r, ChartDataSourceAndField o )
        {
            BinaryOperationResultChartDataSource3 ds = new BinaryOperationResultChartDataSource3( o, r, '+', AddFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Series minus constant: values[0] - constant. For example a value of 10 and a constant of
        /// 3 give 7.
        /// </summary>
        [Serializable]
        private class SubtractConstantFunction : TimeSeriesComputeFunction
        {
            private readonly double myConstant;
            public SubtractConstantFunction( double constant )
            {
                myConstant = constant;
            }
            public double Compute( double[] values, DateTime at )
            {
                return values[0] - myConstant;
            }
        }
        /// <summary>
        /// Constant minus series, the mirror case: constant - values[0]. For example a constant of
        /// 10 and a value of 3 give 7, where SubtractConstantFunction would give -7. Subtraction is
        /// not commutative, so it needs its own function, unlike "+" and "*".
        /// </summary>
        [Serializable]
        private class SubtractFromConstantFunction : TimeSeriesComputeFunction
        {
            private readonly double myConstant;
            public SubtractFromConstantFunction( double constant )
            {
                myConstant = constant;
            }
            public double Compute( double[] values, DateTime at )
            {
                return myConstant - values[0];
            }
        }
        /// <summary>
        /// x - d; the constant goes right and SubtractConstantFunction does the per-point work.
        /// </summary>
        [OverrideFunctionName("-")]
        public ChartDataSource Subtract( ChartDataSourceAndField o, double d )
        {
            BinaryOperationResultChartDataSource2 ds = new BinaryOperationResultChartDataSource2( o, d, '-', new SubtractConstantFunction( d ), ParameterPosition.Right );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// d - x; the left position goes together with the reversed function
        /// SubtractFromConstantFunction.
        /// </summary>
        [OverrideFunctionName("-")]
        public ChartDataSource Subtract( double d, ChartDataSourceAndField o )
        {
            BinaryOperationResultChartDataSource2 ds = new BinaryOperationResultChartDataSource2( o, d, '-', new SubtractFromConstantFunction( d ), ParameterPosition.Left );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Chart–record subtraction shares SubtractFunction with chart–chart; ParameterPosition
        /// tells the source which side the record is on, and with it the order of the two operands.
        /// </summary>
        [OverrideFunctionName("-")]
        public ChartDataSource Subtract( ChartDataSourceAndField o, RecordDataSource r )
        {
            BinaryOperationResultChartDataSource3 ds = new BinaryOperationResultChartDataSource3( o, r, '-', SubtractFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("-")]
        public ChartDataSource Subtract( RecordDataSource r, ChartDataSourceAndField o )
        {
            BinaryOperationResultChartDataSource3 ds = new BinaryOperationResultChartDataSource3( o, r, '-', SubtractFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// One constant-holding product function serves both sides, because multiplication is
        /// commutative.
        /// </summary>
        [Serializable]
        private class MultiplyByConstantFunction : TimeSeriesComputeFunction
        {
            private readonly double myConstant;
            public MultiplyByConstantFunction( double constant )
            {
                myConstant = constant;
            }
            public double Compute( double[] values, DateTime at )
            {
                return values[0] * myConstant;
            }
        }
        [OverrideFunctionName("*")]
        public ChartDataSource Multiply( ChartDataSourceAndField o, double d )
        {
            BinaryOperationResultChartDataSource2 ds = new BinaryOperationResultChartDataSource2( o, d, '*', new MultiplyByConstantFunction( d ), ParameterPosition.Right );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("*")]
        public ChartDataSource Multiply( double d, ChartDataSourceAndField o )
        {
            BinaryOperationResultChartDataSource2 ds = new BinaryOperationResultChartDataSource2( o, d, '*', new MultiplyByConstantFunction( d ), ParameterPosition.Left );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("*")]
        public ChartDataSource Multiply( ChartDataSourceAndField o, RecordDataSource r )
        {
            BinaryOperationResultChartDataSource3 ds = new BinaryOperationResultChartDataSource3( o, r, '*', MultiplyFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("*")]
        public ChartDataSource Multiply( RecordDataSource r, ChartDataSourceAndField o )
        {
            BinaryOperationResultChartDataSource3 ds = new BinaryOperationResultChartDataSource3( o, r, '*', MultiplyFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Series divided by a constant. The zero test is on the constant, so a zero constant makes
        /// every point NaN; for example 8 / 2 gives 4 and 8 / 0 gives NaN.
        /// </summary>
        [Serializable]
        private class DivideByConstantFunction : TimeSeriesComputeFunction
        {
            private readonly double myConstant;
            public DivideByConstantFunction( double constant )
            {
                myConstant = constant;
            }
            public double Compute( double[] values, DateTime at )
            {
                // Checked on every call rather than once in the constructor, so a zero constant
                // still builds a source and only its values become NaN.
                if( myConstant == 0.0 )
                {
                    return Double.NaN;
                }
                return values[0] / myConstant;
            }
        }
        /// <summary>
        /// Constant divided by series: constant / values[0]. For example 12 / 4 gives 3, and a zero
        /// series value gives NaN at that point only.
        /// </summary>
        [Serializable]
        private class DivideConstantFunction : TimeSeriesComputeFunction
        {
            private readonly double myConstant;
            public DivideConstantFunction( double constant )
            {
                myConstant = constant;
            }
            public double Compute( double[] values, DateTime at )
            {
                double d = values[0];
                if( d == 0.0 )
                {
                    return Double.NaN;
                }
                return myConstant / d;
            }
        }
        /// <summary>
        /// x / d: DivideByConstantFunction with the constant on the right.
        /// </summary>
        [OverrideFunctionName("/")]
        public ChartDataSource Divide( ChartDataSourceAndField o, double d )
        {
            BinaryOperationResultChartDataSource2 ds = new BinaryOperationResultChartDataSource2( o, d, '/', new DivideByConstantFunction( d ), ParameterPosition.Right );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// d / x: DivideConstantFunction with the constant on the left; the two positions need
        /// different functions because division is not commutative.
        /// </summary>
        [OverrideFunctionName("/")]
        public ChartDataSource Divide( double d, ChartDataSourceAndField o )
        {
            BinaryOperationResultChartDataSource2 ds = new BinaryOperationResultChartDataSource2( o, d, '/', new DivideConstantFunction( d ), ParameterPosition.Left );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Chart–record division reuses DivideFunction, so a zero divisor at a point gives NaN
        /// whichever side the record is on.
        /// </summary>
        [OverrideFunctionName("/")]
        public ChartDataSource Divide( ChartDataSourceAndField o, RecordDataSource r )
        {
            BinaryOperationResultChartDataSource3 ds = new BinaryOperationResultChartDataSource3( o, r, '/', DivideFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("/")]
        public ChartDataSource Divide( RecordDataSource r, ChartDataSourceAndField o )
        {
            BinaryOperationResultChartDataSource3 ds = new BinaryOperationResultChartDataSource3( o, r, '/', DivideFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Identity compute function: it returns the first value untouched.
        /// </summary>
        [Serializable]
        internal class PlusFunction : TimeSeriesComputeFunction
        {
            public readonly static PlusFunction Instance = new PlusFunction();
            public double Compute( double[] values, DateTime at )
            {
                return values[0];
            }
        }
        /// <summary>
        /// Unary "+" hands back its operand as it came: no wrapper and no DecrementRefCount, so +x
        /// is the same object as x.
        /// </summary>
        [OverrideFunctionName("+")]
        public ChartDataSourceAndField UnaryPlus( ChartDataSourceAndField o )
        {
            return o;
        }
        /// <summary>
        /// Unary "-" wraps the series and returns it as a new pair over the wrapper's own default
        /// field.
        /// </summary>
        [OverrideFunctionName("-")]
        public ChartDataSourceAndField UnaryMinus( ChartDataSourceAndField o )
        {
            UnaryMinusResultChartDataSource ds = new UnaryMinusResultChartDataSource( o );
            // The pair uses the field the wrapper supplies rather than the input's field.
            ChartDataSourceAndField dsaf = new ChartDataSourceAndField( ds, ds.DefaultField );
            // Two decrements: the intermediate wrapper after the pair has been built from it, and
            // the input operand after the wrapper has been built over it.
            ds.DecrementRefCount();
            o.DecrementRefCount();
            return dsaf;
        }
        /// <summary>
        /// Keeps explicit brackets as their own source so that grouping in a chart expression
        /// survives; it follows the same wrapper, pair, then two-decrement order as UnaryMinus.
        /// </summary>
        [OverrideFunctionName("()")]
        public ChartDataSourceAndField Parenthesis( ChartDataSourceAndField o )
        {
            ParenthesisChartDataSource ds = new ParenthesisChartDataSource( o );
            ChartDataSourceAndField dsaf = new ChartDataSourceAndField( ds, ds.DefaultField );
            ds.DecrementRefCount();
            o.DecrementRefCount();
            return dsaf;
        }
        /// <summary>
        /// The "()" name is shared with Parenthesis, but this overload takes a plain source and an
        /// int, so x(3) means indexing rather than grouping. It turns a chart source into a record
        /// source for the given index, which can then stand in the chart–record operator overloads.
        /// </summary>
        [OverrideFunctionName("()")]
        public ChartDataSourceBasedRecordDataSource Indexer( ChartDataSource o, int index )
        {
            ChartDataSourceBasedRecordDataSource ds = new ChartDataSourceBasedRecordDataSource( o, index );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Not tied to an operator name; wraps a series in a modifier named by the string, then
        /// pairs it with the wrapper's default field and decrements both the wrapper and the input,
        /// like UnaryMinus.
        /// </summary>
        public ChartDataSourceAndField ModifierShim( string modifierName, ChartDataSourceAndField o )
        {
            ModifierChartDataSource ds = new ModifierChartDataSource( modifierName, o );
            ChartDataSourceAndField dsaf = new ChartDataSourceAndField( ds, ds.DefaultField );
            ds.DecrementRefCount();
            o.DecrementRefCount();
            return dsaf;
        }
        /// <summary>
        /// Record version of the shim: no pairing step, so only the input is decremented.
        /// </summary>
        public RecordDataSource ModifierShim( string modifierName, RecordDataSource o )
        {
            DalleZo.Avalanche.RecordFunctions.ModifierRecordDataSource ds = new DalleZo.Avalanche.RecordFunctions.ModifierRecordDataSource( modifierName, o );
            o.DecrementRefCount();
            return ds;
        }

        /// <summary>
        /// Shared by the chart–chart, chart–constant and chart–record "&gt;" overloads. Any
        /// comparison that involves NaN (for example a point where a zero division occurred) is
        /// false.
        /// </summary>
        [Serializable]
        internal class GreaterThanFunction : BooleanComputeFunctionDoubleParams
        {
            public readonly static GreaterThanFunction Instance = new GreaterThanFunction();
            public bool Compute( double[] values )
            {
                return values[0] > values[1];
            }
        }
        /// <summary>
        /// Chart–chart "&gt;" goes through the CBOBDS alias; unlike the arithmetic operators the
        /// symbol is passed as a string, not a char.
        /// </summary>
        [OverrideFunctionName(">")]
        public BooleanDataSource GreaterThan( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            CBOBDS ds = new CBOBDS( o1, o2, ">", GreaterThanFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// The constant overloads share one stateless comparison function; the constant is handed
        /// to the source with a position, not stored in the function.
        /// </summary>
        [OverrideFunctionName(">")]
        public BooleanDataSource GreaterThan( ChartDataSourceAndField o, double d )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, ">", GreaterThanFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName(">")]
        public BooleanDataSource GreaterThan( double d, ChartDataSourceAndField o )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, ">", GreaterThanFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Chart operand first, record second, with the position marking the record's side, as in
        /// the arithmetic overloads.
        /// </summary>
        [OverrideFunctionName(">")]
        public BooleanDataSource GreaterThan( ChartDataSourceAndField o, RecordDataSource r )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, ">", GreaterThanFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName(">")]
        public BooleanDataSource GreaterThan( RecordDataSource r, ChartDataSourceAndField o )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, ">", GreaterThanFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// "&gt;=" keeps the same five overloads; only the compute function and symbol differ.
        /// </summary>
        [Serializable]
        internal class GreaterThanOrEqualToFunction : BooleanComputeFunctionDoubleParams
        {
            public readonly static GreaterThanOrEqualToFunction Instance = new GreaterThanOrEqualToFunction();
            public bool Compute( double[] values )
            {
                return values[0] >= values[1];
            }
        }
        [OverrideFunctionName(">=")]
        public BooleanDataSource GreaterThanOrEqualTo( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            CBOBDS ds = new CBOBDS( o1, o2, ">=", GreaterThanOrEqualToFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName(">=")]
        public BooleanDataSource GreaterThanOrEqualTo( ChartDataSourceAndField o, double d )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, ">=", GreaterThanOrEqualToFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName(">=")]
        public BooleanDataSource GreaterThanOrEqualTo( double d, ChartDataSourceAndField o )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, ">=", GreaterThanOrEqualToFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName(">=")]
        public BooleanDataSource GreaterThanOrEqualTo( ChartDataSourceAndField o, RecordDataSource r )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, ">=", GreaterThanOrEqualToFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName(">=")]
        public BooleanDataSource GreaterThanOrEqualTo( RecordDataSource r, ChartDataSourceAndField o )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, ">=", GreaterThanOrEqualToFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Strict "&lt;" on values[0] against values[1].
        /// </summary>
        [Serializable]
        internal class LessThanFunction : BooleanComputeFunctionDoubleParams
        {
            public readonly static LessThanFunction Instance = new LessThanFunction();
            public bool Compute( double[] values )
            {
                return values[0] < values[1];
            }
        }
        [OverrideFunctionName("<")]
        public BooleanDataSource LessThan( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            CBOBDS ds = new CBOBDS( o1, o2, "<", LessThanFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("<")]
        public BooleanDataSource LessThan( ChartDataSourceAndField o, double d )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, "<", LessThanFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("<")]
        public BooleanDataSource LessThan( double d, ChartDataSourceAndField o )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, "<", LessThanFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("<")]
        public BooleanDataSource LessThan( ChartDataSourceAndField o, RecordDataSource r )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, "<", LessThanFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("<")]
        public BooleanDataSource LessThan( RecordDataSource r, ChartDataSourceAndField o )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, "<", LessThanFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// "&lt;=" mirrors "&gt;=" with the same overload set.
        /// </summary>
        [Serializable]
        internal class LessThanOrEqualToFunction : BooleanComputeFunctionDoubleParams
        {
            public readonly static LessThanOrEqualToFunction Instance = new LessThanOrEqualToFunction();
            public bool Compute( double[] values )
            {
                return values[0] <= values[1];
            }
        }
        [OverrideFunctionName("<=")]
        public BooleanDataSource LessThanOrEqualTo( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            CBOBDS ds = new CBOBDS( o1, o2, "<=", LessThanOrEqualToFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("<=")]
        public BooleanDataSource LessThanOrEqualTo( ChartDataSourceAndField o, double d )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, "<=", LessThanOrEqualToFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("<=")]
        public BooleanDataSource LessThanOrEqualTo( double d, ChartDataSourceAndField o )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, "<=", LessThanOrEqualToFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("<=")]
        public BooleanDataSource LessThanOrEqualTo( ChartDataSourceAndField o, RecordDataSource r )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, "<=", LessThanOrEqualToFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("<=")]
        public BooleanDataSource LessThanOrEqualTo( RecordDataSource r, ChartDataSourceAndField o )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, "<=", LessThanOrEqualToFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Exact double equality: for example 0.1 + 0.2 does not equal 0.3, and NaN never equals
        /// anything, NaN included.
        /// </summary>
        [Serializable]
        internal class EqualToFunction : BooleanComputeFunctionDoubleParams
        {
            public readonly static EqualToFunction Instance = new EqualToFunction();
            public bool Compute( double[] values )
            {
                return values[0] == values[1];
            }
        }
        /// <summary>
        /// The operator symbol is a single "=", not "==".
        /// </summary>
        [OverrideFunctionName("=")]
        public BooleanDataSource EqualTo( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            CBOBDS ds = new CBOBDS( o1, o2, "=", EqualToFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("=")]
        public BooleanDataSource EqualTo( ChartDataSourceAndField o, double d )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, "=", EqualToFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("=")]
        public BooleanDataSource EqualTo( double d, ChartDataSourceAndField o )
        {
            CBOBDS2 ds = new CBOBDS2( o, d, "=", EqualToFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("=")]
        public BooleanDataSource EqualTo( ChartDataSourceAndField o,  RecordDataSource r )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, "=", EqualToFunction.Instance, ParameterPosition.Right );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("=")]
        public BooleanDataSource EqualTo( RecordDataSource r, ChartDataSourceAndField o )
        {
            CBOBDS3 ds = new CBOBDS3( o, r, "=", EqualToFunction.Instance, ParameterPosition.Left );
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }

        /// <summary>
        /// Logical AND over two boolean values at each point.
        /// </summary>
        [Serializable]
        internal class AndFunction : BooleanComputeFunctionBooleanParams
        {
            public readonly static AndFunction Instance = new AndFunction();
            public bool Compute( bool[] values )
            {
                return values[0] && values[1];
            }
        }
        /// <summary>
        /// The BOBDS alias (from BooleanExpressions, not Charts) takes two boolean sources; both
        /// are decremented after the result is built.
        /// </summary>
        [OverrideFunctionName("AND")]
        public BooleanDataSource And( BooleanDataSource o1, BooleanDataSource o2 )
        {
            BOBDS ds = new BOBDS( o1, o2, "AND", AndFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Logical OR over two boolean values at each point.
        /// </summary>
        [Serializable]
        internal class OrFunction : BooleanComputeFunctionBooleanParams
        {
            public readonly static OrFunction Instance = new OrFunction();
            public bool Compute( bool[] values )
            {
                return values[0] || values[1];
            }
        }
        [OverrideFunctionName("OR")]
        public BooleanDataSource Or( BooleanDataSource o1, BooleanDataSource o2 )
        {
            BOBDS ds = new BOBDS( o1, o2, "OR", OrFunction.Instance );
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// NOT wraps one boolean source and consumes its reference.
        /// </summary>
        [OverrideFunctionName("NOT")]
        public BooleanDataSource Not( BooleanDataSource o )
        {
            UnaryNotResultBooleanDataSource ds = new UnaryNotResultBooleanDataSource( o );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Boolean form of "()": same name as the chart overloads, picked by the BooleanDataSource
        /// parameter type.
        /// </summary>
        [OverrideFunctionName("()")]
        public BooleanDataSource Parenthesis( BooleanDataSource o )
        {
            ParenthesisBooleanDataSource ds = new ParenthesisBooleanDataSource( o );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Boolean form of the modifier shim: wraps by name and decrements the input.
        /// </summary>
        public BooleanDataSource ModifierShim( string modifierName, BooleanDataSource o )
        {
            ModifierBooleanDataSource ds = new ModifierBooleanDataSource( modifierName, o );
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Detects a crossing of two series. It implements both the value-only and the
        /// value-with-time interfaces, so a source can call either form. Indices 0 and 2 belong to
        /// the left series and 1 and 3 to the right one; 0/1 is one pair of points and 2/3 the
        /// other.
        /// </summary>
        [Serializable]
        internal class IntersectFunction : BooleanComputeFunctionDoubleAndTimeParams, BooleanComputeFunctionDoubleParams
        {
            public readonly static IntersectFunction Instance = new IntersectFunction();
            public bool Compute( double[] values )
            {
                // Any count other than four values gives false rather than an index error.
                if( values.Length != 4 )
                {
                    return false;
                }
                // True when left is strictly above right at points 0/1 but not above at points
                // 2/3. For example 5 against 4 and then 3 against 4 gives true; equal values at
                // 0/1 give false.
                if( values[0] > values[1] &&
                    values[2] <= values[3] )
                {
                    return true;
                }
                // The mirror case: left strictly below at 0/1 and not below at 2/3.
                if( values[0] < values[1] &&
                    values[2] >= values[3] )
                {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Time-aware form. It fits a line through each series' two points and compares the
            /// lines at two shared instants, so points sampled at different times are compared at
            /// the same moment.
            /// </summary>
            public bool Compute( double[] values, DateTime[] times )
            {
                // A point stamped DateTime.MinValue makes the test false.
                if( times[0] == DateTime.MinValue ||
                    times[1] == DateTime.MinValue ||
                    times[2] == DateTime.MinValue ||
                    times[3] == DateTime.MinValue )
                {
                    return false;
                }
                // Needs points 0 and 1 to lie no earlier than the other series' points 3 and 2, so
                // that both lines cover the interval between the two instants below.
                if( times[0] < times[3] ||
                    times[2] > times[1] )
                {
                    return false;
                }

                // lastAt is the later of the two earlier timestamps and firstAt the earlier of the
                // two later ones; the lines are compared at these two instants.
                long lastAt = Math.Max( times[2].Ticks, times[3].Ticks );
                long firstAt = Math.Min( times[0].Ticks, times[1].Ticks );

                // Left line through (t2,v2) and (t0,v0), right line through (t3,v3) and (t1,v1).
                // For example left 1 to 3 and right 2 to 2 over ticks 0 to 10 give 1 against 2 at
                // lastAt and 3 against 2 at firstAt, so the second test returns true.
                double leftAt = valueAtTime( lastAt, values[2], times[2].Ticks, values[0], times[0].Ticks );
                double leftxAt = valueAtTime( firstAt, values[2], times[2].Ticks, values[0], times[0].Ticks );
                double rightAt = valueAtTime( lastAt, values[3], times[3].Ticks, values[1], times[1].Ticks );
                double rightxAt = valueAtTime( firstAt, values[3], times[3].Ticks, values[1], times[1].Ticks );

                // A crossing means the order at lastAt is strict and flips, or becomes a tie, at
                // firstAt.
                if( leftAt > rightAt &&
                    leftxAt <= rightxAt )
                {
                    return true;
                }
                if( leftAt < rightAt &&
                    leftxAt >= rightxAt )
                {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Straight-line interpolation between two (ticks, value) points. For example 10 at
            /// tick 100 and 20 at tick 200 give 15 at tick 150; ticks outside that range
            /// extrapolate.
            /// </summary>
            double valueAtTime( Int64 ticks, double lVal, Int64 lTicks, double rVal, Int64 rTicks )
            {
                // The numerator is a double, so equal lTicks and rTicks give infinity or NaN
                // instead of throwing; any later comparison with NaN is false.
                return lVal + ( ticks - lTicks ) * ( rVal - lVal ) / ( rTicks - lTicks );
            }
        }
        /// <summary>
        /// Unlike the comparison operators, every INTERSECT overload sets ErgonomicNameAsFunction
        /// on its result before releasing the inputs. The full type names used here are the same
        /// types as the CBOBDS aliases.
        /// </summary>
        [OverrideFunctionName("INTERSECT")]
        public BooleanDataSource Intersect( ChartDataSourceAndField o1, ChartDataSourceAndField o2 )
        {
            ChartBinaryOperationResultBooleanDataSource ds = new ChartBinaryOperationResultBooleanDataSource( o1, o2, "INTERSECT", IntersectFunction.Instance );
            ds.ErgonomicNameAsFunction = true;
            o1.DecrementRefCount();
            o2.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Constant form: the constant is the other series, with the position marking its side.
        /// </summary>
        [OverrideFunctionName("INTERSECT")]
        public BooleanDataSource Intersect( ChartDataSourceAndField o, double d )
        {
            ChartBinaryOperationResultBooleanDataSource2 ds = new ChartBinaryOperationResultBooleanDataSource2( o, d, "INTERSECT", IntersectFunction.Instance, ParameterPosition.Right );
            ds.ErgonomicNameAsFunction = true;
            o.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("INTERSECT")]
        public BooleanDataSource Intersect( double d, ChartDataSourceAndField o )
        {
            ChartBinaryOperationResultBooleanDataSource2 ds = new ChartBinaryOperationResultBooleanDataSource2( o, d, "INTERSECT", IntersectFunction.Instance, ParameterPosition.Left );
            ds.ErgonomicNameAsFunction = true;
            o.DecrementRefCount();
            return ds;
        }
        /// <summary>
        /// Record forms keep the chart-first, record-second argument order used by the other record
        /// overloads.
        /// </summary>
        [OverrideFunctionName("INTERSECT")]
        public BooleanDataSource Intersect( ChartDataSourceAndField o, RecordDataSource r )
        {
            ChartBinaryOperationResultBooleanDataSource3 ds = new ChartBinaryOperationResultBooleanDataSource3( o, r, "INTERSECT", IntersectFunction.Instance, ParameterPosition.Right );
            ds.ErgonomicNameAsFunction = true;
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
        [OverrideFunctionName("INTERSECT")]
        public BooleanDataSource Intersect( RecordDataSource r, ChartDataSourceAndField o )
        {
            ChartBinaryOperationResultBooleanDataSource3 ds = new ChartBinaryOperationResultBooleanDataSource3( o, r, "INTERSECT", IntersectFunction.Instance, ParameterPosition.Left );
            ds.ErgonomicNameAsFunction = true;
            o.DecrementRefCount();
            r.DecrementRefCount();
            return ds;
        }
    }
}
