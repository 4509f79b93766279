/*
 * Exposes a single double-valued series, computed point by point from several input series plus
 * the current LAST value of one or more records. The constructor takes a reference to each record
 * and subscribes to its field changes, and Dispose undoes both. Iterators read one field from each
 * input series and each record's LAST price, order them by the record data source position, and
 * pass the array to the compute function. If any requested input field is missing, the series
 * iterates as empty.
 */
using System;

using DalleZo.Avalanche.KitSupport;

using DalleZo.Utility;

using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Utilities;
using DalleZo.Avalanche.TimeSeriesSuite.Functions;

using DalleZo.Avalanche.RecordSuite;

namespace DalleZo.Avalanche.ExpressionFunctions
{
	public class CombinedSeries : CompositeSeries, TimeSeries, Timeline, RefCounted, StatusSource, FieldCollection
	{
		/// <summary>
		/// One field per input series, aligned by index; DefaultDoubleField stands for each input
		/// series' own default field.
		/// </summary>
		readonly TimeSeriesField[] myInputFields;

		readonly TimeSeriesComputeFunction myComputeFunction;

		readonly Record[] myInputRecords;
		/// <summary>
		/// Right puts series values before record values in the compute array; any other value puts
		/// record values first.
		/// </summary>
		ParameterPosition myRDSPosition;

		public CombinedSeries(TimeSeries[] inputSeries, TimeSeriesField[] fields, Record[] inputRecords, TimeSeriesComputeFunction computeFunction, ParameterPosition RDSPosition) : base(inputSeries)
		{
			CommonUtility.Param.NotNull(inputSeries);
			CommonUtility.Param.NotNull(fields);
			CommonUtility.Param.NotNull((object)inputRecords);
			// Field i is read from input series i, so both arrays must have equal length.
			CommonUtility.Param.Check(inputSeries.Length == fields.Length);
			CommonUtility.Param.Check(inputSeries.Length >= 1);
			CommonUtility.Param.Check(inputRecords.Length >= 1);

			myInputRecords = inputRecords;
			foreach ( Record r in myInputRecords )
			{
				r.IncrementRefCount();
				r.FieldsChangedEvent += new FieldsChangedDelegate(OnRecordFieldsChanged);
			}

			// NOTE: no ref counting since these fields are well known, fixed static fields

			myInputFields = fields;

			myComputeFunction = computeFunction;

			myRDSPosition = RDSPosition;
		}

		public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
		{
			// A null mapping means some input series lacks its field, and the whole series then
			// yields nothing.
			TimeSeriesField[] mapped_fields = MapFieldsForIteratorUse();
			if ( mapped_fields == null )
			{
				return EmptyTimeSeriesIterator.Instance;
			}

			return new CombinedIterator(base.GetSmallerOrEqualIterator(d), mapped_fields, myInputRecords, myComputeFunction, myRDSPosition);
		}

		TimeSeriesField[] MapFieldsForIteratorUse()
		{
			// Mapping fields from this series to fields from input series.
			// NOTE: not perfect. What if the same field is mapped twice? FOR NOW:
			// in that case we simply get the same value twice.

			TimeSeries[] inputSeries = base.GetInputSeries();
			TimeSeriesField[] result = new TimeSeriesField[myInputFields.Length];

			// map all the fields into our result (600$ field name anyone?)
			for ( int i = 0; i < result.Length; i++ )
			{
				TimeSeriesField field_to_be_mapped_from_source_series_to_result = myInputFields[i];
				if ( field_to_be_mapped_from_source_series_to_result == StandardFields.DefaultDoubleField )
				{
					// Resolved per series: with two inputs both set to DefaultDoubleField, each
					// maps to its own series' default field.
					field_to_be_mapped_from_source_series_to_result = inputSeries[i].DefaultField;
				}

				// silently dis-regard the input field iff it doesn't exist (such as the default field for a series with no data)
				if ( Array.IndexOf(inputSeries[i].Fields, field_to_be_mapped_from_source_series_to_result) == -1 )
				{
					// One missing field aborts the whole mapping rather than leaving a gap in the
					// array.
					return null;
				}

				result[i] = MapField(i, field_to_be_mapped_from_source_series_to_result);
			}
			return result;
		}


		class CombinedIterator : MarshalByRefObject, TimeSeriesIterator
		{
			readonly TimeSeriesIterator myInput;
			readonly Record[] myRecords;
			readonly TimeSeriesComputeFunction myComputeFunction;
			/// <summary>
			/// Compute buffer with fields.Length + records.Length slots, reused on every read; two
			/// fields and one record give three slots.
			/// </summary>
			readonly double[] myReadValues;
			double myCurrentValue;
			/// <summary>
			/// Cleared by Increment and Decrement, so each position is computed at most once.
			/// </summary>
			bool myCurrentValueValid = false;
			readonly TimeSeriesField[] myFields;
			ParameterPosition myRDSPosition;

