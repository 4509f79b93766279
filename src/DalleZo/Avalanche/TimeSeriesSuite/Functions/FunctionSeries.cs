/*
 * Exposes a time series computed point by point from one or more input series through a
 * TimeSeriesComputeFunction. Each input has its own field list. The widest list, when it has more
 * than one field, becomes the output fields; otherwise the output is a single default double
 * field. GetSmallerOrEqualIterator maps the requested fields onto the base iterator and wraps it
 * in FunctionIterator. FunctionIterator reads the inputs at each position, applies the function
 * per component and caches the result until the position moves. SetFields notifies only on an
 * actual change, and OnBarsInRangeChanged forwards only changes that touch a field in use.
 */
using System;
using System.Runtime.Remoting.Lifetime;

using DalleZo.Utility;

using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Functions
{
	using Utilities;

	/// <summary>
	/// Summary description for FunctionSeries.
	/// </summary>
	public class FunctionSeries : CompositeSeries, TimeSeries
	{
		/// <summary>
		/// The Param checks require one field list per input series and at least one input.
		/// </summary>
		public FunctionSeries(TimeSeries[] inputSeries, TimeSeriesField[][] fields, TimeSeriesComputeFunction computeFunction) : base(inputSeries)
		{
			Param.ArrayNotNull(inputSeries);
			Param.NotNull(fields);
			Param.Check(inputSeries.Length == fields.Length);
			Param.Check(inputSeries.Length >= 1);


			myInputFields = fields;
			// Because the maximum starts at 1, a list needs two or more fields to replace the
			// default output. Ties keep the first list, so with widths 1, 4 and 4 the first
			// four-field list wins.
			int maxFieldCount = 1;
			
			myOutputFields = new TimeSeriesField[] {StandardFields.DefaultDoubleField};
			
			foreach (TimeSeriesField[] inFields in fields)
			{
				if (inFields.Length > maxFieldCount)
				{
					maxFieldCount = inFields.Length;
					myOutputFields = inFields;
				}
			}
						
			
			myComputeFunction = computeFunction;
		}


		/// <summary>
		/// Compares with != element by element. Only a different count or a differing field
		/// replaces the lists and calls OnFieldsChanged; identical lists raise no notification.
		/// </summary>
		public void SetFields(TimeSeriesField[][] fields)
		{
			bool fieldsChanged = false;

			if (fields.Length != myInputFields.Length)
				fieldsChanged = true;
			else
			{
				for (int i = 0; i < myInputFields.Length; ++i)
				{
					TimeSeriesField[] curInputFields = myInputFields[i];
					TimeSeriesField[] inputFields = fields[i];
				
					if (curInputFields.Length != inputFields.Length)
					{
						fieldsChanged = true;
						break;
					}

					for (int j = 0; j < curInputFields.Length; ++j)
					{
						if (curInputFields[j] != inputFields[j])
						{
							fieldsChanged = true;
							break;
						}
					}

					if (fieldsChanged)
						break;
				}				
			}

			if (fieldsChanged)
			{
				myInputFields = fields;
				int maxFieldCount = 1;
			
				myOutputFields = new TimeSeriesField[] {StandardFields.DefaultDoubleField};
			
				foreach (TimeSeriesField[] inFields in fields)
				{
					if (inFields.Length > maxFieldCount)
					{
						maxFieldCount = inFields.Length;
						myOutputFields = inFields;
					}
				}

				OnFieldsChanged(this);
			}
		}


		public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime dateTime)
		{
			// If any requested field is missing from its input, the caller gets an empty iterator
			// instead of one that would fail later.
			TimeSeriesField[][] mappedFields = MapFieldsForIteratorUse();

			if (mappedFields == null)
				return EmptyTimeSeriesIterator.Instance;

			// The iterator captures the current version so that every later access can check it is
			// still in step.
			return new FunctionIterator(base.GetSmallerOrEqualIterator(dateTime), mappedFields,
										myComputeFunction, myIteratorVersion);
		}

		/// <summary>
		/// Returns, per input, the fields the base iterator must be read with. The
		/// DefaultDoubleField placeholder is replaced by that input's DefaultField and the result
		/// goes through MapField. It returns null at the first field the input lacks.
		/// </summary>
		TimeSeriesField[][] MapFieldsForIteratorUse()
		{
			TimeSeries[] inputSeries = GetInputSeries();
			
			TimeSeriesField[][] mappedFields = new TimeSeriesField[myInputFields.Length][];

			for (int i = 0; i < mappedFields.Length; ++i)
			{
				mappedFields[i] = new TimeSeriesField[myInputFields[i].Length];

				for (int j = 0; j < mappedFields[i].Length; ++j)
				{
					TimeSeriesField inputField = myInputFields[i][j];
			
					if (inputField == StandardFields.DefaultDoubleField)
						inputField = inputSeries[i].DefaultField;


					if (Array.IndexOf(inputSeries[i].Fields, inputField) == -1)
						return null;
					else
						mappedFields[i][j] = MapField(i, inputField);
				}
			}

			return mappedFields;
		}


		/// <summary>
		/// Recomputes the widest-list rule of the constructor and SetFields from myInputFields on
		/// each call.
		/// </summary>
		public TimeSeriesField[] Fields
		{
			get
			{
				int maxFieldCount = 1;
			
				TimeSeriesField[] outputFields = new TimeSeriesField[] {StandardFields.DefaultDoubleField};
			
				foreach (TimeSeriesField[] inFields in myInputFields)
				{
					if (inFields.Length > maxFieldCount)
					{
						outputFields = inFields;
						maxFieldCount = inFields.Length;
					}
				}

				return outputFields;
			}
		}

		/// <summary>
		/// Multi-field output reports Last as its default. FunctionIterator serves Last from the
		/// fifth computed value (OHLCL) or the fourth (OHLC).
		/// </summary>
		public TimeSeriesField DefaultField
		{
			get
			{
				if (myOutputFields.Length != 1)
					return StandardFields.Last;
				else
					return StandardFields.DefaultDoubleField;
			}
		}
		


		public override void OnBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
		{
			// An All change always propagates. Otherwise a change passes only when the source is
			// an input and changedField is in that input's list; anything else is dropped.
			if (changedField == StandardFields.All)
			{
				base.OnBarsInRangeChanged(source, from, to, changedField);
				return;
			}

			int inputIndex = GetInputTimeSeriesIndex(source);

			if (inputIndex >= 0)
			{
				for (int i = 0; i < myInputFields[inputIndex].Length; ++i)
				{
					if (changedField == myInputFields[inputIndex][i])
					{
						base.OnBarsInRangeChanged(source, from, to, changedField);
						return;
					}
				}
			}
		}

		#region FunctionIterator
		/// <summary>
		/// Walks the base iterator and computes output values lazily. Copies from MakeCopy share
		/// the field lists, the function and the version source.
		/// </summary>
		class FunctionIterator : MarshalByRefObject, TimeSeriesIterator
		{
			IteratorVersion myIteratorVersion;
			int myVersion;

			TimeSeriesIterator myInput;
			
			TimeSeriesComputeFunction myComputeFunction;

			double[][] myReadValues;

			double[] myCurrentValues;
			bool myCurrentValuesValid = false;

			TimeSeriesField[][] myFields;

			bool myOutputOHLC = false;
			bool myOutputOHLCL = false;

			public FunctionIterator(TimeSeriesIterator input, TimeSeriesField[][] fields,
									TimeSeriesComputeFunction computeFunction,
									IteratorVersion version)
			{
				myInput = input;

				TimeSeriesIteratorWithContext inputWithContext = myInput as TimeSeriesIteratorWithContext;
				
				// Inputs that support a context get the ETSCustomIteratorHack flag set to true.
				if (inputWithContext != null)
					inputWithContext.PutInContext(ETimeSeriesContextKey.ETSCustomIteratorHack, true);
					

				myComputeFunction = computeFunction;

				myReadValues = new double[fields.Length][];

				for (int i = 0; i < fields.Length; ++i)
				{
					myReadValues[i] = new double[fields[i].Length];

					// OHLC output is chosen when any input starts with four double fields, and
					// OHLCL when that input also has a fifth double field.
					if (fields[i].Length >= 4 &&
						fields[i][0].FieldType == typeof(double) && fields[i][1].FieldType == typeof(double) &&
						fields[i][2].FieldType == typeof(double) && fields[i][3].FieldType == typeof(double))
					{
						myOutputOHLC = true;
	
						if (fields[i].Length >= 5 && fields[i][4].FieldType == typeof(double))
							myOutputOHLCL = true;
					}
				}

				myFields = fields;
				myIteratorVersion = version;
				myVersion = myIteratorVersion.Version;
			}

			/// <summary>
			/// Returning null gives this remoted object an unlimited lease.
			/// </summary>
			public override object InitializeLifetimeService()
			{
				return null;
			}

			public bool Increment()
			{
				// Each member except IsAtHead checks that the version captured at construction
				// still matches.
				Param.Check(myIteratorVersion.Version == myVersion);

				// Moving clears the cache so that the next ReadDoubleField recomputes for the new
				// position.
				myCurrentValuesValid = false;

				return myInput.Increment();
			}

			public bool Decrement()
			{
				Param.Check(myIteratorVersion.Version == myVersion);

				myCurrentValuesValid = false;

				return myInput.Decrement();
			}

			public bool IsAtHead()
			{
				return myInput.IsAtHead();
			}


			public DateTime Time
			{
				get
				{
					Param.Check(myIteratorVersion.Version == myVersion);
					
					return myInput.Time;
				}
			}


			public TimeSeriesIterator MakeCopy()
			{
				Param.Check(myIteratorVersion.Version == myVersion);
				
				return new FunctionIterator(myInput.MakeCopy(), myFields,
											myComputeFunction, myIteratorVersion);
			}

			public object ReadField(TimeSeriesField field)
			{
				Param.Check(myIteratorVersion.Version == myVersion);
				
				// Only double reads are computed. Object, int and long reads return null,
				// Int32.MinValue and Int64.MinValue.
				return null;
			}

			public int ReadIntField(TimeSeriesField field)
			{
				Param.Check(myIteratorVersion.Version == myVersion);
				
				return Int32.MinValue;
			}

			public long ReadLongField(TimeSeriesField field)
			{
				Param.Check(myIteratorVersion.Version == myVersion);
				
				return Int64.MinValue;
			}

			public double ReadDoubleField(TimeSeriesField field)
			{
				Param.Check(myIteratorVersion.Version == myVersion);

				// Values are computed once per position and reused for every field read until
				// Increment or Decrement.
				if (!myCurrentValuesValid)
				{
					try
					{
						for (int i = 0; i < myReadValues.Length; ++i)
						{
							// Reads at most five fields per input. Int and long values are widened
							// to double, and other field types leave the slot's previous value.
							for (int j = 0; j < (myReadValues[i].Length > 5 ? 5 : myReadValues[i].Length); ++j)
							{
								if (myFields[i][j].FieldType == typeof(double))
									myReadValues[i][j] = myInput.ReadDoubleField(myFields[i][j]);
								else if (myFields[i][j].FieldType == typeof(int))
									myReadValues[i][j] = myInput.ReadIntField(myFields[i][j]);
								else if (myFields[i][j].FieldType == typeof(long))
									myReadValues[i][j] = myInput.ReadLongField(myFields[i][j]);
							}
						}

						// An input with four values reuses the fourth as the fifth, and an input
						// with fewer repeats its first value in all five slots. Only inputs 0 and
						// 1 feed the function.
						if (myOutputOHLCL)
						{
							double[] inputOHLCL0 = null, inputOHLCL1 = null;
		
							if (myReadValues[0].Length >= 5)
								inputOHLCL0 = myReadValues[0];
							else if (myReadValues[0].Length >= 4)
								inputOHLCL0 = new double[5] {myReadValues[0][0], myReadValues[0][1], myReadValues[0][2], myReadValues[0][3], myReadValues[0][3]};
							else
								inputOHLCL0 = new double[5] {myReadValues[0][0], myReadValues[0][0], myReadValues[0][0], myReadValues[0][0], myReadValues[0][0]};
				
						
							if (myReadValues.Length > 1)
							{
								if (myReadValues[1].Length >= 5)
									inputOHLCL1 = myReadValues[1];
								else if (myReadValues[1].Length >= 4)
									inputOHLCL1 = new double[5] {myReadValues[1][0], myReadValues[1][1], myReadValues[1][2], myReadValues[1][3], myReadValues[1][3]};
								else
									inputOHLCL1 = new double[5] {myReadValues[1][0], myReadValues[1][0], myReadValues[1][0], myReadValues[1][0], myReadValues[1][0]};
							}

					
							// Each component is computed separately from (input0[j], input1[j]),
							// or from input0[j] alone, at the current Time.
							myCurrentValues = new double[5];

							if (myReadValues.Length > 1)
							{
								for (int j = 0; j < 5; ++j)
									myCurrentValues[j] = myComputeFunction.Compute(new double[] {inputOHLCL0[j], inputOHLCL1[j]}, Time);
							}
							else
							{
								for (int j = 0; j < 5; ++j)
									myCurrentValues[j] = myComputeFunction.Compute(new double[] {inputOHLCL0[j]}, Time);
							}

							// High and low are recomputed as the max and min of the four computed
							// O/H/L/C values, because the function can reorder them. If it
							// negates, O 10, H 12, L 8, C 11 give -10, -12, -8, -11, so high
							// becomes -8 and low -12; Last at index 4 keeps its computed value.
							double computedHigh, computedLow;

							computedHigh = myCurrentValues[0];
							computedLow = myCurrentValues[0];

							for (int j = 1; j < 4; ++j)
							{
								if (computedHigh < myCurrentValues[j])
									computedHigh = myCurrentValues[j];
								if (computedLow > myCurrentValues[j])
									computedLow = myCurrentValues[j];
							}

							myCurrentValues[1] = computedHigh;
							myCurrentValues[2] = computedLow;
						}
						else if (myOutputOHLC)
						{
							double[] inputOHLC0 = null, inputOHLC1 = null;
		
							// An input with fewer than four values repeats its first value in all
							// four slots.
							if (myReadValues[0].Length >= 4)
								inputOHLC0 = myReadValues[0];
							else
								inputOHLC0 = new double[4] {myReadValues[0][0], myReadValues[0][0], myReadValues[0][0], myReadValues[0][0]};
				
						
							if (myReadValues.Length > 1)
							{
								if (myReadValues[1].Length >= 4)
									inputOHLC1 = myReadValues[1];
								else
									inputOHLC1 = new double[4] {myReadValues[1][0], myReadValues[1][0], myReadValues[1][0], myReadValues[1][0]};
							}

					
							myCurrentValues = new double[4];
							
							if (myReadValues.Length > 1)
							{
								for (int j = 0; j < 4; ++j)
									myCurrentValues[j] = myComputeFunction.Compute(new double[] {inputOHLC0[j], inputOHLC1[j]}, Time);
							}
							else
							{
								for (int j = 0; j < 4; ++j)
									myCurrentValues[j] = myComputeFunction.Compute(new double[] {inputOHLC0[j]}, Time);
							}

							double computedHigh, computedLow;

							computedHigh = myCurrentValues[0];
							computedLow = myCurrentValues[0];

							for (int j = 1; j < 4; ++j)
							{
								if (computedHigh < myCurrentValues[j])
									computedHigh = myCurrentValues[j];
								if (computedLow > myCurrentValues[j])
									computedLow = myCurrentValues[j];
							}

							myCurrentValues[1] = computedHigh;
							myCurrentValues[2] = computedLow;
						}
						else
						{
							// The scalar case uses only the first field of input 0 and, if
							// present, of input 1.
							myCurrentValues = new double[1];
							if (myReadValues.Length > 1)
								myCurrentValues[0] = myComputeFunction.Compute(new double[] {myReadValues[0][0], myReadValues[1][0]}, Time);
							else
								myCurrentValues[0] = myComputeFunction.Compute(new double[] {myReadValues[0][0]}, Time);
						}
					}
					catch {
						// Any exception while reading or computing makes every output value NaN
						// for this position. The NaNs are cached like a normal result.
						if (myOutputOHLCL)
							myCurrentValues = new double[5] {Double.NaN, Double.NaN, Double.NaN, Double.NaN, Double.NaN};
						else
							myCurrentValues = myOutputOHLC
								? new double[4] {Double.NaN, Double.NaN, Double.NaN, Double.NaN}
								: new double[1] {Double.NaN};
					}

					myCurrentValuesValid = true;
				}

				// OHLCL serves Last and the default field from index 4, and OHLC serves Close,
				// Last and the default from index 3. Other fields return NaN, and scalar output
				// returns its single value for any field.
				if (myOutputOHLCL)
				{
					if (field == StandardFields.Open)
						return myCurrentValues[0];
					else if (field == StandardFields.High)
						return myCurrentValues[1];
					else if (field == StandardFields.Low)
						return myCurrentValues[2];
					else if (field == StandardFields.Close)
						return myCurrentValues[3];
					else if (field == StandardFields.Last || field == StandardFields.DefaultDoubleField)
						return myCurrentValues[4];
					else
						return Double.NaN;
				}
				else if (myOutputOHLC)
				{
					if (field == StandardFields.Open)
						return myCurrentValues[0];
					else if (field == StandardFields.High)
						return myCurrentValues[1];
					else if (field == StandardFields.Low)
						return myCurrentValues[2];
					else if (field == StandardFields.Close || field == StandardFields.Last || field == StandardFields.DefaultDoubleField)
						return myCurrentValues[3];
					else
						return Double.NaN;
				}
				else
					return myCurrentValues[0];
			}
		} // END class FunctionIterator

		#endregion

		/// <summary>
		/// Per-input field lists as given, possibly holding the DefaultDoubleField placeholder that
		/// MapFieldsForIteratorUse resolves.
		/// </summary>
		TimeSeriesField[][] myInputFields;
		/// <summary>
		/// The widest input list, or the single default field; DefaultField depends on its length.
		/// </summary>
		TimeSeriesField[] myOutputFields;

		TimeSeriesComputeFunction myComputeFunction;

		
	}
}
