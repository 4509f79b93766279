/*
 * Presents several input records as one record whose numeric fields are a compute function applied
 * to the inputs' values of the same field. The constructor takes a reference on each input and
 * subscribes to its change event. Each change marks the cached high and low stale and is re-raised
 * with this record as sender. When the reference count reaches zero, the inputs are unsubscribed
 * and released.
 */
using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.RecordFunctions
{
	public class CompositeRecord : CompositeStatus, Record
	{
		public event FieldsChangedDelegate FieldsChangedEvent; 

		/// <summary>
		/// inputRecords must be non-null, non-empty and free of null entries. The record starts
		/// with one reference owned by the creator, and each input's count is raised so the input
		/// lives as long as this record.
		/// </summary>
		public CompositeRecord(Record[] inputRecords, RecordComputeFunction computeFunction)
		{
			CommonUtility.Param.Check(inputRecords != null);
			CommonUtility.Param.Check(inputRecords.Length >= 1);
			CommonUtility.Param.ArrayNotNull(inputRecords);

			myRefCount = 1;
			myInputRecords = inputRecords;
			myComputeFunction = computeFunction;

			foreach(Record r in myInputRecords)
			{
				r.IncrementRefCount();
				Add(r);
				r.FieldsChangedEvent += new FieldsChangedDelegate(OnFieldsChangedEvent);
			}
		}

		public RecordField[] GetFields()
		{
			// The field list of the first input is used for the whole composite.
			return myInputRecords[0].GetFields();
		}

        /// <summary>
        /// Returns the largest value, ignoring NaN. For (NaN, 3, 5) the first non-NaN value sets
        /// max to 3, then 5 replaces it; an all-NaN input returns NaN.
        /// </summary>
        private double Max(params double[] args)
        {
            double max = Double.NaN;
            for (int i = 0 ; i < args.Length ; i++)
            {
                if (!Double.IsNaN(args[i]))
                {
                    if (Double.IsNaN(max))
                    {
                        max = args[i];
                    }
                    else if (max < args[i])
                    {
                        max = args[i];
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// Same as Max but keeps the smallest non-NaN value, or NaN if every argument is NaN.
        /// </summary>
        private double Min(params double[] args)
        {
            double min = Double.NaN;
            for (int i = 0; i < args.Length; i++)
            {
                if (!Double.IsNaN(args[i]))
                {
                    if (Double.IsNaN(min))
                    {
                        min = args[i];
                    }
                    else if (min > args[i])
                    {
                        min = args[i];
                    }
                }
            }
            return min;
        }


		public object ReadField(RecordField field)
		{
			if(!myInternalComp && (field == StandardRecordFields.HIGH || field == StandardRecordFields.LOW))
			{
				if(myHLDirty)
				{
					// myInternalComp makes the nested HIGH and LOW reads skip this branch and fall
					// through to the numeric branch. So h and l come from the compute function
					// over the inputs' HIGH and LOW rather than a recursive call back here.
					myInternalComp = true;

					double o = (double)(Price)ReadField(StandardRecordFields.OPEN);
					double h = (double)(Price)ReadField(StandardRecordFields.HIGH);
					double l = (double)(Price)ReadField(StandardRecordFields.LOW);
					double last =(double)(Price)ReadField(StandardRecordFields.LAST);

					// The high and low are widened to include OPEN and LAST, and NaN values from
					// undefined fields are ignored by Max and Min.
					myHighVal = new Price(Max(o,h,l,last));
					myLowVal = new Price(Min(o,h,l,last));

					myInternalComp = false;
				}

				return field == StandardRecordFields.HIGH ? myHighVal : myLowVal;
			}
			
			// NET_CHANGE is computed as LAST minus PREV_SETTLE.
			if(field == StandardRecordFields.NET_CHANGE)
				return new Price((double)(Price)ReadField(StandardRecordFields.LAST) - (double)(Price)ReadField(StandardRecordFields.PREV_SETTLE));

			if(field == StandardRecordFields.LAST_TIME)
			{
				DateTime lastInCompute = Value.UndefinedDateTime;
			
				foreach(Record current in myInputRecords)
				{
					// The first input's time is taken even if undefined. A later input replaces it
					// when the held value is still undefined, or when the input's value is defined
					// and later.
					DateTime currentRecordValue = (DateTime)current.ReadField(StandardRecordFields.LAST_TIME);
					if(lastInCompute == Value.UndefinedDateTime)
					{
						lastInCompute = currentRecordValue;
					}
					else if(currentRecordValue != Value.UndefinedDateTime && currentRecordValue > lastInCompute)
					{
						lastInCompute = currentRecordValue;
					}
				}

				return lastInCompute;
			}

			if(field.FieldType == typeof(Price) || field.FieldType == typeof(double))
			{
				double[] values = new double[myInputRecords.Length];
				for(int q=0; q < myInputRecords.Length; q++)
				{
					// Values that are neither Price nor double become NaN, leaving the compute
					// function to decide how missing inputs count.
					object val = myInputRecords[q].ReadField(field);
					if(val is Price)
						values[q] = (double)(Price)val;
					else if(val is double)
						values[q] = (double)val;
					else
						values[q] = Double.NaN;
				}
			
				if(field.FieldType == typeof(Price))
					return new Price(myComputeFunction.Compute(values));
				else
					return myComputeFunction.Compute(values);
			}
			
			// Text and date fields are not combined; the first input's value is passed through,
			// and any other type yields its undefined value.
			if(field.FieldType == typeof(string) || field.FieldType == typeof(Date))
				return myInputRecords[0].ReadField(field); 
			
			return Value.GetUndefinedFor(field.FieldType);
		}
		private static readonly RecordField[] ourFields = new RecordField[] {
																				StandardRecordFields.LAST,
																				StandardRecordFields.OPEN,
																				StandardRecordFields.HIGH,
																				StandardRecordFields.LOW,
																				StandardRecordFields.NET_CHANGE,
																				StandardRecordFields.LAST_TIME,
																				StandardRecordFields.PREV_SETTLE,
																				StandardRecordFields.RECENT,
																				StandardRecordFields.FX_REFERENCE_ASK,
																				StandardRecordFields.FX_REFERENCE_BID
																			};

		private int myRefCount;
		private Record[] myInputRecords;
		private RecordComputeFunction myComputeFunction;
		/// <summary>
		/// Starts true so the first HIGH or LOW read fills the cache; every input change sets it
		/// again.
		/// </summary>
		private bool myHLDirty = true;
		private bool myInternalComp = false;
		private Price myHighVal = Price.UNDEFINED;
		private Price myLowVal = Price.UNDEFINED;

		public bool Initialized
		{
			get
			{
				foreach(Record r in myInputRecords)
					if(!r.Initialized)
						return false;

				return true;
			}
		}

		public bool IsSnapshot
		{
			get
			{
				return myInputRecords.Length == 0 ? false : myInputRecords[0].IsSnapshot;
			}
			set
			{
				foreach(Record r in myInputRecords)
					r.IsSnapshot = value;
			}
		}

		public void Refresh()
		{
			foreach(Record r in myInputRecords)
				r.Refresh();
		}

		public void IncrementRefCount()
		{
			myRefCount++;
		}

		public void DecrementRefCount()
		{
			myRefCount--;
			if(myRefCount == 0)
				this.Dispose();
		}

		public int RefCount
		{
			get
			{
				return myRefCount;
			}
		}

		public int GetRefCount()
		{
			return myRefCount;
		}

		protected void Dispose()
		{
			foreach(Record r in myInputRecords)
			{
				Remove(r);
				// A new delegate for the same instance method compares equal to the one added in
				// the constructor, so this removes that subscription.
				r.FieldsChangedEvent -= new FieldsChangedDelegate(OnFieldsChangedEvent);
				r.DecrementRefCount();
			}
		}

		public void OnFieldsChangedEvent(Record record, RecordField[] changedFields)
		{
			// Any input change can move OPEN, LAST or the inputs' HIGH and LOW, so the cached high
			// and low are rebuilt on the next read.
			myHLDirty = true;
			if(FieldsChangedEvent != null)
				FieldsChangedEvent(this, changedFields);
		}
	}
}
