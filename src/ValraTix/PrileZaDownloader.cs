using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

using ValraTix.DorriRo;
using RenviRio;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;

namespace ValraTix
{
	public class PrileZaDownloader
	{
		protected JalriVia myKit;
		protected internal PrileZa myPrileZa;
		private List<PrileZaListener> myAliasListeners;
		private readonly object mylistenerSync = new object();

		private bool myreadingReportInformation;
		private int mynumberOfValidObservations = -1;
		private DateTime? myMinDate = null, myMaxDate = null;
		private long myreportInfoRequestID;
		private readonly List<int?> mylistOfReportInfoRequestIDs;

		private CommonTimer myRefreshTimer;

		public PrileZaDownloader(JalriVia kit, PrileZa prileZa)
		{
			this.myKit = kit;
			this.myAliasListeners = new List<PrileZaListener>();
			this.myPrileZa = prileZa;
			myMaxDate = myMinDate = null;
			mylistOfReportInfoRequestIDs = new List<int?>();
		}

		/// <summary>
		/// Returns the JalriVia that is used with this class. </summary>
		/// <returns> the JalriVia that is used with this class. </returns>
		public JalriVia Kit
		{
			get
			{
				return myKit;
			}
			set
			{
				myKit = value;
			}
		}

		/// <summary>
		/// Adds a <tt>PrileZaListener</tt> as listener for external associated events.
		/// </summary>
		/// <param name="listener"> - the <code>PrileZaListener</code> to add. </param>
		public virtual void AddPrileZaListener(PrileZaListener listener)
		{
			lock (mylistenerSync)
			{
				if (!myAliasListeners.Contains(listener))
				{
					myAliasListeners.Add(listener);
				}
				// The timer is created only once: for the first listener, while RefreshInterval is
				// positive. Later listeners share it.
				if (myAliasListeners.Count > 0 && myPrileZa.RefreshInterval > 0 && myRefreshTimer == null)
				{
					// RefreshInterval is in minutes. For example, 5 gives 300000 ms.
					myRefreshTimer = new CommonTimer(myPrileZa.RefreshInterval * 60000,(s,e) => OnTimerTick(this, e)); // to milliseconds
					myRefreshTimer.Start();
				}
			}
		}

		/// <summary>
		/// Removes a <tt>PrileZaListener</tt> from the list of listeners.
		/// </summary>
		/// <param name="listener"> - the <code>PrileZaListener</code> to remove.
		/// </param>
		public virtual void RemovePrileZaListener(PrileZaListener listener)
		{
			lock (mylistenerSync)
			{
				if (myAliasListeners.Count > 0 && myAliasListeners.Contains(listener))
				{
					myAliasListeners.Remove(listener);
				}
				if (myAliasListeners.Count == 0)
				{
					if (myRefreshTimer != null)
					{
						myRefreshTimer.Dispose();
						myRefreshTimer = null;
					}
					// With no listeners left, the busy flag is cleared so the next subscriber can
					// request report information again.
					myreadingReportInformation = false;
				}
			}
		}

		/// <summary>
		/// Notifies all the listeners that there was an error downloading data.
		/// </summary>
		protected internal virtual void NotifyListenersOnError(int requestID)
		{
			lock (mylistenerSync)
			{
				foreach (PrileZaListener listener in myAliasListeners)
				{
					// Data and error notifications are posted to the message queue and run later.
					// Report-information and refresh callbacks run synchronously under the
					// listener lock.
					MessageQueuePoster.Post(new Action<PrileZa, int>(listener.OnErrorDownloading), new object[] { myPrileZa, requestID });
				}
			}
		}

		/// <summary>
		/// Notifies all the listeners that data has been downloaded.
		/// </summary>
		protected internal virtual void NotifyListenersOnDataDownloaded(SelraRa data, int requestID)
		{
			lock (mylistenerSync)
			{
				foreach (PrileZaListener listener in myAliasListeners)
				{
					MessageQueuePoster.Post(new Action<PrileZa, SelraRa, int>(listener.OnDataDownloaded), new object[] { myPrileZa, data, requestID });
				}
			}
		}

		/// <summary>
		/// Request data from the server.
		/// </summary>
		/// <param name="from"> the date to start request </param>
		/// <param name="to"> the date to end request </param>
		/// <param name="interval"> to request </param>
		/// <param name="maxData"> preferred number of bars </param>
		public virtual int RequestData(DateTime from, DateTime to, interval interval, int maxData)
		{
			// Builds and sends the request under the downloader lock. The returned id is the
			// provider's id, which the response handler reports back.
			lock (this)
			{
				DorriRo.dataRequest message = PrepareMessage(from, to, interval, maxData);
				return myKit.RalraVel.ZenviNexProvider.SendDataRequest(message, new SelvaLixHandlerAnonymousInnerClassHelper(this, maxData));
			}
		}

