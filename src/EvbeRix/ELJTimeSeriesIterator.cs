using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.TimeSeriesSuite;

using TimeSeriesField = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField;
using StandardFields = DalleZo.Avalanche.TimeSeriesSuite.StandardFields;
using TimeSeriesIterator = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesIterator;
using EJField = com.dallezo.jmaf.charts.TimeSeriesField;
using EJFields = com.dallezo.jmaf.charts.StandardFields;
using EJIterator = com.dallezo.jmaf.charts.TimeSeriesIterator;

namespace EvbeRix
{
	/// <summary>
	/// Walks the bars of an ELJPlainTimeSeries: the main series and the auxiliary sources merged into
	/// it (unadjusted, FactSet, EOD bid/ask, intraday bid/ask, recognition, IDAPI). Every source
	/// iterator sits on its latest bar at or before the current time; a field is read from the
	/// source that holds it, and only when that source has a bar at exactly the current time.
	/// The static part maps the chart library's fields onto the kit's fields, including the Flex
	/// and CQ fields the kit registers once their dictionaries are known.
	/// </summary>
	public class ELJTimeSeriesIterator : TimeSeriesIterator
	{
		#region Field mapping

		private static readonly object ourLock = new object();

		private static readonly Dictionary<EJField, TimeSeriesField> ourFromELJFieldMap = new Dictionary<EJField, TimeSeriesField>()
		{
			{ EJFields.open, StandardFields.Open },
			{ EJFields.high, StandardFields.High },
			{ EJFields.low, StandardFields.Low },
			{ EJFields.close, StandardFields.Close },
			{ EJFields.last, StandardFields.Last },
			{ EJFields.settlement, StandardFields.Settlement },
			{ EJFields.volume, StandardFields.Volume },
			{ EJFields.openInterest, StandardFields.OpenInterest },
			{ EJFields.midpoint, StandardFields.MidPoint },
			{ EJFields.average, StandardFields.Average },
			{ EJFields.hlcAverage, StandardFields.HLCAvg },
			{ EJFields.tvol, StandardFields.TickCount },
			{ EJFields.bid, StandardFields.Bid },
			{ EJFields.ask, StandardFields.Ask },
		};

		// Last is read from the close: the chart library's series hold no last (ELJPlainTimeSeries requests Last as Close).
		private static readonly Dictionary<TimeSeriesField, EJField> ourToELJFieldMap =
			ourFromELJFieldMap.ToDictionary(x => x.Value, x => x.Key == EJFields.last ? EJFields.close : x.Key);

		private static readonly TimeSeriesField[] ourStandardFields = ourFromELJFieldMap.Values.ToArray();

		// Flex and CQ fields by the chart library's field, and the kit fields made for them.
		private static Dictionary<EJField, TimeSeriesField> ourFromELJDynamicFieldMap = new Dictionary<EJField, TimeSeriesField>();
		private static Dictionary<TimeSeriesField, EJField> ourToELJDynamicFieldMap = new Dictionary<TimeSeriesField, EJField>();
		private static TimeSeriesField[] ourFlexFields = new TimeSeriesField[0];
		private static TimeSeriesField[] ourCQFields = new TimeSeriesField[0];

		/// <summary>
		/// The kit fields made for the Flex exchanges' history fields by the last SetFlexFields.
		/// </summary>
		public static TimeSeriesField[] FlexFields
		{
			get { return ourFlexFields; }
		}

		/// <summary>
		/// The standard fields followed by the Flex and CQ fields, each once.
		/// </summary>
		public static TimeSeriesField[] AllFields
		{
			get
			{
				lock (ourLock)
				{
					return ourStandardFields.Concat(ourFlexFields).Concat(ourCQFields).Distinct().ToArray();
				}
			}
		}

