using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using CommonUtility.Logger;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using Field = DalleZo.Avalanche.TimeSeriesSuite.StandardFields;

namespace DalleZo.Avalanche.SingleDayHistoricRecord
{
	#region SingleDayHistoricRecord

	/// <summary>
	/// SingleDayHistoricRecord represents one day of historic data for a single symbol.
	///
	/// It is constructed over via a HistoryTimeSeries or DynamicFieldsTimeSeries.
	/// If the latter type is used, it can optionally contain more fields than just the standard Open/High/Low/etc fields.
	///
	/// As a Record, includes a certain set of FIXED record fields, applicable to OHLC price bars.
	/// Record fields can be read below via the "myValues" dictionary.
	///
	/// If a DynamicFieldsTimeSeries is used to construct a SingleDayHistoricRecord, then additional record fields can be requested.
	/// The additional fields will always be requested at the creation of the underlying TimeSeries, i.e. separate fields cannot be requested
	/// at a later stage.
	/// 
	/// Call GetFields to get the list of available fields.
	/// </summary>
	public class SingleDayHistoricRecord :
		RefCountedStatusSource ,
		Record, CommonUtility.IdentifiedObject
	{
		// Unique record identifier used for diagnostic purposes.
		public int ID { get; private set; }

		protected SymbolName mySymbol;
		[LoggableInvariant("", 0)]
		public SymbolName Symbol { get { return mySymbol; } }

		/// <summary>
		/// Can throw if Symbol is null, which the second constructor allows since it stores
		/// whatever symbol it is given.
		/// </summary>
		public string DecodedSymbol { get { return Symbol.Decoded.Trim().ToUpperInvariant(); } }

		private DateTime myRequestTime;
		[LoggableInvariant("", 1)]
		public DateTime RequestTime { get { return myRequestTime; } }

		/// <summary>
		/// Starts in Downloading, so ReadField returns null for every field but SYMBOL until the
		/// series reports status.
		/// </summary>
		public SingleDayHistoricRecord(Kit kit, SymbolName symbol, DateTime forWhen, string key) : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
		{
			ID = IdentifiedObjectHelpers<SingleDayHistoricRecord>.GetNextID();
			myKit = kit;
			mySymbol = symbol;
			myRequestTime = forWhen;
			myKey = key;
			createTimeSeries();
		}

		/// <summary>
		/// Builds a record with no time series and no kit, already Ok, holding only a reference
		/// value in both SETTLEMENT and CLOSE.
		/// </summary>
		public SingleDayHistoricRecord(SymbolName symbol, DateTime forWhen, string key, double referenceValue) : base(StatusCode.Ok, new SimpleStatusDescription("OK"))
		{
			ID = IdentifiedObjectHelpers<SingleDayHistoricRecord>.GetNextID();
			mySymbol = symbol;
			myRequestTime = forWhen;
			myKey = key;
			myValues[StandardRecordFields.SETTLEMENT] = referenceValue;
			myValues[StandardRecordFields.CLOSE] = referenceValue;
			myBarTime = forWhen;
		}

		private void createTimeSeries()
		{
			var tsProps = new SimpleTimeSeriesProperties(Aggregation.Daily, myRequestTime);
			// Asks for daily bars from DateTime.MinValue up to the request time; the final
			// argument 5 is passed through as given.
			myTimeSeries = (myKit as TimeSeriesFacet).GetHistoryTimeSeriesFor(mySymbol, tsProps, DateTime.MinValue, myRequestTime, 5);

			// Add settlement and close fields to the request if its a DynamicFieldsTimeSeries instance.
			if (myTimeSeries is DynamicFieldsTimeSeries)
			{
				(myTimeSeries as DynamicFieldsTimeSeries).AddFieldToRequest("Settlement");
				(myTimeSeries as DynamicFieldsTimeSeries).AddFieldToRequest("Close");
				(myTimeSeries as DynamicFieldsTimeSeries).AddFieldToRequest("Last Close");
			}

			if (myTimeSeries.LastTime.IsDefined() && myRequestTime > myTimeSeries.LastTime)
			{
				Log.Debug(this, "RequestTime > LastBar");
			}

			// to capture the status of the timeseries
			myTimeSeries.StatusChangedEvent += OnTimeSeriesStatusChanged;
			// If the series is already Ok, no StatusChangedEvent may come, so the handler is
			// posted to the message queue to run once anyway.
			if (myTimeSeries.StatusCode == StatusCode.Ok)
			{
				MessageQueuePoster.Post(new StatusChanged(OnTimeSeriesStatusChanged), myTimeSeries);
			}
		}

		#region Field management

		public event FieldsChangedDelegate FieldsChangedEvent;

		// Returns the ordered list of Fields this record represents in a call to ReadField(),
		// if IsDynamic is set or empty otherwise.
		public RecordField[] GetFields()
		{
			// The dynamic field list is built once and cached; later changes to the series fields
			// are not picked up.
			if (myDynamicFields != null) return myDynamicFields;
			if (isDynamic())
			{
				TimeSeriesField[] fields = myTimeSeries.Fields; // all fields of the TS
				var recordFields = new List<RecordField>();
				foreach (TimeSeriesField field in fields)
				{
					// Series fields with no match in the master record field set are dropped.
					RecordField recordField = RecordFieldSet.MasterSet.FindByName(field.Name);
					if (recordField != null) recordFields.Add(recordField);
				}
				myDynamicFields = recordFields.ToArray();
				return myDynamicFields;
			}
			return ourFields;
		}

		private int ReadIntField(RecordField field)
		{
			// Outside Ok and Error, callers get int.MinValue as the "no value" marker.
			if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error) return int.MinValue;

			if (myValues.ContainsKey(field) && myValues[field] != null)
			{
				object value = myValues[field];
				if (value is double)
				{
					// Truncates toward zero, so 12.9 becomes 12 and -12.9 becomes -12.
					return (int) (double) value;
				}
				if (value is string)
				{
					int intValue;
					if (int.TryParse((string) value, out intValue))
					{
						return intValue;
					}
					return int.MinValue;
				}
				// Any stored type other than double, string or a boxed int makes this unboxing
				// cast throw.
				return (int) myValues[field];
			}
			return int.MinValue;
		}

