using System;
using System.Runtime.Serialization;

using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Functions;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// This class represents an Avalanche timeseries which is a binary operation
	/// applied between the timeseries represented by its ChartDataSource (operand1)
	/// and the timeseries represented by its RecordDataSource
	/// </summary>
	[Serializable]
	internal class BinaryOperationResultChartDataSource3: ArithmeticResultChartDataSource,  QuestionablyLinear, IDeserializationCallback
	{
		ChartDataSourceAndField myOperand;
		/// <summary>
		/// Supplies a record, not a series, for the other side of the operator.
		/// </summary>
		RecordDataSource myRDSOperand;
		char myOperator; 
		TimeSeriesComputeFunction myComputeFunction;
		/// <summary>
		/// Decides both which side the record goes on in the names and the position passed to
		/// CombinedSeries.
		/// </summary>
		ParameterPosition myRDSPosition;

		/// <summary>
		/// Constructs a timeserier expression transformation
		/// </summary>
		/// <param name="dsaf">The operand</param>
		/// <param name="rds">The second operand is a RecordDataSource</param>
		/// <param name="op">Operator to be applied</param> 
		/// <param name="computeFunction">Function to apply to the
		/// series</param>
		/// <param name="rdsPos">Indication of whether to place
		/// the RecordDataSource before the series representation (to the left)
		/// or after (to the right)</param>
		public BinaryOperationResultChartDataSource3(ChartDataSourceAndField dsaf, RecordDataSource rds,	char op, TimeSeriesComputeFunction computeFunction, ParameterPosition rdsPos) 
		{
			myOperand            = dsaf; 
			myOperator           = op;
			myRDSOperand         = rds;
			myComputeFunction    = computeFunction;
			myRDSPosition        = rdsPos;
			// Both operands are held for this object's lifetime and released in dispose.
			myOperand.IncrementRefCount();
			myRDSOperand.IncrementRefCount();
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
			// No extended information is offered for a series combined with a record.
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
			return null;
		}


		public override bool TimeSeriesHasFirstTime
		{
			get
			{
				// Always false, whatever the operand reports.
				return false;
			}
		}

		/// <summary>
		/// Gives a name of the timeseries as used by the user who 
		/// instantiated it
		/// </summary>
		/// <returns>Name as the user entered it</returns>
		public override string GetNameAsEntered()
		{
			if(myRDSPosition==ParameterPosition.Left) 
			{
				return myRDSOperand.ToString()+ " "+myOperator+" "+myOperand.GetNameAsEntered();
			}
			return myOperand.GetNameAsEntered()+ " "+myOperator+" "+myRDSOperand.ToString(); 
		}

		/// <summary>
		/// Gives a name which expresses the transformation as 
		/// somebody who did not instantiate it would call it 
		/// (i.e., without the specific fields used)
		/// </summary>
		/// <returns>Name of the transformation</returns>
		public override string GetCommonName()
		{
			if(myRDSPosition==ParameterPosition.Left) 
			{
				return myRDSOperand.ToString()+ " "+myOperator+" "+myOperand.GetCommonName();
			}
			return myOperand.GetCommonName()+ " "+myOperator+" "+myRDSOperand.ToString(); 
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
			ErgonomicName operand    = myOperand.GetErgonomicName(); 
			ErgonomicName rdsOperand = myRDSOperand.GetErgonomicName(); 

			CompoundErgonomicName cen = new CompoundErgonomicName();
			if(myRDSPosition==ParameterPosition.Left) 
			{
				// Left places the record's name first, for example "R - price" rather than "price
				// - R".
				cen.Append(rdsOperand).Append(" "+myOperator+" ").Append(operand);
			}
			else 
			{
				cen.Append(operand).Append(" "+myOperator+" ").Append(rdsOperand); 
			}
			// Both component names are reference counted and are released once appended.
			DecrementRefCounts(operand, rdsOperand); 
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
				// The result is always one default value, never open/high/low/close, unlike the
				// constant and minus sources.
				return new TimeSeriesField[] { StandardFields.DefaultDoubleField }; 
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
			// Nothing is cached here: every call builds a new CombinedSeries, and the caller owns
			// the returned object.
			ChartDataSource cds = myOperand.GetDataSource(); 
			TimeSeries myTs = cds.GetTimeSeries();
			Record myRec = myRDSOperand.GetRecord(); 
			 
			// The operand's single field is combined with the record, on the side given by
			// myRDSPosition, through the compute function.
			CombinedSeries rv = new CombinedSeries(new TimeSeries[] {myTs}, new TimeSeriesField[] {myOperand.GetField()}, new Record[] {myRec}, myComputeFunction, myRDSPosition); 
			// The source series, data source and record are released after the combined series is
			// built.
			DecrementRefCounts(myTs, cds, myRec);
			return rv;
		}
		#endregion 

		#region Overrides of RefCounted 
		protected override void dispose() 
		{
			base.dispose();
			myOperand.DecrementRefCount(); 
			myRDSOperand.DecrementRefCount(); 
			myOperand = null;
			myRDSOperand = null; 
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
			// Serialization does not carry reference counts, so both operands are taken again
			// here.
			myOperand.IncrementRefCount(); 
			myRDSOperand.IncrementRefCount(); 
		}

		#endregion
	}
}
