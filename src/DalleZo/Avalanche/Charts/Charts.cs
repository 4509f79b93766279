using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using CommonUtility;
using CU.Core;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using DORLABEX.Common;
using RenviRio;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using GenericColor = System.Drawing.Color;
using GenericPoint = System.Drawing.Point;
using ManualResetEvent = System.Threading.ManualResetEvent;
using Thread = System.Threading.Thread;


namespace DalleZo.Avalanche.Charts
{
	/// <summary>
	/// Placeholder series that holds no bars. It reports an Ok status and a fixed time window, and
	/// it takes its fields from the kit for a placeholder symbol.
	/// </summary>
	public class EmptyTimeSeries : RefCountedStatusSource, HistoryTimeSeries {
		TimeSeriesProperties myTimeSeriesProperties;
	    KitSupport.Kit myKit;
		
		/// <summary>
		/// FirstTime and LastTime come from the field initializers and are fixed when the object is
		/// created; nothing here changes them.
		/// </summary>
		public EmptyTimeSeries(KitSupport.Kit kit, TimeSeriesProperties tsp) : base(StatusCode.Ok, new SimpleStatusDescription("Ok")) 
		{
			myTimeSeriesProperties = tsp;
		    myKit = kit;
		}
		
		/// <summary>
		/// The requested range and bar count are only recorded here. FirstTime, LastTime and the
		/// iterators never read them.
		/// </summary>
		public EmptyTimeSeries(KitSupport.Kit kit, TimeSeriesProperties tsp, DateTime startTime, DateTime endTime, int nBars) : base(StatusCode.Ok, new SimpleStatusDescription("Ok")) 
		{
			myTimeSeriesProperties = tsp;
		    myKit = kit;
			RequestedStartTime = startTime;
			RequestedEndTime = endTime;
			RequestedNBars = nBars;
		}
		
		/// <summary>
		/// The bar iterator is always empty, whatever the time passed in.
		/// </summary>
		public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d) 
		{
			return DalleZo.Avalanche.TimeSeriesSuite.Utilities.EmptyTimeSeriesIterator.Instance;
		}

		/// <summary>
		/// The window is 360 days ending at construction. An instance created at noon reports
		/// FirstTime as noon 360 days earlier.
		/// </summary>
		DateTime myDefaultLastTime = DateTime.Now;
		DateTime myDefaultFirstTime = DateTime.Now.Subtract(TimeSpan.FromDays(360));
		
		/// <summary>
		/// None of the events declared in this class is ever raised here, so subscribers to an
		/// empty series get no notifications.
		/// </summary>
		public event BarsInRangeChanged BarsInRangeChanged;		
		public event FieldsChanged FieldsChanged;

        public bool Expired {
			get { return false; }
		}

        public TimeSeriesDataInfo GetDataInfo() {
			return new TimeSeriesDataInfo();
		}

