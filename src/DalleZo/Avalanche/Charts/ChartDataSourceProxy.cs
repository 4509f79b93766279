using System;
using System.Runtime.Serialization;
using CommonUtility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.Avalanche.Charts
{
	/// <summary>
	/// A chart data source proxy whose inner data source can be swapped out.
	/// </summary>
	[Serializable]
	public class ChartDataSourceProxy : RefCountedImpl, ChartDataSource, FieldCollection, IDeserializationCallback, ISerializable, DomObjectContainer
	{
		#region Custom Fields
		// This is the actual data source for which this proxy stands in.
		private ChartDataSource myInner;

		// These are timeSeries objects where the inner code can be swapped out in the case
		// that myInner is swapped out.
		private TimeSeriesProxy myTimeSeries = new TimeSeriesProxy();
		private LiveFormatDefPlaceholder myFormatDef = new LiveFormatDefPlaceholder();
		private ErgonomicNamePlaceholder myErgonomicName = new ErgonomicNamePlaceholder();
		private TimeZoneOffsetPlaceholder myTimeZoneOffset = new TimeZoneOffsetPlaceholder();

		#endregion

		/// <summary>
		/// Constructor. 
		/// </summary>
		public ChartDataSourceProxy()
		{}

		/// <summary>
		/// Creates a proxy for the specified ChartDataSource.
		/// </summary>
		/// <param name="dataSource">the ChartDataSource for which a proxy is created.</param>
		public ChartDataSourceProxy(ChartDataSource dataSource)
		{
			Param.NotNull(dataSource);
			SetTo(dataSource);
		}

		/// <summary>
		/// Constructor for deserialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public ChartDataSourceProxy(SerializationInfo info, StreamingContext context)
			: base(0)
		{
			myInner = (ChartDataSource) info.GetValue("Inner",typeof (object));
		}

		#region ChartDataSource Members

		/// <summary>
		/// Gets the name(s) of the data source. This must be stable between
		/// invocations. The names are also used for persistency
		/// </summary>
		/// <returns>Data soruce representative name</returns>
		public string GetName(KindOfName kind)
		{
			return myInner.GetName(kind);
		}

		public bool IsAggregationSpecific()
		{
			return myInner.IsAggregationSpecific();
		}

		public bool IsWithDefaultField()
		{
			return myInner.IsWithDefaultField();
		}

		public bool DependsOn(ChartDataSource chartDataSource)
		{
			// Dependence passes through the inner source, so cycle checks see through the proxy.
			return chartDataSource == this || (myInner != null && myInner.DependsOn(chartDataSource));
		}


		public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d)
		{
			if (myInner != null)
			{
				return myInner.GetExtendedTimeSeriesInfoAtTime(d);
			}
			else
			{
				return null;
			}
		}
		public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2)
		{
			if (myInner != null)
			{
				return myInner.GetExtendedTimeSeriesInfoAtTime(d1,d,d2);
			}
			else
			{
				return null;
			}
		}

		public bool TimeSeriesHasFirstTime
		{
			get { return myInner.TimeSeriesHasFirstTime; }
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// a method as per the Microsoft serialization scheme
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public void GetObjectData(SerializationInfo info,StreamingContext context)
		{
			info.AddValue("Inner",myInner);
		}

		#endregion


		public bool HasInner()
		{
			return myInner != null;
		}


		/// <summary>
		/// Gets the inner ChartDataSource
		/// </summary>
		/// <returns></returns>
		public ChartDataSource GetInner()
		{
			myInner.IncrementRefCount();
			return myInner;
		}

		/// <summary>
		/// Method to set the inner ChartDataSource
		/// </summary>
		/// <param name="dataSource"> The new inner dataSource</param>
		public void SetTo(ChartDataSource dataSource)
		{
			Param.NotNull(dataSource);
			// Setting the same source again is a no-op, so its count is never dropped and raised.
			if(dataSource == myInner)
				return;
			// The new objects are fetched before the old inner is released, so shared objects do
			// not drop to zero between the two.
			TimeSeries ts = dataSource.GetTimeSeries();
			LiveFormatDef formatDef = dataSource.GetFormatDef();
			ErgonomicName erg = dataSource.GetErgonomicName();
			TimeZoneOffset timeZoneOffset = dataSource.GetTimeZoneOffset();
			if (myInner != null)
			{
				myInner.DecrementRefCount();
				myInner = null;
			}
			myTimeSeries.SetInnerTimeSeries(ts);
			myFormatDef.SetLiveFormatDef(formatDef);
			myErgonomicName.SetErgonomicName(erg);
			myTimeZoneOffset.SetTimeZoneOffset(timeZoneOffset);
			myInner = dataSource;
			myInner.IncrementRefCount();
			// The placeholders hold what they need, so the local references from the getters are
			// released.
			erg.DecrementRefCount();
			formatDef.DecrementRefCount();
			ts.DecrementRefCount();
			timeZoneOffset.DecrementRefCount();
		}

		/// <summary>
		/// Returns the TimeSeries of the inner data source
		/// </summary>
		/// <returns>LiveTimeSeries</returns>
		public TimeSeries GetTimeSeries()
		{
			myTimeSeries.IncrementRefCount();
			return myTimeSeries;
		}

		/// <summary>
		/// Gets the LiveFormatDef for the current symbol
		/// </summary>
		/// <returns>LiveFormatDef</returns>
		public LiveFormatDef GetFormatDef()
		{
			myFormatDef.IncrementRefCount();
			return myFormatDef;
		}

		/// <summary>
		/// Gets the ErgonomicName for the symbol
		/// </summary>
		/// <returns></returns>
		public ErgonomicName GetErgonomicName()
		{
			myErgonomicName.IncrementRefCount();
			return myErgonomicName;
		}

		public TimeZoneOffset GetTimeZoneOffset()
		{
			myTimeZoneOffset.IncrementRefCount();
			return myTimeZoneOffset;
		}

		#region FieldCollection Members

		public TimeSeriesField[] Fields
		{
			get { return myInner.Fields; }
		}

		public TimeSeriesField DefaultField
		{
			get { return myInner.DefaultField; }
		}

		#endregion

		/// <summary>
		/// The placeholders are owned by the proxy, so they are released here whether or not an
		/// inner source is set.
		/// </summary>
		protected override void dispose()
		{
			if(myInner !=null)
			{
				myInner.DecrementRefCount();
				myInner = null;
			}
			myTimeSeries.DecrementRefCount();
			myFormatDef.DecrementRefCount();
			myErgonomicName.DecrementRefCount();
			myTimeZoneOffset.DecrementRefCount();
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			if(myInner != null)
			{
				// The field is cleared first so that SetTo does not return early on the same
				// object and does fill the placeholders.
				ChartDataSource inner = myInner;
				myInner = null;
				SetTo(inner);
			}
		}

		public void GetDomSubObjects(DomObjectCollection collection)
		{
			collection.Add("Inner",myInner);
		}
	}
}