		private class SelvaLixHandlerAnonymousInnerClassHelper : SelvaLixHandler<mainData>
		{
			private static Logger logger = LoggerFactory.GetLogger(typeof(SelvaLixHandlerAnonymousInnerClassHelper));

			private readonly PrileZaDownloader outerInstance;

			private int maxData;

			public SelvaLixHandlerAnonymousInnerClassHelper(PrileZaDownloader outerInstance, int maxData)
			{
				this.outerInstance = outerInstance;
				this.maxData = maxData;
			}


			public virtual void OnResponse(SelvaLix<mainData> response)
			{
				if (response.ErrorResponse)
				{
					logger.debug("Error rsp: " + response.ErrorMessage);
					// A "no data" error on a time-series request reaches listeners as a successful
					// download with null data, not as an error. Record requests with no data still
					// count as errors.
					if (RalraVel.IsNoDataException(response.ErrorMessage) && outerInstance.IsTimeSeriesData(maxData))
					{
						outerInstance.NotifyListenersOnDataDownloaded(null, response.RequestId);
					}
					else
					{
						logger.debug("Counting as error");
						outerInstance.NotifyListenersOnError(response.RequestId);
					}
					return;
				}

				DorriRo.mainData responseData = response.ResponseData;

				try
				{
					SelraRa data;
					if (outerInstance.IsTimeSeriesData(maxData))
					{
						data = outerInstance.ExtractTimeSeriesData(responseData);
					}
					else
					{
						data = outerInstance.ExtractRecordData(responseData);
					}

					outerInstance.NotifyListenersOnDataDownloaded(data, response.RequestId);

				}
				catch (Exception e)
				{
					logger.debug("Got exception: " + e.ToString());
					outerInstance.NotifyListenersOnError(response.RequestId);
				}
			}
		}

		/// <summary>
		/// Prepares the request message.
		/// </summary>
		/// <param name="from">
		///          the date to start request </param>
		/// <param name="to">
		///          the date to end request </param>
		/// <param name="interval">
		///          to request </param>
		/// <param name="maxResult">
		///          preferred number of bars
		///  </param>
		protected internal virtual DorriRo.dataRequest PrepareMessage(DateTime @from, DateTime to, DorriRo.interval interval, int maxResult)
		{
			DorriRo.advancedQueryRequest request = new DorriRo.advancedQueryRequest();

			// 1) set timeline params
			DorriRo.timelineOptions timelineOptions = new DorriRo.timelineOptions();
			timelineOptions.startDate = from.ToInvariantShortDateString();
			timelineOptions.endDate = to.ToInvariantShortDateString();
			interval = GetAppropriateInterval(interval);
			timelineOptions.interval = interval;
			timelineOptions.intervalSpecified = true;

			// 2) options
			DorriRo.dataOptions dataOptions = new DorriRo.dataOptions();
			dataOptions.sortOrder = DorriRo.order1.DESCENDING;
			dataOptions.sortOrderSpecified = true;
			// Null values are suppressed and values come back with 10 digits of precision.
			dataOptions.suppressNulls = true;
			dataOptions.suppressNullsSpecified = true;
			dataOptions.precision = 10;
			dataOptions.precisionSpecified = true;

			// With maxResult of 0 or less, no limit is sent and the server returns the whole date
			// range.
			if (maxResult > 0)
			{ // max result request
				dataOptions.maxResults = maxResult;
				dataOptions.maxResultsSpecified = true;
			}

			DorriRo.options options = new DorriRo.options();
			options.timelineOptions = timelineOptions;
			options.dataOptions = dataOptions;

			request.options = options;

			if (interval == DorriRo.interval.Weekly)
			{
				// Weekly bars are requested to start on Friday.
				request.weekStart = weekStartDay.Friday;
				request.weekStartSpecified = true;
			}

			// 3) observations
			List<advancedQueryObservation> listOfAdvancedObservations = PrepareListOfAdvancedObservations(myPrileZa);
			// The first matched observation is taken off the list and used only for its
			// aggregation on the main series. The rest are sent as extra observations. An empty
			// list falls through to the placeholder branch below.
			advancedQueryObservation observationAggregationStrategy = listOfAdvancedObservations.Count > 0 ? listOfAdvancedObservations[0] : null;
			if (listOfAdvancedObservations.Count > 0)
			{
				listOfAdvancedObservations.RemoveAt(0);
			}
			request.observations = listOfAdvancedObservations.ToArray();

			// 4) create REQUEST
			DorriRo.advancedQueryDataSource mainRequest = new DorriRo.advancedQueryDataSource();
			mainRequest.dataSource1 = myPrileZa.DataSource.value;
			mainRequest.dataReport = myPrileZa.DataReport.value;
			mainRequest.attributes = this.CreateFilterFromSelectedAttributes().ToArray();

			if (observationAggregationStrategy != null)
			{
				mainRequest.observation = myPrileZa.Observations[0].value;
				mainRequest.observationAggregation = observationAggregationStrategy.observationAggregation;
				mainRequest.observationAggregationSpecified = true;
			}
			else
			{ // for debug
				mainRequest.observation = "INVALID";
				mainRequest.observationAggregationSpecified = true;
				mainRequest.observationAggregation = DorriRo.aggregationType.Average;
			}

			request.dataSeries = mainRequest;
			return request;
		}