		/// <summary>
		/// The kit field for a chart library field: the standard one, or the Flex/CQ field made for
		/// it. Null for a field with no counterpart.
		/// </summary>
		public static TimeSeriesField TSFieldFromELJField(EJField fld)
		{
			if (fld == null)
				return null;

			TimeSeriesField res;
			if (ourFromELJFieldMap.TryGetValue(fld, out res))
				return res;

			lock (ourLock)
			{
				if (ourFromELJDynamicFieldMap.TryGetValue(fld, out res))
					return res;
			}
			return null;
		}

		/// <summary>
		/// The chart library field behind a kit field; null for a field with no counterpart.
		/// </summary>
		public static EJField ELJFieldFromTSField(TimeSeriesField fld)
		{
			if (fld == null)
				return null;

			EJField res;
			if (ourToELJFieldMap.TryGetValue(fld, out res))
				return res;

			lock (ourLock)
			{
				if (ourToELJDynamicFieldMap.TryGetValue(fld, out res))
					return res;
			}
			return null;
		}

		/// <summary>
		/// Registers the Flex exchanges' history fields. The unit manager has fetched its unit
		/// conversion by the time this runs.
		/// </summary>
		public static void SetFlexFields(MELVORIXUnitManager unitManager, EJField[] fields)
		{
			lock (ourLock)
			{
				ourFlexFields = AddDynamicFields(fields);
			}
		}

		/// <summary>
		/// Registers the CQ datasets' history fields, as SetFlexFields does for Flex.
		/// </summary>
		public static void SetCQFields(MELVORIXUnitManager unitManager, EJField[] fields)
		{
			lock (ourLock)
			{
				ourCQFields = AddDynamicFields(fields);
			}
		}

		/// <summary>
		/// Makes a kit field for each chart library field without a standard counterpart. A field
		/// seen before keeps the kit field made for it, so fields keep their identity across calls.
		/// </summary>
		private static TimeSeriesField[] AddDynamicFields(EJField[] fields)
		{
			var res = new List<TimeSeriesField>();
			foreach (EJField fld in fields)
			{
				if (fld == null || ourFromELJFieldMap.ContainsKey(fld))
					continue;

				TimeSeriesField tsf;
				if (!ourFromELJDynamicFieldMap.TryGetValue(fld, out tsf))
				{
					tsf = new TimeSeriesField(fld.Name, fld.FieldClass, fld.Name, fld.CurrencyConvertable);
					ourFromELJDynamicFieldMap[fld] = tsf;
					ourToELJDynamicFieldMap[tsf] = fld;
				}
				res.Add(tsf);
			}
			return res.Distinct().ToArray();
		}

		#endregion

		private ELJPlainTimeSeries myTimeSeries;
		private EJIterator myIterator;
		private EJIterator myUnadjustedIterator;
		private EJIterator myEODBidAskIterator;
		private EJIterator myFactSetIterator;
		private TimeSeriesIterator myRecognitionIterator;
		private TimeSeriesIterator myIDAPIIterator;
		private TimeSeriesIterator myBidAskIterator;
		private DateTime myTime;

		public ELJTimeSeriesIterator(ELJPlainTimeSeries ts, DateTime d)
		{
			myTimeSeries = ts;

			myIterator = ts.InnerSeries.GetSmallerOrEqualIterator(d);
			if (ts.InnerUnadjustedSeries != null)
				myUnadjustedIterator = ts.InnerUnadjustedSeries.GetSmallerOrEqualIterator(d);
			if (ts.EODBidAskSeries != null)
				myEODBidAskIterator = ts.EODBidAskSeries.GetSmallerOrEqualIterator(d);
			if (ts.FactSetSeries != null)
				myFactSetIterator = ts.FactSetSeries.GetSmallerOrEqualIterator(d);
			if (ts.RecognitionSeries != null)
				myRecognitionIterator = ts.RecognitionSeries.GetSmallerOrEqualIterator(d);
			if (ts.IDAPISeries != null)
				myIDAPIIterator = ts.IDAPISeries.GetSmallerOrEqualIterator(d);
			if (ts.BidAskSeries != null)
				myBidAskIterator = ts.BidAskSeries.GetSmallerOrEqualIterator(d);

			// The merged time is the latest time at or before d that any source has.
			myTime = DateTime.MinValue;
			foreach (DateTime t in SourceTimes())
				if (t > myTime)
					myTime = t;
		}

