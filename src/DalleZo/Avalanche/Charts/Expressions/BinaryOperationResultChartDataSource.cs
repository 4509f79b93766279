/*
 * Computes a chart data source whose values combine two operand sources with one operator
 * character. Each operand is a data source plus a field. When that field is the default double
 * field and the source offers Open, High, Low and Close, the operand is widened to those four
 * fields, plus Last when present. The field arrays and the compute function feed a FunctionSeries,
 * which is built on the first GetTimeSeries call. An operand series' FieldsChanged event re-runs
 * the widening and pushes the new arrays into that series, and operand references are held from
 * construction or deserialization until dispose.
 */
namespace DalleZo.Avalanche.Charts.Expressions
{
	using System;

	using DalleZo.Avalanche;
	using DalleZo.Avalanche.TimeSeriesSuite;
	using TimeSeriesComputeFunction=DalleZo.Avalanche.TimeSeriesSuite.Functions.TimeSeriesComputeFunction;
	using DalleZo.Avalanche.Utility;

	using DalleZo.Utility;

	[Serializable]
	internal class BinaryOperationResultChartDataSource : ArithmeticResultChartDataSource, QuestionablyLinear, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback
	{
		/// <summary>
		/// Operand references are held from the constructor or OnDeserialization until dispose;
		/// together with the operator and compute function they are the only serialized state.
		/// </summary>
		private ChartDataSourceAndField myOperand1;
		private ChartDataSourceAndField myOperand2;
		private char myOperator;
		private TimeSeriesComputeFunction myComputeFunction;
		
		/// <summary>
		/// Fallback format returned by GetFormatDef for non-linear results; both constructors
		/// rebuild it because it is not serialized.
		/// </summary>
		[NonSerialized]
		private LiveFormatDef myLiveFormatDef;

		/// <summary>
		/// Input fields of each operand as handed to the FunctionSeries: a single field, or four or
		/// five price fields after widening.
		/// </summary>
		[NonSerialized]
		private TimeSeriesField[] myOp1Fields;

		[NonSerialized]
		private TimeSeriesField[] myOp2Fields;

		/// <summary>
		/// Stays null until the first GetTimeSeries call, including after deserialization, and is
		/// cached from then on.
		/// </summary>
		[NonSerialized]
		private DalleZo.Avalanche.TimeSeriesSuite.Functions.FunctionSeries myTimeSeries;

		public BinaryOperationResultChartDataSource(ChartDataSourceAndField op1, ChartDataSourceAndField op2, char op, TimeSeriesComputeFunction computeFunction)
		{
			myOperand1 = op1;
			myOperand2 = op2;
			myOperator = op;
			myComputeFunction = computeFunction;

			// Matched by the decrements in dispose.
			myOperand1.IncrementRefCount();
			myOperand2.IncrementRefCount();

			myLiveFormatDef = new SimpleLiveFormatDef(FormatDefinition.Create((byte)2, 1, (byte)1), StatusCode.Ok);
		
			// Must follow the operand assignments, because it reads both operands and their
			// sources.
			DetermineOperandFields();
		}
		