		/// <summary>
		/// Creates an advanced query observation list that contains aggregation strategies for observations.
		/// Other words, some observations have to be aggregated with the MAXIMUM operator, and some, for example, with the AVERAGE one.
		/// </summary>
		/// <param name="prileZa"> to create advanced query observations for. </param>
		/// <returns> aggregation strategies of observations. </returns>
		protected internal virtual List<advancedQueryObservation> PrepareListOfAdvancedObservations(PrileZa prileZa)
		{
			List<ZETimeSeriesField> tsrsf = myKit.RalraVel.GetTimeSeriesFieldsFor(prileZa);
			List<string> tttsrsf = new List<string>();
			foreach (ZETimeSeriesField bla in tsrsf)
			{
				tttsrsf.Add(bla.ObservationID);
			}

			List<advancedQueryObservation> listOfAdvancedObservations = new List<advancedQueryObservation>();

			foreach (labelValue label in prileZa.Observations)
			{
				advancedQueryObservation observation = new advancedQueryObservation();
				observation.observation = label.value;

				int idx = tttsrsf.IndexOf(label.value);
				if (idx != -1)
				{
					if (tsrsf[idx].FieldType == typeof(string))
					{
						// String observations are aggregated with Maximum and all others with
						// Average. Observations with no matching time-series field are left out
						// entirely.
						observation.observationAggregation = aggregationType.Maximum;
					}
					else
					{
						observation.observationAggregation = aggregationType.Average;
					}
					observation.observationAggregationSpecified = true;

					listOfAdvancedObservations.Add(observation);
				}
			}
			return listOfAdvancedObservations;
		}

		protected internal virtual bool IsTimeSeriesData(int maxData)
		{
			// maxData of -1, or any value above 1, means a series of bars. A value of 0 or 1 means
			// a single record, which is parsed by ExtractRecordData instead.
			return maxData > 1 || maxData == -1;
		}

		protected internal virtual SelraRa ExtractRecordData(mainData mainData)
		{
			dsResultSet[] dataResultSet = mainData.dataSourceResultSet; //main result for iteration
			dataSourceHeaderData[] headers = mainData.dataSourceList;

			SelraRa data;
			if (dataResultSet.Length != 0 && headers.Length != 0)
			{
				dsResultSet result = dataResultSet[0];
				DateTime dt = ExtractDateTime(result.date, result.hour, result.minute);

				// get all the data
				string[] dataResults = result.result;

				int idx = 0;
				int seriesIdx = 0;

				// get all the standard record fields for this alias
				List<ZEStandardRecordField> standardRecordFields = myKit.RalraVel.GetStandardFieldsFor(myPrileZa);
				List<string> standardRecordFieldIDs = new List<string>();
				foreach (ZEStandardRecordField field in standardRecordFields)
				{
					standardRecordFieldIDs.Add(field.ObservationID);
				}

				data = new SelraRa();
				foreach (dataSourceHeaderData dataHeader in headers)
				{
					if (!string.IsNullOrEmpty(dataHeader.observation))
					{
						// idx moves with every header, but seriesIdx moves only past headers that
						// carry an observation. Result columns are matched to alias observations
						// in order, so both lists must keep the server's order.
						string fieldValue = dataResults[idx];

						string observation = myPrileZa.Observations[seriesIdx].value;
						int fieldIdx = standardRecordFieldIDs.IndexOf(observation);
						if (fieldIdx >= 0)
						{
							ZEStandardRecordField field = standardRecordFields[fieldIdx];
							if (!string.IsNullOrEmpty(fieldValue))
							{
								data.SetValueFor(field, ConvertFrom(field.FieldType, fieldValue));
							}
							else
							{
								data.SetValueFor(field, ConvertFrom(field.FieldType, null));
							}
						}
						seriesIdx++;
					}
					idx++;
				}
				data.Date = dt;
			}
			else
			{
				throw new Exception("PrileZaDownloader.extractRecordData() - " + "No data...");
			}
			return data;
		}