		private ELJTimeSeriesIterator(ELJTimeSeriesIterator other)
		{
			myTimeSeries = other.myTimeSeries;
			myIterator = Copy(other.myIterator);
			myUnadjustedIterator = Copy(other.myUnadjustedIterator);
			myEODBidAskIterator = Copy(other.myEODBidAskIterator);
			myFactSetIterator = Copy(other.myFactSetIterator);
			myRecognitionIterator = other.myRecognitionIterator?.MakeCopy();
			myIDAPIIterator = other.myIDAPIIterator?.MakeCopy();
			myBidAskIterator = other.myBidAskIterator?.MakeCopy();
			myTime = other.myTime;
		}

		private static EJIterator Copy(EJIterator it)
		{
			return it == null ? null : (EJIterator)it.MakeCopy();
		}

		private static DateTime TimeOf(EJIterator it)
		{
			return it == null || it.AtHead ? DateTime.MinValue : it.GetTime();
		}

		private static DateTime TimeOf(TimeSeriesIterator it)
		{
			return it == null || it.IsAtHead() ? DateTime.MinValue : it.Time;
		}

		private IEnumerable<DateTime> SourceTimes()
		{
			yield return TimeOf(myIterator);
			yield return TimeOf(myUnadjustedIterator);
			yield return TimeOf(myEODBidAskIterator);
			yield return TimeOf(myFactSetIterator);
			yield return TimeOf(myRecognitionIterator);
			yield return TimeOf(myIDAPIIterator);
			yield return TimeOf(myBidAskIterator);
		}

		#region TimeSeriesIterator

		public DateTime Time
		{
			get { return myTime; }
		}

		public bool IsAtHead()
		{
			return myTime == DateTime.MinValue;
		}

		/// <summary>
		/// Moves to the earliest time after the current one that any source has. Sources whose next
		/// bar comes later are stepped back, so each stays on its latest bar at or before the new time.
		/// </summary>
		public bool Increment()
		{
			DateTime next = DateTime.MaxValue;
			bool moved = false;

			bool m;
			m = Step(myIterator); moved |= m; if (m) next = Min(next, TimeOf(myIterator));
			m = Step(myUnadjustedIterator); moved |= m; if (m) next = Min(next, TimeOf(myUnadjustedIterator));
			m = Step(myEODBidAskIterator); moved |= m; if (m) next = Min(next, TimeOf(myEODBidAskIterator));
			m = Step(myFactSetIterator); moved |= m; if (m) next = Min(next, TimeOf(myFactSetIterator));
			m = Step(myRecognitionIterator); moved |= m; if (m) next = Min(next, TimeOf(myRecognitionIterator));
			m = Step(myIDAPIIterator); moved |= m; if (m) next = Min(next, TimeOf(myIDAPIIterator));
			m = Step(myBidAskIterator); moved |= m; if (m) next = Min(next, TimeOf(myBidAskIterator));

			if (!moved)
				return false;

			StepBackPast(myIterator, next);
			StepBackPast(myUnadjustedIterator, next);
			StepBackPast(myEODBidAskIterator, next);
			StepBackPast(myFactSetIterator, next);
			StepBackPast(myRecognitionIterator, next);
			StepBackPast(myIDAPIIterator, next);
			StepBackPast(myBidAskIterator, next);

			myTime = next;
			return true;
		}