			public CombinedIterator(TimeSeriesIterator input, TimeSeriesField[] fields, Record[] records, TimeSeriesComputeFunction computeFunction, ParameterPosition RDSPosition)
			{
				myInput = input;
				myRecords = records;
				myComputeFunction = computeFunction;
				myReadValues = new double[fields.Length + records.Length];
				myFields = fields;
				myRDSPosition = RDSPosition;
			}

			public override object InitializeLifetimeService()
			{
				return null; // infinite lifetime
			}

			public bool Increment()
			{
				myCurrentValueValid = false;
				return myInput.Increment();
			}

			public bool Decrement()
			{
				myCurrentValueValid = false;
				return myInput.Decrement();
			}

			public bool IsAtHead()
			{
				return myInput.IsAtHead();
			}

			public System.DateTime Time
			{
				get
				{
					return myInput.Time;
				}
			}

			public TimeSeriesIterator MakeCopy()
			{
				// The copy shares fields, records and function but starts with an empty cache, so
				// its first read recomputes.
				return new CombinedIterator(myInput.MakeCopy(), myFields, myRecords, myComputeFunction, myRDSPosition);
			}

			public object ReadField(TimeSeriesField field)
			{
				// Only double reads are supported; the object, int and long reads always fail the
				// parameter check.
				CommonUtility.Param.Check(false, "Field " + field.Name + "not present");
				return null;
			}

			public int ReadIntField(TimeSeriesField field)
			{
				CommonUtility.Param.Check(false, "Field " + field.Name + "not present");
				return 0;
			}

			public long ReadLongField(TimeSeriesField field)
			{
				CommonUtility.Param.Check(false, "Field " + field.Name + "not present");
				return 0;
			}

			public double ReadDoubleField(TimeSeriesField field)
			{
				// The field argument is ignored: the series has a single field, so every read at a
				// position returns the same computed value.
				if( !myCurrentValueValid )
				{
					try
					{
						if(myRDSPosition == ParameterPosition.Right)
						{
							// get TimeSeries values left of RDS
							for(int i=0; i<myFields.Length; ++i)
							{
								myReadValues[i] = myInput.ReadDoubleField(myFields[i]);
							}

							// get RDS value and put it right of TimeSeries values
							for(int i=0; i<myRecords.Length; ++i)
							{
								// With Right, two fields and one record, series values fill slots
								// 0 and 1 and the record's LAST fills slot 2; LAST is cast to
								// Price before it becomes a double.
								myReadValues[i+myFields.Length] = (double)(Price)myRecords[i].ReadField(StandardRecordFields.LAST);
							}
						}
						else
						{
							// get RDS value and put it left of TimeSeries values
							for(int i=0; i<myRecords.Length; ++i)
							{
								myReadValues[i] = (double)(Price)myRecords[i].ReadField(StandardRecordFields.LAST);
							}

							// get TimeSeries values right of RDS
							for(int i=0; i<myFields.Length; ++i)
							{
								myReadValues[i+myRecords.Length] = myInput.ReadDoubleField(myFields[i]);
							}
						}

						myCurrentValue = myComputeFunction.Compute(myReadValues, Time);
					}
					catch
					{
						// Any failure while reading or computing yields NaN, which is cached like
						// a normal value until the iterator moves.
						myCurrentValue = double.NaN;
					}
					myCurrentValueValid = true;
				}
				return myCurrentValue;
			}
		}

		public TimeSeriesField[] Fields
		{
			get
			{
				// The output has only the default double field, whatever the input fields are.
				return new TimeSeriesField[]{StandardFields.DefaultDoubleField};
			}
		}

		public TimeSeriesField DefaultField
		{
			get
			{
				return StandardFields.DefaultDoubleField;
			}
		}

		protected override void Dispose()
		{
			foreach ( Record r in myInputRecords )
			{
				// Removing a new delegate for the same method detaches the handler added in the
				// constructor.
				r.FieldsChangedEvent -= new FieldsChangedDelegate(OnRecordFieldsChanged);
				r.DecrementRefCount();
			}

			base.Dispose();
		}

		void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
		{
			// Every computed point reads the records' current LAST, so a record change is reported
			// across the whole time range and all fields.
			OnBarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue, StandardFields.All);
		}
	}
}