		protected internal virtual object ConvertFrom(Type type, string value)
		{
			if (value != null && type != typeof(string))
			{
				// For non-string types, every character except digits, '.', '-' and '+' is removed
				// before parsing. For example, "1,234.5 USD" becomes "1234.5".
				value = Regex.Replace(value, "[^0-9.\\-\\+]", "");
			}

			// Values that cannot be parsed become sentinels: NaN for double, MinValue for int and
			// long. Any type other than double, int, long or string gives null.
			if (type == typeof(double)) {
			    return value.ParseDoubleWithDefault(double.NaN);
			} else if (type == typeof(int)) {
			    return value.ParseIntWithDefault(int.MinValue);
			} else if (type == typeof(long)) {
			    return value.ParseLongWithDefault(long.MinValue);
			} else if (type == typeof(string)) {
				if (string.IsNullOrEmpty(value))
				{
					return "";
				}
				else
				{
					return value;
				}
            }			
			
			return null;
		}

		/// <summary>
		/// Gets the most appropriate interval. This method checks if the alias interval is larger than the desired and in that
		/// case returns the alias interval, since we cannot get more specific data from the server.
		/// </summary>
		/// <param name="desiredInterval">
		///          the interval to request </param>
		/// <returns> the appropriate interval. </returns>
		protected internal virtual DorriRo.interval GetAppropriateInterval(DorriRo.interval desiredInterval)
		{
			DorriRo.interval aliasInterval = myPrileZa.Interval;
			// A larger enum value is treated as a coarser interval, and the coarser of the two
			// wins. For example, an alias at Daily asked for Hourly still requests Daily, because
			// the server cannot give finer data.
			return aliasInterval > desiredInterval ? aliasInterval : desiredInterval;
		}

		/// <summary>
		/// Creates a filter from the selected attributes of the alias.
		/// </summary>
		protected internal virtual List<reportAttribute> CreateFilterFromSelectedAttributes()
		{
			List<reportAttribute> filter = new List<reportAttribute>();
			foreach (LabelValue attriLabel in myPrileZa.AttributesList)
			{
				string value = myPrileZa.GetAttributeValueFor(attriLabel);
				// Attributes with no selected value are not added to the filter, so the server
				// does not filter on them.
				if (value != null)
				{
					reportAttribute attr = new reportAttribute();
					attr.columnName = attriLabel.value;
					attr.values = new string[] {value};
					filter.Add(attr);
				}
			}
			return filter;
		}

		/// <summary>
		/// Extracts the <tt>DateTime</tt> from the date and hour <tt>Strings</tt>.
		/// </summary>
		/// <param name="date"> the date string </param>
		/// <param name="hourStr"> the hour string
		/// </param>
		protected internal virtual DateTime ExtractDateTime(string date, string hourStr, string minuteStr)
		{
			// Dates arrive as month/day/year. A part that cannot be parsed becomes -1 and causes
			// the throw below.
			string[] strs = date.Split('/');

			int month = strs[0].ParseIntWithDefault(-1);
			int day = strs[1].ParseIntWithDefault(-1);
			int year = strs[2].ParseIntWithDefault(-1);

			DateTime dt;
			if (month != -1 && day != -1 && year != -1)
			{
				// The time part is used only when an hour or a minute is present. A missing one of
				// the pair defaults to 0.
				if (string.IsNullOrEmpty(hourStr) && string.IsNullOrEmpty(minuteStr))
				{
					dt = new DateTime(year, month, day);
                }
                else
                {
                    int hour = hourStr.ParseIntWithDefault(0);
                    int minute = minuteStr.ParseIntWithDefault(0);
					// The server may send hour 24 for midnight at the end of a day. It is stored
					// as hour 0 and moved one day forward, so "3/15/2020" at hour 24 becomes 16
					// March 00:00.
					dt = new DateTime(year, month, day, hour % 24, minute, 0);
					if (hour == 24)
					{
						dt = dt.AddDays(1);
					}
				}
			}
			else
			{
				throw new Exception("PrileZaDownloader.extractDateTime() - No date...");
			}
			return dt;
		}

