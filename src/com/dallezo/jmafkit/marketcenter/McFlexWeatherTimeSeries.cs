/*
 * Specializes a flex time series for weather records. For each real-time record it keeps or drops
 * changed fields by the record's interval type, and it attaches percent complete, fast vs full and
 * earliest-update values to bars. On non-tick series keyed on interval start or end, it sends tick
 * requests that pair an informative field with a helper field, then aggregates the returned ticks
 * locally into bars. Static setup (SetNontickInformativeFieldPair, then AdditionalInitialization)
 * fills the shared symbol-pattern maps for those helper fields. ProcessChangedFields stores each
 * record's interval type in myIntervalTypeValue. CreatePreUpdateRecordStaticData,
 * InsertAdditionalDataIn and CleanUpCreatedOrModifiedBar then read the value left by the last
 * record it processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmafkit.marketcenter.barupdate;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator.aggregators;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary.session;

namespace com.dallezo.jmafkit.marketcenter
{
	using Logger = RenviRio.Logger;
	using LoggerFactory = RenviRio.LoggerFactory;

	/// <summary>
	/// Flex time series for weather data. Informative fields on interval based series are requested together with a
	/// helper field and aggregated locally; forecast records carry percent complete and fast vs full values.
	/// </summary>
	public class McFlexWeatherTimeSeries : McFlexTimeSeries
	{
		/// <summary>
		/// The tick exchange is kept separately from the base exchange because ProcessChangedFields
		/// and SendDataRequest look up requested fields' time resolutions on it.
		/// </summary>
		public McFlexWeatherTimeSeries(McSession session, flexdatadictionary.FlexExchange exchange, flexdatadictionary.FlexExchange tickExchange, RawSymbolName symbol, Aggregation aggregation, int intradayMinutesAggregation, bool isCumulativeVOI,
			bool showAllSessions, bool isGapless, bool settleOrClose, int tickFilterType, bool showAllInfo, TemplateRangeAndSessions timeTemplate, DateTime startTime, DateTime endTime, int nBars, string timeSeriesRefFieldInternalName,
			TickConditionFilter tickConditionFilter = null)
			: base(session, exchange, symbol, aggregation, intradayMinutesAggregation, isCumulativeVOI, showAllSessions, isGapless, tickFilterType,
				showAllInfo, timeTemplate, startTime, endTime, nBars, timeSeriesRefFieldInternalName, tickConditionFilter)
		{

			myTickExchange = tickExchange;
			// ResolveDefaultTimeSeriesTimeReferenceField recomputes this flag and the merge flag
			// from the exchange's default reference field.
			myIsUsingIntervalStartOrEnd = flexdatadictionary.FlexExchange.GetTimeSeriesReferenceFieldForName("interval_start") == TimeSeriesReferenceField || flexdatadictionary.FlexExchange.GetTimeSeriesReferenceFieldForName("interval_end") == TimeSeriesReferenceField;
			// Merging is on only for tick aggregation over an interval start or end reference; a
			// 60-minute intraday series over interval_start leaves it false.
			myMergeTickUpdates = (myAggregation == Aggregation.TICK) && myIsUsingIntervalStartOrEnd;
			myHasFilterCondition = tickConditionFilter != null;
		}

		/// <summary>
		/// Write-only switch shared by all instances; when set, ExtractLastUpdateTime moves update
		/// times of daily and larger aggregations back one hour.
		/// </summary>
		public static bool Apply1HourUTCOffset
		{
			set
			{
				s_add_1_HourOffsetToHourlyIntervalStartOnlyForDWMAggregations = value;
			}
		}

		/// <summary>
		/// Write-only switch shared by all instances; when set, NewBarsAdditionalProcessing fills a
		/// percent complete value into tick bars that lack one.
		/// </summary>
		public static bool DummySupportForPercentComplete
		{
			set
			{
				s_addDummySupportForPercentComplete = value;
			}
		}

		public static void SetNontickInformativeFieldPair(string hourly, string daily)
		{
			if (!string.IsNullOrWhiteSpace(hourly))
			{
				s_hourlyDailyNontickInformativeFieldPair = hourly;
			}
			if (!string.IsNullOrWhiteSpace(daily))
			{
				s_hourlyDailyNontickInformativeFieldPair = s_hourlyDailyNontickInformativeFieldPair + "@@@" + daily;
			}
		}

		/// <summary>
		/// Shared switch read by ProcessChangedFields and PreSendTickRequestProcessing. When a
		/// condition filter has a percent complete condition but no fast vs full condition, hourly
		/// (intraday) data is suppressed and only daily fields stay active.
		/// </summary>
		public static void EnableOnlyDailyTypeFieldsForTickIfPercentCompleteConditionFilterIsDefined(bool state)
		{
			s_onlyDailyFieldsActiveIfPercentCompleteConditionFilterIsDefined = state;
		}

		public virtual bool Interpolated
		{
			get
			{
				return myAdditionalWeatherFilter == null || myAdditionalWeatherFilter.IsInterpolated;
			}
		}

		// A general override so that we can tweak the RequestInformation or others sub classes of flex time series.
		protected override RequestInformation CreateRequestInformation(TimeSeriesField[] tickField, DateTime endTime)
		{
			RequestInformation requestInformation = base.CreateRequestInformation(tickField, endTime);
			requestInformation.ClearFieldsWOSnapShotForTick();
			return requestInformation;
		}

		/// <summary>
		/// Creates the bar updater used for weather data.
		/// </summary>
		/// <param name="flexExchange"> </param>
		/// <param name="flexSupplierConsumer"> </param>
		/// <returns>  A new instance of a weather bar updater. </returns>
		internal override BarUpdater CreateDefaultBarUpdater(flexdatadictionary.FlexExchange flexExchange, FlexBarDataSupplierConsumer flexSupplierConsumer)
		{
			return new McWeatherFlexDefaultBarUpdater(flexSupplierConsumer, flexExchange);
		}

		/// <summary>
		/// After base processing, the dummy percent complete switch on tick series gives each
		/// parent field a percent complete value on every bar that lacks one. The value comes from
		/// the condition filter; without a filter nothing is set.
		/// </summary>
		protected override void NewBarsAdditionalProcessing(GenericBarData[] bars, TimeSeriesField reqTickField)
		{
			base.NewBarsAdditionalProcessing(bars, reqTickField);

			if (bars.Length == 0)
			{
				return;
			}

			if (s_addDummySupportForPercentComplete && myAggregation == Aggregation.TICK)
			{
				// The field set comes from the first bar only, with special child fields folded
				// onto their parents. The HashSet keeps one entry when two children share a
				// parent, so every filled bar gets values for the same parent fields.
				System.Collections.Generic.HashSet<TimeSeriesField> fields = new HashSet<TimeSeriesField>();

				foreach (TimeSeriesField tsf in ((GenericWeatherBarData) bars[0]).Fields)
				{
					TimeSeriesField f = tsf;
					if (tsf.IsSpecialChildField)
					{
						f = ((SpecialChildTimeSeriesField) tsf).ParentField;
					}
					if (!fields.Contains(f))
					{
						fields.Add(f);
					}
				}

				// The cast assumes any condition filter here is a weather filter. A null filter
				// gives 0.0, but the loop below then sets nothing because it also requires a
				// filter.
				TickConditionWeatherFilter timeConditionFilter = (TickConditionWeatherFilter) TickConditionFilter;
				double percentCompleteValue = timeConditionFilter == null ? 0.0 : timeConditionFilter.PercentCompleteDouble;
				foreach (GenericWeatherBarData bar in bars)
				{
					if (!bar.ContainsAdditionalValues(StandardFields.percentComplete) && timeConditionFilter != null)
					{
						foreach (TimeSeriesField f in fields)
						{
							bar.SetAdditionalValueFor(StandardFields.percentComplete, f, percentCompleteValue);
						}
					}
				}
			}
		}

		protected override TimeSeriesField ResolveDefaultTimeSeriesTimeReferenceField()
		{
			// Make sure the time reference relates to the interval_start field which is not part of a standard Exchange field map
			TimeSeriesField timeSeriesReferenceField = myExchange.GetDefaultTimeSeriesTimeReferenceField(mySymbol);
			// The name comparison ignores case, so "Interval_Start" also counts; the merge flag is
			// refreshed with it so the two stay consistent.
			myIsUsingIntervalStartOrEnd = "interval_start".Equals(timeSeriesReferenceField.InternalName, StringComparison.CurrentCultureIgnoreCase) || ("interval_end".Equals(timeSeriesReferenceField.InternalName, StringComparison.CurrentCultureIgnoreCase));
			myMergeTickUpdates = (myAggregation == Aggregation.TICK) && myIsUsingIntervalStartOrEnd;
			return timeSeriesReferenceField;
		}

		/// <summary>
		/// Rejects a record when its STATUS2 value is defined and has bit 0x0010 set; any other
		/// record, including one with undefined STATUS2, goes to the base check. Example: 0x0011 is
		/// rejected and 0x0001 passes on.
		/// </summary>
		protected internal override bool PreRealTimeUpdate(ActiveRecord record, HashSet<ActiveField> changedFields)
		{
			// Helps us figure out that we are dealing with interpolated data or old-fake data.
			int interpolatedOrOldData = record.ReadIntField(StandardActiveFields.STATUS2);
			// Flagged records are skipped.
			if (Price.IsDefined(interpolatedOrOldData) && ((interpolatedOrOldData & 0x0010) != 0))
			{
				return false;
			}
			else
			{
				return base.PreRealTimeUpdate(record, changedFields);
			}
		}

		/// <summary>
		/// Subscribe to new records from flex on the interval_start instead of the forecast time field.
		/// </summary>
		/// <returns>  "Valid Date Time of Day (UTC)" field instead of the forecast date field when the series uses
		/// interval start or end.
		/// </returns>
		protected internal override ActiveField ExtractTimeSeriesReferenceActiveField()
		{
			// Make sure the time reference relates to the interval_start field which is not part of a standard Exchange field map
			if (myIsUsingIntervalStartOrEnd && s_utcForecastDateTime != null)
			{
				// The UTC valid time field replaces the base reference field only when the series
				// uses interval start or end and the static lookup produced a field.
				return s_utcForecastDateTime;
			}

			return base.ExtractTimeSeriesReferenceActiveField();
		}

		protected internal override DateTime ExtractLastUpdateTime(ActiveRecord record)
		{
			DateTime lastUpdateTime = base.ExtractLastUpdateTime(record);
			// An unset (MinValue) time is returned as is, which also keeps the one-hour
			// subtraction below from stepping under DateTime.MinValue and throwing.
			if (lastUpdateTime == DateTime.MinValue)
			{
				return lastUpdateTime;
			}

			//  Mimic the old charts and shift daily and larger aggregations by one hour.
			if (s_add_1_HourOffsetToHourlyIntervalStartOnlyForDWMAggregations && Aggregation.IsDailyAndLarger(myAggregation))
			{
				// Example: with the switch on and daily aggregation, 06:00 becomes 05:00; intraday
				// aggregations are not shifted.
				lastUpdateTime -= TimeSpan.FromHours(1.0);
			}
            return lastUpdateTime;
		}

		/// <summary>
		/// Returns the changed fields filtered by the record's interval type. A requested field is
		/// kept or added when its tick-exchange resolution matches the record's (hourly maps to
		/// intraday, daily to daily), and removed otherwise. Records of any other interval type
		/// return the caller's set untouched.
		/// </summary>
		protected internal override HashSet<ActiveField> ProcessChangedFields(HashSet<ActiveField> changedFields, HashSet<TimeSeriesField> requestedFields, ActiveRecord record)
		{
			myIntervalTypeValue = record.ReadIntField(s_intervalTypeField);
			FieldFormat.IntervalType intervalType = (FieldFormat.IntervalType)myIntervalTypeValue;
			FlexEnum.FieldTimeResolution fieldListIntervalType = IntervalTypeToFieldTimeResolution(intervalType);

			if (fieldListIntervalType == FlexEnum.FieldTimeResolution.none)
			{
				return changedFields;
			}

			// One set is reused for every record, so a returned set is only valid until the next
			// call.
			myChangedFields.Clear();

			// Keep the other fields available even if these are used.
			if (s_onlyDailyFieldsActiveIfPercentCompleteConditionFilterIsDefined && myHasFilterCondition)
			{
				TickConditionWeatherFilter conditionWeatherFilter = (TickConditionWeatherFilter) TickConditionFilter;
				if (fieldListIntervalType == FlexEnum.FieldTimeResolution.intraday)
				{
					if (conditionWeatherFilter.HasPercentCompleteConditionDefined && !conditionWeatherFilter.HasFastVsFullConditionDefined)
					{
						// Returning the just-cleared set means an hourly record reports no changed
						// fields at all under this filter rule.
						return myChangedFields;
					}
				}
			}

			// Starting from the caller's set keeps changed fields that were not requested; only
			// requested fields are added or removed below.
			myChangedFields.UnionWith(changedFields);

			{
				foreach (TimeSeriesField requestedField in requestedFields)
				{
					ActiveField activeField = requestedField.ActiveField;
					// A requested field with no active field cannot appear in the set and is
					// skipped.
					if (activeField == null)
					{
						continue;
					}
					bool weHaveThisField = myChangedFields.Contains(activeField);
					// Example: for an hourly record, a requested daily field is dropped even if
					// the record changed it, while a requested intraday field is added even if it
					// did not change.
					if (fieldListIntervalType == myTickExchange.GetTimeResolutionForField(requestedField) && !weHaveThisField)
					{
						myChangedFields.Add(activeField);
					}
					else if (!(fieldListIntervalType == myTickExchange.GetTimeResolutionForField(requestedField)) && weHaveThisField)
					{
						myChangedFields.Remove(activeField);
					}
				}
			}
			return myChangedFields;
		}

		/// <summary>
		/// Reads the per-record weather values once so InsertAdditionalDataIn and Filter can share
		/// them. A missing percent complete field or a NaN read becomes 0.0, and missing fast vs
		/// full or interpolated fields become Price.undefinedInt. The resolution comes from the
		/// interval type stored by ProcessChangedFields.
		/// </summary>
		protected override PreUpdateRecordStaticData CreatePreUpdateRecordStaticData(ActiveRecord record)
		{
			int interpolated = s_interpolated != null ? record.ReadIntField(s_interpolated) : Price.undefinedInt;
			FlexEnum.FieldTimeResolution fieldTimeResolution = IntervalTypeToFieldTimeResolution((FieldFormat.IntervalType)myIntervalTypeValue);
			ActiveField percentCompleteFieldId = StandardFields.percentComplete.ActiveField;
			double percentComplete = percentCompleteFieldId != null ? record.ReadDoubleField(percentCompleteFieldId) : 0.0;
			percentComplete = double.IsNaN(percentComplete) ? 0.0 : percentComplete;
			int fastVsFull = s_fastVsFullAField != null ? record.ReadIntField(s_fastVsFullAField) : Price.undefinedInt;
			return new WeatherPreUpdateRecordStaticData(this, percentComplete, fastVsFull, fieldTimeResolution, interpolated);
		}

		/// <summary>
		/// Forecast records put their percent complete on the bar for the tick field. On
		/// aggregations above 60 minutes or daily and larger, they also set the earliest-update
		/// time to MaxValue, while M_HISTORICAL records seed it with the record's update time. Fast
		/// vs full is added whenever a condition filter exists and the value is defined.
		/// </summary>
		protected internal override void InsertAdditionalDataIn(GenericBarData newBar, TimeSeriesField tickField, ActiveRecord record, DateTime lastUpdateTime, PreUpdateRecordStaticData recordData)
		{
			WeatherPreUpdateRecordStaticData preUpdateRecordData = (WeatherPreUpdateRecordStaticData) recordData;

			if ((myIntervalTypeValue == (int) FieldFormat.IntervalType.S_NDFD_FORECAST) || (myIntervalTypeValue == (int) FieldFormat.IntervalType.M_NDFD_FORECAST) ||
				(myIntervalTypeValue == (int) FieldFormat.IntervalType.L_NDFD_FORECAST))
			{
				// Forecast records carry the percent complete value.
				((GenericWeatherBarData) newBar).SetAdditionalValueFor(StandardFields.percentComplete, tickField, preUpdateRecordData.myPercentComplete);
				if (Is60MinutesIntradayAboveAndDWMAAggregation())
				{
					// MaxValue as the starting value lets the first M_HISTORICAL update time
					// compared in CleanUpCreatedOrModifiedBar replace it.
					newBar.SetValueFor(StandardFields.dwmaLastMinimalUpdateDateTime, DateTime.MaxValue);
				}
			} 
			else if (Is60MinutesIntradayAboveAndDWMAAggregation() && myIntervalTypeValue == (int) FieldFormat.IntervalType.M_HISTORICAL)
			{
				newBar.SetValueFor(StandardFields.dwmaLastMinimalUpdateDateTime, lastUpdateTime);
			}
			if (myHasFilterCondition && Price.IsDefined(preUpdateRecordData.myFastVsFull))
			{
				((GenericWeatherBarData) newBar).SetAdditionalValueFor(StandardFields.fastVsFull, tickField, preUpdateRecordData.myFastVsFull);
			}
		}

		/// <summary>
		/// True only when the record's fast vs full value is defined and equals 1; an undefined
		/// value or 0 gives false.
		/// </summary>
		protected internal override bool Filter(GenericBarData newBar, ActiveRecord record, PreUpdateRecordStaticData recordData)
		{
			WeatherPreUpdateRecordStaticData preUpdateRecordData = (WeatherPreUpdateRecordStaticData) recordData;
			return Price.IsDefined(preUpdateRecordData.myFastVsFull) && (preUpdateRecordData.myFastVsFull == 1);
		}

		/// <summary>
		/// Series not keyed on interval start or end strip the percent complete value and the
		/// earliest-update field before merging, so those values survive only on interval-based
		/// series.
		/// </summary>
		protected internal override void PreMergeProcessing(TimeSeriesField tickField, GenericBarData newBar)
		{
			if (!myIsUsingIntervalStartOrEnd)
			{
				// For everything else make sure the historical dates NAN field is removed.
				((GenericWeatherBarData) newBar).RemoveAdditionalValue(StandardFields.percentComplete, tickField);
				newBar.RemoveField(StandardFields.dwmaLastMinimalUpdateDateTime);
			}
		}

		/// <summary>
		///  Keeps the earliest historical update time on bars of larger aggregations.
		/// </summary>
		/// <param name="bar"> </param>
		/// <param name="lastUpdateTime"> </param>
		/// <param name="record"> </param>
		protected internal override void CleanUpCreatedOrModifiedBar(GenericBarData bar, DateTime lastUpdateTime, ActiveRecord record)
		{
			// The earliest update time only moves earlier. Example: a bar holding 10:00 with an
			// update at 09:30 becomes 09:30, while an update at 11:00 leaves 10:00. The cast needs
			// a DateTime value already on the bar.
			if (Is60MinutesIntradayAboveAndDWMAAggregation() && myIntervalTypeValue == (int) FieldFormat.IntervalType.M_HISTORICAL)
			{
				DateTime minUpdateTime = (DateTime) bar.GetValueFor(StandardFields.dwmaLastMinimalUpdateDateTime);
				if (lastUpdateTime < minUpdateTime)
				{
					bar.SetValueFor(StandardFields.dwmaLastMinimalUpdateDateTime, lastUpdateTime);
				}
			}
		}

		protected override void InitializeFlexSession()
		{
			int exchangeGmtOffset = myActiveRecord.ReadIntField(StandardActiveFields.EXCHANGE_GMT_OFFSET);

			// The session uses the record's exchange GMT offset and the dummy session list; the
			// local aggregator takes its intraday and daily alignment from it.
			FlexSession = new WeatherFlexSession("weather_flex", "weather_flex", exchangeGmtOffset, flexdatadictionary.session.FlexSession.DummySession.Sessions);
		}

		public override object ReadRecordField(ActiveField field)
		{
			// A request for either unit field returns the series' field-to-unit map instead of a
			// record value.
			if ((field == StandardActiveFields.UNIT_NATIVE) || (field == StandardActiveFields.UNIT))
			{
				BuildFieldsToUnitsMap();
				return myFieldsToUnitMap;
			}

			return base.ReadRecordField(field);
		}

		protected internal override BarDataFactory CreateBarDataFactory()
		{
			return new BarDataFactoryAnonymousInnerClassHelper(this);
		}

		/// <summary>
		/// Bar factory that defers to CreateBarData, so bars it creates are weather bars able to
		/// hold additional values.
		/// </summary>
		private class BarDataFactoryAnonymousInnerClassHelper : BarDataFactory
		{
			private readonly McFlexWeatherTimeSeries outerInstance;

			public BarDataFactoryAnonymousInnerClassHelper(McFlexWeatherTimeSeries outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			public virtual GenericBarData CreateBar()
			{
				return outerInstance.CreateBarData();
			}
		}

		/// <summary>
		/// Aggregator for OnFlexTimeAndSales; it aligns bars with this series' flex session and
		/// creates weather bars.
		/// </summary>
		private class GenericBarDataAggregatorAnonymousInnerClassHelper : GenericBarDataAggregator
		{
			private readonly McFlexWeatherTimeSeries outerInstance;

			public GenericBarDataAggregatorAnonymousInnerClassHelper(McFlexWeatherTimeSeries outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			protected internal override DateTime GetAlignmentTimeForIntraday(DateTime tickTime)
			{
				return outerInstance.FlexSession.GetAlignmentTimeForIntraday(tickTime);
			}

			protected internal override DateTime GetAlignmentTimeForDaily(DateTime tickTime)
			{
				return outerInstance.FlexSession.GetAlignmentTimeForDaily(tickTime);
			}

			protected internal override GenericBarData CreateGenericBar()
			{
				return outerInstance.CreateBarData();
			}
		}

		protected internal override GenericBarData CreateBarData()
		{
			return new GenericWeatherBarData();
		}

		/// <summary>
		///  Weather tick requests add no filter parameters.
		/// </summary>
		/// <param name="parms">  The request parameters. </param>
		/// <param name="timeResolution"> </param>
		protected override void ApplyFilterToTickRequest(IDictionary<string, string> parms, FlexEnum.FieldTimeResolution timeResolution)
		{
			TickConditionWeatherFilter filter = (TickConditionWeatherFilter) TickConditionFilter;
		}

		/// <summary>
		///  Informative fields on interval based series are requested together with their helper field.
		/// </summary>
		/// <param name="requestInfo"> </param>
		/// <param name="tickField"> </param>
		/// <param name="forwardRequest">   </param>
		protected override void SendDataRequest(RequestInformation requestInfo, TimeSeriesField tickField, bool forwardRequest)
		{
			// Assume we are requesting new bars first if the player does not provide the field.
			if (tickField == null)
			{
				tickField = requestInfo.Field;
			}

			FlexDictionaryManager flexDictionaryManager = FlexDictionaryManager.Instance;
			if (flexDictionaryManager.IsInformativeField(tickField) && myIsUsingIntervalStartOrEnd && !Is60MinutesIntradayAboveAndDWMAAggregation())
			{
				FlexEnum.FieldTimeResolution timeResolution = myTickExchange.GetTimeResolutionForField(tickField);
				TimeSeriesField informationHelperField = ExtractInformationHelperField(mySymbol, timeResolution);
				// The informative field's resolution only picks the hourly or daily pattern map;
				// the request itself goes out at the helper field's own resolution.
				timeResolution = myTickExchange.GetTimeResolutionForField(informationHelperField);

				if (informationHelperField != null)
				{

					HashSet<TimeSeriesField> tickFields = new HashSet<TimeSeriesField>();
					tickFields.Add(informationHelperField);
					tickFields.Add(tickField);

					if (logger.DebugEnabled)
					{
						logger.debug("sendTickRequest() -> symbol: " + mySymbol + ", fldTimeRes: " + timeResolution + ", infoField: " + tickField + ", helperFld: " + informationHelperField.InternalName);
					}
					SendTickRequest(tickFields, timeResolution);
					return;
				}
				else
				{
					// After logging, control falls through and the base request is still sent.
					logger.error("McFlexWeatherTimeSeries.sendDataRequest() -> helper field not found based on pattern for infoField: " + tickField.InternalName + ", symbol: " + mySymbol + ", agg: " + myAggregation + myIntraday, null);
				}
			}
			base.SendDataRequest(requestInfo, tickField, forwardRequest);
		}

		/// <summary>
		/// Under the same switch and filter rule as ProcessChangedFields, an intraday tick request
		/// calls ApplyComplete on each of its fields and removes the special default field from the
		/// requested set.
		/// </summary>
		protected override void PreSendTickRequestProcessing(FlexEnum.FieldTimeResolution timeResolution, HashSet<TimeSeriesField> tickFields)
		{
			if (s_onlyDailyFieldsActiveIfPercentCompleteConditionFilterIsDefined && myHasFilterCondition)
			{
				TickConditionWeatherFilter conditionWeatherFilter = (TickConditionWeatherFilter) TickConditionFilter;

				if (timeResolution == FlexEnum.FieldTimeResolution.intraday)
				{
					if (conditionWeatherFilter.HasPercentCompleteConditionDefined && !conditionWeatherFilter.HasFastVsFullConditionDefined)
					{
						foreach (TimeSeriesField tickField in tickFields)
						{
							myRequestInfo.ApplyComplete(tickField);
						}
						myRequestInfo.RemoveFromRequested(mySpecialDefaultField);
					}
				}
			}
		}

		protected override void UpdateRequestInfoClientDataForTickRequest(int clientData, HashSet<TimeSeriesField> tickFields, RequestInformation reqInfo)
		{
			// For interval-based non-tick series of 60 minutes or less, the client data is tied to
			// the informative field in reqInfo before the base update runs.
			if (myAggregation != Aggregation.TICK && myIsUsingIntervalStartOrEnd && !Is60MinutesIntradayAboveAndDWMAAggregation())
			{
				TimeSeriesField tickField = FindInformativeTickFieldFrom(tickFields);
				if (tickField != null)
				{
					reqInfo.ApplyClientData(clientData, tickField);
				}
			}

			base.UpdateRequestInfoClientDataForTickRequest(clientData, tickFields, reqInfo);
		}

		protected override DateTime ExtractEndDateTimeForCurrentTickRequest(HashSet<TimeSeriesField> tickFields, RequestInformation requestInfo)
		{
			// Same condition as the client-data step. The end time comes from the informative
			// field's entry, and DateTime.MinValue is returned when tickFields holds no
			// informative field.
			if (myAggregation != Aggregation.TICK && myIsUsingIntervalStartOrEnd && !Is60MinutesIntradayAboveAndDWMAAggregation())
			{
				TimeSeriesField tickField = FindInformativeTickFieldFrom(tickFields);
				if (tickField != null)
				{
					return requestInfo.GetEndDateTime(tickField);
				}
				else
				{
					return DateTime.MinValue;
				}
			}
			else
			{
				return base.ExtractEndDateTimeForCurrentTickRequest(tickFields, requestInfo);
			}
		}

		protected override DateTime ExtractStartTimeForCurrentTickRequest(HashSet<TimeSeriesField> tickFields, RequestInformation requestInfo)
		{
			// Mirrors the end-time lookup: the informative field's start time, or
			// DateTime.MinValue when none is found.
			if (myAggregation != Aggregation.TICK && myIsUsingIntervalStartOrEnd && !Is60MinutesIntradayAboveAndDWMAAggregation())
			{
				TimeSeriesField tickField = FindInformativeTickFieldFrom(tickFields);
				if (tickField != null)
				{
					return requestInfo.GetStartDateTime(tickField);
				}
				else
				{
					return DateTime.MinValue;
				}
			}
			else
			{
				return base.ExtractStartTimeForCurrentTickRequest(tickFields, requestInfo);
			}
		}

		/// <summary>
		/// Returns the first informative field in set enumeration order, or null; with several
		/// informative fields, HashSet order decides which one is returned.
		/// </summary>
		private TimeSeriesField FindInformativeTickFieldFrom(HashSet<TimeSeriesField> tickFields)
		{
			FlexDictionaryManager flexDictionaryManager = FlexDictionaryManager.Instance;
			foreach (TimeSeriesField tickField in tickFields)
			{
				if (flexDictionaryManager.IsInformativeField(tickField))
				{
					return tickField;
				}
			}
			return null;
		}

		/// <summary>
		/// Handles responses to the paired requests on non-tick series after checking the symbol
		/// (case-insensitively) and the client data. It removes the helper field from every bar and
		/// aggregates the remaining informative ticks into this series' aggregation. The result
		/// goes to OnBarsSet, marked final when hasMoreData is false; other responses go to the
		/// base.
		/// </summary>
		public override void OnFlexTimeAndSales(int clientData, string symbol, FlexData data, bool hasMoreData)
		{
			if (myAggregation != Aggregation.TICK && symbol.Equals(mySymbol, StringComparison.InvariantCultureIgnoreCase) && myRequestInfo.HasClientData(clientData))
			{
				GenericBarData[] bars = data.Bars;
				// An empty response has no field set and is reported as no data.
				HashSet<TimeSeriesField> fields = (bars.Length > 0) ? (bars[0].Fields) : null;
				if (fields == null)
				{
					OnBarsWithClientDataError(clientData, McSession.BarsError_NoDataResponse, "NO DATA - Info field not found");
					return;
				}

				TimeSeriesField informationField = FindInformativeTickFieldFrom(fields);
				if (informationField == null)
				{
					OnBarsWithClientDataError(clientData, McSession.BarsError_NoDataResponse, "NO DATA - Info field not found");
					return;
				}
				// After the informative field is removed from this set, its first remaining member
				// is treated as the helper field and stripped from every bar.
				fields.Remove(informationField);
				TimeSeriesField remainingField = fields.First();
				foreach (GenericBarData newBar in bars)
				{
					newBar.RemoveField(remainingField);
				}

				// Aggregate the bars locally.
				GenericBarDataAggregatorAnonymousInnerClassHelper aggregator = new GenericBarDataAggregatorAnonymousInnerClassHelper(this);

				// The bars are reversed before aggregation, and updateList receives the aggregated
				// bars, which are then copied into an array.
				List<GenericBarData> barsDst = new List<GenericBarData>(bars);
				barsDst.Reverse();
				List<GenericBarData> updateList = new List<GenericBarData>(bars.Length);
				aggregator.Aggregate(barsDst, updateList, myAggregation, myIntraday);
				GenericBarData[] newBars = new GenericBarData[updateList.Count];
				for (int i = 0; i < newBars.Length; ++i)
				{
					newBars[i] = updateList[i];
				}
				FlexData newData = new FlexData();
				newData.IsFuture = data.IsFuture;
				newData.Bars = newBars;
				OnBarsSet(clientData, symbol, !hasMoreData, 0, newData);

				return;
			}
			base.OnFlexTimeAndSales(clientData, symbol, data, hasMoreData);
		}

		protected override void OnNoDataResponseForTick(int clientData)
		{
			// Non-tick series report a missing informative response as a client-data error; tick
			// series use the base handling.
			if (myAggregation != Aggregation.TICK)
			{
				OnBarsWithClientDataError(clientData, McSession.BarsError_NoDataResponse, "NO DATA - for information field");
			}
			else
			{
				base.OnNoDataResponseForTick(clientData);
			}
		}

		private FlexEnum.FieldTimeResolution IntervalTypeToFieldTimeResolution(FieldFormat.IntervalType intervalType)
		{
			// Only M_DAILY and M_HOURLY map to a resolution. Every other type gives none, which
			// makes ProcessChangedFields return the caller's set unchanged.
			switch (intervalType)
			{
				case FieldFormat.IntervalType.M_DAILY:
					return FlexEnum.FieldTimeResolution.daily;
				case FieldFormat.IntervalType.M_HOURLY:
					return FlexEnum.FieldTimeResolution.intraday;
				default:
					return FlexEnum.FieldTimeResolution.none;
			}
		}

		private bool Is60MinutesIntradayAboveAndDWMAAggregation()
		{
			// Example: 60-minute intraday gives false, 90-minute intraday gives true, and daily
			// and larger aggregations give true.
			return Aggregation.IsDailyAndLarger(myAggregation) || (myAggregation == Aggregation.INTRADAY && myIntraday > 60);
		}

		private void BuildFieldsToUnitsMap()
		{
			if (myFieldsToUnitMap.Count > 0)
			{
				return;
			}
		}

		/* ==============================  Static methods Here ============================= */

		public static void AdditionalInitialization()
		{
			// Splits the configured string on "@@@" into hourly and daily parts and fills the two
			// static pattern maps. Example: "A;^X;;;B;*@@@C;*" maps ^X to field A and * to field B
			// in the hourly map, and * to C in the daily map. Exceptions are printed to the
			// console.
			try
			{
				// Deal with the 'Hourly; @@@ Daily, or just 'Hourly' being the format we can deal with.
				string[] pairs = StringHelperClass.Split(s_hourlyDailyNontickInformativeFieldPair.Trim(), "@@@", true);

				string hourPairs = pairs[0].Trim();
				// A string without "@@@" leaves the daily part empty, so the daily map gets no
				// entries.
				string dailyPairs = pairs.Length == 2 ? pairs[1].Trim() : "";

				CreatePatternsToFieldsMap(s_hourlyNonTickFieldPair, hourPairs);
				CreatePatternsToFieldsMap(s_dailyNonTickFieldPair, dailyPairs);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.ToString());
				System.Console.Write(ex.StackTrace);
			}
		}

		/// <summary>
		/// An entry is "field;pattern", with entries separated by ";;;". An entry that does not
		/// split into exactly two parts, or whose field the dictionary does not return, is skipped,
		/// and a repeated pattern keeps the last field.
		/// </summary>
		private static void CreatePatternsToFieldsMap(IDictionary<string, TimeSeriesField> output, string fieldPair)
		{
			FlexDictionaryManager flexDictionaryManager = FlexDictionaryManager.Instance;
			string[] pairsedDailyPairs = StringHelperClass.Split(fieldPair.Trim(), ";;;", true);
			foreach (string entry in pairsedDailyPairs)
			{
				string[] ms = StringHelperClass.Split(entry.Trim(), ";", true);
				if (ms.Length == 2)
				{
					TimeSeriesField informativeField = flexDictionaryManager.GetTimeSeriesFieldFor(ms[0].Trim());
					string pattern = ms[1].Trim();
					if (informativeField != null)
					{
						output[pattern] = informativeField;
					}
				}
			}
		}

		private static TimeSeriesField ExtractInformationHelperField(string symbol, FlexEnum.FieldTimeResolution fieldTimeResolution)
		{
			// Daily resolution selects the daily map; every other resolution, including none, uses
			// the hourly map.
			if (fieldTimeResolution == FlexEnum.FieldTimeResolution.daily)
			{
				return ExtractInformationHelperFieldFor(symbol, s_dailyNonTickFieldPair);
			}
			else
			{
				return ExtractInformationHelperFieldFor(symbol, s_hourlyNonTickFieldPair);
			}
		}

		private static TimeSeriesField ExtractInformationHelperFieldFor(string symbol, IDictionary<string, TimeSeriesField> input)
		{
			ICollection<string> patterns = input.Keys;
			foreach (string pattern in patterns)
			{
				// Returns the field of the first key that is "*" or whose regular expression
				// matches anywhere in the symbol. When several patterns match, dictionary
				// enumeration order decides.
				if ("*".Equals(pattern) || System.Text.RegularExpressions.Regex.IsMatch(symbol, pattern))
				{
					return input[pattern];
				}
			}
			return null;
		}

		// Static stuff!!!
		private static readonly Logger logger = LoggerFactory.GetLogger(typeof(McFlexWeatherTimeSeries));

		// Static fields
		private static readonly ActiveField s_intervalTypeField = StandardActiveFields.GetActiveFieldForName("Interval Type");
		/// <summary>
		/// If one of these lookups yields null, its readers fall back to Price.undefinedInt or to
		/// the base reference field.
		/// </summary>
		private static readonly ActiveField s_fastVsFullAField = StandardActiveFields.GetActiveFieldForName("Ensemble Member Fast vs Full");
		private static readonly ActiveField s_utcForecastDateTime = StandardActiveFields.GetActiveFieldForName("Valid Date Time of Day (UTC)");
		private static readonly ActiveField s_interpolated = StandardActiveFields.GetActiveFieldForName("Interpolated Value");
		private static bool s_addDummySupportForPercentComplete = false;
		private static bool s_add_1_HourOffsetToHourlyIntervalStartOnlyForDWMAggregations = false;

		// For requests
		private static int sNumOfBarsPerRequest = M_DEFAULT_NUM_OF_BARS_PER_REQUEST;

		/// <summary>
		///  Hourly and daily informative field pairs, separated by "@@@".
		/// </summary>
		private static string s_hourlyDailyNontickInformativeFieldPair = "";
		/// <summary>
		/// Pattern-to-helper-field maps shared by all series; AdditionalInitialization fills them
		/// and ExtractInformationHelperFieldFor reads them.
		/// </summary>
		private static readonly IDictionary<string, TimeSeriesField> s_hourlyNonTickFieldPair = new Dictionary<string, TimeSeriesField>();
		private static readonly IDictionary<string, TimeSeriesField> s_dailyNonTickFieldPair = new Dictionary<string, TimeSeriesField>();
		private static bool s_onlyDailyFieldsActiveIfPercentCompleteConditionFilterIsDefined = false;

		/// <summary>
		/// Holds the per-record values from CreatePreUpdateRecordStaticData; interpolated is true
		/// only for a read value of exactly 1, so an undefined read counts as false.
		/// </summary>
		private class WeatherPreUpdateRecordStaticData : PreUpdateRecordStaticData
		{
			private readonly McFlexWeatherTimeSeries outerInstance;

			public readonly double myPercentComplete;
			public readonly int myFastVsFull;
			public readonly FlexEnum.FieldTimeResolution myFieldTimeResolution;
			public readonly bool myInterpolated;

			public WeatherPreUpdateRecordStaticData(McFlexWeatherTimeSeries outerInstance, double pc, int fvf, FlexEnum.FieldTimeResolution fieldTimeResolution, int interpolated)
			{
				this.outerInstance = outerInstance;
				myPercentComplete = pc;
				myFastVsFull = fvf;
				myFieldTimeResolution = fieldTimeResolution;
				myInterpolated = interpolated == 1;
			}

			public override string ToString()
			{
				return "PC: " + myPercentComplete + ", FvsF: " + myFastVsFull + ", fldTimeRes: " + myFieldTimeResolution + ", interpolated: " + myInterpolated;
			}
		}

		private HashSet<ActiveField> myChangedFields = new HashSet<ActiveField>();
		private IDictionary<ActiveField, UnitInfo> myFieldsToUnitMap = new Dictionary<ActiveField, UnitInfo>();
		private flexdatadictionary.FlexExchange myTickExchange = null;
		private bool myIsUsingIntervalStartOrEnd = false;
		/// <summary>
		/// Starts at -1 and is overwritten with each record's interval type by
		/// ProcessChangedFields; the later per-record steps read it.
		/// </summary>
		private int myIntervalTypeValue = -1;
		/// <summary>
		/// Fixed in the constructor by whether a condition filter was given; it gates fast vs full
		/// values and the percent complete field rules.
		/// </summary>
		private readonly bool myHasFilterCondition;

		private const int M_DEFAULT_NUM_OF_BARS_PER_REQUEST = 125;

		/// <summary>
		/// Optional additional weather filter.
		/// </summary>
		private readonly TickConditionWeatherFilter myAdditionalWeatherFilter;


	}

}