        /// <summary>
        /// Unlike the bar iterator, this is a simulated iterator built from the aggregation, so
        /// times can still be stepped with no data present.
        /// </summary>
        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d) 
		{
			return SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, myTimeSeriesProperties.Aggregation);
		}

		public Aggregation GetAggregation()
		{
			return myTimeSeriesProperties.Aggregation;
		}

		/// <summary>
		/// Callers must accept null here; no sessions are defined for an empty series.
		/// </summary>
		public CanonicalSession[] GetSessions()
		{
			return null;
		}

		public event TimelineIdentityChanged TimelineIdentityChanged;
		public event TimelineChanged TimelineChanged;
		public event LastTimeChanged LastTimeChanged;
		public event FirstTimeChanged FirstTimeChanged;
		
		/// <summary>
		/// Each instance is its own identity, so two empty series never share one.
		/// </summary>
		public object GetIdentity() 
		{
			return this;
		}
		
		public DateTime LastTime 
		{
			get 
			{
				return myDefaultLastTime;
			}
		}
		
		public DateTime FirstTime 
		{
			get 
			{
				return myDefaultFirstTime;
			}
		}
		
		public bool HasFirstTime 
		{
			get 
			{
				return true;
			}
		}
		
		/// <summary>
		/// The kit must implement TimeSeriesFacet, or the cast throws InvalidCastException. Fields
		/// are looked up again on every read.
		/// </summary>
		public TimeSeriesField[] Fields
		{
			get 
			{
			    return ((TimeSeriesFacet)myKit).GetFieldsFor(new SymbolName("XX@Placeholder"), myTimeSeriesProperties);
			}
		}
		
		public TimeSeriesField DefaultField
		{
			get 
			{
                return ((TimeSeriesFacet)myKit).GetDefaultFieldFor(new SymbolName("XX@Placeholder"), myTimeSeriesProperties);
			}
		}
		
		public DateTime RequestedStartTime
		{
			get;
			private set;
		}
		
		public DateTime RequestedEndTime
		{
			get;
			private set;
		}
		
		public int RequestedNBars
		{
			get;
			private set;
		}

		/// <summary>
		/// Nothing to release: the kit and properties are only referenced, not counted.
		/// </summary>
		protected override void dispose()
		{
		}
	}
	
	public class EmptyLiveFormatDef : RefCountedStatusSource, LiveFormatDef {
		FormatDefinition myFormatDef;
		
		public EmptyLiveFormatDef() : base(StatusCode.Ok, new SimpleStatusDescription("Ok")) 
		{
			// Built once per instance and returned as is by FormatDef until disposal.
			myFormatDef = FormatDefinition.Create(2, 1, 1);
		}

		public FormatDefinition FormatDef 
		{
			get 
			{
				return myFormatDef;
			}
		}
		
		public bool IsSnapshot 
		{
			get 
			{
				return false;
			}
			// Assignments are ignored, so IsSnapshot always reads false.
			set 
			{
				// do nothing
			}
		}
		
		public void Refresh() 
		{
			// do nothing
		}
	
		public event FormatDefChanged FormatDefChanged;
		
		/// <summary>
		/// After disposal FormatDef returns null.
		/// </summary>
		protected override void dispose() 
		{
			myFormatDef = null;
		}
	}

	/// <summary>
	/// Display value of one chart data point: a name, a formatted value and its color.
	/// </summary>
	public struct DataPointInfo 
	{
		public readonly GenericColor Color;
		public readonly string Name;
		public readonly string Value;
		
		public DataPointInfo(string name, string val, GenericColor c) 
		{
			Name = name;
			Value = val;
			Color = c;	
		}
		
		/// <summary>
		/// Strings are compared by value, so two points with equal texts and color are equal even
		/// when the strings are distinct instances.
		/// </summary>
		public static bool operator == (DataPointInfo x, DataPointInfo y ) 
		{
			return x.Color == y.Color && x.Name == y.Name && x.Value == y.Value;
		}
		
		/// <summary>
		/// Ignores Color, so the same name and value drawn in different colors still count as the
		/// same info.
		/// </summary>
		public bool IsHavingSameInfoAs(DataPointInfo other) 
		{
		  return Name == other.Name && Value == other.Value;
		}
		
		/// <summary>
		/// A new instance is built on every read. Compare against it with == rather than by
		/// reference.
		/// </summary>
		public static DataPointInfo NoValue 
		{
		   get 
		   {
		      return new DataPointInfo("/-/", "<&-&>", GenericColor.Beige);
		   } 
		}
		
		public static bool operator != (DataPointInfo x, DataPointInfo y) 
		{
			return !(x == y);
		}
		
		public override bool Equals(object other) 
		{
			if (other is DataPointInfo) {
				DataPointInfo o = (DataPointInfo) other;
				return this == o;
			} else {
				return false;
			}
		}

		public override int GetHashCode() 
		{
			// All three fields feed the hash, so values equal under == hash alike. The products
			// wrap on overflow in the default unchecked context.
			return Color.GetHashCode() + Name.GetHashCode()*1000 + Value.GetHashCode()*1000000;
		}
	}
    
	/// <summary>
	/// Abstract base class for defining chart serie representations.
	///<p>
	/// Each derived class is obliged to implement GetName.
	/// </p>
	/// </summary>
	[Serializable]
    public abstract class ChartDataSourceBase : RefCountedImpl, ChartDataSource, ISerializable, IDeserializationCallback {
        #region Variables
            /// <summary>
            /// The four placeholders live as long as this object. The setters swap what they wrap,
            /// so references already handed out keep pointing at the same placeholder.
            /// </summary>
            private TimeSeriesProxy myTimeSeries = new TimeSeriesProxy();
            private LiveFormatDefPlaceholder myLiveFormatDef = new LiveFormatDefPlaceholder();
            private ErgonomicNamePlaceholder myErgonomicName = new ErgonomicNamePlaceholder();
            private TimeZoneOffsetPlaceholder myTimeZoneOffset = new TimeZoneOffsetPlaceholder();
        #endregion

        #region Construction
            /// <summary>
            /// Leaves all placeholders empty until the setters or SetAll fill them.
            /// </summary>
            protected ChartDataSourceBase() {
            }
        #endregion
        
        public virtual ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d) {
            return null;
        }
        public virtual ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2) {
            return null;
        }

        public virtual bool TimeSeriesHasFirstTime {
            get {
                return myTimeSeries != null && myTimeSeries.HasFirstTime;
            }
        }
        
        /// <summary>
        /// Unlike GetTimeSeries, these properties do not increment the reference count, so their
        /// callers must not decrement it.
        /// </summary>
        public TimeSeriesSuite.TimeSeries TimeSeries { 
            get { 
                return myTimeSeries; 
            } 
        }
        public LiveFormatDef FormatDef { 
            get { 
                return myLiveFormatDef;
            } 
        }
        public ErgonomicName ErgonomicName { 
            get { 
                return myErgonomicName; 
            } 
        }
        public TimeZoneOffset TimeZoneOffset { 
            get { 
                return myTimeZoneOffset; 
            } 
        }
        
        /// <summary>
        /// Returns the underlying time series.
        /// <p>
        /// Whoever calls this has to decrement the RefCount on the time series after having finished using it 
        /// (in case this is not the destructor).
        /// </p>
        /// </summary>
        public TimeSeriesSuite.TimeSeries GetTimeSeries() {
            // The count is raised before returning, so every call must be matched by one
            // DecrementRefCount from the caller.
            myTimeSeries.IncrementRefCount();
            return myTimeSeries;
        }
        /// <summary>
        /// No reference count is taken on the inner series returned here.
        /// </summary>
        public TimeSeriesSuite.TimeSeries GetInnerTimeSeries() {
            return myTimeSeries.GetInnerTimeSeries();
        }

        /// <summary>
        /// Each Get method follows the same rule: one increment per call, released by the caller.
        /// </summary>
        public LiveFormatDef GetFormatDef() {
            myLiveFormatDef.IncrementRefCount();
            return myLiveFormatDef;
        }
        
        public ErgonomicName GetErgonomicName() {
			myErgonomicName.IncrementRefCount();
			return myErgonomicName;    
        }
        
        public TimeZoneOffset GetTimeZoneOffset() {
        	myTimeZoneOffset.IncrementRefCount();
        	return myTimeZoneOffset;    
        }

        /// <summary>
        /// Null is rejected. Only the proxy's inner series changes, so existing holders of the
        /// proxy see the new series.
        /// </summary>
        public void SetTimeSeries(TimeSeriesSuite.TimeSeries ts) {
			Param.NotNull(ts);
			myTimeSeries.SetInnerTimeSeries(ts);
        }
        
        public void SetLiveFormatDef(LiveFormatDef lfd) 
        {
			Param.NotNull(lfd);
			myLiveFormatDef.SetLiveFormatDef(lfd);
        }
        
        public void SetErgonomicName(ErgonomicName en) 
        {
			Param.NotNull(en);
			myErgonomicName.SetErgonomicName(en);
        }
        
        public void SetTimeZoneOffset(TimeZoneOffset tzo) {
			Param.NotNull(tzo);
			myTimeZoneOffset.SetTimeZoneOffset(tzo);
        }
        
        public TimeSeriesField[] Fields {
        	get 
        	{
				return myTimeSeries.Fields;
        	}
        }
        public TimeSeriesField DefaultField {
			get 
			{
				return myTimeSeries.DefaultField;
			}
        }
        
        /// <summary>
        /// Deriving classes must implement the get method for getting the name to display. Both derived 
        /// Constructors lead this one to be called. Please 
        /// see the description of ChartDataSource and RefCountedImpl for the implications about 
        /// reference counting.
        /// </summary>        
        protected ChartDataSourceBase(TimeSeriesSuite.TimeSeries timeSeries, LiveFormatDefPlaceholder liveFormatDef, ErgonomicNamePlaceholder ergonomicName, TimeZoneOffsetPlaceholder timeZoneOffset) {
            SetAll(timeSeries, liveFormatDef, ergonomicName, timeZoneOffset);
        }
        
        /// <summary>
        /// Unlike the public setters, no null check is made; arguments go straight to the
        /// placeholders.
        /// </summary>
        protected void SetAll(TimeSeriesSuite.TimeSeries timeSeries, LiveFormatDef liveFormatDef, ErgonomicName ergonomicName, TimeZoneOffset timeZoneOffset) {
            myTimeSeries.SetInnerTimeSeries(timeSeries);
            myLiveFormatDef.SetLiveFormatDef(liveFormatDef);
            myErgonomicName.SetErgonomicName(ergonomicName);
            myTimeZoneOffset.SetTimeZoneOffset(timeZoneOffset);
        }

        /// <summary>
        /// Releases this object's own hold on each placeholder. References obtained through the Get
        /// methods stay with their callers.
        /// </summary>
        protected override void dispose() {
            myTimeSeries.DecrementRefCount();
            myLiveFormatDef.DecrementRefCount();
            myErgonomicName.DecrementRefCount();
            myTimeZoneOffset.DecrementRefCount();
        }
        
        /// <summary>
        /// Retrieves the display name according to the kind requested
        /// </summary>
        /// <param name="kind">Kind of name to retrieve</param>
        /// <returns></returns>
        public abstract string GetName(KindOfName kind);
        
        /// <summary>
        /// Tells if the data source depends on the aggregation of the chart in which it is shown.
        /// </summary>
        /// <returns></returns>
        public abstract bool IsAggregationSpecific();
        
        public abstract bool IsWithDefaultField();
        
        /// <summary>
        /// Tells if the data source depends on another chart data source.
        /// </summary>
        /// <param name="chartDataSource">Data source on which to check dependency</param>
        /// <returns>Dependency state</returns>
        public abstract bool DependsOn(ChartDataSource chartDataSource);

        #region Serialization

            /// <summary> 
            /// Serialization and deserialization of members has to be done here.
            /// Please call base<br></br>
            /// <br></br>
            /// NOTE: For this to work, your deriving class has to have a constructor like 
            /// the following:<br></br>
            /// public TimeSeriesComparisonDataSource(SerializationInfo info, StreamingContext context)
            /// : base(info, context) {
            /// Where the passed parameters have to be passed on to<br></br>
            /// public ChartDataSourceBase(SerializationInfo info, StreamingContext context) { } <br></br>
            /// </summary>
            public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
            }
            
            /// <summary>
            /// Explicit implementation: routes the framework callback to the virtual
            /// OnDeserialization so derived classes can reinitialize.
            /// </summary>
            void IDeserializationCallback.OnDeserialization(object sender) {
                OnDeserialization();
            }
            
            /// <summary>
            /// Only applicable on those ChartDataSource objects having been received via serialization 
            /// and now being deserialized.<p>
            /// You should overwrite this method whenever you need to reinitialize parts of your object. If you 
            /// overwrite this method, be sure to call base!
            /// </p>
            /// </summary>
            protected virtual void OnDeserialization() {
            }
            
        #endregion

        #region Construction by serialization and deserialization
            public ChartDataSourceBase(SerializationInfo info, StreamingContext context) : base(0) {
            }
        #endregion
    }
}
