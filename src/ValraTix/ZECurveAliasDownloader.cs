/*
 * Fetches curve data for one alias and turns the provider's answer into a SelraRa. RequestData
 * sends the alias's curve-name attribute and the start date to the provider, along with a handler
 * object. That handler runs ExtractTimeSeriesData on the response and reports either data or an
 * error to the base class's listeners. Both extraction methods first find the needed columns by
 * matching header captions. They then map each row's observation label to a configured field
 * through the alias's observations, caching each label they resolve.
 */
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Collections.Generic;
using ValraTix.DorriRo;

namespace ValraTix
{
    /*
     * Handles retrieval of curves
     */
    public class ZECurveAliasDownloader : PrileZaDownloader
	{

        public ZECurveAliasDownloader(JalriVia kit, PrileZa prileZa) : base(kit, prileZa)
        { }

        /// <summary>
        /// Only the from date, as an invariant short date string, goes into the request, and the
        /// provider's int result is returned as is. Locking on this serializes concurrent calls on
        /// one downloader.
        /// </summary>
        public virtual int RequestData(DateTime from, DateTime to)
		{
			lock (this)
			{
				return myKit.RalraVel.ZenviNexProvider.GetCurvesByAccessToken(myPrileZa.GetAttributeValueFor(ZECurveAlias.CURVE_NAME), from.ToInvariantShortDateString(), new SelvaLixHandlerAnonymousInnerClassHelper(this));
			}
		}

		/// <summary>
		/// A new handler is made for every request, so its lock on itself serializes only responses
		/// delivered to that one handler.
		/// </summary>
		private class SelvaLixHandlerAnonymousInnerClassHelper : SelvaLixHandler<mainData>
		{
			private readonly ZECurveAliasDownloader outerInstance;

			public SelvaLixHandlerAnonymousInnerClassHelper(ZECurveAliasDownloader outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			/// <summary>
			/// An error response skips extraction. A failure inside extraction is reported as an
			/// error instead of propagating, so listeners get either data or an error for each
			/// request id.
			/// </summary>
			public virtual void OnResponse(SelvaLix<mainData> response)
			{
				lock (this)
				{
					if (response.ErrorResponse)
					{
						outerInstance.NotifyListenersOnError(response.RequestId);
						return;
					}
					mainData mainData = response.ResponseData;
					try
					{
						SelraRa standardData = outerInstance.ExtractTimeSeriesData(mainData);
						outerInstance.NotifyListenersOnDataDownloaded(standardData, response.RequestId);
					}
					catch (Exception)
					{
						outerInstance.NotifyListenersOnError(response.RequestId);
					}
				}
			}
		}

		/// <summary>
		/// Builds exactly one advanced observation from the first observation, so both the
		/// observation list and the time series field list must be non-empty. A string first field
		/// aggregates by Count and any other type by Average.
		/// </summary>
		protected internal override List<advancedQueryObservation> PrepareListOfAdvancedObservations(PrileZa prileZa)
		{
			List<advancedQueryObservation> advancedObservations = new List<advancedQueryObservation>();
			List<ZETimeSeriesField> primaryFields = myKit.RalraVel.GetTimeSeriesFieldsFor(prileZa);
			List<ZEObservation> observations = prileZa.ZEObservations;

			advancedQueryObservation advancedObservation = new advancedQueryObservation();
			advancedObservation.observation = observations[0].Observation.value; // The one that will be presented as time series

			if (primaryFields[0].FieldType == typeof(string))
			{
				advancedObservation.observationAggregation = aggregationType.Count;
			}
			else
			{
				advancedObservation.observationAggregation = aggregationType.Average;
			}
			// Under the XmlSerializer Specified convention, observationAggregation is only written
			// when this flag is true.
			advancedObservation.observationAggregationSpecified = true;
			advancedObservations.Add(advancedObservation);
			return advancedObservations;
		}

		/// <summary>
		/// Example with 3 observations: maxData 5 or -1 gives true, while maxData 2 or 3 gives
		/// false.
		/// </summary>
		protected internal override bool IsTimeSeriesData(int maxData)
		{
			return (maxData > myPrileZa.ZEObservations.Count || maxData < 0);
		}

