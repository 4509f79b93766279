/*
 * Thin wrappers over DateTime.ToLocalTime and ToUniversalTime. The object overloads convert only
 * boxed DateTime values and return anything else, null included, as passed. UnitTest just builds
 * values so their Kind can be inspected.
 */
using System;

namespace CU
{
	public static class CUDateTimeUtil
	{
		public static DateTime ToLocalTime(DateTime dt)
		{
			return dt.ToLocalTime();
		}

		public static object ToLocalTime(object objDateTime)
		{
			if (objDateTime is DateTime)
			{
				return ((DateTime)objDateTime).ToLocalTime();
			}
			else
			{
				return objDateTime;
			}
		}

		public static DateTime ToUniversalTime(DateTime dt)
		{
			return dt.ToUniversalTime();
		}

		public static object ToUniversalTime(object objDateTime)
		{
			if (objDateTime is DateTime)
			{
				return ((DateTime)objDateTime).ToUniversalTime();
			}
			else
			{
				return objDateTime;
			}
		}

		public static void UnitTest()
		{
			var dt_now_local = DateTime.Now;                     // dt_now_local.Kind = Local
			var dt_now_utc = dt_now_local.ToLocalTime();         // dt_now_utc.Kind = Local; is the same as dt_now_local

			var dt_not_local = dt_now_utc.ToLocalTime();
			var dt_never_local = dt_not_local.ToLocalTime();

			var dt_some_date_kind_unspec = new DateTime(2000, 1, 1); // dt_some_date_kind_unspec.Kind = Unspecified;

			// An Unspecified value is treated as UTC by ToLocalTime and as local time by
			// ToUniversalTime, so converting from it shifts the clock value.
			var dt_some_date = dt_some_date_kind_unspec.ToLocalTime();
			var dt_some_date_still_unspec = dt_some_date.ToLocalTime();

			var dt_some_date_true_utc = dt_some_date_kind_unspec.ToUniversalTime();  // dt_some_date_true_utc.Kind = Utc;
			var dt_some_date_nstill_utc = dt_some_date.ToUniversalTime();            // dt_some_date_nstill_utc.Kind = Utc;
			var dt_some_date_unchanged = dt_some_date_still_unspec.ToUniversalTime();// dt_some_date_unchanged.Kind = Utc;
		}
	}
}
