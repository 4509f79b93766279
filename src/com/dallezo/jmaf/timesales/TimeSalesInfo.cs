/*
 * Read-only view of one time-and-sales entry. It exposes type, price, size, times, exchange,
 * qualifiers and flag bits, along with display formatting and two hooks that push time-zone and
 * format changes into it. TimeSalesInfo_Fields holds the codes that TypeId, RangeType, Trend and
 * IsFlagSet are compared with.
 */
namespace com.dallezo.jmaf.timesales {

	public interface TimeSalesInfo {
		sbyte TypeId {get;}
		string LongType {get;}
		string ShortType {get;}
		double Size {get;}
		string FormatSize(bool fullPrecision) ;
		string FormatTime() ;
		string FormatDate() ;
		string FormatPrice(bool fullPrecision) ;
		string FormatValue(bool fullPrecision) ;
		string Exchange {get;}
		double Price {get;}
		System.DateTime DateTime {get;}
		System.DateTime ExchangeTime {get;}
		System.DateTime GetDateTimeForTimeZone(int timeZone) ;
		long SequenceNumber {get;}
		string Qualifiers {get;}
		string[] QualifiersDescription {get;}
		string QualifierCondition {get;}
		string BuyerID {get;}
		string SellerID {get;}
		double CumulativeVolume {get;}
		double NetChange {get;}
		bool IsFlagSet(int flagMask) ;
		bool Deleted {get;}
		void OnTimeZoneChanged(int timeDisplayType, TimeZoneOffset timeZoneOffset) ;
		void OnFormatDefinitionChanged(com.dallezo.jmaf.util.FormatDefinition formatDefinition) ;
		/// <summary>
		/// Bid and Ask return entries of this same interface, so a caller reads their price and
		/// size through the same members.
		/// </summary>
		TimeSalesInfo Bid {get;}
		TimeSalesInfo Ask {get;}

		/**
	     * Cloud provides RANGE_TYPE_UNDEFINED or RANGE_TYPE_NOT_APPLICABLE or RANGE_TYPE_INSIDE or RANGE_TYPE_AT_BID or RANGE_TYPE_AT_ASK or RANGE_TYPE_BELOW_BID or RANGE_TYPE_ABOVE_ASK.
	     */
		sbyte RangeType {get;set;}
		/**
	     * Availability: Cloud provides TREND_DOWN or TREND_ZERO or TREND_UP values.
	     */
		sbyte Trend {get;set;}
		bool ExtHours {get;}
	} ;

	public static class TimeSalesInfo_Fields {
		/// <summary>
		/// Values for TypeId. The four codes run consecutively from 0 to 3.
		/// </summary>
		public const sbyte BID = 0;
		public const sbyte ASK = 1;
		public const sbyte TRADE = 2;
		public const sbyte COMBINED = 3;
		/// <summary>
		/// RangeType codes from -2 to 2 run from below bid, through inside at 0, to above ask. The
		/// codes -10 and -9 lie outside that span.
		/// </summary>
		public const sbyte RANGE_TYPE_UNDEFINED = -10;
		public const sbyte RANGE_TYPE_NOT_APPLICABLE = -9;
		public const sbyte RANGE_TYPE_ABOVE_ASK = 2;
		public const sbyte RANGE_TYPE_AT_ASK = 1;
		public const sbyte RANGE_TYPE_INSIDE = 0;
		public const sbyte RANGE_TYPE_AT_BID = -1;
		public const sbyte RANGE_TYPE_BELOW_BID = -2;
		public const sbyte TREND_DOWN = -1;
		public const sbyte TREND_ZERO = 0;
		public const sbyte TREND_UP = 1;

		/// <summary>
		/// Bit masks for IsFlagSet. Each one is a single bit except BAD_TIC.
		/// </summary>
		public const int IS_TRADE              = 0x01;
		public const int FORM_T                = 0x02;
		public const int CID_CORRECTION        = 0x04;
		public const int CID_INSERTION        = 0x4000;
		public const int CID_DELETION         = 0x10000;
		public const int CID_MANUAL            = 0x20;
		public const int CID_NOT_FOUND		   = 0x40;

		public const int BID_UNPRICED          = 0x100;
		public const int ASK_UNPRICED          = 0x200;
		/// <summary>
		/// 0xF0 spans bits 0x10 through 0x80, so it overlaps CID_MANUAL (0x20) and CID_NOT_FOUND
		/// (0x40).
		/// </summary>
		public const int BAD_TIC               = 0xF0;
	} ;
} ;