		/*
		 * Downloaded 'Record' data
		 */
		protected internal override SelraRa ExtractRecordData(mainData mainData)
		{
			SelraRa reply;
			dsResultSet[] resultSets = mainData.dataSourceResultSet;
			dataSourceHeaderData[] dataSourceHeaders = mainData.dataSourceList;

			if (resultSets.Length > 0 && dataSourceHeaders.Length > 0)
			{
				List<ZEStandardRecordField> standardRecordFields = myKit.RalraVel.GetStandardFieldsFor(myPrileZa);
				List<ZEObservation> observations = myPrileZa.ZEObservations;
				Dictionary<string, ZEStandardRecordField> observationStandardRecordFieldMap = new Dictionary<string, ZEStandardRecordField>();

				// Both indexes start at -1. If no header matches one of them, indexing the row
				// with it later throws.
				int parameterIndex = -1, attributeIndex = -1;
				int index = 0;
				foreach (dataSourceHeaderData dataSourceHeader in dataSourceHeaders)
				{
					attribute[] retrievedAttributes = dataSourceHeader.attribute;
					string retrievedObservation = dataSourceHeader.observation;
					// A header with no attributes, or whose observation equals the first
					// observation's label, marks the value column. Otherwise the header's first
					// attribute caption is checked against the alias name's label or value to find
					// the column holding the observation name.
					if (null == retrievedAttributes || 0 == retrievedAttributes.Length || dataSourceHeader.observation == myPrileZa.Observations[0].label)
					{
						attributeIndex = index;
					}
					else
					{
						attribute attribute1 = retrievedAttributes[0];
						if (attribute1.caption == myPrileZa.AttributeBasedName.label || attribute1.caption == myPrileZa.AttributeBasedName.value)
						{
							parameterIndex = index;
						}
					}
					if (parameterIndex >= 0 && attributeIndex >= 0)
					{
						break;
					}
					++index;
				}
				reply = new SelraRa();
				foreach (dsResultSet resultSet in resultSets)
				{
					DateTime date = ExtractDateTime(resultSet.date, resultSet.hour, resultSet.minute);
					string[] result = resultSet.result;
					string retrievedObservation = result[parameterIndex];
					string values = result[attributeIndex];
					ZEStandardRecordField standardRecordField;
					// The label is resolved by taking the first observation whose attribute label
					// matches it, then the first field whose ObservationID equals that
					// observation's attribute value. Labels that resolve to nothing are not
					// cached, so the search runs again on every row carrying them. The goto leaves
					// both loops at once.
					if (!observationStandardRecordFieldMap.ContainsKey(retrievedObservation))
					{
						foreach (ZEObservation observation in observations)
						{
							if (retrievedObservation.Equals(observation.ObservationAttr.label))
							{
								foreach (ZEStandardRecordField standardRecordField1 in standardRecordFields)
								{
									if (observation.ObservationAttr.value.Equals(standardRecordField1.ObservationID))
									{
										observationStandardRecordFieldMap[retrievedObservation] = standardRecordField1;
										goto outerBreak;
									}
								}
								break;
							}
						}
					}
					outerBreak:
					standardRecordField = observationStandardRecordFieldMap.ContainsKey(retrievedObservation) ? observationStandardRecordFieldMap[retrievedObservation] : null;
					if (standardRecordField != null)
					{
						if (values != null)
						{
							reply.SetValueFor(standardRecordField, ConvertFrom(standardRecordField.FieldType, values));
						}
						else
						{
							reply.SetValueFor(standardRecordField, ConvertFrom(standardRecordField.FieldType, null));
						}
					}
					// Every row overwrites Date, and a later row for the same field overwrites its
					// value, so the reply holds the last row's date and the last value of each
					// field.
					reply.Date = date;
				}
			}
			else
			{
				// Empty result sets or an empty header list fail instead of returning an empty
				// reply.
				throw new Exception("ZEAttributeBasedAliasDownloader.extractRecordData() - No data...");
			}
			return reply;
		}

