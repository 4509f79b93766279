/*
 * Maps connector field descriptions to flat storage type IDs. Price types give 8, and DateTime
 * fields with ordinal 1000 or 1001 give 6 or 7. Every other case falls back to
 * FlatStorageID.FromSystemValueType. Both overloads apply the same rules, one to time-series
 * fields and one to active fields.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.util;
using com.dallezo.jmaf.tuple;
using DORLABEX.ConnectionManager.Factory.ELJ;
using System;
using CU.ShMem;

namespace DORLABEX.Clients.MELVORIX
{
	static class Extensions
	{
		private static readonly Type _priceType = typeof(com.dallezo.jmaf.util.ConstPrice);
		private static readonly Type _dateTimeType = typeof(DateTime);

		public static byte ToFlatStorageID(this TimeSeriesField field)
		{
			var type = field.FieldClass;
			// IsAssignableFrom lets subclasses of ConstPrice map to 8 as well, not only ConstPrice
			// itself.
			if (_priceType.IsAssignableFrom(type))
			{
				return 8;
			}

			if (_dateTimeType == type)
			{
				// A DateTime field with any other ordinal falls through to the generic mapping
				// below.
				if (field.Ordinal == 1000)
				{
					return 6;
				}

				if (field.Ordinal == 1001)
				{
					return 7;
				}
			}

			return FlatStorageID.FromSystemValueType(type);
		}

		public static byte ToFlatStorageID(this ActiveField field)
		{
			var type = field.Type;
			if (_priceType.IsAssignableFrom(type))
			{
				return 8;
			}

			if (_dateTimeType == type)
			{
				if (field.Ordinal == 1000)
				{
					return 6;
				}

				if (field.Ordinal == 1001)
				{
					return 7;
				}
			}

			return FlatStorageID.FromSystemValueType(type);
		}
	}
}