		/// <summary>
		/// Restores only the four serialized fields; the operand reference counts are taken later
		/// in OnDeserialization, after the whole object graph has been read.
		/// </summary>
		public BinaryOperationResultChartDataSource(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(0)
		{
			myOperand1 = (ChartDataSourceAndField)info.GetValue("myOperand1", typeof(object));
			myOperand2 = (ChartDataSourceAndField)info.GetValue("myOperand2", typeof(object));
			myOperator = (char)info.GetValue("myOperator", typeof(char));
			myComputeFunction = (TimeSeriesComputeFunction)info.GetValue("myComputeFunction", typeof(object));
			myLiveFormatDef = new SimpleLiveFormatDef(FormatDefinition.Create((byte)2, 1, (byte)1), StatusCode.Ok);
			DetermineOperandFields();
		}
		
		// determines the fields used as input by myComputeFunction
		private void DetermineOperandFields()
		{
			// Start from each operand's own field; only the default double field can be widened
			// below.
			myOp1Fields = new TimeSeriesField[] { myOperand1.GetField() };
			myOp2Fields = new TimeSeriesField[] { myOperand2.GetField() };
			
			if (myOperand1.GetField() == StandardFields.DefaultDoubleField)
			{
				TimeSeriesField[] operand1Fields = myOperand1.ChartDataSource.Fields;

				// Example: source fields Open, High, Low, Close, Volume give four fields; adding
				// Last gives five; without Low the single default field is kept.
				if (Array.IndexOf(operand1Fields, StandardFields.Open) >= 0 &&
					Array.IndexOf(operand1Fields, StandardFields.High) >= 0 &&
					Array.IndexOf(operand1Fields, StandardFields.Low) >= 0 &&
					Array.IndexOf(operand1Fields, StandardFields.Close) >= 0)
				{
					if (Array.IndexOf(operand1Fields, StandardFields.Last) >= 0)
						myOp1Fields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close, StandardFields.Last };
					else
						myOp1Fields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close };
				}

				// Only default-field operands are subscribed, because their widening depends on
				// the source's current fields; the reference obtained from GetTimeSeries is
				// released right after subscribing.
				TimeSeries timeSeriesOp1 = myOperand1.ChartDataSource.GetTimeSeries();
				timeSeriesOp1.FieldsChanged += new FieldsChanged(OnFieldsChanged);
				timeSeriesOp1.DecrementRefCount();
			}

			if (myOperand2.GetField() == StandardFields.DefaultDoubleField)
			{
				TimeSeriesField[] operand2Fields = myOperand2.ChartDataSource.Fields;
				if (Array.IndexOf(operand2Fields, StandardFields.Open) >= 0 &&
					Array.IndexOf(operand2Fields, StandardFields.High) >= 0 &&
					Array.IndexOf(operand2Fields, StandardFields.Low) >= 0 &&
					Array.IndexOf(operand2Fields, StandardFields.Close) >= 0)
				{
					if (Array.IndexOf(operand2Fields, StandardFields.Last) >= 0)
						myOp2Fields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close, StandardFields.Last};
					else
						myOp2Fields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close };
				}