		/// <summary>
		/// Steps back every source that sits on the current time; the new time is the latest one
		/// left among the sources. Returns false once every source is at head.
		/// </summary>
		public bool Decrement()
		{
			if (IsAtHead())
				return false;

			if (TimeOf(myIterator) == myTime) myIterator.Decrement();
			if (TimeOf(myUnadjustedIterator) == myTime) myUnadjustedIterator.Decrement();
			if (TimeOf(myEODBidAskIterator) == myTime) myEODBidAskIterator.Decrement();
			if (TimeOf(myFactSetIterator) == myTime) myFactSetIterator.Decrement();
			if (TimeOf(myRecognitionIterator) == myTime) myRecognitionIterator.Decrement();
			if (TimeOf(myIDAPIIterator) == myTime) myIDAPIIterator.Decrement();
			if (TimeOf(myBidAskIterator) == myTime) myBidAskIterator.Decrement();

			myTime = DateTime.MinValue;
			foreach (DateTime t in SourceTimes())
				if (t > myTime)
					myTime = t;

			return !IsAtHead();
		}

		public TimeSeriesIterator MakeCopy()
		{
			return new ELJTimeSeriesIterator(this);
		}

		public object ReadField(TimeSeriesField field)
		{
			if (field.FieldType == typeof(double))
				return ReadDoubleField(field);
			if (field.FieldType == typeof(int))
				return ReadIntField(field);
			if (field.FieldType == typeof(long))
				return ReadLongField(field);

			TimeSeriesIterator it = AvalancheSourceFor(field);
			if (it != null)
				return TimeOf(it) == myTime && !IsAtHead() ? it.ReadField(field) : null;

			EJField ejField;
			EJIterator ejIt = ELJSourceFor(field, out ejField);
			if (ejIt == null || ejField == null || IsAtHead() || TimeOf(ejIt) != myTime)
				return null;
			return ejIt.ReadField(ejField);
		}

		public double ReadDoubleField(TimeSeriesField field)
		{
			TimeSeriesIterator it = AvalancheSourceFor(field);
			if (it != null)
				return TimeOf(it) == myTime && !IsAtHead() ? it.ReadDoubleField(field) : double.NaN;

			EJField ejField;
			EJIterator ejIt = ELJSourceFor(field, out ejField);
			if (ejIt == null || ejField == null || IsAtHead() || TimeOf(ejIt) != myTime)
				return double.NaN;

			double val = ReadAsDouble(ejIt, ejField);
			// Prices come back rounded to the instrument's precision, as the bid/ask series do.
			if (field.IsForexConvertible && !double.IsNaN(val))
				val = Math.Round(val * myTimeSeries.RoundingMultiplier) / myTimeSeries.RoundingMultiplier;
			return val;
		}

		public int ReadIntField(TimeSeriesField field)
		{
			TimeSeriesIterator it = AvalancheSourceFor(field);
			if (it != null)
				return TimeOf(it) == myTime && !IsAtHead() ? it.ReadIntField(field) : int.MinValue;

			EJField ejField;
			EJIterator ejIt = ELJSourceFor(field, out ejField);
			if (ejIt == null || ejField == null || IsAtHead() || TimeOf(ejIt) != myTime)
				return int.MinValue;

			if (ejField.FieldClass == typeof(double))
			{
				double val = ejIt.ReadDoubleField(ejField);
				return double.IsNaN(val) ? int.MinValue : (int)val;
			}
			if (ejField.FieldClass == typeof(long))
			{
				long val = ejIt.ReadLongField(ejField);
				return val == long.MinValue ? int.MinValue : (int)val;
			}
			return ejIt.ReadIntField(ejField);
		}