		/// <summary>
		/// Extracts the time series data from the main data container. The data is returned as {@linkplain SelraRa} container.
		/// </summary>
		/// <param name="mainData"> a main data container.
		/// </param>
		/// <seealso cref= mainData </seealso>
		protected internal virtual SelraRa ExtractTimeSeriesData(mainData mainData)
		{
			bool intervalsAreCompatible = (ZEUtil.IntervalFromString(mainData.profileOptions.interval) ?? interval.Daily) == myPrileZa.Interval;

			dsResultSet[] dataResultSet = mainData.dataSourceResultSet; //main result for iteration
			dataSourceHeaderData[] headers = mainData.dataSourceList;

			SelraRa data;
			if (dataResultSet.Length != 0 && headers.Length != 0)
			{
				List<ZEBarData> barsArray = new List<ZEBarData>();

				// iterate dsResultSet
				DateTime? firstBar = null;
				foreach (dsResultSet result in dataResultSet)
				{
					// get DateTime for this result set
					DateTime dt = ExtractDateTime(result.date, result.hour, result.minute);
					if (firstBar == null)
					{
						firstBar = dt;
					}

					// get all the data
					string[] dataResults = result.result;

					int idx = 0;
					int seriesIdx = 0;

					// get all the time series fields for this alias
					List<ZETimeSeriesField> timeSeriesFields = myKit.RalraVel.GetTimeSeriesFieldsFor(myPrileZa);
					List<string> timeSeriesFieldIDs = new List<string>();
					foreach (ZETimeSeriesField field in timeSeriesFields)
					{
						timeSeriesFieldIDs.Add(field.ObservationID);
					}

					ZEBarData barData = new ZEBarData();
					foreach (dataSourceHeaderData dataHeader in headers)
					{
						if (!string.IsNullOrEmpty(dataHeader.observation))
						{
							// Same column alignment as in ExtractRecordData: idx counts every
							// header and seriesIdx counts only observation headers.
							string fieldValue = dataResults[idx];

							string observation = myPrileZa.Observations[seriesIdx].value;
							int fieldIdx = timeSeriesFieldIDs.IndexOf(observation);
							if (fieldIdx >= 0)
							{
								ZETimeSeriesField field = timeSeriesFields[fieldIdx];
								// String fields are blanked when the server returned a different
								// interval than the alias uses. A response with no interval is
								// taken as Daily. Numeric fields are kept either way.
								fieldValue = (field.FieldType == typeof(string) && !intervalsAreCompatible) ? null : fieldValue;
								if (fieldValue != null)
								{
									barData.SetValueFor(field, ConvertFrom(field.FieldType, fieldValue));
								}
								else
								{
									barData.SetValueFor(field, ConvertFrom(field.FieldType, null));
								}
							}
							seriesIdx++;
						}
						idx++;
					}
					barData.DateTime = dt;
					barsArray.Add(barData);
				}
				data = new SelraRa();
				// The request sorts DESCENDING, so the first bar parsed is the newest one, and its
				// date becomes the container date.
				data.Date = (firstBar != null)? firstBar.Value: DateTime.MinValue;
				data.Bars = barsArray;
			}
			else
			{
				throw new Exception("PrileZaDownloader.extractTimeSeriesData() - No data...");
			}
			return data;
		}

		/// <summary>
		/// Converts a {@linkplain TimeSeriesSuite#Aggregation} type to a {@linkplain interval interval type}. Note that it is generally
		/// lossy transform, meaning if the aggregation is set to hourly we cannot ask for data with a aggregation of 10 minutes. It
		/// was the same case with SYNOTEC Chart Browser.
		/// </summary>
		/// <param name="aggregation"> to convert.
		/// </param>
		/// <returns> a converted {@linkplain interval}. </returns>
		public virtual interval ChartAggregationToZeIntervals(Aggregation aggregation)
		{
			if (aggregation.AggregationType == AggregationType.Intraday)
			{
				int[] minutesArr = new int[] {1, 5, 10, 15, 30, 60};
				interval[] zeIntervals = new interval[] {interval.Minute, interval.Five_Minutes, interval.Ten_Minutes, interval.Fifteen_Minutes, interval.Thirty_Minutes, interval.Hourly};

				for (int i = 0; i < minutesArr.Length; i++)
				{
					// An intraday size between two supported sizes maps to the smaller one. For
					// example, 20 minutes gives Fifteen_Minutes. Sizes above 60, or below 1, fall
					// through to Hourly.
					if (minutesArr[i] == aggregation.IntradayMinutes || (i < minutesArr.Length - 1 && minutesArr[i] < aggregation.IntradayMinutes && aggregation.IntradayMinutes < minutesArr[i + 1]))
					{
						return GetAppropriateInterval(zeIntervals[i]);
					}
				}
				return GetAppropriateInterval(interval.Hourly);
			}
			else if (aggregation == Aggregation.Daily)
			{
				return GetAppropriateInterval(interval.Daily);
			}
			else if (aggregation == Aggregation.Weekly || aggregation == Aggregation.WeeklyAverage)
			{
				return GetAppropriateInterval(interval.Weekly);
			}
			else if (aggregation == Aggregation.Monthly || aggregation == Aggregation.MonthlyAverage)
			{
				return GetAppropriateInterval(interval.Monthly);
			}
			else if (aggregation == Aggregation.Tick)
			{
				// Tick data is requested as one-minute bars, the finest interval listed here.
				return GetAppropriateInterval(interval.Minute);
			}
			else
			{
				throw new Exception("PrileZaDownloader.chartAggregationToZeIntervals() - Wrong aggregation type...");
			}
		}

