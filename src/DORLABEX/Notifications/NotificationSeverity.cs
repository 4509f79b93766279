/*
 * Wraps ENotificationSeverity in a value type that converts to and from display names. ToString
 * maps each named level to its string and anything else to an empty string. Parse compares
 * case-insensitively against the same names, so a round trip through ToString and Parse keeps
 * every predefined value.
 */
using System;

namespace DORLABEX.Notifications
{
//=====================================================================================
	public struct NotificationSeverity
	{
		//-- predefined values ------
		public static readonly NotificationSeverity Undefined = new NotificationSeverity( ENotificationSeverity.Undefined );
		public static readonly NotificationSeverity Critical = new NotificationSeverity( ENotificationSeverity.Critical );
		public static readonly NotificationSeverity High = new NotificationSeverity( ENotificationSeverity.High );
		public static readonly NotificationSeverity Medium = new NotificationSeverity( ENotificationSeverity.Medium );
		public static readonly NotificationSeverity Low = new NotificationSeverity( ENotificationSeverity.Low );

		//-- strings ------
		const string StrUndefined	= "";
		const string StrCritical	= "Critical";
		const string StrHigh			= "High";
		const string StrMedium		= "Medium";
		const string StrLow	= "Low";

		public NotificationSeverity( ENotificationSeverity severity )
		{
			ID = severity;
		}
		public ENotificationSeverity ID { get; }

		public override string ToString()
		{
			switch (ID) {
				case ENotificationSeverity.Critical: return StrCritical;
				case ENotificationSeverity.High: return StrHigh;
				case ENotificationSeverity.Medium: return StrMedium;
				case ENotificationSeverity.Low: return StrLow;
			}
			// Undefined, and any enum value without a case above, falls through to the empty
			// string.
			return StrUndefined;
		}
		//-----------------------------------------			

		public static NotificationSeverity Parse( string str )
		{
			return new NotificationSeverity( GetID( str ) );
		}
		static ENotificationSeverity  GetID(string str)
		{
			// Checked in order, so "high" or "HIGH" gives High, while "Urgent" matches nothing and
			// gives Undefined.
			if ( isStr( str, StrCritical ) ) return ENotificationSeverity.Critical;
			if ( isStr( str, StrHigh ) ) return ENotificationSeverity.High;
			if ( isStr( str, StrMedium ) ) return ENotificationSeverity.Medium;
			if ( isStr( str, StrLow ) ) return ENotificationSeverity.Low;
			return ENotificationSeverity.Undefined;
		}
		static bool isStr( string str, string test )
		{
			// string.Equals returns false when str is null, so Parse(null) gives Undefined.
			return string.Equals( str, test, StringComparison.OrdinalIgnoreCase );
		}
	}
}
