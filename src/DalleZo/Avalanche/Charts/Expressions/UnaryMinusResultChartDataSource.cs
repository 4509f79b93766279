using System;
using System.Runtime.Serialization;

using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Functions;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// This class represents an Avalanche Expressions timeseries
	/// (RecordDataSource) which is the result of changing the
	/// sign of values of another RecordDataSource
	/// </summary>
	[Serializable]
	internal class UnaryMinusResultChartDataSource: ArithmeticResultChartDataSource, QuestionablyLinear, IDeserializationCallback
	{
		ChartDataSourceAndField myOperand;

		[NonSerialized] TimeSeriesField[] myOperandFields;
		[NonSerialized] FunctionSeries myTimeSeries;

		/// <summary>
		/// Negates the first input value; with bar fields this function is applied to each of open,
		/// high, low, close (and last).
		/// </summary>
		private class MinusFunction: TimeSeriesComputeFunction
		{
			public double Compute(double[] values, DateTime at)
			{
				// Reads only the first value; an empty array would throw IndexOutOfRangeException.
				return -values[0]; 
			}
			public MinusFunction()
			{
			}
			/// <summary>
			/// One shared instance, since the function keeps no state.
			/// </summary>
			public static readonly MinusFunction Instance = new MinusFunction(); 
		}
		
		/// <summary>
		/// Constructs a timeserier expression transformation
		/// </summary>
		/// <param name="dsaf">The operand</param>
		public UnaryMinusResultChartDataSource(ChartDataSourceAndField dsaf)
		{
			myOperand           = dsaf; 
			myOperand.IncrementRefCount();
			// Called after the operand reference is taken, because it reads the operand's field
			// and series.
			DetermineOperandFields();
		}

		/// <summary>
		/// Shared by the constructor and deserialization, so both derive the same field list and
		/// both subscribe to field changes.
		/// </summary>
		private void DetermineOperandFields() 
		{
			myOperandFields      = new TimeSeriesField[] {myOperand.GetField()};
			if(myOperand.GetField()==StandardFields.DefaultDoubleField) 
			{
				// Throws InvalidCastException if the operand's data source is not a
				// FieldCollection.
				TimeSeriesField[] operandFields = ((FieldCollection)myOperand.ChartDataSource).Fields;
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
				// Subscribes to field changes, then drops the series reference at once so only the
				// handler remains attached.
				TimeSeries ts = myOperand.ChartDataSource.GetTimeSeries(); 
				ts.FieldsChanged += new FieldsChanged(OnFieldsChanged); 
				ts.DecrementRefCount(); 
			}
		}
		private void OnFieldsChanged(TimeSeries source) 
		{
			// Does not first check for the default field, so an operand with a specific field is
			// still widened when the source has all four bar fields.
			myOperandFields      = new TimeSeriesField[] {myOperand.GetField()};
			TimeSeriesField[] operandFields = ((FieldCollection)myOperand.ChartDataSource).Fields;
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
			// Updates an already built series; otherwise the next GetTimeSeries uses the new list.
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
				// Renders the negation as a leading "-", with no space.
				return rv.AddPrefix("-");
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
				return rv.AddPrefix("-");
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
			return "-"+myOperand.GetNameAsEntered();
		}

		/// <summary>
		/// Gives a name which expresses the transformation as 
		/// somebody who did not instantiate it would call it 
		/// (i.e., without the specific fields used)
		/// </summary>
		/// <returns>Name of the transformation</returns>
		public override string GetCommonName()
		{
			return "-"+myOperand.GetCommonName();
		}

		/// <summary>
		/// Gives a name which names this instance in a way which
		/// defines it in the context of transformation and field(s)
		/// </summary>
		/// <returns>Name of the transformation</returns>
		public override string GetIndividualName()
		{
            return "-"+myOperand.GetIndividualName(); // for the chart legend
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
			Avalanche.Utility.CompoundErgonomicName cen = new Avalanche.Utility.CompoundErgonomicName();
			ErgonomicName operName=myOperand.GetErgonomicName(); 
			// The sign is prefixed to the operand's name; the operand's reference is then
			// released.
			cen.Append("-").Append(operName);
			operName.DecrementRefCount(); 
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
				// The live array, which is replaced when the operand's fields change.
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
				// Built once and cached; the field list captured here is later updated through
				// SetFields.
				FunctionSeries rv = new FunctionSeries(new TimeSeries[] {myTs}, new TimeSeriesField[][] {myOperandFields}, MinusFunction.Instance); 
				DecrementRefCounts(myTs, cds);
				myTimeSeries = rv;
			}
			// A new reference for each caller, who must release it.
			myTimeSeries.IncrementRefCount();
			return myTimeSeries;
		}
		#endregion 

		#region Overrides of RefCounted 
		protected override void dispose() 
		{
			base.dispose();
			// Fetches the series only to remove the handler added in DetermineOperandFields, then
			// releases that reference.
			TimeSeries ts = myOperand.ChartDataSource.GetTimeSeries(); 
			ts.FieldsChanged -= new FieldsChanged(OnFieldsChanged); 
			ts.DecrementRefCount(); 
			if(myTimeSeries!=null) 
			{
				myTimeSeries.DecrementRefCount();
				myTimeSeries = null; 
			}
			// Released after unsubscribing, since the step above needs the operand.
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

		protected override void OnDeserialization() 
		{
			base.OnDeserialization();
			myOperand.IncrementRefCount(); 
			// Fields are not serialized; recomputing them also re-subscribes to field changes for
			// the deserialized object.
			DetermineOperandFields(); 
		}

		/// <summary>Called by the runtime when de-serialization is done</summary> 
		/// <param name="sender">Issuer of the callback (unused)</param>
		void IDeserializationCallback.OnDeserialization(object sender) 
		{
			OnDeserialization();
		}

		#endregion
	}
}
