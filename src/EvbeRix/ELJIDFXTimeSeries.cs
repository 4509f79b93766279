/*
 * Presents a time series for a symbol by asking the IDFX parser for an expression, building a
 * chart data source from that expression, and keeping the resulting time series as the inner
 * source. Status, last-time, bar-range and timeline notifications from the inner series are raised
 * again with this object as the sender, so listeners only ever see the wrapper. When the parser
 * returns no expression there is no inner series: Fields gives an empty array, DefaultField and
 * both iterators give null, LastTime gives DateTime.MinValue, and nothing here changes the initial
 * Downloading status. Disposing releases the inner series once.
 */
using System;
using System.Linq;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.Charts.Expressions;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.KitSupport;

namespace EvbeRix
{
    public class ELJIDFXTimeSeries : RefCountedStatusSource, ELJHistoricTimeSeries, HistoryTimeSeries
	{
		ELJKit myKit;
		String mySymbol;
		TimeSeriesProperties myTimeSeriesProperties;
		TimeSeries myTimeSeries;
		public event BarsInRangeChanged BarsInRangeChanged;
		public event FieldsChanged FieldsChanged;
		public event TimelineIdentityChanged TimelineIdentityChanged;
		public event TimelineChanged TimelineChanged;
		public event LastTimeChanged LastTimeChanged;
		public event FirstTimeChanged FirstTimeChanged;
		
		/// <summary>
		/// The symbol is stored in decoded form, and the properties are kept because the
		/// aggregation and the requested end time are read from them later.
		/// </summary>
		internal ELJIDFXTimeSeries(ELJKit kit, SymbolName symbol, TimeSeriesProperties tsp)
			: base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
		{
			myKit = kit;
			mySymbol = symbol.Decoded;
			myTimeSeriesProperties = tsp;
			
			string expr = com.dallezo.jmafkit.marketcenter.IDFXParser.GetExpressionForSymbol(this.mySymbol);
			if(expr != null)
			{
				// The data source is only needed to obtain the series, so its reference is dropped
				// straight away; dispose later releases the series, not the source.
				ChartDataSource cds = ChartDataSourceCreator.Create(ChartDataSourceCreator.GetLayerObjectExpressionFunctions(myKit, myTimeSeriesProperties), expr, myKit, myTimeSeriesProperties, true);
				myTimeSeries = cds.GetTimeSeries();
				cds.DecrementRefCount();
				// Subscriptions exist only when an expression was found, which matches the null
				// checks in the members below.
				myTimeSeries.StatusChangedEvent += new StatusChanged(OnTimeSeries_StatusChangedEvent);
				myTimeSeries.LastTimeChanged += new LastTimeChanged(OnTimeSeries_LastTimeChanged);
				myTimeSeries.BarsInRangeChanged += new BarsInRangeChanged(OnTimeSeries_BarsInRangeChanged);
				myTimeSeries.TimelineChanged += new TimelineChanged(OnTimeSeries_TimelineChanged);
			}
		}

		/// <summary>
		/// Key is a plain settable string that starts empty and has no effect on the inner series.
		/// </summary>
		string myKey = "";
		public string Key
		{
			get
			{
				return myKey;
			}
			set
			{
				myKey = value;
			}
		}

		/// <summary>
		/// Always Friday, whatever the symbol or aggregation.
		/// </summary>
		public DayOfWeek WeeklyBarDay
		{
			get
			{
				return DayOfWeek.Friday;
			}
		}

