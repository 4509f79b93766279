/*
 * Wraps the notification type enum in a struct that converts it to and from display text and maps
 * it to a drawing color, alongside enums for severity and display frequency. ToString and Parse
 * round-trip every named member because both use the same text constants. The Undefined text is
 * empty and GetID never tests it, so it still parses back as Undefined.
 */
using System;
using System.Drawing;

namespace DORLABEX.Notifications
{
	//=====================================================================================
	public struct NotificationType
	{
		//-- predefined values ------
		public static readonly NotificationType Undefined = new NotificationType( ENotificationType.Undefined );
		public static readonly NotificationType Alert = new NotificationType( ENotificationType.Alert );
		public static readonly NotificationType Marketing = new NotificationType( ENotificationType.Marketing );
		public static readonly NotificationType Release = new NotificationType( ENotificationType.Release );
		public static readonly NotificationType Admin = new NotificationType( ENotificationType.Admin );
		public static readonly NotificationType KillSwitch = new NotificationType( ENotificationType.KillSwitch );

	//---- member stuff ------

		//-- strings ------
		const string StrUndefined	= "";
		const string StrAlert			= "Alert";
		const string StrMarketing	= "Marketing";
		const string StrRelease	= "Release";
		const string StrAdmin			= "Admin";
		/// <summary>
		/// The text contains a space, so "KillSwitch" without it parses as Undefined.
		/// </summary>
		const string StrKillSwitch		= "Kill Switch";

		/// <summary>
		/// No check is made on type, so a cast integer such as 9 is stored as is; it gets empty
		/// text and gray color, yet IsUndefined reports false for it.
		/// </summary>
		public NotificationType( ENotificationType type )
		{
			ID = type;
		}

		public ENotificationType ID { get; }

		public bool IsUndefined => ID == ENotificationType.Undefined;
		//-----------------------------------------			

		public override string ToString()
		{
			switch (ID) {
				case ENotificationType.Alert:			return StrAlert;
				case ENotificationType.Marketing: return StrMarketing;
				case ENotificationType.Release:		return StrRelease;
				case ENotificationType.Admin:			return StrAdmin;
				case ENotificationType.KillSwitch:return StrKillSwitch;
			}
			return StrUndefined;
		}
		//-----------------------------------------			

		public static NotificationType Parse( string str )
		{
			return new NotificationType( GetID( str ) );
		}

		/// <summary>
		/// Comparison ignores case; null or unmatched text gives Undefined.
		/// </summary>
		static ENotificationType  GetID(string str)
		{
			// Checks stop at the first match, and since all the texts differ, their order does not
			// change the result.
			if ( isStr( str, StrAlert ) ) return ENotificationType.Alert;
			if ( isStr( str, StrMarketing ) ) return ENotificationType.Marketing;
			if ( isStr( str, StrRelease ) ) return ENotificationType.Release;
			if ( isStr( str, StrAdmin ) ) return ENotificationType.Admin;
			if ( isStr( str, StrKillSwitch ) ) return ENotificationType.KillSwitch;
			return ENotificationType.Undefined;
		}
		//-----------------------------------------			

		public Color GetColor()
		{
			switch (ID) {
				case ENotificationType.Alert:			return Color.Red;
				case ENotificationType.Marketing: return Color.Blue;
				case ENotificationType.Release:		return Color.Green;
				case ENotificationType.Admin:			return Color.Purple;
				case ENotificationType.KillSwitch:return Color.Black;
			}
			// Undefined and any unlisted value fall back to gray.
			return Color.Gray;
		}
		/// <summary>
		/// Ordinal comparison with case ignored, so "ALERT" and "alert" both give Alert, and
		/// culture rules play no part.
		/// </summary>
		static bool isStr( string str, string test )
		{
			return string.Equals( str, test, StringComparison.OrdinalIgnoreCase );
		}
	}

//=====================================================================================
	public enum ENotificationType
	{
		/// <summary>
		/// Zero is Undefined, so a default struct or enum value means "not set".
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Values are implicit, so Alert is 1 through KillSwitch at 5; inserting a member in the
		/// middle renumbers every member after it.
		/// </summary>
		Alert,
		Marketing,
		Release,
		Admin,
		KillSwitch,
	}

//=====================================================================================
	public enum ENotificationSeverity
	{
		Undefined = 0,

		/// <summary>
		/// Critical is 1 and Low is 4, so numeric order runs from Critical down to Low, with
		/// Undefined at 0 before them.
		/// </summary>
		Critical,
		High,
		Medium,
		Low,
	}

//=====================================================================================

	public enum ENotificationDisplayFrequency
	{
		Undefined = 0,
		/// <summary>
		/// EachSession is 1, OncePerDay 2 and Once 3, with zero kept for Undefined as in the other
		/// enums.
		/// </summary>
		EachSession,
		OncePerDay,
		Once,
	}
}