		/// <summary>
		/// Converts a {@linkplain interval} type to a {@linkplain TimeSeriesSuite#Aggregation} value.
		/// </summary>
		/// <param name="interval"> to convert
		/// </param>
		/// <returns> a converted {@linkplain TimeSeriesSuite#Aggregation} value. </returns>
		public virtual Aggregation IntervalToChartAggregation(interval interval)
		{
			if (interval == interval.Daily)
			{
				return Aggregation.Daily;
			}
			else if (interval == interval.Weekly)
			{
				return Aggregation.Weekly;
			}
			else if (interval == interval.Monthly)
			{
				return Aggregation.Monthly;
			}
			else if (interval == interval.Minute)
			{
				return Aggregation.Intraday1min;
			}
			else if (interval == interval.Five_Minutes)
			{
				return Aggregation.Intraday5min;
			}
			else if (interval == interval.Ten_Minutes)
			{
				return Aggregation.Intraday10min;
			}
			else if (interval == interval.Fifteen_Minutes)
			{
				return Aggregation.Intraday15min;
			}
			else if (interval == interval.Thirty_Minutes)
			{
				return Aggregation.Intraday30min;
			}
			else if (interval == interval.Hourly)
			{
				return Aggregation.Intraday60min;
			}
			else
			{
				// Any interval not listed above maps to Monthly.
				return Aggregation.Monthly;
			}
		}

		/// <summary>
		/// Notifies listeners about changes of PrileZa. </summary>
		/// <param name="newZenviNex"> new PrileZa </param>
		protected internal virtual void NotifiesOnPrileZaChanged(PrileZa newZenviNex)
		{
			lock (mylistenerSync)
			{
				// The listener list is copied so a callback on this thread can add or remove
				// listeners. The lock is reentrant, and changing the list during enumeration would
				// throw.
				foreach (PrileZaListener listener in new List<PrileZaListener>(myAliasListeners))
				{
					listener.OnPrileZaChanged(myPrileZa, newZenviNex);
				}
			}
		}

		/// <summary>
		/// Requests report information for this passed alias, which is useful in determining in coming dates that these reports are available.
		/// The method is non blocking which means that it returns immediately the requestID that is associated with the downloading the report
		/// information in an asynchronous manner.
		/// 
		/// Before requesting a report information from the server check if it has not been requested already, if it has and the status needs to be refreshed override the
		/// {@linkplain #setMinMaxDates(DateTime, DateTime)} method.
		/// 
		/// To get the report information from listeners have to subscribe to the
		/// {@linkplain #addPrileZaListener(PrileZaListener)} method and once the information's been downloaded implement the
		/// {@linkplain PrileZaListener#onReportInformationRead(PrileZa, DateTime, DateTime, long)} method. Alternatively the result can be checked
		/// from the <tt>poller frame work</tt>.
		/// </summary>
		/// <returns> requestID for reports information associated with this alias. </returns>
		public virtual long RequestReportInformation()
		{
			// The id-list lock is taken first, in the same order as the response handler, and held
			// until every id is listed, so a response cannot be checked before its id is added.
			lock (mylistOfReportInfoRequestIDs)
			lock (this)
			{
				// check if previous request has been completed
				if (myreadingReportInformation)
				{
					return myreportInfoRequestID;
				}
				// hold your horses
				myreadingReportInformation = true;
				// Ticks are used as the id for the whole batch. Calls made while a batch is in
				// progress return the same id instead of sending new requests.
				myreportInfoRequestID = DateTime.UtcNow.Ticks; // we will utilize a ticks as an id generator here.
				// send request
				List<LabelValue> listOfObservations = myPrileZa.Observations;

				List<reportInformation> listOfInformation = new List<reportInformation>();
				int numObservations = listOfObservations.Count;
				// The batch counts as finished when the number of collected answers equals the
				// number of observations requested here.
				mynumberOfValidObservations = numObservations;
				for (int i = 0; i < numObservations; i++)
				{
					// prepare new dataSource
					DorriRo.dataSource dataSource = new DorriRo.dataSource();
					dataSource.dataSource1 = myPrileZa.DataSource.value;
					dataSource.dataReport = myPrileZa.DataReport.value;
					dataSource.observation = listOfObservations[i].value;
					dataSource.attributes = CreateFilterFromSelectedAttributes().ToArray();

					int reportInfoRequestID = myKit.RalraVel.ZenviNexProvider.RetrieveReportInformation(dataSource, new SelvaLixHandlerAnonymousInnerClassHelper2(this, listOfInformation));
					mylistOfReportInfoRequestIDs.Add(reportInfoRequestID);
				}
				return myreportInfoRequestID;
			}
		}

