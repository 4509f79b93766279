/*
 * Provides the shared base for time series objects that keeps the settings fixed at construction,
 * the field sets a series exposes, a reference count, a status with its listeners, and a set of
 * observers to notify of bar changes. Subclasses supply the bar data through the abstract members,
 * and `GetSeriesElementDateTimeAt` feeds the nested finder used by
 * `FindBarPositionSmallerThanOrEqualTo`. `Clone` and `Dispose` share one counter: every `Clone`
 * returns the same instance and must be matched by a `Dispose`, and teardown runs when the counter
 * reaches zero. Status changes go through `setStateDelayed`, which hands `setState` to
 * `MessageQueuePoster.Post`, and `setState` then notifies the status listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.util;
using DalleZo.Utility;
using FindSmallerOrEqual = com.dallezo.util.FindSmallerOrEqual;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
	public abstract class AbstractTimeSeries : CommunicationEventsAdapter, TimeSeries, StatusSource, Schedule, IDisposable, CloneTestable
	{
		/// <summary>
		/// Comparison strategy over this series' own bars, reading each bar's time through
		/// `GetSeriesElementDateTimeAt`, so it works for any subclass storage.
		/// </summary>
		private class FinderSmallerOrEqual : FindSmallerOrEqual
		{
			private readonly AbstractTimeSeries outerInstance;

			public FinderSmallerOrEqual(AbstractTimeSeries outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			protected internal DateTime myTarget;

			/// <summary>
			/// Returns 1 when the bar at pos is earlier than the target, 2 when it is later and 0
			/// on an exact match; `Find` in the base class interprets these codes.
			/// </summary>
			protected internal override int CompareElementAt(int pos)
			{
				DateTime d = outerInstance.GetSeriesElementDateTimeAt(pos);
				if (d < myTarget)
				{
					return 1;
				}

				if (d > myTarget)
				{
					return 2;
				}

				return 0;
			}

			public virtual DateTime Target { set => myTarget = value; }
		}
		/// <summary>
		/// One session covering all trade types from 0 to 0, broken into canonical sessions; it is
		/// static, so every instance that does not override `Sessions` returns the same array.
		/// </summary>
		private static CanonicalSession[] DEFAULT_TRADING_SESSIONS =
			CanonicalSession.BreakDown(new TradingSession[]{ new TradingSession(TradingSession.TradeType.ALL,
				0,       /* start from midnight (LST) */
				0        /* till midnight (LST) */)});

		/// <summary>
		/// Starts at 1 for the creator; each `Clone` adds one and each `Dispose` removes one, e.g.
		/// create (1), Clone (2), Dispose (1, nothing happens), Dispose (0, teardown).
		/// </summary>
		private int myRefCounter = 1;

		private readonly HashSet<TimeSeriesObserver> myObservers = new HashSet<TimeSeriesObserver>();

		private readonly string mySymbol;
		private readonly Aggregation myAggregation;
		private readonly int myIntraday;

		private DateTime myLastTime = DateTime.UtcNow;

		/// <summary>
		/// Code 3 matches the "Disconnected" description below and the code used by
		/// `Disconnected()`; the other codes are 0 OK, 1 Downloading and 2 error.
		/// </summary>
		private int myStatus = 3;
		private SimpleStatusDescription myStatusDescriptor = new SimpleStatusDescription("Disconnected");
		private HashSet<StatusListener> myStatusListeners = new HashSet<StatusListener>();

		protected internal HashSet<TimeSeriesField> myFields = new HashSet<TimeSeriesField>();
		/// <summary>
		/// Array snapshot of `myFields`, rebuilt on each `SetFields`, so getters return the same
		/// array until the next set instead of copying the set on every call.
		/// </summary>
		private TimeSeriesField[] myFieldsHelperArray = new TimeSeriesField[0];

		private HashSet<SpecialTimeSeriesField> myAspectFields = new HashSet<SpecialTimeSeriesField>();
		private TimeSeriesField[] myAspectFieldsHelperArray = new TimeSeriesField[0];

		protected internal HashSet<TimeSeriesField> myTickFields = new HashSet<TimeSeriesField>();
		private TimeSeriesField[] myTickFieldsHelperArray = new TimeSeriesField[0];

		public virtual TimeSeriesField RealDefaultField { set => myUsualDefaultField = value; get => myUsualDefaultField; }
		public virtual SpecialTimeSeriesField RealSpecialDefaultField { set => mySpecialDefaultField = value; get => mySpecialDefaultField; }

		protected internal SpecialTimeSeriesField mySpecialDefaultField;
		protected internal TimeSeriesField myUsualDefaultField;

		private readonly bool myIsCumulativeVOI;
		private readonly bool myShowAllSessions;
		private readonly bool mySettleOrClose;
		private readonly int myTickFilterType;
		private readonly bool myShowAllInfo;
		private readonly TemplateRangeAndSessions myTimeTemplate;

		private readonly DateTime myStartTime;
		private readonly DateTime myEndTime;
		private readonly int myNBars;

		private readonly bool myIsGapless;

		private readonly string myTimeSeriesRefFieldInternalName;

		private readonly TickConditionFilter myTickConditionFilter;

		private readonly bool myIsInterpolated;

		/// <summary>
		/// Replacing tick fields copies the incoming array into a new set and rebuilds the
		/// snapshot; duplicates in the input collapse to one entry.
		/// </summary>
		protected internal virtual TimeSeriesField[] TickFields
		{
			set
			{
				myTickFields = new HashSet<TimeSeriesField>(value);
				myTickFieldsHelperArray = myTickFields.ToArray();
			}
			get => myTickFieldsHelperArray;
		}


		protected internal AbstractTimeSeries(RawSymbolName symbol, Aggregation aggregation, int intraday,
			bool isCumulativeVOI, bool showAllSessions, bool isGapless, bool settleOrClose, int tickFilterType, bool showAllInfo,
			TemplateRangeAndSessions timeTemplate, DateTime startTime, DateTime endTime, int nBars,
			string timeSeriesRefFieldInternalName, TickConditionFilter filter, bool timeSeriesInterpolated)
		{
			// The symbol is stored only as its string form, which is what `Symbol` returns.
			mySymbol = symbol.ToString();
			myAggregation = aggregation;
			myIntraday = intraday;
			myIsCumulativeVOI = isCumulativeVOI;
			myShowAllSessions = showAllSessions;
			myIsGapless = isGapless;
			mySettleOrClose = settleOrClose;
			myTickFilterType = tickFilterType;
			myShowAllInfo = showAllInfo;
			myTimeTemplate = timeTemplate;
			myStartTime = startTime;
			myEndTime = endTime;
			myNBars = nBars;
			myTimeSeriesRefFieldInternalName = timeSeriesRefFieldInternalName;
			myTickConditionFilter = filter;
			myIsInterpolated = timeSeriesInterpolated;
		}

		/// <summary>
		/// intended primarily for testing </summary>
		protected internal int RefCounter => myRefCounter;

		/// <summary>
		/// will return RawSymbol </summary>
		protected internal string Symbol => mySymbol;
		protected internal bool ShowAllSessions => myShowAllSessions;

		protected internal bool GaplessIntraday => myIsGapless;

		protected internal bool ShowAllInfos => myShowAllInfo;

		protected internal TemplateRangeAndSessions TimeTemplate => myTimeTemplate;

		protected internal int TickFilterType => myTickFilterType;

		protected internal bool ShowSettleAsClose => mySettleOrClose;

		protected internal string TimeSeriesRefFieldInternalName => myTimeSeriesRefFieldInternalName;

		protected internal TickConditionFilter TickConditionFilter => myTickConditionFilter;

		protected internal bool Interpolated => myIsInterpolated;

		public abstract DateTime GetLastTime();

		public abstract DateTime GetLastTime(StretchPeriod period);

		public abstract DateTime GetFirstTime(StretchPeriod period);

		/// <summary>
		/// will return TimeIterator positioned on the last bar with time
		/// up to and including this "date"
		/// </summary>
		/// <param name="date"> </param>
		/// <returns> </returns>
		public abstract TimeIterator GetSmallerOrEqualTimeIterator(DateTime date);

		public abstract bool IsComplete(ICollection<TimeSeriesField> fields);

		public abstract FieldBasedTimeSeriesIterator GetHeadFor(TimeSeriesField field);

		public abstract FieldBasedTimeSeriesIterator GetSmallerOrEqualIteratorFor(TimeSeriesField field, DateTime d);

		public abstract FieldBasedTimeSeriesIterator GetLastBarIteratorFor(TimeSeriesField field);

		public abstract TimeSeriesIterator LastBarIterator { get; }

		/// <summary>
		/// will return TimeSeriesIterator positioned on the last bar with time
		/// up to and including this "date"
		/// </summary>
		/// <param name="d"> </param>
		/// <returns> </returns>
		public abstract TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d);

		public abstract TimeSeriesIterator Head { get; }

		public abstract int BarCount { get; }

		/// <summary>
		/// is this series complete and will not change in the future: i.e. all
		/// the requested events have ended.
		/// </summary>
		public abstract bool Complete { get; }

		public abstract bool IsExportable(TimeSeriesField field);

		public abstract TimeIterator LastTimeIterator { get; }

		public abstract bool DataSourceExhausted { get; }

		public abstract bool IsTradingClosed { get; }

		public abstract DateTime LastTime { get; }

		public abstract DateTime FirstTime { get; }

		protected internal abstract void OnDispose();

		protected internal abstract DateTime GetSeriesElementDateTimeAt(int pos);

		public virtual TimeSeriesField TimeSeriesReferenceField => null;

		public virtual TimeSeriesField[] AllTimeSeriesReferenceFields => new TimeSeriesField[0];

		/// <summary>
		/// With no fields this yields zero combinations; otherwise exactly one combination made of
		/// all current fields, sharing the cached array.
		/// </summary>
		public virtual TimeSeriesField[][] PossibleFieldCombinations
		{
			get
			{
				if (myFields.Count == 0)
				{
					return new TimeSeriesField[0][];
				}

				return new TimeSeriesField[][]
				{
					myFieldsHelperArray
				};
			}
		}

		/// <summary>
		/// `myLastTime` starts at the creation time in UTC and `Dispose` resets it to
		/// `DateTime.MinValue` at final release.
		/// </summary>
		protected internal void SetLastTime(DateTime dt)
		{
			myLastTime = dt;
		}

		/// <summary>
		/// The incoming set is copied, so later changes by the caller do not reach this series; the
		/// helper array is rebuilt from the copy.
		/// </summary>
		protected internal void SetFields(HashSet<TimeSeriesField> fields)
		{
			myFields = new HashSet<TimeSeriesField>(fields);
			myFieldsHelperArray = myFields.ToArray();
		}

		protected internal virtual void SetAspectFields(HashSet<SpecialTimeSeriesField> fields)
		{
			myAspectFields = new HashSet<SpecialTimeSeriesField>(fields);
			myAspectFieldsHelperArray = myAspectFields.ToArray();
		}

		/// <summary>
		/// Once the counter is zero the series has been torn down, so a status change posted
		/// earlier but run after the final `Dispose` is dropped and no listener hears it.
		/// </summary>
		protected virtual void setState(int status, string description)
		{
			if (myRefCounter == 0)
			{
				return;
			}

			int oldStatus = myStatus;
			myStatus = status;
			myStatusDescriptor = new SimpleStatusDescription(description);
			// Listeners receive the previous and new codes; the description is replaced before
			// they are called, so `StatusDescription` already reads the new text inside the
			// callback.
			foreach (StatusListener statusListener in myStatusListeners)
			{
				statusListener.OnStatusChanged(this, oldStatus, myStatus);
			}
		}

		public virtual TimeSeriesField[] TimeSeriesFields => myFieldsHelperArray;

		public virtual TimeSeriesField[] SpecialTimeSeriesFields => myAspectFieldsHelperArray;

		public virtual TimeSeriesField DefaultField => StandardFields.defaultDoubleField;

		/// <summary>
		/// Starts from a copy of the current fields, so adding entries here never changes
		/// `TimeSeriesFields`.
		/// </summary>
		public virtual IList<TimeSeriesField> HeaderFields
		{
			get
			{
				IList<TimeSeriesField> fields = new List<TimeSeriesField>(TimeSeriesFields);
				bool[] counts =
					new TimeSeriesField[]{StandardFields.open, StandardFields.high, StandardFields.low, StandardFields.close}
					.Select(x => fields.Contains(x)).ToArray();


				// The two change fields are added only when open, high, low and close are all
				// present, e.g. fields {open, high, low, close, volume} give 7 header fields,
				// while {close, volume} give 2.
				if (counts.All(x => x))
				{
					fields.Add(new TimeSeriesField("dummy chg", typeof(double), 9999, false, StandardActiveFields.NET_CHANGE, "dummy chg"));
					fields.Add(new TimeSeriesField("dummy %chg", typeof(double), 9999, false, StandardActiveFields.PERCENT_CHANGE, "dummy %chg"));
				}
				return fields;
			}
		}

		protected internal virtual DateTime EndTime => myEndTime;

		public object ReadRecordField(ActiveField field)
		{
			return ReadRecordField(field, null);
		}

		/// <summary>
		/// Only the two default-reading active fields are answered, with the usual and special
		/// defaults; any other field, including null, yields null and context is not consulted.
		/// </summary>
		public virtual object ReadRecordField(ActiveField field, object context)
		{
			if (field == StandardActiveFields.READ_USUAL_DEFAULT)
			{
				return myUsualDefaultField;
			}
			else
			if (field == StandardActiveFields.READ_SPECIAL_DEFAULT)
			{
				return mySpecialDefaultField;
			}

			return null;
		}

		/// <summary>
		/// Adding an observer that is already registered leaves a single entry.
		/// </summary>
		public virtual void AddObserver(TimeSeriesObserver o)
		{
			if (!myObservers.Contains(o))
			{
				myObservers.Add(o);
			}
		}

		public virtual void RemoveObserver(TimeSeriesObserver o)
		{
			if (myObservers.Count > 0 && myObservers.Contains(o))
			{
				myObservers.Remove(o);
			}
		}

		public virtual bool Restricting => false;

		public virtual bool MultiTickAspect => false;

		/// <summary>
		/// Returns this same instance rather than a copy and only increments the reference count;
		/// every caller that clones must later call `Dispose`.
		/// </summary>
		public object Clone()
		{
			myRefCounter++;
			return this;
		}

		/// <summary>
		/// A base series has no inputs, so it depends only on itself.
		/// </summary>
		public virtual bool DependsOn(TimeSeries ts)
		{
			return this == ts;
		}

		public virtual HashSet<TimeSeries> Inputs => new HashSet<TimeSeries>();

		public virtual Aggregation Aggregation => myAggregation;

		public virtual int IntradayMinutesAggregation => myIntraday;

		public virtual bool AreAggregationsCompatible()
		{
			return true;
		}

		public virtual CanonicalSession[] Sessions => DEFAULT_TRADING_SESSIONS;

		public virtual object Identity => this;

		public virtual int Status => myStatus;

		public virtual StatusDescription StatusDescription => myStatusDescriptor;

		/// <summary>
		/// Only a newly added listener gets `OnConnectedToSource` with the current status; adding
		/// it again fires nothing.
		/// </summary>
		public virtual void AddStatusListener(StatusListener statusListener)
		{
			bool needToFireEvent = false;
			if (!myStatusListeners.Contains(statusListener))
			{
				myStatusListeners.Add(statusListener);

				needToFireEvent = true;
			}

			if (needToFireEvent)
			{
				statusListener.OnConnectedToSource(this, myStatus);
			}
		}

		/// <summary>
		/// `OnDisconnectedFromSource` fires only if the listener was registered, so removing an
		/// unknown listener is silent.
		/// </summary>
		public virtual void RemoveStatusListener(StatusListener statusListener)
		{
			bool needToFireEvent = false;
			if (myStatusListeners.Contains(statusListener))
			{
				myStatusListeners.Remove(statusListener);

				needToFireEvent = true;
			}

			if (needToFireEvent)
			{
				statusListener.OnDisconnectedFromSource(this, myStatus);
			}
		}

		public bool IsPriorityFirstTime(StretchPeriod stretchPeriod)
		{
			return false;
		}

		public bool IsPriorityLastTime(StretchPeriod stretchPeriod)
		{
			return false;
		}

		/// <summary>
		/// Teardown happens only when the counter hits exactly zero: `OnDispose` runs first so the
		/// subclass releases its resources, then observers and status listeners are cleared so no
		/// further notifications go out.
		/// </summary>
		public virtual void Dispose()
		{
			int temp = --myRefCounter;
			if (temp == 0)
			{
				OnDispose();
				myObservers.Clear();
				myLastTime = DateTime.MinValue;
				myStatusListeners.Clear();
			}
		}

		protected internal virtual bool AreInterpolatedNotEqual(bool thisInterpolated, bool otherInterpolated)
		{
			return thisInterpolated != otherInterpolated;
		}

		/// <summary>
		/// `setState` is not called directly here; it is passed to `MessageQueuePoster.Post`
		/// together with its arguments.
		/// </summary>
		protected virtual void setStateDelayed(int statusCode, string statusDescription)
		{
			MessageQueuePoster.Post(new Action<int, string>(setState), statusCode, statusDescription);
		}

		protected internal void Ok()
		{
			setStateDelayed(0, "OK");
		}

		protected internal void Downloading()
		{
			setStateDelayed(1, "Downloading");
		}

		protected internal void Error(string errorMsg)
		{
			setStateDelayed(2, errorMsg);
		}

		protected internal void Disconnected()
		{
			setStateDelayed(3, "Disconnected");
		}

		/// <summary>
		/// Each observer runs inside its own try block, so one that throws is logged to the console
		/// and the rest are still notified; the whole time range from `MinValue` to `MaxValue` is
		/// reported as changed.
		/// </summary>
		protected internal virtual void NotifyTimeSeriesObserversOnTimeLineChange()
		{
			foreach (TimeSeriesObserver observer in myObservers)
			{
				try
				{
					observer.OnTimelineChanged(this, DateTime.MinValue, DateTime.MaxValue);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());
					Console.Write(e.StackTrace);
				}
			}
		}

		/// <summary>
		/// Same per-observer isolation as the timeline notification, but only the given range is
		/// reported.
		/// </summary>
		protected internal virtual void NotifyTimeSeriesObserversOnBarsInRangeChange(DateTime rangeMin, DateTime rangeMax)
		{
			foreach (TimeSeriesObserver observer in myObservers)
			{
				try
				{
					observer.OnBarsInRangeChanged(this, rangeMin, rangeMax);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());
					Console.Write(e.StackTrace);
				}
			}
		}

		protected internal virtual void NotifyTimeSeriesObserversOnTimeSeriesReset()
		{
		}


		/// <summary>
		/// Connection events map to the same delayed states as `Ok()` and `Disconnected()`.
		/// </summary>
		public override void OnConnected()
		{
			setStateDelayed(0, "OK");
		}


		public override void OnDisconnected()
		{
			setStateDelayed(3, "Disconnected");
		}

		/// <summary>
		/// Searches positions 0 through `BarCount - 1` for the last bar at or before d; with no
		/// bars the range is 0 to -1 and the result depends on how `Find` treats an empty range.
		/// </summary>
		protected internal virtual int FindBarPositionSmallerThanOrEqualTo(DateTime d)
		{
			return new FinderSmallerOrEqual(this) { Target = d }.Find(0, BarCount - 1);
		}

		public bool CanBeClonedFor(CloneTestParameters pars)
		{
			return false;
		}
	}

	/// <summary>
	/// Same time comparison as the nested finder, but over a given list of bars with the target
	/// fixed at construction, so it can search bars that are not yet part of a series.
	/// </summary>
	public class BarsSetter_FinderSmallerOrEqual : FindSmallerOrEqual
	{
		protected internal readonly DateTime myTarget;
		protected internal readonly List<GenericBarData> myBars;

		protected internal BarsSetter_FinderSmallerOrEqual(List<GenericBarData> originalBars, DateTime target)
		{
			// The list is kept by reference, so changes to it after construction are seen by later
			// comparisons.
			myBars = originalBars;
			myTarget = target;
		}

		protected internal override int CompareElementAt(int pos)
		{
			DateTime d = myBars[pos].DateTime;
			if (d < myTarget)
			{
				return 1;
			}

			if (d > myTarget)
			{
				return 2;
			}

			return 0;
		}
	}
}
