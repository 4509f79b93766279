/*
 * Holds a chart's aggregation, stretch period, session, settle and time-template settings and
 * tells registered listeners when one of them changes. Each notifying setter compares with the
 * stored value first and returns without notifying when nothing differs. A real change runs two
 * passes over the listeners, so every listener gets OnChartPropertiesChanged before any listener
 * gets AfterChartPropertiesChanged. Aggregation and intraday size change together through
 * SetAggregation. SetAggregationAndStretchPeriod also replaces the stretch period and time
 * template, and sends a single notification for all four.
 */
using System;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.util;

namespace com.dallezo.jmaf.charts.util
{
	public class SimpleChartProperties : ChartProperties
	{
		private Aggregation myAggregation;
		private StretchPeriod myStretchPeriod;
		private int myIntradayAggregation;
		private bool myShowAllSessions;
		private bool myGaplessIntraday;
		private bool myShowSettleAsClose;
		private TemplateRangeAndSessions myTimeTemplate;
		private int myTickFilterType;
		private string myTimeRefType;

		/// <summary>
		/// Same as the full constructor, with the stretch period set to StretchPeriod.None.
		/// </summary>
		public SimpleChartProperties(Aggregation aggregation, int intradayAggregation, bool showAllSessions, bool gaplessIntraday, int tickFilterType, string timeRefType) : this(aggregation, StretchPeriod.None, intradayAggregation, showAllSessions, gaplessIntraday, tickFilterType, timeRefType)
		{
		}
	  
		/// <summary>
		/// Listeners in registration order. AddListener rejects nulls and duplicates, so each
		/// listener is called once per pass.
		/// </summary>
		private FastVector myListeners = new FastVector();

		/// <summary>
		/// The time template and ShowSettleAsClose are not parameters; they stay null and false
		/// until a setter assigns them.
		/// </summary>
		public SimpleChartProperties(Aggregation aggregation, StretchPeriod stretchPeriod, int intradayAggregation, bool showAllSessions, bool gaplessIntraday, int tickFilterType, string timeRefType)
		{
		  myAggregation = aggregation;
		  myStretchPeriod = stretchPeriod;
		  myIntradayAggregation = intradayAggregation;
		  myShowAllSessions = showAllSessions;
		  myGaplessIntraday = gaplessIntraday;
		  myTickFilterType = tickFilterType;
		  myTimeRefType = timeRefType;
		}


		/// <summary>
		/// Indicates if the search of possible bars should be backwards or forward
		/// </summary>
		public bool SearchForward
		{
			// An auto-property, so assigning it does not call NotifyChartPropertyListeners, unlike
			// the other setters.
			get;
			set;
		}

		public virtual Aggregation Aggregation
		{
			get
			{
			  return myAggregation;
			}
		}
	  
		public virtual StretchPeriod StretchPeriod
		{
			get
			{
			  return myStretchPeriod;
			}
			set
			{
			  if (myStretchPeriod == value)
			  {
				  return;
			  }

			  myStretchPeriod = value;

			  NotifyChartPropertyListeners();

			}
		}
	  
		public virtual int IntradayAggregation
		{
			get
			{
			  // Returns the stored size for the bar-building aggregations (intraday, ticks,
			  // seconds, volume or price per bar). Any other aggregation, such as DAILY, reports
			  // 10 whatever SetAggregation stored.
			  return myAggregation == Aggregation.INTRADAY || myAggregation == Aggregation.TICKSPERBAR || myAggregation == Aggregation.SECONDSPERBAR || myAggregation == Aggregation.VOLUMESPERBAR || myAggregation == Aggregation.PRICESPERBAR ? myIntradayAggregation : 10;
			}
		}
	  
		public virtual bool ShowAllSessions
		{
			get
			{
			  return myShowAllSessions;
			}
			set
			{
			  if (myShowAllSessions == value)
			  {
				  return;
			  }
  
			  myShowAllSessions = value;
  
			  NotifyChartPropertyListeners();
			}
		}
	  
 
		public virtual bool GaplessIntraday
		{
			get
			{
			  return myGaplessIntraday;
			}
			set
			{
			  if (myGaplessIntraday == value)
			  {
				  return;
			  }
  
			  myGaplessIntraday = value;
  
			  NotifyChartPropertyListeners();
			}
		}
	  
