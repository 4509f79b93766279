/*
 * Turns an expression into a live value link. The expression text is preprocessed into time-series
 * form, with results cached in ExpPreprocessorCache under expression, aggregation and end date,
 * and then built into an expression node. The node's value changes become status updates followed
 * by ValueChangedEvent. Both constructors wrap time-series results in ElementAt so a single point
 * is read, and Value converts the node's current value to a plain object. Dispose unhooks and
 * disposes the node and decrements the cache count under the key recorded during construction.
 */
using System;
using System.Globalization;
using System.Linq;
using DORLABEX.Providers.KitProvider;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Utility
{
	public class TimeSeriesExpressionValueLink : IValueLink, StatusSource, IDisposable
	{
		/// <summary>
		/// Holds the last status set by myExpNode_ValueChanged. It is null until the first value
		/// arrives and is reported as Downloading until then.
		/// </summary>
		private DalleZo.Avalanche.StatusSource myStatusSource;
		private JaltaZa.Interfaces.IExpNode myExpNode;
		/// <summary>
		/// These are the cache key parts used by Dispose. They stay unset for an empty expression
		/// or one starting with '@'.
		/// </summary>
		private string myExpression;
		private string myAggregation;
		private DateTime myEndDate;


		/// <summary>
		/// The parameter string has up to four parts separated by slash-backslash: expression,
		/// aggregation (default "D"), date, and fill option (default "0"). Missing trailing parts
		/// keep their defaults.
		/// </summary>
		public TimeSeriesExpressionValueLink(string agreggatedParameters)
		{
			FieldNamesManager.Instance.Touch();

			var strings = agreggatedParameters.Split(new[] {"/\\"}, StringSplitOptions.None);
			var expr = "";
			var agg = "D";
			var forWhen = "";
			var fOP = "0";

			if (strings.Length > 0)
				expr = strings[0];
			if (strings.Length > 1)
				agg = strings[1];

			Aggregation aggr;
			EFillOption? fop;
			string[] errors;
			// The fill option parsed from the aggregation text feeds the ElementAt wrapping. When
			// it is absent, the enum default is used.
			ValueLinkSource.parseAggregation(agg, out aggr, out fop, out errors);
			string fillstr = (fop.HasValue ? fop.Value : default(EFillOption)).ToString();
			
			if (strings.Length > 2)
			{
				double aDouble = Double.MinValue;
				DateTime date = DateTime.MinValue;
				if (!string.IsNullOrEmpty(strings[2]))
				{
					// The date may be an OLE date number or a date text. A text that fails to
					// parse leaves aDouble undefined, so the date becomes empty.
					if (!double.TryParse(strings[2], NumberStyles.Any, CultureInfo.InvariantCulture, out aDouble))
					{
						aDouble = DalleZo.Avalanche.Value.UndefinedDouble;
						try
						{
							date = ValueLinkSource.ParseSeasonalDate(strings[2], aggr.IsIntraday);
							if (date != DalleZo.Avalanche.Value.UndefinedDateTime)
								aDouble = date.ToLocalTime().ToOADate();
						}
						catch
						{
							;
						}
					}
					// Daily or coarser aggregations keep the OLE number as given. Finer ones
					// convert it to UTC first, so an intraday forWhen is a UTC OLE date. An
					// undefined value leaves forWhen empty.
					if (DalleZo.Avalanche.Value.IsDefined(aDouble))
					{
						if (aggr.IsDailyOrGreater)
						{
							forWhen = aDouble.ToString(CultureInfo.InvariantCulture);
						}
						else
						{
							date = DateTime.FromOADate(aDouble).ToUniversalTime();
							forWhen = date.ToOADate().ToString(CultureInfo.InvariantCulture);
						}
					}
					else
						forWhen = string.Empty;
				}
			}

			if (string.IsNullOrEmpty(forWhen))
				forWhen = "";
			if (strings.Length > 3)
				fOP = strings[3];

			string invalid = null, pexp = expr;
			if (!string.IsNullOrEmpty(expr)) // do not pre-process formula
			{
				// A leading '@' means the text after it is built directly, with no preprocessing,
				// no caching and no ElementAt wrapping.
				if (expr[0] != '@')
				{
					DateTime endDate = DateTime.MinValue;
					double temp;
					// An empty or non-numeric forWhen leaves endDate at MinValue, which is still
					// used as part of the cache key.
					if (double.TryParse(forWhen, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
					{
						endDate = DateTime.FromOADate(temp);
					}

					DateTime lastUpdatedOn;
					// A stored error message means an earlier preprocessing of this key failed. An
					// empty code means nothing is cached, so the expression is preprocessed now
					// and the result, with any error, is stored.
					string cachedValue = ExpPreprocessorCache.Instance.GetCode(expr, agg, endDate, out invalid, out lastUpdatedOn);

					if (string.IsNullOrEmpty(invalid))
					{
						if (string.IsNullOrEmpty(cachedValue))
						{
							ExpPreprocessorTimeSeries tspre = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider, agg, fOP, forWhen);
							pexp = tspre.Preprocess(expr, new ExpPreprocessTSOptions()
							                              {
							                              	GenerateIndexOrDate = false,
															EndDate = endDate
							                              	}, out invalid);
							
							ExpPreprocessorCache.Instance.SetCode(expr, agg, endDate, invalid, pexp);
						}
						else
							pexp = cachedValue;
					}
					else
						pexp = cachedValue;

					myExpression = expr;
					myAggregation = agg;
					// On a cache hit, the end date kept for Dispose is the cache's lastUpdatedOn
					// rather than endDate.
					myEndDate = string.IsNullOrEmpty(cachedValue) ? endDate : lastUpdatedOn;
					if (pexp != null)
					{
						// Results mentioning TimeSeries are wrapped so the link yields one element
						// rather than a whole series. For example, S with fill F, date 45000 and
						// the default fOP becomes ElementAt(S, 'F', '45000', '0').
						if (pexp.IndexOf("TimeSeries", StringComparison.InvariantCultureIgnoreCase) >= 0)
						{
							pexp = string.Format("ElementAt({0}, '{1}', '{2}', '{3}')", pexp, fillstr, forWhen, fOP);
						}		
					}

				}
				else
				{
					if (pexp != null)
						pexp = pexp.Substring(1);
				}
			}
			else
				pexp = expr;

			// A preprocessing error yields an ExpNodeInvalid carrying the message and the
			// processed text instead of a built expression.
			if (string.IsNullOrEmpty(invalid))
				myExpNode = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.BuildExpression(pexp);
			else
			{
				myExpNode = new JaltaZa.Implementation.ExpressionNodes.ExpNodeInvalid()
				            {
				            	ErrorMessage = invalid,
				            	Definition = pexp
				            };
			}
			
			if (myExpNode != null)
			{
				myExpNode.ValueChanged += myExpNode_ValueChanged;
				myExpNode.ValueChanging += new JaltaZa.Interfaces.ValueChangingEventHandler(myExpNode_ValueChanging);
				
				// A value already calculated when the node is built is taken now (status and change
				// event), because the node will not raise it again.
				if (!JaltaZa.Implementation.Values.ExpValue.IsNotCalculated(myExpNode.Value))
				{
					myExpNode_ValueChanged(myExpNode, myExpNode.Value);
				}

			}

		}



		/// <summary>
		/// The aggregation key gets a [tl:...] suffix holding timelineSpec.Merge, so links that
		/// differ only in timeline merge use separate cache entries. forWhen is always turned into
		/// an OLE date text, so this path has no empty-date case.
		/// </summary>
		public TimeSeriesExpressionValueLink(string expression, Aggregation agg, DateTime forWhen, EFillOption? fOP, TimelineSpec timelineSpec, TimeOfDayRange intradayTimeRange)
		{
			FieldNamesManager.Instance.Touch();
			
			string invalid = null;
			string pexp = expression;
			var fillStr = (fOP.HasValue ? fOP.Value : default(EFillOption)).ToString();
			var aggregation = ParamsConversionUtility.StringFromAggregation(agg) + $"[tl:{timelineSpec.Merge}]";
			var forWhen2 = "0";

			if (!string.IsNullOrEmpty(expression)) // do not pre-process formula
			{
				if (expression[0] != '@')
				{
					DateTime endDate = forWhen;
					var forWhenStr = forWhen.ToOADate().ToString(CultureInfo.InvariantCulture);
					DateTime lastUpdatedOn;
					string cachedValue = ExpPreprocessorCache.Instance.GetCode(expression, aggregation, endDate, out invalid, out lastUpdatedOn);
					
					if (string.IsNullOrEmpty(invalid))
					{
						if (string.IsNullOrEmpty(cachedValue))
						{
							// The two preprocessor arguments after the aggregation are the fixed
							// "0" and the OLE date text.
							ExpPreprocessorTimeSeries tspre = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider, aggregation, forWhen2, forWhenStr);
						
							// A null or FULL time range passes no range, so only narrower intraday
							// windows reach preprocessing.
							pexp = tspre.Preprocess(expression, new ExpPreprocessTSOptions()
							                             {
							                             	GenerateIndexOrDate = false,
															EndDate = endDate,
															IntradayTimeRange = (intradayTimeRange != null && intradayTimeRange != TimeOfDayRange.FULL)
																			? intradayTimeRange.ToString()
																			: null
							                             }, out invalid);

						
							ExpPreprocessorCache.Instance.SetCode(expression, aggregation, endDate, invalid, pexp);
						}
						else
							pexp = cachedValue;
					}
					else
						pexp = cachedValue;

					myExpression = expression;
					myAggregation = aggregation;
					myEndDate = string.IsNullOrEmpty(cachedValue) ? endDate : lastUpdatedOn;
					// This wrapping uses the OLE date text and passes an empty fourth argument.
					if (pexp != null)
						if (pexp.IndexOf("TimeSeries", StringComparison.InvariantCultureIgnoreCase) >= 0)
							pexp = string.Format("ElementAt({0}, '{1}', '{2}', '{3}')", pexp, fillStr, forWhenStr, "");
				}
				else
				{
					if (pexp != null)
						pexp = pexp.Substring(1);
				}
			}
			else
				pexp = expression;

			if (string.IsNullOrEmpty(invalid))
				myExpNode = CommonExpressionEngineValueLinkFactory.ExpNodeFactory.BuildExpression(pexp);
			else
			{
				myExpNode = new JaltaZa.Implementation.ExpressionNodes.ExpNodeInvalid()
				{
					ErrorMessage = invalid,
					Definition = pexp
				};
			}

			if (myExpNode != null)
			{
				myExpNode.ValueChanged += myExpNode_ValueChanged;
				myExpNode.ValueChanging += myExpNode_ValueChanging;

				if (!JaltaZa.Implementation.Values.ExpValue.IsNotCalculated(myExpNode.Value))
				{
					myExpNode_ValueChanged(myExpNode, myExpNode.Value);
				}

			}
		}


		private void myExpNode_ValueChanging(JaltaZa.Interfaces.IExpNode node)
		{
		}


		/// <summary>
		/// An error value maps to Error with its message, a not-calculated value to Downloading,
		/// and anything else to Ok. Setting the status raises StatusChangedEvent first, so
		/// ValueChangedEvent listeners see the updated status.
		/// </summary>
		private void myExpNode_ValueChanged(JaltaZa.Interfaces.IExpNode node, object value)
		{
			var expValue = value as JaltaZa.Implementation.Values.ExpValue;

			if (expValue != null && expValue.IsError)
			{
				StatusSource = new SimpleStatusSource(
					StatusCode.Error,
					new SimpleStatusDescription(expValue.AsError));
			}
			else if (JaltaZa.Implementation.Values.ExpValue.IsNotCalculated(expValue))
			{
				StatusSource = new SimpleStatusSource(
					StatusCode.Downloading,
					new SimpleStatusDescription("Downloading"));
			}
			else
			{
				StatusSource = new SimpleStatusSource(
					StatusCode.Ok,
					new SimpleStatusDescription(StatusCode.Ok));	
			}
			if (ValueChangedEvent != null)
				ValueChangedEvent(this);
		}

		
		#region IValueLink Members
	
		public object Value
		{
			get
			{
				if (myExpNode == null) return null;
				return ConvertToRtdValue(myExpNode.Value);
			}
		}

		/// <summary>
		/// For a chart data source, reads the preferred field, or the series default field, at the
		/// last point at or before the series' last time. The data source and series are each
		/// decremented on every exit path once they have been obtained.
		/// </summary>
		private object ConvertToRtdValue(JaltaZa.Interfaces.IExpValue expValue)
		{
			if (expValue is ExpValueChartDataSource)
			{
				ExpValueChartDataSource exp = expValue as ExpValueChartDataSource;

				Charts.ChartDataSource ds = exp.GetInnerExpValue();
				TimeSeries ts = null;
				if (ds == null)
					return null;
				ts = ds.GetTimeSeries();
				if (ts == null)
				{
					ds.DecrementRefCount();
					return null;
				}
				
				var tsi = ts.GetSmallerOrEqualIterator(ts.LastTime);
				if (tsi == null)
				{
					ds.DecrementRefCount();
					ts.DecrementRefCount();
					return null;
				}
				if (tsi is TimeSeriesIteratorWithContext)
					((TimeSeriesIteratorWithContext)tsi).PutInContext(ETimeSeriesContextKey.None, true);
				
				var tsField = exp.PreferredField ?? ts.DefaultField;
				// An iterator at its head gives null instead of a field value.
				if (!tsi.IsAtHead())
				{
					ds.DecrementRefCount();
					ts.DecrementRefCount();
					return tsi.ReadDoubleField(tsField);
				}
				
				ds.DecrementRefCount();
				ts.DecrementRefCount();
				return null;
			}
			else
			{
				// Other values become plain values by type. Currency, DynamicDate, None and
				// unlisted types become their text.
				switch (expValue.Type)
				{
					case JaltaZa.Interfaces.ExpressionValueType.Currency:
						return expValue.ToString();
					case JaltaZa.Interfaces.ExpressionValueType.Bool:
						return expValue.AsBool;
					case JaltaZa.Interfaces.ExpressionValueType.Double:
						return expValue.AsDouble;
					case JaltaZa.Interfaces.ExpressionValueType.DynamicDate:
						return expValue.ToString();
					case JaltaZa.Interfaces.ExpressionValueType.LongInteger:
						return expValue.AsLong;
					case JaltaZa.Interfaces.ExpressionValueType.None:
						return expValue.ToString();
					case JaltaZa.Interfaces.ExpressionValueType.String:
						return expValue.AsString;
					case JaltaZa.Interfaces.ExpressionValueType.DateTime:
						return expValue.AsDateTime;
					default:
						return expValue.ToString();
				}
			}

			return null;
		}

		public event ValueChangedEventHandler ValueChangedEvent;
		/// <summary>
		/// Returns the node's definition, which for an invalid expression is the processed text.
		/// </summary>
		public string CreationString
		{
			get { return myExpNode.Definition; }
		}

		/// <summary>
		/// The link always reports itself as not a snapshot, and assignments are ignored.
		/// </summary>
		bool IValueLink.IsSnapshot
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Does nothing, because updates arrive only through node change events.
		/// </summary>
		void IValueLink.Refresh()
		{
		}
		#endregion


		#region StatusSource Members

		/// <summary>
		/// Each assignment raises StatusChangedEvent with the new status, even when the status is
		/// unchanged.
		/// </summary>
		public StatusSource StatusSource
		{
			get { return myStatusSource; }
			set
			{ 
				myStatusSource = value;
				FireStatusChanged(myStatusSource);
			}
		}
		
		
		StatusCode StatusSource.StatusCode
		{
			get { return myStatusSource == null ? StatusCode.Downloading : myStatusSource.StatusCode; }
		}

		StatusDescription StatusSource.StatusDescription
		{
			// Before any status is set, the description is built from the Downloading code.
			get { return myStatusSource == null ? new SimpleStatusDescription(((StatusSource)this).StatusCode) : myStatusSource.StatusDescription; }
		}

		public event StatusChanged StatusChangedEvent;

		public void FireStatusChanged(StatusSource statusSource)
		{
			if (StatusChangedEvent != null)
				StatusChangedEvent(statusSource);
		}
		#endregion

		/// <summary>
		/// Acts only while a node exists: it removes the ValueChanged handler, disposes the node
		/// through IDisposable and decrements the cache count under the saved key. A second call
		/// does nothing.
		/// </summary>
		public void Dispose()
		{
			if (myExpNode != null)
			{
				myExpNode.ValueChanged -= myExpNode_ValueChanged;
				((IDisposable)myExpNode).Dispose();
				myExpNode = null;
				ExpPreprocessorCache.Instance.DecrementRefCount(myExpression, myAggregation, myEndDate);
			}
		}
	}
}