				TimeSeries timeSeriesOp2 = myOperand2.ChartDataSource.GetTimeSeries();
				timeSeriesOp2.FieldsChanged += new FieldsChanged(OnFieldsChanged);
				timeSeriesOp2.DecrementRefCount();
			}
		}
		
		/// <summary>
		/// Repeats the widening for both operands, whichever series raised the event, without
		/// subscribing again.
		/// </summary>
		private void OnFieldsChanged(TimeSeries source)
		{
			myOp1Fields = new TimeSeriesField[] { myOperand1.GetField() };
			myOp2Fields = new TimeSeriesField[] { myOperand2.GetField() };

			if (myOperand1.GetField() == StandardFields.DefaultDoubleField)
			{
				TimeSeriesField[] operand1Fields = myOperand1.ChartDataSource.Fields;

				if (Array.IndexOf(operand1Fields, StandardFields.Open) >= 0 &&
					Array.IndexOf(operand1Fields, StandardFields.High) >= 0 &&
					Array.IndexOf(operand1Fields, StandardFields.Low) >= 0 &&
					Array.IndexOf(operand1Fields, StandardFields.Close) >= 0)
				{
					if (Array.IndexOf(operand1Fields, StandardFields.Last) >= 0)
						myOp1Fields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close, StandardFields.Last };
					else
						myOp1Fields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close };
				}
			}

			if (myOperand2.GetField() == StandardFields.DefaultDoubleField)
			{
				TimeSeriesField[] operand2Fields = myOperand2.ChartDataSource.Fields;
				if (Array.IndexOf(operand2Fields, StandardFields.Open) >= 0 &&
					Array.IndexOf(operand2Fields, StandardFields.High) >= 0 &&
					Array.IndexOf(operand2Fields, StandardFields.Low) >= 0 &&
					Array.IndexOf(operand2Fields, StandardFields.Close) >= 0)
				{
					if (Array.IndexOf(operand2Fields, StandardFields.Last) >= 0)
						myOp2Fields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close, StandardFields.Last };
					else
						myOp2Fields = new TimeSeriesField[] { StandardFields.Open, StandardFields.High, StandardFields.Low, StandardFields.Close };
				}
			}

			// Before the first GetTimeSeries call no series exists yet; it is created from the
			// updated arrays later.
			if (myTimeSeries != null)
				myTimeSeries.SetFields(new TimeSeriesField[][] {myOp1Fields, myOp2Fields});
		}

		/// <summary>
		/// These names must match the ones read by the deserialization constructor.
		/// </summary>
		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("myOperand1", myOperand1);
			info.AddValue("myOperand2", myOperand2);
			info.AddValue("myOperator", myOperator);
			info.AddValue("myComputeFunction", myComputeFunction);
		}
		
		#region ChartDataSource
		public override ChartDataSource[] DependingOn
		{
			get { return new ChartDataSource[] {myOperand1.ChartDataSource, myOperand2.ChartDataSource}; }
		}
		#endregion
		
		#region QuestionablyLinear implementation
		public bool IsLinear
		{
			get
			{
				// Multiplication and division are never linear; other operators are linear only
				// when both operand sources are.
				if (myOperator == '*' || myOperator == '/')
					return false;
				
				return IsDataSourceLinear(myOperand1.ChartDataSource) &&
					IsDataSourceLinear(myOperand2.ChartDataSource);
			}
		}
		#endregion
		
		public override bool IsAggregationSpecific()
		{
			return myOperand1.ChartDataSource.IsAggregationSpecific() || myOperand2.ChartDataSource.IsAggregationSpecific();
		}

		public override bool IsWithDefaultField()
		{
			return true;
		}

		public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d)
		{
			// If either operand has no information at d, the combined result is null.
			ExtendedTimeSeriesInfoAtTime ret = myOperand1.GetExtendedTimeSeriesInfoAtTime(d);
			ExtendedTimeSeriesInfoAtTime rig = myOperand2.GetExtendedTimeSeriesInfoAtTime(d);
			if (ret != null && rig != null)
				return ret.Apply(myOperator, rig);
			return null;
		}

		public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2)
		{
			ExtendedTimeSeriesInfoAtTime ret = myOperand1.GetExtendedTimeSeriesInfoAtTime(d1, d, d2);
			ExtendedTimeSeriesInfoAtTime rig = myOperand2.GetExtendedTimeSeriesInfoAtTime(d1, d, d2);
			if (ret != null && rig != null)
				return ret.Apply(myOperator, rig);
			return null;
		}
		
		public override bool TimeSeriesHasFirstTime
		{
			get
			{
				return myOperand1.TimeSeriesHasFirstTime ||
					myOperand2.TimeSeriesHasFirstTime;
			}
		}

		public override string GetNameAsEntered()
		{
			return myOperand1.GetNameAsEntered() + " " + myOperator.ToString() + " " + myOperand2.GetNameAsEntered();
		}
		
		public override string GetCommonName()
		{
			return myOperand1.GetCommonName() + " " + myOperator.ToString() + " " + myOperand2.GetCommonName();
		}

		/// <summary>
		/// If both operands have the same individual name X, the result is X; otherwise it is the
		/// entered expression, such as "X - Y".
		/// </summary>
		public override string GetIndividualName()
		{
			if (myOperand1.GetIndividualName()==myOperand2.GetIndividualName())
				return myOperand1.GetIndividualName();
			return GetNameAsEntered();
		}
		
		public override ErgonomicName GetErgonomicName()
		{
			ErgonomicName name1 = myOperand1.GetErgonomicName();
			ErgonomicName name2 = myOperand2.GetErgonomicName();
			CompoundErgonomicName compoundName = new CompoundErgonomicName()
				.Append(name1)
				.Append(" " + myOperator.ToString() + " ")
				.Append(name2);

			// The compound name is already built, so the references obtained from the operands are
			// released here.
			DecrementRefCounts(name1, name2);
			return compoundName;
		}

		public override TimeSeriesField[] Fields
		{
			get
			{
				// Reports the wider of the two arrays, with operand 2 winning ties; for example, 5
				// widened fields against 1 field gives the 5.
				if (myOp1Fields.Length > myOp2Fields.Length)
					return myOp1Fields;
				else
					return myOp2Fields;
			}
		}
		
		#region ChartDataSource implementation

		public override TimeZoneOffset GetTimeZoneOffset()
		{
			return myOperand1.ChartDataSource.GetTimeZoneOffset();
		}

		public override LiveFormatDef GetFormatDef()
		{
			// Linear results reuse operand 1's format; otherwise the shared fallback is returned
			// with an extra reference that the caller must release.
			if (IsLinear)
			{
				return myOperand1.ChartDataSource.GetFormatDef();
			}
			else
			{
				myLiveFormatDef.IncrementRefCount();
				return myLiveFormatDef;
			}
		}

		public override TimeSeries GetTimeSeries()
		{
			// The temporary references to the operand sources and their series are released once
			// the FunctionSeries has been constructed.
			if (myTimeSeries == null)
			{
				ChartDataSource op1 = myOperand1.GetDataSource();
				ChartDataSource op2 = myOperand2.GetDataSource();

				TimeSeries tsOp1 = op1.GetTimeSeries();
				TimeSeries tsOp2 = op2.GetTimeSeries();

				myTimeSeries = new DalleZo.Avalanche.TimeSeriesSuite.Functions.FunctionSeries(
					new TimeSeries[] { tsOp1, tsOp2 },
					new TimeSeriesField[][] { myOp1Fields, myOp2Fields },
					myComputeFunction);
				

				DecrementRefCounts(tsOp1, tsOp2, op1, op2);
			}

			// Every call adds a reference, whether the series is new or cached, and the caller
			// owns it.
			myTimeSeries.IncrementRefCount();
			return myTimeSeries;
		}
		#endregion

		protected override void dispose()
		{
			base.dispose();

			// Fetches each operand's series only to detach OnFieldsChanged, then releases the
			// reference that the fetch obtained.
			TimeSeries tsOp1 = myOperand1.ChartDataSource.GetTimeSeries();
			tsOp1.FieldsChanged -= new FieldsChanged(OnFieldsChanged);
			tsOp1.DecrementRefCount();

			TimeSeries tsOp2 = myOperand2.ChartDataSource.GetTimeSeries();
			tsOp2.FieldsChanged -= new FieldsChanged(OnFieldsChanged);
			tsOp2.DecrementRefCount();

			// Releases the references taken in the constructor or in OnDeserialization.
			myOperand1.DecrementRefCount();
			myOperand2.DecrementRefCount();
			myLiveFormatDef.DecrementRefCount();
			myOperand1 = null;
			myOperand2 = null;
			myLiveFormatDef = null;
			
			// The series exists only if GetTimeSeries ran; this drops the cache's own reference.
			if (myTimeSeries != null)
			{
				myTimeSeries.DecrementRefCount();
				myTimeSeries = null;
			}
		}

		/// <summary>
		/// Runtime callback after the whole graph is deserialized, routed to the overridable hook.
		/// </summary>
		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
		{
			OnDeserialization();
		}
		
		protected override void OnDeserialization()
		{
			base.OnDeserialization();
			// Takes the operand references that the deserialization constructor skipped.
			myOperand1.IncrementRefCount();
			myOperand2.IncrementRefCount();
		}
	}
}
