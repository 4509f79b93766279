/*
 * Integer codes for a record's states, from allocation through subscription sent, accepted,
 * rejected or over its limit, to error.
 */
namespace com.dallezo.jmaf.tuple
{
	using System;
	public static class ActiveRecordMonitor_Fields
	{
		public const int RECORD_ALLOCATED = 0;
		public const int RECORD_SUBSCRIPTION_SENT = 1;
		public const int RECORD_SUBSCRIPTION_OK = 2;
		public const int RECORD_SUBSCRIPTION_REJECTED = 3;
		public const int RECORD_SUBSCRIPTION_LIMIT_REACHED = 4;
		public const int RECORD_ERROR = 5;
        /// <summary>
        /// Int32.MinValue lies outside the 0 to 5 codes; as static readonly rather than const, it
        /// cannot serve as a switch case label.
        /// </summary>
        public readonly static int RECORD_UNDEFINED = Int32.MinValue;
	}
}
