using System;
using System.Runtime.Serialization;
using DalleZo.Utility;


namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// Avalanche implementation of the TimeSeriesProperties interface.
    /// </summary>
    [Serializable()]
    public class SimpleTimeSeriesProperties : TimeSeriesProperties, ISerializable, DomObject
    {
        // Aggregation private data
        private Aggregation myAg;

        // Time Template private data
        private string myTimeTemplate;

        // End time template
        private DateTime myEndTime = System.DateTime.MinValue;

        // New Smart Series aggregation constraint - time ref type
        // Coupled with time range such as LATEST: 20002, ..., 5d
        // For internal purposes for now
        private string myTimeRefType;
        private string myTimeRange;
        /// <summary>
        /// Starts as an empty string, not null. Only the constructor that takes a fill assigns
        /// another value; the other constructors leave this default.
        /// </summary>
        private string myFill = "";

        /// <summary>
        /// Initializes a new instance of the SimpleTimeSeriesProperties class with a specified aggregation
        /// </summary>
        /// <param name="ag"></param>
        public SimpleTimeSeriesProperties(Aggregation ag)
        {
            // Only the aggregation is given. Template, ref type and range stay null, and the end
            // time stays DateTime.MinValue, which every constructor except the end-time one uses
            // as its default.
            myAg = ag;
            myTimeTemplate = null;
            myEndTime = System.DateTime.MinValue;
            myTimeRefType = null;
            myTimeRange = null;
        }

        /// <summary>
        /// Initializes a new instance of the SimpleTimeSeriesProperties class with a
        /// specified aggregation and time template
        /// </summary>
        /// <param name="ag"></param>
        /// <param name="timeTemplate"></param>
        public SimpleTimeSeriesProperties(Aggregation ag, string timeTemplate)
        {
            myAg = ag;
            myTimeTemplate = timeTemplate;
            myEndTime = System.DateTime.MinValue;
            myTimeRefType = null;
            myTimeRange = null;
        }

        /// <summary>
        /// Initializes a new instance of the SimpleTimeSeriesProperties class with a specified aggregation and end time
        /// </summary>
        /// <param name="ag"></param>
        /// <param name="endTime"></param>
        public SimpleTimeSeriesProperties(Aggregation ag, DateTime endTime)
        {
            myAg = ag;
            myTimeTemplate = null;
            myEndTime = endTime;
            myTimeRefType = null;
            myTimeRange = null;
        }

        /// <summary>
        /// Initializes a new instance of the SimpleTimeSeriesProperties class with a
        /// specified aggregation, time ref type, and time range
        /// </summary>
        /// <param name="timeRefType"></param>
        /// <param name="ag"></param>
        /// <param name="timeRange"></param>
        public SimpleTimeSeriesProperties(string timeRefType, Aggregation ag, string timeRange)
        {
            myAg = ag;
            myTimeTemplate = null;
            myEndTime = System.DateTime.MinValue;
            myTimeRefType = timeRefType;
            myTimeRange = timeRange;
        }

        /// <summary>
        /// Initializes a new instance of the SimpleTimeSeriesProperties class with a
        /// specified aggregation, time ref type, time range and fill
        /// </summary>
        /// <param name="timeRefType"></param>
        /// <param name="ag"></param>
        /// <param name="timeRange"></param>
        /// <param name="fill"></param>
        public SimpleTimeSeriesProperties(string timeRefType, Aggregation ag, string timeRange, string fill)
        {
            myAg = ag;
            myTimeTemplate = null;
            myEndTime = System.DateTime.MinValue;
            myTimeRefType = timeRefType;
            myTimeRange = timeRange;
            myFill = fill;
        }

        /// <summary>
        /// Initializes a new instance of the SimpleTimeSeriesProperties class with data from a serialization info object
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public SimpleTimeSeriesProperties(SerializationInfo info, StreamingContext context)
        {
            // Read back as object to match GetObjectData, which stores the aggregation as object.
            myAg = (Aggregation)info.GetValue("myAg", typeof(object));
            // Try/catch for deserialization prior to adding this feature
            try { myTimeTemplate = info.GetString("myTimeTemplate"); }
            catch { myTimeTemplate = null; }
            // Try/catch for deserialization prior to adding this feature
            try { myEndTime = info.GetDateTime("myEndTime"); }
            catch { myEndTime = System.DateTime.MinValue; }
            // Try/catch for deserialization prior to adding this feature
            try { myTimeRefType = info.GetString("myTimeRefType"); }
            catch { this.TimeRefType = null; }
            // Try/catch for deserialization prior to adding this feature
            try { myTimeRange = info.GetString("myTimeRange"); }
            catch { this.TimeRange = null; }
            // Try/catch for deserialization prior to adding this feature
            try { myFill = info.GetString("myFill"); }
            catch { myFill = ""; }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Stored as object so the aggregation is written with its runtime type. The
            // deserialization constructor reads it the same way.
            info.AddValue("myAg", myAg as object);
            info.AddValue("myTimeTemplate", myTimeTemplate);
            // DateTime.MinValue is written as-is. The deserialization constructor also restores it
            // when the entry is absent.
            info.AddValue("myEndTime", myEndTime);
            // A null ref type or range is written as an empty string, so after a round trip these
            // properties read "" instead of null.
            info.AddValue("myTimeRefType", myTimeRefType ?? "");
            info.AddValue("myTimeRange", myTimeRange ?? "");
            info.AddValue("myFill", myFill);
        }

        /// <summary>
        /// Gets or sets the aggregation for the time series
        /// </summary>
        public Aggregation Aggregation
        {
            get
            {
                return myAg;
            }
            set
            {
                // The change event fires only when the new value differs. Assigning the current
                // aggregation again raises nothing.
                if (myAg != value)
                {
                    myAg = value;
                    if (TimeSeriesPropertiesChangedEvent != null)
                    {
                        TimeSeriesPropertiesChangedEvent(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the time template for the time series
        /// </summary>
        public string TimeTemplate
        {
            get
            {
                return myTimeTemplate;
            }
            set
            {
                // String != compares by value, so assigning an equal string raises no event.
                if (myTimeTemplate != value)
                {
                    myTimeTemplate = value;
                    if (TimeSeriesPropertiesChangedEvent != null)
                    {
                        TimeSeriesPropertiesChangedEvent(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the end time of the time series
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return myEndTime;
            }
            set
            {
                if (myEndTime != value)
                {
                    myEndTime = value;
                    if (TimeSeriesPropertiesChangedEvent != null)
                    {
                        TimeSeriesPropertiesChangedEvent(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the time ref type
        /// </summary>
        public string TimeRefType
        {
            get
            {
                return myTimeRefType;
            }
            set
            {
                if (myTimeRefType != value)
                {
                    myTimeRefType = value;
                    if (TimeSeriesPropertiesChangedEvent != null)
                    {
                        TimeSeriesPropertiesChangedEvent(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the time range
        /// </summary>
        public string TimeRange
        {
            get
            {
                return myTimeRange;
            }
            set
            {
                if (myTimeRange != value)
                {
                    myTimeRange = value;
                    if (TimeSeriesPropertiesChangedEvent != null)
                    {
                        TimeSeriesPropertiesChangedEvent(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets fill constraint for TimelineGen
        /// </summary>
        public string Fill
        {
            get
            {
                return myFill;
            }
            set
            {
                if (myFill != value)
                {
                    myFill = value;
                    if (TimeSeriesPropertiesChangedEvent != null)
                    {
                        TimeSeriesPropertiesChangedEvent(this);
                    }
                }
            }
        }

        /// <summary>
        /// Notification that a parent time series properties object has changed
        /// </summary>
        public void OnParentTimeSeriesPropertiesChanged(TimeSeriesProperties parentProps)
        {
            // The parent's aggregation is copied only while something listens to this object's
            // event. With no listeners, the parent's change is not applied. The assignment goes
            // through the property, so it raises this object's event in turn.
            if (TimeSeriesPropertiesChangedEvent != null && parentProps.Aggregation != myAg)
            {
                this.Aggregation = parentProps.Aggregation;
            }
        }
        /// <summary>
        /// Raised with this object as the argument by every setter whose value actually changes.
        /// </summary>
        public event TimeSeriesPropertiesChanged TimeSeriesPropertiesChangedEvent;
    }
}
