/*
 * Carries the parameters of one time-and-sales request: the symbol, the time window, history and
 * quote options, a tick limit and filter strings. DefineTimeRange fills the window from a date and
 * two times of day. Throughout, MinValue means "not set".
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesRequestData
	{
        public bool TradesOnlyFilter { get; set; }

        public bool QuotesOnlyFilter { get; set; }

        public string PriceFilter { get; set; }

        public string ValueFilter { get; set; }

        public string SizeFilter { get; set; }

        public string BrokerIDFilter { get; set; }

        public string QualifiersFilter { get; set; }

        public Action<string> DebugCallback { get; set; }

		public virtual System.String Symbol
		{
			get
			{
				return symbol;
			}
			set
			{
				symbol = value;
			}
		}
		virtual public System.DateTime TimeFrom
		{
			get
			{
				return timeFrom;
			}
			set
			{
				timeFrom = value;
			}
		}
		virtual public System.DateTime TimeTo
		{
			get
			{
				return timeTo;
			}
			set
			{
				timeTo = value;
			}
		}
		virtual public bool UnlimitedHistory
		{
			get
			{
				return unlimitedHistory;
			}
			set
			{
				unlimitedHistory = value;
			}
		}
		virtual public int DisplayTimeType
		{
			get
			{
				return displayTimeType;
			}
			set
			{
				displayTimeType = value;
			}
		}
		virtual public bool Dynamic
		{
			get
			{
				return isDynamic;
			}
			set
			{
				isDynamic = value;
			}
		}
		virtual public bool NoHistoricalQuotes
		{
			get
			{
				return noHistoricalQuotes;
			}
			set
			{
				noHistoricalQuotes = value;
			}
		}
		virtual public int NumberOfTicksPerRequest
		{
			get
			{
				return numberOfTicksPerRequest;
			}
			set
			{
				numberOfTicksPerRequest = value;
			}
		}
		virtual public bool OnlyBlockTrades
		{
			get
			{
				return onlyBlockTrades;
			}
			set
			{
				onlyBlockTrades = value;
			}
		}

        public String OptionsStringOverride { get; set; }

        private System.String symbol;
		private bool unlimitedHistory;
		/// <summary>
		/// MinValue marks an unset bound.
		/// </summary>
		private System.DateTime timeFrom = System.DateTime.MinValue;
		private System.DateTime timeTo = System.DateTime.MinValue;
		private int displayTimeType;
		private bool noHistoricalQuotes;
		/// <summary>
		/// Requests are dynamic unless this is turned off.
		/// </summary>
		private bool isDynamic = true;
		private int numberOfTicksPerRequest;
		private bool onlyBlockTrades;

        public bool UseLittleEndian { get; set; }

		public TimeSalesRequestData()
		{
		}
		
		public TimeSalesRequestData(System.String symbol)
		{
			this.symbol = symbol;
		}
		
		/// <summary>
		/// Combines the date with only the time-of-day part of each bound, and a MinValue date
		/// means today. With the date unset, a start of 09:30 and an unset end give today 09:30 and
		/// a MinValue end. With a date given, an unset end becomes 23:59:59 of that date. An unset
		/// start sets unlimitedHistory and leaves the start at MinValue.
		/// </summary>
		public virtual void DefineTimeRange(System.DateTime date, System.DateTime timeFrom, System.DateTime timeTo)
		{
			System.DateTime myDate = System.DateTime.MinValue;
			if (date == System.DateTime.MinValue)
            {
                myDate = System.DateTime.Now.Date;
            }
            else
            {
                myDate = date;
            }
            this.timeFrom = (timeFrom == System.DateTime.MinValue)?System.DateTime.MinValue: myDate + timeFrom.TimeOfDay;
            this.timeTo = (timeTo == System.DateTime.MinValue) ? (date == System.DateTime.MinValue)? System.DateTime.MinValue : myDate + TimeSpan.FromDays(1) - System.TimeSpan.FromSeconds(1) : myDate + timeTo.TimeOfDay;
            this.unlimitedHistory = (timeFrom == System.DateTime.MinValue)?true:false;
		}

        /// <summary>
        /// Always true; the property has no setter.
        /// </summary>
        public virtual bool ForceServerRequest
        {
            get
            {
                return true;
            }
        }
	}
}