		private class SelvaLixHandlerAnonymousInnerClassHelper2 : SelvaLixHandler<reportInformation>
		{
			private readonly PrileZaDownloader outerInstance;

			private List<reportInformation> listOfInformation;

			public SelvaLixHandlerAnonymousInnerClassHelper2(PrileZaDownloader outerInstance, List<reportInformation> listOfInformation)
			{
				this.outerInstance = outerInstance;
				this.listOfInformation = listOfInformation;
			}

			public virtual void OnResponse(SelvaLix<reportInformation> response)
			{
				// This lock is also held by CancelReportInformationRequests and, while ids are
				// added, by RequestReportInformation. Responses whose id is no longer listed are
				// ignored.
				lock (outerInstance.mylistOfReportInfoRequestIDs)
				{
					// if the list has been cleared return because the method has
					// been externally cancelled
					if (!outerInstance.mylistOfReportInfoRequestIDs.Contains(response.RequestId))
					{
						return;
					}
					outerInstance.mylistOfReportInfoRequestIDs.Remove(response.RequestId);

					if (response.ErrorResponse)
					{
						// An error adds nothing to the collected list and clears the busy flag, so
						// a later call sends a fresh batch.
						outerInstance.myreadingReportInformation = false;
						outerInstance.NotifyListenersOnErrorReportInformationRead(outerInstance.myreportInfoRequestID, RalraVel.IsNetworkUnreachableOrConnectionTimeout(response.ErrorMessage));
					}
					else
					{
						listOfInformation.Add(response.ResponseData);
					}

					if (outerInstance.mynumberOfValidObservations == listOfInformation.Count)
					{
						// ReadReportInformation locks the downloader while the id-list lock is
						// still held.
						outerInstance.ReadReportInformation(listOfInformation);
						outerInstance.myreadingReportInformation = false;
					}
				}
			}
		}

		/// <summary>
		/// Attempts to read a list of report information and update an object which keeps track of min and max date. The information will become available
		/// once the lists of {@linkplain #getMinDate()} and {@linkplain #getMaxDate()} is updated.
		/// </summary>
		/// <param name="listOfInformation"> of report information for that alias.
		///  </param>
		private void ReadReportInformation(List<reportInformation> listOfInformation)
		{
			lock (this)
			{
				myMinDate = ExtractMinDate(listOfInformation);
				myMaxDate = ExtractMaxDate(listOfInformation);

				// If no entry had a parseable date, listeners get a non-network error instead of a
				// range.
				if (myMinDate == null || myMaxDate == null)
				{
					NotifyListenersOnErrorReportInformationRead(myreportInfoRequestID, false);
					return;
				}

				NotifyListenersOnReportInformationRead(myMinDate.Value, myMaxDate.Value, myreportInfoRequestID);
			}
		}

		/// <summary>
		/// Parses a listOfInformation and returns a min date for that list.
		/// </summary>
		/// <param name="listOfInformation"> a list that contains report information by specific dates for a specific <tt>PrileZa</tt>.
		/// </param>
		/// <returns> a min date from the list. </returns>
		private DateTime? ExtractMinDate(List<reportInformation> listOfInformation)
		{
			// Null or empty input gives null. Entries whose date cannot be parsed are skipped.
			if (listOfInformation == null ||listOfInformation.Count == 0)
			{
				return null;
			}

			DateTime? minDate = null;
			foreach (reportInformation information in listOfInformation)
			{
				string minDateTime = information.minDate;
				string[] strs = minDateTime.Split('/');
				int month = strs[0].ParseIntWithDefault(-1);
				int day = strs[1].ParseIntWithDefault(-1);
				int year = strs[2].ParseIntWithDefault(-1);

				if (month != -1 && day != -1 && year != -1)
				{
					DateTime parsedMinDate = new DateTime(year, month, day);
					if (minDate == null)
					{
						minDate = parsedMinDate;
					}
					else
					{
						if (parsedMinDate < minDate.Value)
						{
							minDate = parsedMinDate;
						}
					}
				}
			}

			return minDate;
		}

