using System;
using System.Reflection;
using System.Runtime.Serialization;
using DalleZo.Avalanche.TimeSeriesSuite.Utilities;
using DalleZo.Utility;
using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	/// <summary>
	/// Study series over an inner series; forwards its timeline events and keeps a shared cache of
	/// computed values.
	/// </summary>
	[Serializable]
	public class StudyTimeSeries : RefCountedImpl, TimeSeries, IDeserializationCallback, 
		CachingTimeSeriesIteratorSource, RebaseIteratorsDataSource
	{
		[NonSerialized]	// Field is recreated in ExtractFieldInfoFromDataSource
		private TimeSeriesField[] myFields;
		[NonSerialized]	// Field is recreated in ExtractFieldInfoFromDataSource
		private TimeSeriesField myDefaultField;
		[NonSerialized]	// Transient flag used for efficient initialization of the 2 previous fields
		private bool myAreTimeSeriesFieldsInitialized;
		// Flag used to insure that the context state of cache iterators is always properly set
		private bool myCacheIteratorsAreInvalid = true;

        private int myCount;

		// My field TimeSeriesCache can not be nonserialized since the value is generated on demand
		// by the CachingTimeSeriesIteratorSource interface
		private TimeSeriesCache myCache;

		// Moved AggregationTimeSeries data source interface methods into their own fields
		private TimeSeries myInner;				// Inner series  - Pre-aggregated or tick series
		private StudyTimeSeriesDataSource myDataSource;

		public StudyTimeSeries(TimeSeries input, StudyTimeSeriesDataSource dataSource) {
			Param.NotNull(input, dataSource);
			myInner = input;
			myDataSource = dataSource;
			// Holds a reference on the inner series; released in CleanUpInnerSeries and taken
			// again after deserialization.
			myInner.IncrementRefCount();

			EventBinder.Bind(this, typeof(StudyTimeSeries));

			myAreTimeSeriesFieldsInitialized = false;
		}

		#region TimeSeries Members
		public DateTime LastTime {
			get { return myInner.LastTime;; }
		}

		public DateTime FirstTime {
			get { return myInner.FirstTime; }
		}

		public bool HasFirstTime {
			get { return myInner.HasFirstTime; }
		}

		public bool Expired {
			get { return myInner.Expired; }
		}

		public TimeSeriesDataInfo GetDataInfo() {
			return myInner.GetDataInfo();
		}
		#endregion

		#region Fields Lazy initialization
		// Request Field and Function pairs and extract Field names
		private void ExtractFieldInfoFromDataSource() {
			// An empty iterator is enough here because only the field list is read from the pairs.
			if (!myDataSource.AreInputsValid()) {
				myFields = new TimeSeriesField[0];
				myDefaultField = TimeSeriesField.None;
				return;
			}
			FieldAndFunctionPair[] pairs = myDataSource.GetFieldAndFunctionPairs(EmptyTimeSeriesIterator.Instance);
			myFields = new TimeSeriesField[pairs.Length];
			for (int i = 0; i < myFields.Length; ++i)
				myFields[i] = pairs[i].Field;

			// A default field exists only when the study has exactly one output.
			if (myFields.Length == 1)
				myDefaultField = myFields[0];
			else
				myDefaultField = TimeSeriesField.None;
		}
		#endregion

        public StudyTimeSeries(TimeSeries input, StudyTimeSeriesDataSource dataSource,
                               TimeSeriesField defaultField)
			: this(input, dataSource) {

			Param.Check(defaultField != TimeSeriesField.None);
			// Fields are extracted first so the default field is checked against them.
			ExtractFieldInfoFromDataSource();
			Param.PartOf(this.myFields, defaultField);
			this.myDefaultField = defaultField;
			this.myAreTimeSeriesFieldsInitialized = true;
		}

        #region TimeSeries Members

		private StudyIterator CreateStudyIterator(TimeSeriesIterator it) {
		    AppDomain iteratorAppDomain = myDataSource.GetIteratorAppDomain();
		    // Same domain builds directly; otherwise the iterator is created in the data source's
		    // domain and used through a remoting proxy.
		    if (iteratorAppDomain == AppDomain.CurrentDomain) {
		        return new StudyIterator(it, myDataSource);
		    }

            object o = myDataSource.GetIteratorAppDomain().CreateInstanceAndUnwrap(typeof(StudyIterator).Assembly.FullName, typeof(StudyIterator).FullName, false, BindingFlags.Default, null, new object[] {it, myDataSource}, null, null);
		    return (StudyIterator)o;
		}

		public virtual TimeSeriesSuite.TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d) {
			// Invalid inputs produce an empty iterator instead of computing values.
			if (myDataSource.AreInputsValid()) {
				TimeSeriesIterator inner = myInner.GetSmallerOrEqualIterator(d);
				return new CachingTimeSeriesIterator(inner, this);
			}

			return EmptyTimeSeriesIterator.Instance;
		}

		public TimeSeriesField[] Fields {
			get {
				if (!myAreTimeSeriesFieldsInitialized) {
					ExtractFieldInfoFromDataSource();
					this.myAreTimeSeriesFieldsInitialized = myDataSource.AreInputsValid();
				}
				return this.myFields;
			}
		}

		public TimeSeriesField FindField(string fieldName) {
			TimeSeriesField[] fields = this.Fields;
			foreach (TimeSeriesField field in fields) {
				// Name match ignores case; no match fails the parameter check.
				if (field.Name.ToUpper() == fieldName.ToUpper())
					return field;
			}

			Param.Check(false);
			return TimeSeriesField.None;	// Never really get here - It just satisfies csc
		}

		public TimeSeriesField DefaultField {
			get {
				if (!myAreTimeSeriesFieldsInitialized) {
					ExtractFieldInfoFromDataSource();
					this.myAreTimeSeriesFieldsInitialized = myDataSource.AreInputsValid();
				}
				return this.myDefaultField;
			}
		}

		public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d) {
			return myInner.GetSmallerOrEqualTimeIterator(d);
		}

		public Aggregation GetAggregation() {
			return myInner.GetAggregation();
		}

		public CanonicalSession[] GetSessions() {
			return myInner.GetSessions();
		}

		public event TimelineIdentityChanged TimelineIdentityChanged;
		public event TimelineChanged TimelineChanged;
		public event LastTimeChanged LastTimeChanged;
		public event FirstTimeChanged FirstTimeChanged;
		public event BarsInRangeChanged BarsInRangeChanged;
		public event FieldsChanged FieldsChanged;

		public object GetIdentity() {
			return this.myInner.GetIdentity();
		}

		public event StatusChanged StatusChangedEvent;

        public virtual StatusCode StatusCode {
            get {
                return myInner.StatusCode;
            }
        }

        public virtual StatusDescription StatusDescription {
            get { return myInner.StatusDescription; }
        }

        #endregion

		protected override void dispose() {
			CleanUpInnerSeries();
		}

		private void CleanUpInnerSeries() {
			// Guarded so a second dispose does not unbind or release the inner series twice.
			if (myInner != null) {
				EventBinder.Unbind(this, typeof(StudyTimeSeries));
				myInner.DecrementRefCount();
				myInner = null;
			}
		}

		///<summary>
		/// OnInnerStatusChanged method implementing ListensTo of StatusChangedEvent
		/// EventBinder class used to wire-up binding
		///</summary>
		[ListensTo("myInner", "StatusChangedEvent")]
		public void OnInnerStatusChanged(StatusSource source) {
			if (this.StatusChangedEvent != null)
				this.StatusChangedEvent(this);
		}

		///<summary>
		/// OnTimelineChanged method implementing ListensTo of TimelineChanged event
		/// EventBinder class used to wire-up binding
		///</summary>
		[ListensTo("myInner", "TimelineChanged")]
		public void OnTimelineChanged(Timeline source, DateTime from, DateTime to) {
			FlushCache(from);
			if (this.TimelineChanged != null)
				this.TimelineChanged(this, from, DateTime.MaxValue);
		}

		///<summary>
		/// OnBarsInRangeChanged method implementing ListensTo of BarsInRangeChanged event
		/// EventBinder class used to wire-up binding
		///</summary>
		[ListensTo("myInner", "BarsInRangeChanged")]
		public void OnBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField) {	// Fire event for any field change, not just last close
			FlushCache(from);

			// Avoid firing single field change events when it is not relevant
			if (changedField == StandardFields.All || myDataSource.IsRelevantInputField(changedField)) {
				if (this.BarsInRangeChanged != null)
					this.BarsInRangeChanged(this, from, DateTime.MaxValue, StandardFields.All);
			}
		}

		///<summary>
		///// OnFieldsChange method implementing ListensTo of FieldsChanged event
		///// EventBinder class used to wire-up binding
		///</summary>
		[ListensTo("myInner", "FieldsChanged")]
		public void OnFieldsChanged(TimeSeries source) {
			FlushCache(DateTime.MinValue);
			if (this.FieldsChanged != null)
				this.FieldsChanged(this);
		}

		///<summary>
		/// OnTimelineIdentityChanged method implementing ListensTo of TimelineIdentityChanged event
		/// EventBinder class used to wire-up binding
		///</summary>
		[ListensTo("myInner", "TimelineIdentityChanged")]
		public void OnTimelineIdentityChanged(Timeline source) {
			FlushCache(DateTime.MinValue);
			if (this.TimelineIdentityChanged != null)
				this.TimelineIdentityChanged(this);
		}

		///<summary>
		/// OnLastTimeChanged implements ListensTo of LastTimeChanged name
		/// EventBinder class used to wire-up binding
		///</summary>
		[ListensTo("myInner", "LastTimeChanged")]
		public void OnLastTimeChanged(Timeline source) {
			if (this.LastTimeChanged != null)
				this.LastTimeChanged(this);
		}

		///<summary>
		/// OnFirstTimeChanged implements ListensTo of FirstTimeChanged name
		/// EventBinder class used to wire-up binding
		///</summary>
		[ListensTo("myInner", "FirstTimeChanged")]
		public void OnFirstTimeChanged(Timeline source) {
			if (this.FirstTimeChanged != null)
				this.FirstTimeChanged(this);
		}

		// Get a reference to our inner time series for XML serialization purposes only
		public TimeSeries InnerSeriesRef {
			get { return myInner; }
		}

		public void OnDataSourceChanged() {
			// When we get data source changed, we should behave like an estimate just changed
			myCache = null;
			if (this.BarsInRangeChanged != null)
				this.BarsInRangeChanged(this,
					DateTime.MinValue, DateTime.MaxValue, StandardFields.All);
		}

        void IDeserializationCallback.OnDeserialization(Object sender) {
            // Increment inner refcount again
			myInner.IncrementRefCount();
			EventBinder.Bind(this, typeof(StudyTimeSeries));
        }

		TimeSeriesCache CachingTimeSeriesIteratorSource.GetCacheFor(DateTime t) {
			// Special cached scenario - Should not have to actually compute anything! All we have to do
			// is rebind the control iterator and potentially expand the cache.
			if (myCache != null && myCache.GetTimeAt(0) <= t) {
				if (myCacheIteratorsAreInvalid) {
					DateTime lastCacheTime = myCache.GetTimeAt(myCache.Size - 1);
					TimeSeriesIterator it = myInner.GetSmallerOrEqualIterator(lastCacheTime);

					// Iterators are rebased only after an invalidation, not on every lookup.
					myCache.RebaseIterators(this);

					myCacheIteratorsAreInvalid = false;
				}
				return myCache;
			}

			// Generic cache creation scenario
			TimeSeriesIterator inner = myInner.GetSmallerOrEqualIterator(t);
			StudyIterator innerIt = CreateStudyIterator(inner);
			// The cutoff lets the cache discard values older than the bar before the last one.
			myCache = new TimeSeriesCache(this.Fields, innerIt, FindSuitableCacheCutoffTime());
			myCacheIteratorsAreInvalid = false;

			return myCache;
		}

		StudyIterator CachingTimeSeriesIteratorSource.RecreateStudyIterator(TimeSeriesIterator inner) {
			// A fresh study iterator bypasses the cache, so cache iterators are marked for
			// rebasing on next use.
			myCacheIteratorsAreInvalid = true;
			StudyIterator innerIt = CreateStudyIterator(inner);
			return innerIt;
		}

		#region RebaseIteratorsDataSource Members
		TimeSeriesIterator RebaseIteratorsDataSource.GetInnerIterator(DateTime t) {
			return myInner.GetSmallerOrEqualIterator(t);
		}

		DateTime RebaseIteratorsDataSource.GetIteratorSaveTime() {
			return FindSuitableCacheCutoffTime();
		}
		#endregion

		// Finds a date where we can discard any earlier values, moving forward into our memory cache.
		// It is NOT guaranteed that the date will NOT move in the opposite direction.
		private DateTime FindSuitableCacheCutoffTime() {
			// Starts from the last bar and returns the previous bar's time, or MinValue when fewer
			// than two bars exist.
			TimeSeriesIterator it = myInner.GetSmallerOrEqualIterator(myInner.LastTime);

			switch (this.GetAggregation().AggregationType) {
				case AggregationType.None:
				case AggregationType.Tick:
					// Decrement while transfering cursor time to previous bar's time
					if (it.IsAtHead())
						return DateTime.MinValue;
					it.Decrement();

					if (it.IsAtHead())
						return DateTime.MinValue;
					return it.Time;
				default:
					// Decrement while transfering cursor time to previous bar's time
					if (it.IsAtHead())
						return DateTime.MinValue;
					it.Decrement();

					if (it.IsAtHead())
						return DateTime.MinValue;
					return it.Time;
			}
		}

		// Recomputed from has been totally restructured.  Now when we find out about a data change, we decide
		// whether or not to actually flush the cache.  This method implements this logic.
		private void FlushCache(DateTime from) {
			if (myCache != null) {
				// Partial invalidation keeps the cache but needs its iterators rebased; otherwise
				// the cache is discarded.
				if (myCache.InvalidateFrom(from)) {
					// If this needs the iterators to be rebuilt, set invalidate flag to true
					// We don't rebuild the iterators here because:
					// (a) It may not be needed if the cache is never used again - Example - 
					//     this cache is rarely used on IRTs.  This saves us on quite a few recomputations.
					// (b) If it is truly necessary to rebuid them, it will happen the next time
					//     CachingTimeSeriesIterator::GetCacheFor is called.
					myCacheIteratorsAreInvalid = true;
				} else {
					++myCount;
					myCache = null;
				}
			}
		}
	}
}