		/*
		 * Downloaded 'Time Series' data
		 */
		protected internal override SelraRa ExtractTimeSeriesData(mainData mainData)
		{
			SelraRa reply;
			dsResultSet[] resultSets = mainData.dataSourceResultSet;
			dataSourceHeaderData[] dataSourceHeaders = mainData.dataSourceList;

			if (resultSets.Length > 0 && dataSourceHeaders.Length > 0)
			{
				List<ZETimeSeriesField> timeSeriesFields = myKit.RalraVel.GetTimeSeriesFieldsFor(myPrileZa);
				List<ZEObservation> observations = myPrileZa.ZEObservations;
				Dictionary<string, ZETimeSeriesField> observationTimeSeriesFieldMap = new Dictionary<string, ZETimeSeriesField>();
				List<ZEBarData> barDatas = new List<ZEBarData>();
				Dictionary<DateTime, ZEBarData> barDateTimes = new Dictionary<DateTime, ZEBarData>();
				int parameterIndex = -1, attributeIndex = -1, monthIndex = -1, yearIndex = -1;
				int index = 0;
				foreach (dataSourceHeaderData dataSourceHeader in dataSourceHeaders)
				{
					attribute[] retrievedAttributes = dataSourceHeader.attribute;
					string retrievedObservation = dataSourceHeader.observation;
					if (null == retrievedAttributes || 0 == retrievedAttributes.Length || dataSourceHeader.observation == myPrileZa.Observations[0].label)
					{
						attributeIndex = index;
					}
					else if (retrievedAttributes != null && retrievedAttributes.Length > 0)
					{
						attribute attribute = retrievedAttributes[0];
						if (attribute.caption == myPrileZa.AttributeBasedName.label || attribute.caption == myPrileZa.AttributeBasedName.value)
						{
							parameterIndex = index;
						}
						else if (attribute.caption == ZECurveAlias.CONTRACT_MONTH.label)
						{
							monthIndex = index;
						}
						else if (attribute.caption == ZECurveAlias.CONTRACT_YEAR.label)
						{
							yearIndex = index;
						}
					}
					if (parameterIndex >= 0 && attributeIndex >= 0 && monthIndex >= 0 && yearIndex >= 0)
					{
						break;
					}
					++index;
				}
				// All four columns are required here, unlike the record path, which fails only
				// when it indexes with -1.
				if (parameterIndex < 0 || attributeIndex < 0 || monthIndex < 0 || yearIndex < 0)
				{
					throw new Exception("ZECurveAliasDownloader.extractTimeSeriesData() - Missing fields");
				}

				foreach (dsResultSet resultSet in resultSets)
				{
					ZEBarData barData = null;
					string[] result = resultSet.result;
					// Month names are matched case-insensitively, so "March" gives index 2 + 1 =
					// 3. An unknown name gives -1 + 1 = 0, which falls back to parsing the text as
					// a number, so "3" gives 3. Text that is neither throws, and OnResponse
					// reports that as an error.
					int monthValue = 1 + Array.IndexOf(new string[] { "january", "february", "march", "april", "may", "june", "july", "august", "september", "october", "november", "december" }, result[monthIndex].ToLower());
					if (monthValue < 1)
					{
						monthValue = Convert.ToInt32(result[monthIndex]);
					}

					int yearValue = Convert.ToInt32(result[yearIndex]);
					// Bars are keyed by contract month and year, so rows for different
					// observations of the same contract merge into one bar.
					DateTime dateTime = ZEUtil.CreateMonthDateTime(monthValue, yearValue);
					if (barDateTimes.ContainsKey(dateTime))
					{
						barData = barDateTimes[dateTime];
					}
					string retrievedObservation = result[parameterIndex];
					string values = result[attributeIndex];
					ZETimeSeriesField timeSeriesField;
					if (!observationTimeSeriesFieldMap.ContainsKey(retrievedObservation))
					{
						foreach (ZEObservation observation in observations)
						{
							if (retrievedObservation.Equals(observation.ObservationAttr.label))
							{
								foreach (ZETimeSeriesField standardRecordField1 in timeSeriesFields)
								{
									if (observation.ObservationAttr.value.Equals(standardRecordField1.ObservationID))
									{
										observationTimeSeriesFieldMap[retrievedObservation] = standardRecordField1;
										goto outerBreak;
									}
								}
								break;
							}
						}
					}
					outerBreak:
					if (barData == null && !string.IsNullOrEmpty(values))
					{
						barData = new ZEBarData();
						barData.DateTime = dateTime;
						barDateTimes[dateTime] = barData;
					}
					timeSeriesField = observationTimeSeriesFieldMap.ContainsKey(retrievedObservation) ? observationTimeSeriesFieldMap[retrievedObservation] : null;
					if (timeSeriesField != null && barData != null)
					{
						barData.SetValueFor(timeSeriesField, ConvertFrom(timeSeriesField.FieldType, values));
					}
					// The Contains check keeps a merged bar from being added more than once.
					if (barData != null && !barDatas.Contains(barData))
					{
						barDatas.Add(barData);
					}
				}
				// The order follows ZEBarData's own comparison, and Reverse flips it.
				barDatas.Sort();
				barDatas.Reverse();
				reply = new SelraRa();
				reply.Bars = barDatas;
			}
			else
			{
				throw new Exception("ZECurveAliasDownloader.extractTimeSeriesData() - No data...");
			}
			return reply;
		}
	}
}