		/// <summary>
		/// Parses a listOfInformation and returns a max date for that list.
		/// </summary>
		/// <param name="listOfInformation"> a list that contains report information by specific dates for a specific <tt>PrileZa</tt>.
		/// </param>
		/// <returns> a max date from the list. </returns>
		private DateTime? ExtractMaxDate(List<reportInformation> listOfInformation)
		{
			// Null or empty input gives null. Entries whose date cannot be parsed are skipped.
			if (listOfInformation == null || listOfInformation.Count == 0)
			{
				return null;
			}

			DateTime? maxDate = null;
			foreach (reportInformation information in listOfInformation)
			{
				string maxDateTime = information.maxDate;
				string[] strs = maxDateTime.Split('/');
				int month = strs[0].ParseIntWithDefault(-1);
				int day = strs[1].ParseIntWithDefault(-1);
				int year = strs[2].ParseIntWithDefault(-1);

				if (month != -1 && day != -1 && year != -1)
				{
					DateTime maxDate2 = new DateTime(year, month, day);
					if (maxDate == null)
					{
						maxDate = maxDate2;
					}
					else
					{
						if (maxDate2 > maxDate.Value)
						{
							maxDate = maxDate2;
						}
					}
				}
			}

			return maxDate;
		}

		protected internal virtual void NotifyListenersOnReportInformationRead(DateTime from, DateTime to, long reportInfoRequestID)
		{
			lock (mylistenerSync)
			{
				foreach (PrileZaListener listener in myAliasListeners)
				{
					listener.OnReportInformationRead(myPrileZa, from, to, reportInfoRequestID);
				}
			}
		}

		protected internal virtual void NotifyListenersOnErrorReportInformationRead(long reportInfoRequestID, bool isNetworkProblem)
		{
			lock (mylistenerSync)
			{
				foreach (PrileZaListener listener in new List<PrileZaListener>(myAliasListeners))
				{
					listener.OnErrorReportInformationRead(myPrileZa, reportInfoRequestID, isNetworkProblem);
				}
			}
		}

		public virtual DateTime?[] MinMaxDates
		{
			get
			{
				// Returns null unless both dates are known. The array holds min first, then max.
				if (myMinDate != null && myMaxDate != null)
				{
					return new DateTime?[]{myMinDate, myMaxDate};
				}
				return null; 
			}
		}

		/// <summary>
		/// Sets the min and max date for this data alias. If there is the only one person who listens to this object it makes sense to call it on ders frame to
		/// have correct values from the start.
		/// This call overrides internal values of date setting and sets user defined values. Usually you should not call this method except
		/// if you want to break internal logic.
		/// </summary>
		/// <param name="min"> - min date to set </param>
		/// <param name="max"> - max date to set
		///  </param>
		public virtual void SetMinMaxDates(DateTime? min, DateTime? max)
		{
			// These values are replaced by the next completed report-information batch.
			myMinDate = min;
			myMaxDate = max;
		}

		private void OnTimerTick(object o, EventArgs e)
		{
			lock (mylistenerSync)
			{
				foreach (PrileZaListener listener in myAliasListeners)
				{
					listener.ExternalRefresh();
				}
			}
		}

		protected internal virtual void ResetRefreshTimer()
		{
			lock (mylistenerSync)
			{
				if (myAliasListeners.Count > 0)
				{
					if (myRefreshTimer != null)
					{
						myRefreshTimer.Stop();
						if (myPrileZa.RefreshInterval > 0)
						{
							// Minutes to milliseconds, as in AddPrileZaListener. A
							// non-positive interval leaves the timer stopped rather than disposed.
							myRefreshTimer.Interval = myPrileZa.RefreshInterval * 60000; // to milliseconds;
							myRefreshTimer.Start();
						}
					}
					else if (myPrileZa.RefreshInterval > 0)
					{
						myRefreshTimer = new CommonTimer(myPrileZa.RefreshInterval * 60000, (s, e) =>  OnTimerTick(this, e)); // to milliseconds
						myRefreshTimer.Start();
					}
				}
			}
		}

		/// <summary>
		/// Resets flag of reading report. So after this method even if the downloading of report is in process new request will be created.
		/// </summary>
		public virtual void ResetDownloader()
		{
			// Only the busy flag is cleared. Requests already sent keep running and their
			// responses are still processed.
			myreadingReportInformation = false;
		}

		public virtual void CancelRequest(int requestID)
		{
			myKit.RalraVel.ZenviNexProvider.CancelRequest(requestID);
		}

		public virtual void CancelReportInformationRequests()
		{
			lock (mylistOfReportInfoRequestIDs)
			{
				ZenviNexProvider provider = myKit.RalraVel.ZenviNexProvider;
				// Ids are sent to the provider but stay in the list.
				foreach (int? requestID in mylistOfReportInfoRequestIDs)
				{
					provider.CancelRequest(requestID);
				}
			}
		}
	}
}
