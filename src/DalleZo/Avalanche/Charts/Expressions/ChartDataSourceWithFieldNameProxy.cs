using System;
using System.Globalization;
using System.Runtime.Serialization;
using DalleZo.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// Serializable class that proxes a ChartDataSource and with a specified field name.
	/// </summary>
	[Serializable]
    public class ChartDataSourceWithFieldNameProxy : RefCountedImpl, ChartDataSource, IDeserializationCallback
	{
        private ChartDataSource myDataSource;
        private TimeSeriesField myField;

        /// <summary>
        /// The time series is not serialized and is recreated on first GetTimeSeries after load.
        /// </summary>
        [NonSerialized]
        private TimeSeries myTimeSeries = null;

        /// <summary>
        /// Constructs a ChartDataSourceWithFieldNameProxy.
        /// </summary>
        public ChartDataSourceWithFieldNameProxy(ChartDataSource dataSource, TimeSeriesField field)
        {
            myDataSource = dataSource;
            myDataSource.IncrementRefCount();
            myField = field;
        }

        /// <summary>
        /// Returns the proxied Fields.
        ///	</summary>
        /// <value>returns resutl based onf fieldName value</value>
        public TimeSeriesField[] Fields
        {
            get
            {

                // The match is case-insensitive and the first match wins. When no field matches,
                // the array is empty.
                string upFieldName = myField.Name.ToUpper(CultureInfo.InvariantCulture);
                for (int i = 0; i < myDataSource.Fields.Length; i++)
                {
                    TimeSeriesField field = myDataSource.Fields[i];
                    string upCurrField = field.Name.ToUpper(CultureInfo.InvariantCulture);
                    if (upCurrField == upFieldName)
                    {
                        // if the field is an integer then is a bid volume or ask volume - and it needs to be treated as double
                        // and not integer ie as a spread, scaled spread and what not 
                        if (field.FieldType == typeof(int))
                        {
                            // Returns myField rather than the source's int-typed field, so the
                            // value is exposed under the proxy's own field descriptor.
                            return new TimeSeriesField[] { myField };
                        }
                        return new TimeSeriesField[] { field };
                    }
                }

                return new TimeSeriesField[0];
            }
        }

        /// <summary>
        /// Gets the DefaultField for the underlying ChartDataSource.
        ///	</summary>
        /// <value> the Default Field</value>
        public TimeSeriesField DefaultField
        {
            get
            {
                return myField;
            }
        }
 
        /// <summary>
        /// Returns the TimeSeries for the object proxied.
        ///	</summary>
        /// <returns> the TimeSeries for the proxied object</returns>
        public TimeSeries GetTimeSeries()
        {
            if (myTimeSeries == null)
            {
                CreateTimeSeries();
            }

            myTimeSeries.IncrementRefCount();

            return myTimeSeries;
        }
     
        /// <summary>
        /// Returns the format def of the object proxied.
        ///	</summary>
        /// <returns></returns>
        public LiveFormatDef GetFormatDef()
        {
            // it is assumed that the sizes are used byID only
            string upFieldName = myField.Name.ToUpper(CultureInfo.InvariantCulture);
            // Int-typed fields with the matching name get a fixed format so volumes are shown
            // unscaled. Every other field uses the source's format.
            foreach (TimeSeriesField field in myDataSource.Fields)
            {
                // to ensure the volumes get stamped in full (no scaling applied)
                if ((field.Name.ToUpper(CultureInfo.InvariantCulture) == upFieldName) && (field.FieldType == typeof(int)))
                    return new Utility.SimpleLiveFormatDef(FormatDefinition.Create(0, 1, 1), default(StatusCode));
            }
    
            return myDataSource.GetFormatDef();
        }

        /// <summary>
        /// Gets ChartDataSource name as required.
        ///	</summary>
        /// <param name="kind">the kind of name required</param>
        /// <returns>ChartDataSource name as required</returns>
        public  string GetName(KindOfName kind)
        {
            switch (kind)
            {
                case KindOfName.ShortAsEntered:
                case KindOfName.ShortAsDisplayed:
                case KindOfName.LongAsDisplayed:
                    return GetNameAsEntered();
                case KindOfName.LongAsEntered:
                    // The chart-facing name is the entered name prefixed with "=".
                    return "=" + GetNameAsEntered();
                default:
                    return myDataSource.GetName(kind);
            }
        }

        /// <summary>
        /// Returns the nameAsEntered for the proxiedc ChartDataSource.
        ///	</summary>
        /// <returns>the nameAsEntered for proxied ChartDataSource</returns>
        public String GetNameAsEntered()
        {
            if (myField == StandardFields.DefaultDoubleField)
            {
                return myDataSource.GetName(KindOfName.ShortAsEntered);
            }
            else
            {
                return myDataSource.GetName(KindOfName.ShortAsEntered) + "." + myField.Name;
            }
        }

        /// <summary>
        /// Gets the special aggregation for the object proxied.
        ///	</summary>
        /// <value>true if has special agregation, false otherwise</value>
        public bool IsAggregationSpecific()
        {
            return myDataSource.IsAggregationSpecific();
        }
          
        /// <summary>
        /// Indicates whether this ChartDataSourceWithFieldNameProxy is with default field.
        ///	</summary>
        /// <returns> true if with default fields</returns>
        public bool IsWithDefaultField()
        {
            // Always true, since the proxied field is the default of this source.
            return true;
        }

        /// <summary>
        /// Gets information for proxied data source.
        ///	</summary>
        ///
        /// <param name="chartDataSource"></param>
        ///
        /// <returns></returns>
        public bool DependsOn(ChartDataSource chartDataSource)
        {
            // A source counts as depending on itself, which lets callers detect cycles through the
            // proxy.
            return (chartDataSource == this) || myDataSource.DependsOn(chartDataSource);
        }

		/// <summary>
		///	Gets the related TimeSeriesInfo at time dateTime.
		///	</summary>
		public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime dateTime)
		{
            ExtendedTimeSeriesInfoAtTime r = myDataSource.GetExtendedTimeSeriesInfoAtTime(dateTime);
            if (r != null)
            {
                // The suffix is always added here, even for the default field, unlike the
                // ChartDataSourceAndField version.
                return r.AddSufix("." + myField.Name);
            }
            else
            {
                return null;
            }
		}

		/// <summary>
		///	Gets the relate field TimeSeriesInfo at time f.
		///	</summary>
		///
		public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime firstTime, DateTime synchronizedTime, DateTime lastTime)
		{
            ExtendedTimeSeriesInfoAtTime r = myDataSource.GetExtendedTimeSeriesInfoAtTime(firstTime, synchronizedTime, lastTime);
      
            if (r != null)
            {
                return r.AddSufix("." + myField.Name);
            }
            else
            {
                return null;
            }
		}

		/// <summary>
		/// Indicates whether this ChartDataSource has first datetime.
		///	</summary>
        /// <value> true if has first time</value>
		public bool TimeSeriesHasFirstTime
		{
			get
			{
				return myDataSource.TimeSeriesHasFirstTime;
			}
		}

		/// <summary>
		///	Called to obtain an ergonomic name for this ChartDataSouorce.
		///	</summary>
		///
		/// <returns> an ErgonomicName </returns>
		public ErgonomicName GetErgonomicName()
        {
            ErgonomicName dataSourceName = myDataSource.GetErgonomicName();
            if (myField == StandardFields.DefaultDoubleField)
            {
                return dataSourceName;
            }
            
            DalleZo.Avalanche.Utility.CompoundErgonomicName compound = new DalleZo.Avalanche.Utility.CompoundErgonomicName().Append(dataSourceName).Append("." + myField.Name);
            dataSourceName.DecrementRefCount();
            return compound;
        }
              
		/// <summary>
		///	Returns the time zone of this ChartDataSource.
		///	</summary>
        /// 
        /// <returns> the Time Zone Offset</returns>
		public TimeZoneOffset GetTimeZoneOffset()
		{
			return myDataSource.GetTimeZoneOffset();
		}

        /// <summary>
        /// The cached series is released as well, because it holds a reference of its own.
        /// </summary>
        protected override void dispose()
        {
            myDataSource.DecrementRefCount();
            myDataSource = null;

            if (myTimeSeries != null)
            {
                myTimeSeries.DecrementRefCount();
                myTimeSeries = null;
            }
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            myDataSource.IncrementRefCount();
        }

        /// <summary>
        /// The wrapper is expected to keep its own reference to the underlying series, so the one
        /// obtained here is dropped afterwards.
        /// </summary>
        private void CreateTimeSeries()
        {
            TimeSeries underlyingTimeSeries = myDataSource.GetTimeSeries();
            myTimeSeries = new TimeSeriesWithDefaultFieldOverrideProxy(underlyingTimeSeries, myField);
            underlyingTimeSeries.DecrementRefCount();
        }

    }
}
