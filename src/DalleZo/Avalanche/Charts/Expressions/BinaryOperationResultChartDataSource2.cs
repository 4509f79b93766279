using System;
using System.Globalization;
using System.Runtime.Serialization;

using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Functions;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// This class represents an Avalanche timeseries which is a binary operation
	/// applied between the timeseries represented by its ChartDataSource (operand)
	/// and a scalar (constant). The scalar can be either right or left. 
	/// </summary>
	[Serializable]
	internal class BinaryOperationResultChartDataSource2: ArithmeticResultChartDataSource,  QuestionablyLinear, IDeserializationCallback
	{
		/// <summary>
		/// Holds one reference on the operand from construction (and again after deserialization)
		/// until dispose releases it.
		/// </summary>
		ChartDataSourceAndField myOperand;
		char myOperator; 
		TimeSeriesComputeFunction myComputeFunction;
		ParameterPosition myParameterPosition;
		double myConstant;

		/// <summary>
		/// Not serialized; OnDeserialization recomputes it from the operand.
		/// </summary>
		[NonSerialized] TimeSeriesField[] myOperandFields;
		/// <summary>
		/// Built lazily on the first GetTimeSeries call and shared by every later caller, each of
		/// which receives its own reference.
		/// </summary>
		[NonSerialized] FunctionSeries myTimeSeries;

		/// <summary>
		/// Constructs a timeserier expression transformation
		/// </summary>
		/// <param name="dsaf">The operand</param>
		/// <param name="constant">The second operand is a constant</param>
		/// <param name="op">Operator to be applied</param> 
		/// <param name="computeFunction">Function to apply to the
		/// series</param>
		/// <param name="constantPos">Indication of whether to place
		/// the constant before the series representation (to the left)
		/// or after (to the right)</param>
		public BinaryOperationResultChartDataSource2(ChartDataSourceAndField dsaf, double constant,	char op, TimeSeriesComputeFunction computeFunction, ParameterPosition constantPos) 
		{
			myOperand            = dsaf; 
			myOperator           = op;
			myComputeFunction    = computeFunction;
			myParameterPosition  = constantPos;
			myConstant           = constant;
			// Starts with the single field the operand names; the block below widens it only when
			// that field is the default double field.
			myOperandFields      = new TimeSeriesField[] {myOperand.GetField()};
			// Only a default-field operand can stand for a whole bar, so only then are the
			// open/high/low/close fields carried through instead of one value.
			if(myOperand.GetField()==StandardFields.DefaultDoubleField) 
			{
				// The cast throws InvalidCastException if the operand's data source is not a
				// FieldCollection.
				TimeSeriesField[] operandFields= ((FieldCollection)myOperand.ChartDataSource).Fields;
				// All four bar fields must be present; if any one is missing the single default
				// field is kept.
				if(Array.IndexOf(operandFields, StandardFields.Open)>=0 &&
					Array.IndexOf(operandFields, StandardFields.High)>=0 &&
					Array.IndexOf(operandFields, StandardFields.Low)>=0 &&
					Array.IndexOf(operandFields, StandardFields.Close)>=0) 
				{
					// Last is appended after Close only when the source has it, so the arrays hold
					// four or five fields in this fixed order.
					if(Array.IndexOf(operandFields, StandardFields.Last)>=0) 
					{
						myOperandFields = new TimeSeriesField[] 
										  {
											  StandardFields.Open,
											  StandardFields.High,
											  StandardFields.Low,
											  StandardFields.Close,
											  StandardFields.Last 
										  };
					}
					else 
					{
						myOperandFields = new TimeSeriesField[] 
										  {
											  StandardFields.Open,
											  StandardFields.High,
											  StandardFields.Low,
											  StandardFields.Close 
										  };
					}
				}
				// GetTimeSeries hands back a counted reference; it is released right after
				// subscribing so this object keeps only the handler, not the series.
				TimeSeries ts = myOperand.ChartDataSource.GetTimeSeries(); 
				ts.FieldsChanged += new FieldsChanged(OnFieldsChanged); 
				ts.DecrementRefCount(); 
			}
			// Taken for every operand, whatever its field, and balanced by the decrement in
			// dispose.
			myOperand.IncrementRefCount();
		}

		/// <summary>
		/// Rebuilds the field list when the operand's fields change and pushes it into the cached
		/// series, so a built series follows the new bar layout.
		/// </summary>
		void OnFieldsChanged(TimeSeries source) 
		{
			// Unlike the constructor, this check does not first test for the default field, so any
			// operand with all four bar fields is widened here.
			myOperandFields     = new TimeSeriesField[] {myOperand.GetField()};
			TimeSeriesField[] operandFields= ((FieldCollection)myOperand.ChartDataSource).Fields;
			if(Array.IndexOf(operandFields, StandardFields.Open)>=0 &&
				Array.IndexOf(operandFields, StandardFields.High)>=0 &&
				Array.IndexOf(operandFields, StandardFields.Low)>=0 &&
				Array.IndexOf(operandFields, StandardFields.Close)>=0) 
			{
				if(Array.IndexOf(operandFields, StandardFields.Last)>=0) 
				{
					myOperandFields = new TimeSeriesField[] 
									  {
										  StandardFields.Open,
										  StandardFields.High,
										  StandardFields.Low,
										  StandardFields.Close,
										  StandardFields.Last 
									  };
				}
				else 
				{
					myOperandFields = new TimeSeriesField[] 
									  {
										  StandardFields.Open,
										  StandardFields.High,
										  StandardFields.Low,
										  StandardFields.Close 
									  };
				}
			}
			// Before GetTimeSeries has run there is no series yet; the next build picks up the new
			// list.
			if(myTimeSeries!=null)
				myTimeSeries.SetFields(new TimeSeriesField[][] {myOperandFields});
		}

		#region Implementation of QuestionablyLinear
		public bool IsLinear 
		{
			get 
			{
				return IsDataSourceLinear(myOperand.ChartDataSource);
			}
		}
		#endregion 

		#region Overrides of ChartDataSource
		public override bool IsAggregationSpecific()
		{
			return myOperand.ChartDataSource.IsAggregationSpecific();
		}

		public override bool IsWithDefaultField()
		{
			return true;
		}

		/// <summary>
		/// Retrieves extended timeseries information relative to a date
		/// which is between startup times of successive versions of the
		/// timeseries.
		/// </summary>
		/// <param name="d">The date relative to which information is to be
		/// returned</param>
		/// <returns>Information as specified</returns>
		public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d)
		{
			ExtendedTimeSeriesInfoAtTime rv = myOperand.GetExtendedTimeSeriesInfoAtTime(d);
			if(rv!=null) 
			{
				// The constant is written with the invariant culture, so 2.5 reads "2.5" in every
				// locale, for example "2.5 * " before the operand's text.
				if(myParameterPosition==ParameterPosition.Left) 
				{
					return rv.AddPrefix(myConstant.ToString(CultureInfo.InvariantCulture)+" "+myOperator+" ");
				}
				return rv.AddSufix(" "+myOperator+" "+myConstant.ToString(CultureInfo.InvariantCulture)); 
			}
			return null;
		}

		/// <summary>
		/// Retrieves extended timeseries information relative to a date
		/// which is after d1, less or equal than d and before d2 where
		/// d1 and d2 are successive "officially recognized dates"
		/// </summary>
		/// <param name="d1">One of two "officially recognized" dates</param>
		/// <param name="d">The date at which to query the timeseries</param>
		/// <param name="d2">The second of two "officially recognized" dates</param>
		/// <returns>Information as specified</returns>
		public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2)
		{
			ExtendedTimeSeriesInfoAtTime rv = myOperand.GetExtendedTimeSeriesInfoAtTime(d1, d, d2);
			if(rv!=null) 
			{
				if(myParameterPosition==ParameterPosition.Left) 
				{
					return rv.AddPrefix(myConstant.ToString(CultureInfo.InvariantCulture)+" "+myOperator+" ");
				}
				return rv.AddSufix(" "+myOperator+" "+myConstant.ToString(CultureInfo.InvariantCulture)); 
			}
			return null;
		}


		public override bool TimeSeriesHasFirstTime
		{
			get
			{
				return myOperand.TimeSeriesHasFirstTime;
			}
		}

		/// <summary>
		/// Gives a name of the timeseries as used by the user who 
		/// instantiated it
		/// </summary>
		/// <returns>Name as the user entered it</returns>
		public override string GetNameAsEntered()
		{
			if(myParameterPosition==ParameterPosition.Left) 
			{
				return myConstant.ToString(CultureInfo.InvariantCulture) + " "+myOperator+" "+myOperand.GetNameAsEntered();
			}
			return myOperand.GetNameAsEntered() + " " + myOperator+" "+myConstant.ToString(CultureInfo.InvariantCulture); 
		}

		/// <summary>
		/// Gives a name which expresses the transformation as 
		/// somebody who did not instantiate it would call it 
		/// (i.e., without the specific fields used)
		/// </summary>
		/// <returns>Name of the transformation</returns>
		public override string GetCommonName()
		{
			if(myParameterPosition==ParameterPosition.Left) 
			{
				return myConstant.ToString(CultureInfo.InvariantCulture) + " "+myOperator+" "+myOperand.GetCommonName();
			}
			return myOperand.GetCommonName() + " " + myOperator+" "+myConstant.ToString(CultureInfo.InvariantCulture); 
		}

		/// <summary>
		/// Gives a name which names this instance in a way which
		/// defines it in the context of transformation and field(s)
		/// </summary>
		/// <returns>Name of the transformation</returns>
		public override string GetIndividualName()
		{
            return myOperand.GetIndividualName(); // for the chart legend
        }

		/// <summary>
		/// Gives an ErgonomicName of the transformation
		/// which describes the timeseries as the user 
		/// who instantiated it did.
		/// </summary>
		/// <returns>
		/// Name of the timeseries. The Value property of the returned object contains
		/// the actual name, and the Detail property can be used to a more
		/// detailed name to display as tooltip, if desired
		/// </returns>
		public override ErgonomicName GetErgonomicName()
		{
			ErgonomicName operand = myOperand.GetErgonomicName(); 
			Avalanche.Utility.CompoundErgonomicName cen = new Avalanche.Utility.CompoundErgonomicName();
			if(myParameterPosition==ParameterPosition.Left) 
			{
				cen.Append(myConstant.ToString(CultureInfo.InvariantCulture) + " "+myOperator+" ").Append(operand);
			}
			else 
			{
				cen.Append(operand).Append(" " + myOperator+" "+myConstant.ToString(CultureInfo.InvariantCulture));
			}
			// The operand's name is reference counted; after it is appended the local reference is
			// released.
			operand.DecrementRefCount();
			return cen; 
		}

		/// <summary>
		/// Yields an array of the fields supported by the timeseries
		/// and its chart data source
		/// </summary>
		/// <returns>Array of supported fields</returns>
		public override TimeSeriesField[] Fields 
		{
			get 
			{
				// Returns the live array, which OnFieldsChanged can replace at any time.
				return myOperandFields;
			}
		}

		/// <summary>
		/// Retrieves a TimeZoneOffset which describes the underlying timeseries best.
		/// If the underlying timeseries uses a generic time zone for which it does not
		/// know how to provide a TimeZoneOffset, implementers should return a 
		/// sensible gmt offset for the locale in which the user is instantiating
		/// the timeseries.
		/// </summary>
		/// <returns>The TimeZoneOffset instance, or null if the natural timebase
		/// of the timeseries is gmt</returns>
		public override TimeZoneOffset GetTimeZoneOffset()
		{
			return myOperand.ChartDataSource.GetTimeZoneOffset();
		}

		/// <summary>
		/// Retrieves the LiveFormatDef which defines the format in which
		/// this timeseries is instantiated. Implementors which do not originate
		/// from servers are advised to return a LiveFormatDef instance which
		/// is equivalent to GenericTimeZone.LiveFormat
		/// </summary>
		/// <returns>The LiveFormatDef object which describes the format
		/// of fields of this timeseries</returns>
		public override LiveFormatDef GetFormatDef()
		{
			return myOperand.ChartDataSource.GetFormatDef(); 
		}
		#endregion

		#region Provider of retrieval functions
		/// <summary>
		/// Retrieves the timeseries which is the subject of this chart data source.
		/// </summary>
		/// <returns>The timeseries instance</returns>
		public override TimeSeries GetTimeSeries()
		{
			if(myTimeSeries==null) 
			{
				ChartDataSource cds = myOperand.GetDataSource(); 
				TimeSeries myTs = cds.GetTimeSeries(); 
				// One field set for the single input series; the compute function receives those
				// fields' values.
				myTimeSeries = new FunctionSeries(new TimeSeries[] {myTs}, new TimeSeriesField[][] {myOperandFields}, myComputeFunction); 
				// The source series and data source are released once the function series holds
				// what it needs.
				DecrementRefCounts(myTs, cds);
			}
			// Each caller gets its own reference and must release it.
			myTimeSeries.IncrementRefCount();
			return myTimeSeries; 
		}
		#endregion 

		#region Overrides of RefCounted 
		protected override void dispose() 
		{
			base.dispose();
			// Fetches the series again only to unsubscribe, then releases that temporary
			// reference; this runs even when the constructor never subscribed.
			TimeSeries ts = myOperand.ChartDataSource.GetTimeSeries(); 
			ts.FieldsChanged -= new FieldsChanged(OnFieldsChanged); 
			ts.DecrementRefCount(); 
			if(myTimeSeries!=null) 
			{
				myTimeSeries.DecrementRefCount();
				myTimeSeries = null; 
			}
			// Released last, since the unsubscribe above still reads the operand.
			myOperand.DecrementRefCount(); 
			myOperand = null;
		}
		#endregion
		#region Overrides of ExpressionChartDataSource 

		public override ChartDataSource[] DependingOn 
		{
			get 
			{
				return new ChartDataSource[] {myOperand.ChartDataSource}; 
			}
		}
		#endregion 

		#region Implementation of IDeserializationCallback

		/// <summary>Called by the runtime when de-serialization is done</summary> 
		/// <param name="sender">Issuer of the callback (unused)</param>
		void IDeserializationCallback.OnDeserialization(object sender) 
		{
			OnDeserialization();
		}
		protected override void OnDeserialization() 
		{
			base.OnDeserialization();
			// Restores the reference the constructor took, which serialization does not carry
			// over.
			myOperand.IncrementRefCount(); 
			myOperandFields = new TimeSeriesField[] {myOperand.GetField()};
			if(myOperand.GetField()==StandardFields.DefaultDoubleField)
				OnFieldsChanged(null);
		}

		#endregion
	}
}
