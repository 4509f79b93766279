/*
 * Wraps a HistoryTimeSeries in a proxy under a facet and reads its requested start time, end time
 * and bar count straight from the wrapped series.
 */
using System;



namespace DalleZo.Avalanche.ProxyKitSupport
	{
	using TimeSeriesSuite;
	using Utility;
	

	[Serializable]
	public class ProxyHistoryTimeSeries: ProxyTimeSeries, HistoryTimeSeries
		{
		internal ProxyHistoryTimeSeries (ProxyTimeSeriesFacet parent,
		    HistoryTimeSeries baseTimeSeries)
			: base (parent, baseTimeSeries)
			{	}
		
		/// <summary>
		/// Uses as, so this is null when the stored base object is not a HistoryTimeSeries.
		/// </summary>
		public HistoryTimeSeries BaseObject {
             get {return myBaseObject as HistoryTimeSeries ;}	
            }
            
		public DateTime RequestedStartTime
			{
			get {return BaseObject.RequestedStartTime;}
			}

		public DateTime RequestedEndTime
			{
			get {return BaseObject.RequestedEndTime;}
			}

		public int RequestedNBars
			{
			get {return BaseObject.RequestedNBars;}
			}
		}
	}