		private long ReadLongField(RecordField field)
		{
			if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error) return long.MinValue;

			if (myValues.ContainsKey(field))
			{
				if (myValues[field] is double)
				{
					return (long) (double) myValues[field];
				}
				// A boxed int here throws, because unboxing to long needs an exact long.
				return (long) myValues[field];
			}
			return long.MinValue;
		}

		public double ReadDoubleField(RecordField field)
		{
			if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error) return double.NaN;

			if (myValues.ContainsKey(field) && myValues[field] != null)
			{
				// Throws if the stored value is not a boxed double.
				return (double) myValues[field];
			}
			return double.NaN;
		}

		/// <summary>
		/// Unlike the other readers, this ignores status, so it works on a record built from a
		/// reference value and during dispose.
		/// </summary>
		public double ReadReferenceField()
		{
			// A NaN settlement falls back to close. For example, settlement NaN with close 101.5
			// gives 101.5.
			if (myValues.ContainsKey(StandardRecordFields.SETTLEMENT) && myValues[StandardRecordFields.SETTLEMENT] != null && !double.IsNaN((double)myValues[StandardRecordFields.SETTLEMENT])) return (double)myValues[StandardRecordFields.SETTLEMENT];
			if (myValues.ContainsKey(StandardRecordFields.CLOSE) && myValues[StandardRecordFields.CLOSE] != null) return (double)myValues[StandardRecordFields.CLOSE];
			return double.NaN;
		}

		private string ReadStringField(RecordField field)
		{
			if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error) return "";

			if (myValues.ContainsKey(field))
			{
				if (myValues[field] != null)
				{
					return myValues[field].ToString();
				}
				return "";
			}
			return "";
		}

		private Date ReadDateField(RecordField field)
		{
			if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error) return Value.UndefinedDate;

			if (myValues.ContainsKey(field))
			{
				object value = myValues[field];
				if (value is Date)
				{
					return (Date) value;
				}
				if (value is DateTime)
				{
					return new Date((DateTime) value);
				}
				return Value.UndefinedDate;
			}
			return Value.UndefinedDate;
		}

		private DateTime ReadDateTimeField(RecordField field)
		{
			if (StatusCode != StatusCode.Ok && StatusCode != StatusCode.Error) return Value.UndefinedDateTime;

			if (myValues.ContainsKey(field))
			{
				object value = myValues[field];
				if (value is Date)
				{
					return ((Date) value).ToDateTime();
				}
				if (value is DateTime)
				{
					return (DateTime) value;
				}
				return Value.UndefinedDateTime;
			}
			return Value.UndefinedDateTime;
		}

		public object ReadField(RecordField field)
		{
			// SYMBOL is returned in every status, including Downloading and Error.
			if (field == StandardRecordFields.SYMBOL) return mySymbol;
			if (StatusCode == StatusCode.Error) return null;
			if (StatusCode == StatusCode.Downloading) return null;

			if (field == StandardRecordFields.BAR_TIME)
			{
				// An undefined bar time is returned as is; calling .Date on it would give a
				// misleading midnight value.
				if (!myBarTime.IsDefined()) return myBarTime;
				return myBarTime.Date;
			}
			if (field == StandardRecordFields.DATE)
			{
				if (!myBarTime.IsDefined()) return null;
				return myBarTime.Date;
			}

			// Missing fields give the type's undefined value rather than null, so readers can tell
			// "no data" from "not loaded".
			if (!myValues.ContainsKey(field)) return Value.GetUndefinedFor(field.FieldType);

			if (field.FieldType == typeof(long)) return ReadLongField(field);
			if (field.FieldType == typeof(int)) return ReadIntField(field);
			// Price is checked before double, so Price fields are wrapped rather than returned as
			// a raw double.
			if (field.FieldType == typeof(Price)) return new Price(ReadDoubleField(field));
			if (field.FieldType == typeof(double)) return ReadDoubleField(field);
			if (field.FieldType == typeof(string)) return ReadStringField(field);
			if (field.FieldType == typeof(Date)) return ReadDateField(field);
			if (field.FieldType == typeof(DateTime)) return ReadDateTimeField(field);

			return null;
		}

		private static RecordField[] ourFields = new RecordField[]
		{
			StandardRecordFields.OPEN, StandardRecordFields.HIGH, StandardRecordFields.LOW,
			StandardRecordFields.CLOSE, StandardRecordFields.LAST, StandardRecordFields.SETTLEMENT,
			StandardRecordFields.BAR_TIME, StandardRecordFields.DATE, StandardRecordFields.VOLUME,
			StandardRecordFields.OPEN_INT
		};

		private static Dictionary<TimeSeriesField, RecordField[]> ourMapping = new Dictionary
			<TimeSeriesField, RecordField[]>
		{
			{Field.Open, new[] {StandardRecordFields.OPEN}},
			{Field.High, new[] {StandardRecordFields.HIGH}},
			{Field.Low, new[] {StandardRecordFields.LOW}},
			{Field.Close, new[] {StandardRecordFields.CLOSE}},
			{Field.Last, new[] {StandardRecordFields.LAST}},
			{Field.Settlement, new[] {StandardRecordFields.SETTLEMENT}},
			{Field.Volume, new[] {StandardRecordFields.VOLUME}},
			{Field.OpenInterest, new[] {StandardRecordFields.OPEN_INT}},
		};

		#endregion //Field management

		public bool IsSnapshot
		{
			get { return false; }
			set { }
		}

		public void Refresh()
		{
		}

		public bool Initialized
		{
			get { return true; }
		}

		protected override void dispose()
		{
			Log.Debug(this, "Dispose");
			releaseSeries();

			// The reference price is read after the series is released, because it comes from
			// myValues and does not need the series.
			SingleDayHistoricRecordFactory.Instance.OnHistoricRecordDisposed(myKey, ReadReferenceField());
		}

		private void releaseSeries()
		{
			if (myTimeSeries != null)
			{
				// Releasing the reference is posted to the queue, so it runs later on the queue
				// thread and not inside the current callback.
				MessageQueuePoster.Post(new Action(myTimeSeries.DecrementRefCount));
				// Nulled straight away so that CheckFieldsChanged stops using the series even
				// before the posted release runs.
				myTimeSeries = null;
			}
		}

		#region Status changed and fields changed callbacks

		protected void FireEventForEmptyBar(DateTime barTime)
		{
			// Nothing to do if we already know this is an empty bar.
			if (myIsEmptyBar) return;

			// Set before firing the event so that a handler calling back in sees the bar as empty
			// and does not fire again.
			myIsEmptyBar = true;

			if (StatusCode != StatusCode.Ok)
			{
				SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
			}

			if (FieldsChangedEvent != null)
			{
				FieldsChangedEvent(this, GetFields());
			}

			releaseSeriesIfPossible();
		}

		protected void OnTimeSeriesStatusChanged(StatusSource src)
		{
			// A "Disconnected" error is not passed on; the record keeps its values and keeps
			// listening, so it can recover after a reconnect.
			if (src.StatusCode == StatusCode.Error && src.StatusDescription.ToString() != "Disconnected")
			{
				SetStatus(src.StatusCode, src.StatusDescription);
				if (FieldsChangedEvent != null)
				{
					// An empty field array tells listeners the record has failed rather than
					// listing changed fields.
					FieldsChangedEvent(this, new RecordField[0]);
				}
				releaseSeries();
				return;
			}
			CheckFieldsChanged();
		}

		protected void CheckFieldsChanged()
		{
			if (myTimeSeries == null)
			{
				// We may have been disposed.
				return;
			}

			if (myRequestTime.IsDefined())
			{
				var iterator = myTimeSeries.GetSmallerOrEqualIterator(myRequestTime);
			    if (iterator.IsAtHead())
			    {
			        // Not enough data.
			        // Wait for more bars to arrive from the server. If the time series reached an end back in time, its time series
			        // requested end time will be set to the last bar time. Return in this case,
			        // because there will be no more bars to download. If the we reached the end back in time, we
			        // clear out the values and fire an event to blank out the record, marking it as a known empty bar.

			        if (myTimeSeries.LastTime != DateTime.MinValue &&
			            myTimeSeries.RequestedEndTime > myRequestTime &&
			            myTimeSeries.LastTime < myRequestTime)
			        {
			            return;
			        }

			        myValues.Clear();
			        FireEventForEmptyBar(myRequestTime);
			        return;
			    }

			    // Data has now been found, so the empty-bar marker is cleared and a later empty
			    // result will fire again.
			    myIsEmptyBar = false;
			}

			CheckAndFireFieldsChangedIfNeeded(myRequestTime);
		}

		private void CheckAndFireFieldsChangedIfNeeded(DateTime time, long barTimeOverrideTicks = -1, int volumeAndOpenIntOverride = -1)
		{
			TimeSeriesIterator iterator = myTimeSeries.GetSmallerOrEqualIterator(time);

			if (iterator.IsAtHead())
			{
				// No fresh data.
				myValues[StandardRecordFields.SETTLEMENT] = double.NaN;
				myValues[StandardRecordFields.CLOSE] = double.NaN;

				if (StatusCode != StatusCode.Ok)
				{
					SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
				}

				return;
			}

			List<TimeSeriesField> requestedFields;
			if (myTimeSeries is DynamicFieldsTimeSeries && ((DynamicFieldsTimeSeries)myTimeSeries).IsDynamic)
			{
				DynamicFieldsTimeSeries dts = myTimeSeries as DynamicFieldsTimeSeries;
				requestedFields = myTimeSeries.Fields.Where(x => dts.IsFieldRequested(x.Name)).ToList();
			}
			else
			{
				requestedFields = myTimeSeries.Fields.ToList();
			}

			TimeSeriesFieldValues values;
			values = TimeSeriesFieldValues.FromIterator(myTimeSeries, iterator, requestedFields);
			var newFields = new List<RecordField>();

			// Only consider the underlying fields. The smoothed ones aren't needed in here
			List<TimeSeriesField> underlyingFields = values.FieldValues.Keys.Where(x => x.Underlying != x).ToList();
			if (underlyingFields.Count == 0)
			{
				underlyingFields = values.FieldValues.Keys.ToList();
			}

			foreach (KeyValuePair<TimeSeriesField, object> p in values.FieldValues)
			{
				// Volume and open interest are skipped here and handled below, where they are
				// converted to long and int.
				if (underlyingFields.Contains(p.Key) &&
				    p.Key != Field.Volume &&
				    p.Key != Field.OpenInterest)
				{
					if (ourMapping.ContainsKey(p.Key))
					{
						foreach (RecordField field in ourMapping[p.Key])
						{
							// Compares references of boxed values, so an equal value in a new box
							// still counts as changed and fires again.
							if (!myValues.ContainsKey(field) || myValues[field] != p.Value)
							{
								newFields.Add(field);
								myValues[field] = p.Value;
							}
						}
					}
					else
					{
						RecordField recordField = RecordFieldSet.MasterSet.FindByName(p.Key.Name);
						if (recordField != null)
						{
							if (!myValues.ContainsKey(recordField) || myValues[recordField] != p.Value)
							{
								newFields.Add(recordField);
								myValues[recordField] = p.Value;
							}
						}
					}
				}
			}

			if (values.FieldValues.ContainsKey(Field.Volume))
			{
				object volumeValue = values.FieldValues[Field.Volume];
				long volumeValueLong = 0;
				if (volumeValue == null)
				{
					// A null volume is stored as long.MinValue, the same "no value" marker
					// ReadLongField uses.
					volumeValueLong = long.MinValue;
				}
				else if (volumeValue.GetType() == typeof(double))
				{
					volumeValueLong = (long) (double) volumeValue;
				}
				else
				{
					volumeValueLong = (long) volumeValue;
				}

				// A non-negative override replaces the volume and the open interest both with the
				// same number.
				if (!myValues.ContainsKey(StandardRecordFields.VOLUME) ||
				    (long) myValues[StandardRecordFields.VOLUME] != (volumeAndOpenIntOverride < 0 ? volumeValueLong : volumeAndOpenIntOverride))
				{
					newFields.Add(StandardRecordFields.VOLUME);
					myValues[StandardRecordFields.VOLUME] = volumeAndOpenIntOverride < 0 ? volumeValueLong : volumeAndOpenIntOverride;
				}
			}

			if (values.FieldValues.ContainsKey(Field.OpenInterest))
			{
				object openIntValue = values.FieldValues[Field.OpenInterest];
				int openIntValueInt = 0;
				if (openIntValue == null)
				{
					openIntValueInt = int.MinValue;
				}
				else if (openIntValue.GetType() == typeof(double))
				{
					openIntValueInt = (int) (double) openIntValue;
				}
				else
				{
					openIntValueInt = (int) openIntValue;
				}

				if (!myValues.ContainsKey(StandardRecordFields.OPEN_INT) ||
				    (int) myValues[StandardRecordFields.OPEN_INT] != (volumeAndOpenIntOverride < 0 ? openIntValueInt : volumeAndOpenIntOverride))
				{
					newFields.Add(StandardRecordFields.OPEN_INT);
					myValues[StandardRecordFields.OPEN_INT] = volumeAndOpenIntOverride < 0 ? openIntValueInt : volumeAndOpenIntOverride;
				}
			}

			// An override of -1 means none; any other value is read as DateTime ticks.
			DateTime newBarTime = barTimeOverrideTicks == -1 ? values.Time : new DateTime(barTimeOverrideTicks);
			if (myBarTime != newBarTime)
			{
				newFields.Add(StandardRecordFields.BAR_TIME);
				// BAR_TIME and DATE both come from myBarTime, so they always change together.
				newFields.Add(StandardRecordFields.DATE);
				myBarTime = newBarTime;
			}

			if (StatusCode != StatusCode.Ok)
			{
				SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
			}

			if (FieldsChangedEvent != null && newFields.Count > 0)
			{
				FieldsChangedEvent(this, newFields.ToArray());
			}

			releaseSeriesIfPossible();
		}

		private void releaseSeriesIfPossible()
		{
			// Dynamic series are kept so that GetFields can still read their field list. Others
			// are released once data or the empty state is known.
			if (!hasData()) return;
			if (StatusCode == StatusCode.Downloading) return;
			if (isDynamic()) return;
			releaseSeries();
		}

		private bool isDynamic()
		{
			// Also false after release, since myTimeSeries is then null.
			return myTimeSeries != null && myTimeSeries is DynamicFieldsTimeSeries && (myTimeSeries as DynamicFieldsTimeSeries).IsDynamic;
		}

		private bool hasData()
		{
			// An empty bar counts as having data, so the series can be released even when there is
			// no bar.
			return myBarTime.IsDefined() || myIsEmptyBar;
		}

		#endregion //Status changed and fields changed callbacks

		private RecordField[] myDynamicFields;

		protected Kit myKit;

		// Contained data, with values mapped by fields. We read out of myValues in ReadField.
		protected Dictionary<RecordField, object> myValues = new Dictionary<RecordField, object>();

		// Some key used to determine if the two sets of query parameters give a unique record (e.g. could have 3 records for the same symbol for different days).
		protected string myKey;

		// The time of the bar this record represents.
		protected DateTime myBarTime = Value.UndefinedDateTime;

		// Indicates that we know there is no data for this record.
		protected bool myIsEmptyBar;

		private HistoryTimeSeries myTimeSeries;
	}
	#endregion // SingleDayHistoricRecord

}
