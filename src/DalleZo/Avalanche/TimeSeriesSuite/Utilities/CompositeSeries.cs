using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using CommonUtility;
using DalleZo.Avalanche.TimeSeriesSuite.Utilities;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Utilities {
	/// <summary>
	/// Class the represents time series composed of other input time series.
	/// Two input series can be aggregated into one.
	/// Composite series also implements RefCounted interface, therefor it must be
	/// incremented/decremented as other implementations of tha interface.
	/// </summary>
	[Serializable]
	public class CompositeSeries : CompositeStatus, TimeSeries, System.Runtime.Serialization.IDeserializationCallback
	{
		#region structs and enums
		[Serializable]
		private struct OldAndNewFields
		{
			public TimeSeriesField OriginalField;
			public TimeSeriesField MyField;
		}
		#endregion

		#region members
		public static readonly TimeSeriesField FIELD = StandardFields.DefaultDoubleField;

		private static readonly TimeSeriesField[] ourOutputFields =
			new TimeSeriesField[] { FIELD };

		/// <summary>
		/// Holds the real time series we are composed from.
		/// </summary>
		private TimeSeries[] myInputSeries;

		/// <summary>
		/// Made a member, to make a building cheaper.
		/// </summary>
		private Timeline mySchedule;
		/// <summary>
		/// Number of objects that keep reference to this object.
		/// </summary>
		[NonSerialized]
		private int myRefCount = 0;
		/// <summary>
		/// Cache of our input time series field names.
		/// </summary>
		private OldAndNewFields[][] myFieldMap;

		private TimeSeriesField[] myFields;

		protected readonly IteratorVersion myIteratorVersion = new IteratorVersion();
		#endregion

		#region methods

		#region constructors
		/// <summary>Ctor</summary>
		/// <param name="inputSeries">Array of series we are composed of.</param>
		public CompositeSeries(TimeSeries[] inputSeries)
		{
			// At least one input is required; a null element is rejected before any ref count is
			// taken.
			Param.Check(inputSeries != null); Param.Check(inputSeries.Length >= 1);
			Param.ArrayNotNull(inputSeries);

			myRefCount = 1;
			myInputSeries = inputSeries;

			// Several inputs share one merged timeline; a single input serves as its own timeline
			// and takes an extra reference, which Dispose gives back.
			if (inputSeries.Length > 1) {
				CompositeTimeline schedule = new CompositeTimeline();
				for (int i = 0; i < inputSeries.Length; ++i)
					schedule.Add(inputSeries[i]);
				mySchedule = schedule;
			} else if (inputSeries.Length == 1) {
				//we expect that the series 'inputSeries[0]' will not die before us. We may become its first client here
				mySchedule = inputSeries[0];
				// The single input ends up with two references from this object, one as timeline
				// and one as input, and Dispose releases both.
				mySchedule.IncrementRefCount();
			}

			foreach (TimeSeries series in myInputSeries) {
				series.IncrementRefCount();
				Add(series);
				series.BarsInRangeChanged += OnBarsInRangeChanged;
				series.FieldsChanged += OnFieldsChanged;
				series.LastTimeChanged += OnLastTimeChanged;
				series.FirstTimeChanged += OnFirstTimeChanged;
				series.TimelineChanged += OnTimelineChanged;
				series.TimelineIdentityChanged += OnTimelineIdentityChanged;
			}
		}

		public void AddTimeseries(TimeSeries ts)
		{
			if (ts != null) {
				// A series built from one input holds the input itself as timeline; it is replaced
				// by a merged timeline and the extra reference on the input is given back.
				CompositeTimeline schedule = mySchedule as CompositeTimeline;
				if (schedule == null) {
					schedule = new CompositeTimeline();
					schedule.Add(myInputSeries[0]);
					mySchedule.DecrementRefCount();
					mySchedule = schedule;
				}
				Array.Resize(ref myInputSeries, myInputSeries.Length + 1);
				myInputSeries[myInputSeries.Length - 1] = ts;
				schedule.Add(ts);
				ResetFieldsCache();

				ts.IncrementRefCount();
				Add(ts);
				ts.BarsInRangeChanged += OnBarsInRangeChanged;
				ts.FieldsChanged += OnFieldsChanged;
				ts.LastTimeChanged += OnLastTimeChanged;
				ts.FirstTimeChanged += OnFirstTimeChanged;
				ts.TimelineChanged += OnTimelineChanged;
				ts.TimelineIdentityChanged += OnTimelineIdentityChanged;
			}
		}
		#endregion constructors

		#region StatusSource Interface

		public DateTime LastTime
		{
			get
			{ //if any input is exhausted, return the earliest of their last times; otherwise the latest of the last times of the other inputs
				// With no expired input the result is the latest last time among the live inputs,
				// not the earliest; e.g. live inputs ending 10:00 and 10:05 give 10:05.
				DateTime earliestOfNonExhausted = DateTime.MinValue;
				DateTime earliestOfExhausted = DateTime.MaxValue;
				foreach (TimeSeries series in myInputSeries) {
					DateTime lt = series.LastTime;
					if (series.Expired) {
						if (lt < earliestOfExhausted)
							earliestOfExhausted = lt;
					} else if (lt > earliestOfNonExhausted)
						earliestOfNonExhausted = lt;
				}

				// Any expired input caps the series: e.g. expired inputs ending 09:30 and 09:45
				// give 09:30, whatever the live inputs hold.
				if (earliestOfExhausted != DateTime.MaxValue)
					return earliestOfExhausted;
				return earliestOfNonExhausted;
			}
		}

		public DateTime FirstTime {
			get {
				DateTime earliest = DateTime.MaxValue;
				// Expired inputs win here as well, but this takes the latest first time among
				// them, not the earliest.
				DateTime earliestOfExpired = DateTime.MinValue;

				foreach (TimeSeries series in myInputSeries) {
					DateTime ft = series.FirstTime;
					if (series.Expired) {
						if (ft > earliestOfExpired)
							earliestOfExpired = ft;

					} else if (ft != DateTime.MinValue && ft < earliest)
						earliest = ft;
				}

				if (earliestOfExpired != DateTime.MinValue)
					return earliestOfExpired;

				return earliest;
			}
		}

		public bool HasFirstTime {
			get {
				foreach (TimeSeries series in myInputSeries) {
					if (series.HasFirstTime)
						return true;
				}
				return false;
			}
		}


		public bool Expired {
			get {
				foreach (TimeSeries series in myInputSeries) {
					if (series.Expired)
						return true;
				}
				return false;
			}
		}
		#endregion

		#region CompositeStatus overriden
		/// <summary>
		/// Called after deserialization to reconstruct all needed objects.
		/// </summary>
		protected override void OnDeserializationImpl() {
			base.OnDeserializationImpl();
			// The ref count is not serialized, so references on the timeline and inputs are taken
			// again here to balance the decrements in Dispose.
			mySchedule.IncrementRefCount();
			foreach (TimeSeries series in myInputSeries) {
				series.IncrementRefCount();
				series.BarsInRangeChanged += OnBarsInRangeChanged;
				series.FieldsChanged += OnFieldsChanged;
				series.LastTimeChanged += OnLastTimeChanged;
				series.FirstTimeChanged += OnFirstTimeChanged;
				series.TimelineChanged += OnTimelineChanged;
				series.TimelineIdentityChanged += OnTimelineIdentityChanged;
			}
		}
		#endregion

		/// <summary>Ctor</summary>
		/// <param name="inputSeries1">First series to combine</param>
		/// <param name="inputSeries2">Second series to combine.</param>
		public CompositeSeries(TimeSeries inputSeries1, TimeSeries inputSeries2)
			: this(new TimeSeries[] { inputSeries1, inputSeries2 })
		{ }

		#region TimeSeriesFieldCollection Interface

		public TimeSeriesField[] Fields {
			get { return GetOutputFields(); }
		}

		public TimeSeriesField DefaultField {
			get { return TimeSeriesField.None; }
		}
		#endregion TimeSeriesFieldCollection Interface

		#region TimeSeries Interface
		/// <summary>
		/// Returns last time any of the expired input series contained.
		/// </summary>
		private DateTime GetLastExpiredContractMinLastTime() {
			// Stays MaxValue when no input is expired, which leaves d unchanged below.
			DateTime earliestOfExhausted = DateTime.MaxValue;
			foreach (TimeSeries series in myInputSeries) {
				if (series.Expired) {
					DateTime lt = series.LastTime;
					if (lt < earliestOfExhausted)
						earliestOfExhausted = lt;
				}
			}
			return earliestOfExhausted;
		}

		/// <summary>Returns iterators to the current bar.</summary>
		/// <param name="d">The requested time.</param>
		/// <returns>The iterators that points to the bar.</returns>
		public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d) {
			TimeSeriesIterator[] iterators =
				new TimeSeriesIterator[myInputSeries.Length];

			//last time of expired contract in any input series
			DateTime lastContractLastBarTime = GetLastExpiredContractMinLastTime();
			// Clamps the requested time so no input is read past the earliest end of an expired
			// input.
			if (lastContractLastBarTime < d)
				d = lastContractLastBarTime;//if expired, go no further than last bar for that contract

			for (int i = 0; i < myInputSeries.Length; ++i) {
				iterators[i] = myInputSeries[i].GetSmallerOrEqualIterator(d);
			}

			return new CompositeIterator(iterators, myInputSeries, GetFieldMap(), lastContractLastBarTime);
		}

		public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d) {
			return mySchedule.GetSmallerOrEqualTimeIterator(d);
		}

		public Aggregation GetAggregation() {
			return mySchedule.GetAggregation();
		}

		public CanonicalSession[] GetSessions() {
			return mySchedule.GetSessions();
		}

		public object GetIdentity() {
			return mySchedule.GetIdentity();
		}
		#endregion Series Interface

		#region Timeline and TimeSeries events
		/// <summary>
		/// Called when the timeIdentity of the underlying time series changes. It could happen when new bar is added in the end of the reference series or
		/// new bars are added to the middle of it. Another reason will be a lack of data in some of the series we aggregate.
		/// </summary>
		public event TimelineIdentityChanged TimelineIdentityChanged;

		/// <summary>
		/// Called when the timeline of the underlying series changes. Again, lack of data in some of the input series causes this mostly.
		/// </summary>     
		public event TimelineChanged TimelineChanged;

		public event LastTimeChanged LastTimeChanged;

		public event FirstTimeChanged FirstTimeChanged;

		public event BarsInRangeChanged BarsInRangeChanged;
		/// <summary>
		/// Called when the contract has been changed. Again, lack of data in some of the input series causes this mostly
		/// </summary>
		public event FieldsChanged FieldsChanged;

		public TimeSeriesDataInfo GetDataInfo() {
			TimeSeriesDataInfo compositeInfo = new TimeSeriesDataInfo();
			bool firstIteration = true;

			foreach (TimeSeries series in myInputSeries) {
				TimeSeriesDataInfo seriesInfo = series.GetDataInfo();

				if (firstIteration) {
					firstIteration = false;

					compositeInfo.IsExhausted = seriesInfo.IsExhausted;
					compositeInfo.FirstBarTime = seriesInfo.FirstBarTime;
					compositeInfo.LastBarTime = seriesInfo.LastBarTime;
				} else {
					compositeInfo.IsExhausted |= seriesInfo.IsExhausted;

					// The combined range is the overlap: latest first bar and earliest last bar;
					// exhausted if any input is.
					compositeInfo.FirstBarTime = DalleZo.Utility.DateTimeUtils.Max(compositeInfo.FirstBarTime, seriesInfo.FirstBarTime);
					compositeInfo.LastBarTime = DalleZo.Utility.DateTimeUtils.Min(compositeInfo.LastBarTime, seriesInfo.LastBarTime);
				}
			}

			return compositeInfo;
		}

		#endregion

		#region RefCounted interface

		public void IncrementRefCount() { ++myRefCount; }

		/// <summary>
		/// Reaching zero releases the inputs and timeline; decrementing past zero disposes a second
		/// time.
		/// </summary>
		public void DecrementRefCount() {
			--myRefCount;
			if (myRefCount == 0)
				Dispose();
		}

		public int RefCount {
			//here we comply with the naming conventions of the interface itself
			/*lint -e{1964} suppress 'RefCount gets confused with GetRefCount' */
			get { return myRefCount; }
		}

		public int GetRefCount() { return myRefCount; }

		#endregion RefCounted interface

		/// <summary>
		/// Dispose of any unmanaged resources and references.
		/// Virtual so that a subclass is able to add its own disposal;
		///		subclass need to call base.Dispose() to dispose the base class.
		/// </summary>
		protected virtual void Dispose() {
			foreach (TimeSeries series in myInputSeries) {
				Remove(series);
				series.BarsInRangeChanged -= OnBarsInRangeChanged;
				series.FieldsChanged -= OnFieldsChanged;
				series.LastTimeChanged -= OnLastTimeChanged;
				series.FirstTimeChanged -= OnFirstTimeChanged;
				series.TimelineChanged -= OnTimelineChanged;
				series.TimelineIdentityChanged -= OnTimelineIdentityChanged;
				// Handlers are detached before the reference is dropped, so an input that is freed
				// here raises no events back into this object.
				series.DecrementRefCount();
			}
			mySchedule.DecrementRefCount();
		}
		#endregion methods

		#region Event Listeners
		public void OnTimelineChanged(Timeline source, DateTime from, DateTime to) {
			// The version is bumped before listeners are told, so iterators they create see the
			// new version.
			myIteratorVersion.IncrementVersion();
			if (TimelineChanged != null)
				TimelineChanged(this, from, DateTime.MaxValue);
		}

		public virtual void OnBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField) {
			myIteratorVersion.IncrementVersion();
			if (BarsInRangeChanged != null)
				BarsInRangeChanged(this, from, DateTime.MaxValue, StandardFields.All);
		}


		protected int GetInputTimeSeriesIndex(TimeSeries source) {
			for (int i = 0; i < myInputSeries.Length; ++i)
				if (myInputSeries[i] == source)
					return i;

			return -1;
		}

		public void OnFieldsChanged(TimeSeries source) {
			myIteratorVersion.IncrementVersion();

			ResetFieldsCache();

			if (FieldsChanged != null)
				FieldsChanged(this);
		}

		public void OnTimelineIdentityChanged(Timeline source) {
			myIteratorVersion.IncrementVersion();
			// A new identity invalidates every bar, so the full range is reported before the
			// identity notice.
			if (BarsInRangeChanged != null)
				BarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue, StandardFields.All);

			if (TimelineIdentityChanged != null)
				TimelineIdentityChanged(this);
		}

		public void OnLastTimeChanged(Timeline source) {
			if (LastTimeChanged != null)
				LastTimeChanged(this);
		}

		public void OnFirstTimeChanged(Timeline source) {
			if (FirstTimeChanged != null)
				FirstTimeChanged(this);
		}
		#endregion Event Listeners

		#region CompositeSeriesInterface methods
		public TimeSeries[] GetInputSeries() {
			return myInputSeries;
		}

		public TimeSeriesField MapField(int timeSeriesNum, TimeSeriesField field) {
			OldAndNewFields[][] fieldMap = GetFieldMap();

			// Throws when timeSeriesNum is outside the inputs; an unknown field fails Param.Check.
			for (int i = 0; i < fieldMap[timeSeriesNum].Length; ++i) {
				if (fieldMap[timeSeriesNum][i].OriginalField == field)
					return fieldMap[timeSeriesNum][i].MyField;
			}

			Param.Check(false);
			return TimeSeriesField.None;
		}

		public TimeSeriesField MapField(TimeSeries inputSeries, TimeSeriesField field) {
			int timeSeriesNum = Array.IndexOf(myInputSeries, inputSeries);
			Param.Check(timeSeriesNum != -1);
			return MapField(timeSeriesNum, field);
		}
		#endregion CompositeSeriesInterface methods

		#region Fields caching
		private void ResetFieldsCache() {
			myFieldMap = null;
		}

		private TimeSeriesField[] GetOutputFields() {
			if (myFieldMap == null)
				BuildFieldMapAndMyFields();

			return myFields;
		}

		private OldAndNewFields[][] GetFieldMap() {
			if (myFieldMap == null)
				BuildFieldMapAndMyFields();

			return myFieldMap;
		}

		private void BuildFieldMapAndMyFields() {
			ArrayList myFields = new ArrayList();
			myFieldMap = new OldAndNewFields[myInputSeries.Length][];
			// Each output field name adds the input index as a suffix, e.g. "Close" of input 1
			// becomes "Close.1", so equal names from different inputs stay apart.
			for (int timeSeriesNum = 0; timeSeriesNum < myInputSeries.Length; ++timeSeriesNum) {
				//note: getting the next for each step of the loop is ~10 time slower then making a copy in
				//a temporary array.
				TimeSeriesField[] inputFields = myInputSeries[timeSeriesNum].Fields;
				myFieldMap[timeSeriesNum] = new OldAndNewFields[inputFields.Length];
				//go over all fields of each series and create new fields, that now have the number of the time series
				//we are joining in their name
				for (int fieldNum = 0; fieldNum < inputFields.Length; ++fieldNum) {
					OldAndNewFields oldAndNewFields;
					oldAndNewFields.OriginalField = inputFields[fieldNum];
					oldAndNewFields.MyField = new TimeSeriesField(
						inputFields[fieldNum].Name + "." + timeSeriesNum,
						inputFields[fieldNum].FieldType);
					myFieldMap[timeSeriesNum][fieldNum] = oldAndNewFields;
					myFields.Add(oldAndNewFields.MyField);
				}
			}
			// The output list is in input order, then in each input's field order.
			this.myFields = (TimeSeriesField[])myFields.ToArray(typeof(TimeSeriesField));
		}
		#endregion Fields caching

		#region CompositeIterator
		private class CompositeIterator : MarshalByRefObject, TimeSeriesIteratorWithContext {
			#region structs and enums
			/// <summary>
			/// Per type, holds the value read at the current bar and the composite field it answers
			/// to, so reads skip the inputs.
			/// </summary>
			private struct DoubleFieldInfo
			{
				public TimeSeriesField OriginalField;
				public TimeSeriesField MyField; //a field of the copmosite series that corresponds to the OriginalField
				public double FieldValue;
			}

			private struct IntFieldInfo
			{
				public TimeSeriesField OriginalField;
				public TimeSeriesField MyField; //a field of the copmosite series that corresponds to the OriginalField
				public int FieldValue;
			}

			private struct LongFieldInfo
			{
				public TimeSeriesField OriginalField;
				public TimeSeriesField MyField; //a field of the copmosite series that corresponds to the OriginalField
				public long FieldValue;
			}

			private struct ObjectFieldInfo
			{
				public TimeSeriesField OriginalField;
				public TimeSeriesField MyField; //a field of the copmosite series that corresponds to the OriginalField
				public object FieldValue;
			}

			//Holds current values of all fields of one series that we are composed from
			private struct InputIteratorInfo
			{
				public DoubleFieldInfo[] Doubles;
				public IntFieldInfo[] Ints;
				public LongFieldInfo[] Longs;
				public ObjectFieldInfo[] Objects;
			}
			#endregion structs and enums

			#region members
			private TimeSeries[] myInputSeries;
			private readonly TimeSeriesIterator[] myIterators;
			private DateTime myTime;
			private readonly DateTime myMaxTime;
			private readonly InputIteratorInfo[] myIteratorReadings;
			#endregion members

			#region TimeSeriesIteratorWithContext INTERFACE

			/// <summary>
			/// Put this in the context for all the iterators that support such a func.
			/// Used by a composite series to push down settings from the root series.
			/// </summary>
			public void PutInContext(ETimeSeriesContextKey key, object val) {
				foreach (TimeSeriesIterator iter in myIterators) {
					if (iter is TimeSeriesIteratorWithContext) {
						((TimeSeriesIteratorWithContext)iter).PutInContext(key, val);
					}
				}
			}
			#endregion

			#region constructors
			public CompositeIterator(TimeSeriesIterator[] iterators, TimeSeries[] inputSeries, OldAndNewFields[][] oldAndNewFields, DateTime maxTime) {
				this.myIterators = iterators;
				this.myInputSeries = inputSeries;

				//we now check that all the iterators are at the same time (if they are not we line them up)
				var firstIterator = iterators.FirstOrDefault();
				DateTime firstTime = firstIterator.Time;
				bool someDateIsDifferent = iterators.Any(i => !i.Time.Equals(firstTime));
				// Iterators that disagree are stepped back to a common earlier time, not forward.
				if (someDateIsDifferent)
					LineUpIteratorsDecremental(iterators);

				myTime = DateTime.MinValue;
				myMaxTime = maxTime;
				//find maximum time of our  internal iterators to be our current
				for (int i = 0; i < iterators.Length; ++i)
					if (!iterators[i].IsAtHead()) {
						DateTime time = iterators[i].Time;
						if (time > myTime)
							myTime = time;
					}

				myIteratorReadings = new InputIteratorInfo[inputSeries.Length];
				for (int i = 0; i < inputSeries.Length; ++i) {
					OldAndNewFields[] inputFields = oldAndNewFields[i];
					int numDoubles = 0, numInt = 0, numLong = 0, numObjects = 0;
					for (int fieldNum = 0; fieldNum < inputFields.Length; ++fieldNum) {
						Type fieldType = inputFields[fieldNum].OriginalField.FieldType;
						if (fieldType == typeof(double))
							++numDoubles;
						else if (fieldType == typeof(int))
							++numInt;
						else if (fieldType == typeof(long))
							++numLong;
						else
							++numObjects;
					}

					myIteratorReadings[i].Doubles = new DoubleFieldInfo[numDoubles];
					myIteratorReadings[i].Ints = new IntFieldInfo[numInt];
					myIteratorReadings[i].Longs = new LongFieldInfo[numLong];
					myIteratorReadings[i].Objects = new ObjectFieldInfo[numObjects];

					int doublesLeft = 0, intsLeft = 0, longsLeft = 0, objectsLeft = 0;
					for (int fieldNum = 0; fieldNum < inputFields.Length; ++fieldNum) {
						OldAndNewFields science = inputFields[fieldNum];
						Type fieldType = science.OriginalField.FieldType;

						if (fieldType == typeof(double)) {
							myIteratorReadings[i].Doubles[doublesLeft].OriginalField = science.OriginalField;
							myIteratorReadings[i].Doubles[doublesLeft].MyField = science.MyField;
							// Values are read only for iterators not at head; otherwise the fields
							// keep their default of zero or null.
							if (!iterators[i].IsAtHead())
								myIteratorReadings[i].Doubles[doublesLeft].FieldValue = iterators[i].ReadDoubleField(science.OriginalField);
							++doublesLeft;
						} else if (fieldType == typeof(int)) {
							myIteratorReadings[i].Ints[intsLeft].OriginalField = science.OriginalField;
							myIteratorReadings[i].Ints[intsLeft].MyField = science.MyField;
							if (!iterators[i].IsAtHead())
								myIteratorReadings[i].Ints[intsLeft].FieldValue = iterators[i].ReadIntField(science.OriginalField);
							++intsLeft;
						} else if (fieldType == typeof(long)) {
							myIteratorReadings[i].Longs[longsLeft].OriginalField = science.OriginalField;
							myIteratorReadings[i].Longs[longsLeft].MyField = science.MyField;
							if (!iterators[i].IsAtHead())
								myIteratorReadings[i].Longs[longsLeft].FieldValue = iterators[i].ReadLongField(science.OriginalField);
							++longsLeft;
						} else {
							myIteratorReadings[i].Objects[objectsLeft].OriginalField = science.OriginalField;
							myIteratorReadings[i].Objects[objectsLeft].MyField = science.MyField;
							if (!iterators[i].IsAtHead())
								myIteratorReadings[i].Objects[objectsLeft].FieldValue = iterators[i].ReadField(science.OriginalField);
							++objectsLeft;
						}
					}
				}
			}

			private CompositeIterator(CompositeIterator other) {
				Param.NotNull(other);
				this.myInputSeries = other.myInputSeries;
				myIterators = new TimeSeriesIterator[other.myIterators.Length];
				// Each input iterator is copied so that moving the copy leaves this iterator in
				// place.
				for (int i = 0; i < myIterators.Length; i++)
					this.myIterators[i] = other.myIterators[i].MakeCopy();

				myTime = other.myTime;
				myMaxTime = other.myMaxTime;
				myIteratorReadings = new InputIteratorInfo[other.myIteratorReadings.Length];
				for (int i = 0; i < myIteratorReadings.Length; i++) {
					InputIteratorInfo o = other.myIteratorReadings[i];
					// Shallow clones are enough since the arrays hold structs; object values are
					// shared with the source.
					myIteratorReadings[i].Doubles = (DoubleFieldInfo[])o.Doubles.Clone();
					myIteratorReadings[i].Ints = (IntFieldInfo[])o.Ints.Clone();
					myIteratorReadings[i].Longs = (LongFieldInfo[])o.Longs.Clone();
					myIteratorReadings[i].Objects = (ObjectFieldInfo[])o.Objects.Clone();
				}
			}
			#endregion constructors

			#region TimeSeriesIterator INTERFACE
			/// <summary>
			/// This method is overriden in order to make sure the object lives forever i.e. it never expires.
			/// </summary>
			/// <returns>null so that the Remoting Objects life will last as long as the Client wants it.</returns>
			public override Object InitializeLifetimeService() { return null; }

			public bool Increment() {
				if (LineUpIteratorsIncremental(myIterators))
					myTime = myIterators.First().Time;
				else
					return false;

				ReadIteratorValues();
				return true;
			}

			private void ReadIteratorValues(int i)
			{
				InputIteratorInfo iteratorReading = myIteratorReadings[i];
				for (int fieldNum = 0; fieldNum < iteratorReading.Doubles.Length; ++fieldNum) {
					// An input at head gets the missing-value marker of its type, the same values
					// EmptyTimeSeriesIterator returns.
					if (myIterators[i].IsAtHead())
						iteratorReading.Doubles[fieldNum].FieldValue = Double.NaN;
					else
						iteratorReading.Doubles[fieldNum].FieldValue = myIterators[i].ReadDoubleField(iteratorReading.Doubles[fieldNum].OriginalField);
				}

				for (int fieldNum = 0; fieldNum < iteratorReading.Ints.Length; ++fieldNum) {
					if (myIterators[i].IsAtHead())
						iteratorReading.Ints[fieldNum].FieldValue = Int32.MinValue;
					else
						iteratorReading.Ints[fieldNum].FieldValue = myIterators[i].ReadIntField(iteratorReading.Ints[fieldNum].OriginalField);
				}

				for (int fieldNum = 0; fieldNum < iteratorReading.Longs.Length; ++fieldNum) {
					if (myIterators[i].IsAtHead())
						iteratorReading.Longs[fieldNum].FieldValue = Int64.MinValue;
					else
						iteratorReading.Longs[fieldNum].FieldValue = myIterators[i].ReadLongField(iteratorReading.Longs[fieldNum].OriginalField);
				}

				for (int fieldNum = 0; fieldNum < iteratorReading.Objects.Length; ++fieldNum) {
					if (myIterators[i].IsAtHead())
						iteratorReading.Objects[fieldNum].FieldValue = null;
					else
						iteratorReading.Objects[fieldNum].FieldValue = myIterators[i].ReadField(iteratorReading.Objects[fieldNum].OriginalField);
				}
			}

			/// <summary>
			/// This method tries to increment all iterators to the same time.
			/// </summary>
			/// <remarks>This method should only be called if we are out of sync</remarks>
			private bool LineUpIteratorsIncremental(IEnumerable<TimeSeriesIterator> iterators) {
				// Count enumerates the sequence before the null test below, so a null sequence
				// throws instead of returning false.
				int count = iterators.Count<TimeSeriesIterator>();
				if (iterators == null || count == 0)
					return false;

				var first = iterators.First();

				//nothing to line up
				if (count == 1)
					return first.Increment();

				DateTime maxDate = first.Time;
				DateTime firstTime = first.Time;
				// Already in step: one iterator is stepped forward to break the tie, and the loop
				// then brings the others up to it.
				if (iterators.All(i => i.Time.Equals(firstTime)))
					if (!first.Increment())
						return false;

				maxDate = iterators.Max(i => i.Time);

				//1st step: Now bring up all the iterators until they matches the last one
				while (iterators.Any(i => !i.Time.Equals(maxDate))) {
					foreach (TimeSeriesIterator iter in iterators) {
						if (iter.Time < maxDate) {
							bool ret = iter.Increment();
							if (!ret)
								return false;
							if (maxDate < iter.Time)
								maxDate = iter.Time;
						}
					}
				}

				return true;
			}

			/// <summary>
			/// This method decrements all iterators to the same time.
			/// </summary>
			/// <remarks>This method should only be called if we are out of sync</remarks>
			private bool LineUpIteratorsDecremental(IEnumerable<TimeSeriesIterator> iterators) {
				int count = iterators.Count<TimeSeriesIterator>();
				if (iterators == null || count == 0)
					return false;

				TimeSeriesIterator first = iterators.First();

				//nothing to line up
				if (count == 1)
					return first.Decrement();

				DateTime minDate = first.Time;
				DateTime firstTime = first.Time;
				// As in the forward case, but one iterator is stepped back and the rest are
				// brought down to the minimum.
				if (iterators.All(i => i.Time.Equals(firstTime)))
					if (!first.Decrement())
						return false;

				minDate = iterators.Min(i => i.Time);

				//1st step: Now bring down all the iterators until they match the earliest one
				while (iterators.Any(i => !i.Time.Equals(minDate))) {
					foreach (TimeSeriesIterator iter in iterators) {
						if (iter.Time > minDate) {
							bool ret = iter.Decrement();
							// Reaching MinValue counts as running off the start, even when
							// Decrement reports success.
							if (!ret || iter.Time == DateTime.MinValue)
								return false;
							if (minDate > iter.Time)
								minDate = iter.Time;
						}
					}
				}

				return true;
			}

			private bool LineUpIterators(IEnumerable<TimeSeriesIterator> iterators, DateTime dateTime) {
				foreach (TimeSeriesIterator currIter in iterators) {
					while (currIter.Time <= dateTime)
						if (!currIter.Increment())
							break;
				}

				while (iterators.Any(i => i.Time > dateTime)) {
					if (!LineUpIteratorsDecremental(iterators))
						return false;
				}
				return true;
			}

			private void ReadIteratorValues() {
				for (int i = 0; i < myIteratorReadings.Length; ++i)
					ReadIteratorValues(i);
			}

			public bool Decrement() {
				for (int i = 0; i < myIterators.Length; i++) {
					// An input already at head is stepped back once and the move fails, leaving
					// the others where they are.
					if (myIterators[i].IsAtHead()) {
						myIterators[i].Decrement();
						return false;
					}
				}

				if (LineUpIteratorsDecremental(myIterators))
					myTime = myIterators.First().Time;
				else
					return false;

				ReadIteratorValues();
				return true;
			}
			/// <summary>Returns the time of the bar we are currently at.</summary>
			/// <returns>The time of the current bar.</returns>
			public DateTime Time {
				get {
					return myTime;
				}
			}

			public bool IsAtHead() {
				for (int i = 0; i < myIterators.Length; i++) {
					if (myIterators[i].IsAtHead())
						return true;
				}
				return false;
			}
			public object ReadField(TimeSeriesField field) {
				// Reads need every input off head; int and long reads make no such check.
				Param.Check(!IsAtHead());

				if (field.FieldType == typeof(double))
					return ReadDoubleField(field);

				if (field.FieldType == typeof(int))
					return ReadIntField(field);

				if (field.FieldType == typeof(long))
					return ReadLongField(field);

				for (int i = 0; i < myIteratorReadings.Length; ++i) {
					InputIteratorInfo iteratorReading = myIteratorReadings[i];
					for (int fieldNum = 0; fieldNum < iteratorReading.Objects.Length; ++fieldNum) {
						// Lookup is a linear scan over all inputs, matching by composite field,
						// not by the input's own field.
						if (iteratorReading.Objects[fieldNum].MyField == field)
							return iteratorReading.Objects[fieldNum].FieldValue;
					}
				}
				Param.Check(false, "Unknown field read");
				return null;
			}

			public int ReadIntField(TimeSeriesField field) {
				for (int i = 0; i < myIteratorReadings.Length; ++i) {
					InputIteratorInfo iteratorReading = myIteratorReadings[i];
					for (int fieldNum = 0; fieldNum < iteratorReading.Ints.Length; ++fieldNum) {
						if (iteratorReading.Ints[fieldNum].MyField == field)
							return iteratorReading.Ints[fieldNum].FieldValue;
					}
				}

				Param.Check(false);
				return 0;
			}

			public long ReadLongField(TimeSeriesField field) {
				for (int i = 0; i < myIteratorReadings.Length; ++i) {
					InputIteratorInfo iteratorReading = myIteratorReadings[i];
					for (int fieldNum = 0; fieldNum < iteratorReading.Longs.Length; ++fieldNum) {
						if (iteratorReading.Longs[fieldNum].MyField == field)
							return iteratorReading.Longs[fieldNum].FieldValue;
					}
				}

				Param.Check(false);
				return 0;
			}

			public double ReadDoubleField(TimeSeriesField field) {
				Param.Check(!IsAtHead());

				for (int i = 0; i < myIteratorReadings.Length; ++i) {
					InputIteratorInfo iteratorReading = myIteratorReadings[i];
					for (int fieldNum = 0; fieldNum < iteratorReading.Doubles.Length; ++fieldNum) {
						if (iteratorReading.Doubles[fieldNum].MyField == field)
							return iteratorReading.Doubles[fieldNum].FieldValue;
					}
				}
				Param.Check(false, "Unknow field read");
				return 0;
			}

			public TimeSeriesIterator MakeCopy() {
				return new CompositeIterator(this);
			}
			#endregion TimeSeriesIterator INTERFACE
		}
		#endregion CompositeIterator
	}
}