		/// <summary>
		/// The inner status is copied onto this object, so anyone watching the wrapper sees the
		/// series' download progress and errors.
		/// </summary>
		void OnTimeSeries_StatusChangedEvent(StatusSource source)
		{
			SetStatus(source.StatusCode, source.StatusDescription);
		}
		/// <summary>
		/// Each forwarding handler puts this object in place of the inner source, so subscribers
		/// never receive the inner series.
		/// </summary>
		void OnTimeSeries_TimelineChanged(Timeline source, System.DateTime from, System.DateTime to)
		{
			if(TimelineChanged != null)
				TimelineChanged(this, from, to);
		}
		void OnTimeSeries_BarsInRangeChanged(TimeSeries source, System.DateTime from, System.DateTime to, TimeSeriesField changedField)
		{
			if(BarsInRangeChanged != null)
				BarsInRangeChanged(this, from, to, changedField);
		}
		void OnTimeSeries_LastTimeChanged(Timeline source)
		{
			if(LastTimeChanged != null)
				LastTimeChanged(this);
		}


		public TimeSeriesField[] Fields
		{
			get
			{
				if(myTimeSeries == null)
					return new TimeSeriesField[0];

				return myTimeSeries.Fields;
			}
		}

		public TimeSeriesField DefaultField
		{
			get
			{
				if(myTimeSeries == null)
					return null;

				return myTimeSeries.DefaultField;
			}
		}

		public TimeSeriesIterator GetSmallerOrEqualIterator(System.DateTime d)
		{
			if(myTimeSeries == null)
				return null;
			return myTimeSeries.GetSmallerOrEqualIterator(d);
		}

		public TimeIterator GetSmallerOrEqualTimeIterator(System.DateTime d)
		{
			if (myTimeSeries == null)
				return null;
			return myTimeSeries.GetSmallerOrEqualTimeIterator(d);
		}

		public DateTime LastTime
		{
			get
			{
				if (myTimeSeries == null)
					return DateTime.MinValue;
				else
					return myTimeSeries.LastTime;
			}
		}

		/// <summary>
		/// These members and the ones below that read myTimeSeries have no null check, so they
		/// require that the parser produced an expression.
		/// </summary>
		public bool DataSourceExhausted
		{
			get
			{
				return myTimeSeries.GetDataInfo().IsExhausted;
			}
		}

		public bool IsTradingClosed => false;

		public DateTime FirstTime
		{
			get { return myTimeSeries.FirstTime; }
		}

		public bool Expired
		{
			get { return myTimeSeries.Expired; }
		}

		public bool HasFirstTime
		{
			get { return myTimeSeries.HasFirstTime; }
		}

		/// <summary>
		/// Of the requested window, only the end comes from the properties: the start is
		/// DateTime.MinValue and the bar count is -1.
		/// </summary>
		public System.DateTime RequestedStartTime
		{
			get
			{
				return System.DateTime.MinValue;
			}
		}

		public System.DateTime RequestedEndTime
		{
			get
			{
				return myTimeSeriesProperties.EndTime;
			}
		}

		public int RequestedNBars
		{
			get
			{
				return -1;
			}
		}

		/// <summary>
		/// The field is set to null after the release so that the guarded members above fall back
		/// to their empty results.
		/// </summary>
		protected override void dispose()
		{
			if(myTimeSeries != null)
			{
				myTimeSeries.DecrementRefCount();
				myTimeSeries = null;
			}
		}

		public TimeSeriesDataInfo GetDataInfo()
		{
			return myTimeSeries.GetDataInfo();
		}

		public Aggregation GetAggregation()
		{
			return myTimeSeriesProperties.Aggregation;
		}

		public CanonicalSession[] GetSessions()
		{
			return myTimeSeries.GetSessions();
		}

		public object GetIdentity()
		{
			return myTimeSeries.GetIdentity();
		}

		#region ELJTimeSeries Members

		/// <summary>
		/// Does nothing, so the series is not rebuilt for a new session.
		/// </summary>
		public void Reconnect(com.dallezo.jmafkit.marketcenter.McSession session)
		{
		}

		/// <summary>
		/// Subscribing to Disposed through ELJTimeSeries is the same as subscribing to the base
		/// class's Disposed event.
		/// </summary>
		event DalleZo.Utility.RefCountedDisposed ELJTimeSeries.Disposed
		{
			add { base.Disposed += value; }
			remove { base.Disposed -= value; }
		}

		#endregion
	}}