		public long ReadLongField(TimeSeriesField field)
		{
			TimeSeriesIterator it = AvalancheSourceFor(field);
			if (it != null)
				return TimeOf(it) == myTime && !IsAtHead() ? it.ReadLongField(field) : long.MinValue;

			EJField ejField;
			EJIterator ejIt = ELJSourceFor(field, out ejField);
			if (ejIt == null || ejField == null || IsAtHead() || TimeOf(ejIt) != myTime)
				return long.MinValue;

			if (ejField.FieldClass == typeof(double))
			{
				double val = ejIt.ReadDoubleField(ejField);
				return double.IsNaN(val) ? long.MinValue : (long)val;
			}
			if (ejField.FieldClass == typeof(int))
			{
				int val = ejIt.ReadIntField(ejField);
				return val == int.MinValue ? long.MinValue : val;
			}
			return ejIt.ReadLongField(ejField);
		}

		#endregion

		/// <summary>
		/// The recognition, IDAPI or intraday bid/ask iterator for a field those sources hold; null
		/// for the other fields.
		/// </summary>
		private TimeSeriesIterator AvalancheSourceFor(TimeSeriesField field)
		{
			if (myRecognitionIterator != null && myTimeSeries.RecognitionFields != null && myTimeSeries.RecognitionFields.Contains(field))
				return myRecognitionIterator;
			if (myIDAPIIterator != null && myTimeSeries.IDAPIFields != null && myTimeSeries.IDAPIFields.Contains(field))
				return myIDAPIIterator;
			if (myBidAskIterator != null && myTimeSeries.BidAskFields != null && myTimeSeries.BidAskFields.Contains(field))
				return myBidAskIterator;
			return null;
		}

		/// <summary>
		/// The chart library iterator and field to read a kit field from: EOD bid/ask through the
		/// fields that carry them, unadjusted fields from the unadjusted series, FactSet fields from
		/// the FactSet series, the rest from the main series.
		/// </summary>
		private EJIterator ELJSourceFor(TimeSeriesField field, out EJField ejField)
		{
			if (myEODBidAskIterator != null && myTimeSeries.EODBidAskFields != null && myTimeSeries.EODBidAskFields.Contains(field))
			{
				ejField = ELJFieldFromTSField(ELJTimeSeriesUtils.GetBaseFieldForEODBidAsk(field));
				return myEODBidAskIterator;
			}

			if (myUnadjustedIterator != null && ELJTimeSeriesUtils.IsUnadjustedField(field))
			{
				ejField = ELJFieldFromTSField(ELJTimeSeriesUtils.GetBaseFieldForUnadjusted(field));
				return myUnadjustedIterator;
			}

			if (myFactSetIterator != null)
			{
				EJField fsField = ELJFieldFromTSField(field);
				if (fsField != null && myTimeSeries.FactSetSeries.TimeSeriesFields.Contains(fsField))
				{
					ejField = fsField;
					return myFactSetIterator;
				}
			}

			ejField = myTimeSeries.GetELJFieldFromTSField(field);
			return myIterator;
		}

		private static double ReadAsDouble(EJIterator it, EJField field)
		{
			if (field.FieldClass == typeof(int))
			{
				int val = it.ReadIntField(field);
				return val == int.MinValue ? double.NaN : val;
			}
			if (field.FieldClass == typeof(long))
			{
				long val = it.ReadLongField(field);
				return val == long.MinValue ? double.NaN : val;
			}
			return it.ReadDoubleField(field);
		}

		private static DateTime Min(DateTime a, DateTime b)
		{
			return a < b ? a : b;
		}

		// Moves a source one bar on when its next bar is after the current time; at head that is its
		// first bar. Returns whether it moved.
		private static bool Step(EJIterator it)
		{
			return it != null && it.Increment();
		}

		private static bool Step(TimeSeriesIterator it)
		{
			return it != null && it.Increment();
		}

		private static void StepBackPast(EJIterator it, DateTime next)
		{
			if (it != null && !it.AtHead && it.GetTime() > next)
				it.Decrement();
		}

		private static void StepBackPast(TimeSeriesIterator it, DateTime next)
		{
			if (it != null && !it.IsAtHead() && it.Time > next)
				it.Decrement();
		}
	}
}