		public virtual bool ShowSettleAsClose
		{
			get
			{
			  return myShowSettleAsClose;
			}
			set
			{
			  if (myShowSettleAsClose == value)
			  {
				  return;
			  }
  
			  myShowSettleAsClose = value;
  
			  NotifyChartPropertyListeners();
			}
		}
	  
		public virtual TemplateRangeAndSessions TimeTemplate
		{
			get
			{
			  return myTimeTemplate;
			}
			set
			{
			  // Assigns and notifies whenever the stored template is null, even when the new value
			  // is also null. Otherwise only a value that is not Equals to the stored template
			  // changes it.
			  if (myTimeTemplate == null || !myTimeTemplate.Equals(value))
			  {
				myTimeTemplate = value;
				NotifyChartPropertyListeners();
			  }
			}
		}
	  
		public virtual int TickFilterType
		{
			get
			{
			  return myTickFilterType;
			}
			set
			{
			  if (myTickFilterType == value)
			  {
				  return;
			  }
  
			  myTickFilterType = value;
  
			  NotifyChartPropertyListeners();
			}
		}
	  
		public virtual string TimeRefType
		{
			get
			{
			  return myTimeRefType;
			}
			set
			{
			  if (myTimeRefType == value)
			  {
				  return;
			  }
  
			  myTimeRefType = value;
  
			  NotifyChartPropertyListeners();
			}
		}
	  
		public virtual void SetAggregation(Aggregation aggregation, int intradayAggregation)
		{
		  // Both values must match for a no-op; a change in only the intraday size still notifies.
		  if (myAggregation == aggregation && myIntradayAggregation == intradayAggregation)
		  {
			  return;
		  }
  
		  myAggregation = aggregation;
		  myIntradayAggregation = intradayAggregation;
  
		  NotifyChartPropertyListeners();
		}
	  
		public virtual void SetAggregationAndStretchPeriod(Aggregation aggregation, StretchPeriod stretchPeriod, int intradayAggregation,TemplateRangeAndSessions timeTemplate)
		{
		  // A no-op needs all three scalar values to match and the two templates to be both null
		  // or Equals. Any difference overwrites all four fields before the single notification.
		  if (myAggregation == aggregation && myIntradayAggregation == intradayAggregation && myStretchPeriod == stretchPeriod)
		  {
			if (timeTemplate == null && myTimeTemplate == null || (timeTemplate != null && timeTemplate.Equals(myTimeTemplate)))
				return;
		  }
  
		  myAggregation = aggregation;
		  myStretchPeriod = stretchPeriod;
		  myIntradayAggregation = intradayAggregation;
		  myTimeTemplate = timeTemplate;
	  
		  NotifyChartPropertyListeners();
		}
		  
		private void NotifyChartPropertyListeners()
		{
  
			// Size is read once before both loops, so a listener added during a callback is not
			// called in this round.
			int size = myListeners.Size;
  
			for (int i = 0; i < size; ++i)
			{
				((ChartPropertiesListener) myListeners.Get(i)).OnChartPropertiesChanged(this);
			}
			// The second pass starts only after the first has reached every listener, so the two
			// callbacks never interleave across listeners.
			for (int i = 0; i < size; ++i)
			{
				((ChartPropertiesListener) myListeners.Get(i)).AfterChartPropertiesChanged(this);
			}
		}
	  
		public virtual void AddListener(ChartPropertiesListener l)
		{
		  // Param.Check enforces the preconditions: the listener is non-null and not already
		  // registered.
		  CommonUtility.Param.Check(l != null);
		  CommonUtility.Param.Check(!myListeners.Contains(l));
  
		  myListeners.AddElement(l);
		}
	  
		public virtual void RemoveListener(ChartPropertiesListener l)
		{
		  CommonUtility.Param.Check(l != null);
		  // Removing a listener that was never registered fails the Param.Check precondition
		  // instead of being ignored.
		  CommonUtility.Param.Check(myListeners.Contains(l));
  
		  myListeners.RemoveElement(l);
		}
	}
}
