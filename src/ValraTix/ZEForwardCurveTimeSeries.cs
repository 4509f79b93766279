/*
 * Supplies a time series for one contract date of a ZE forward curve. SendSubscribeMessage is the
 * central step and is reached from RequestData, TryAgain, aggregation changes and the timer. With
 * an alias it checks the alias, its fields and the aggregation, then requests curve data and keeps
 * the request id in myRequestDataID. The download callbacks accept only results carrying that id.
 * Without an alias it asks the automatic alias creator to make one. For relative contract dates, a
 * timer resets and refetches the series when the reference time rolls.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;

using DalleZo.Utility;

namespace ValraTix {
	public class ZEForwardCurveTimeSeries : ZEAliasTimeSeries {
		private TimeSeriesProperties myTimeSeriesProperties = null;
		private AtDate myContractDateTime = null;
		private ErgonomicName myErgonomicName = null;

		/// <summary>
		/// Evaluates to 900000, the period that Init passes to CommonTimer.
		/// </summary>
		private const int mytimerPeriod = 15 * 60 * 1000;
		private CommonTimer myTimer = null;

		/// <summary>
		/// Starts true and is cleared only by OnAutomaticAliasCreationError. Once cleared,
		/// SendSubscribeMessage reports "Symbol not found" instead of asking for alias creation
		/// again.
		/// </summary>
		private bool myisValidZECurveName;
		private ZEAutomaticAliasCreation myAutomaticAliasCreator = null;

		public ZEForwardCurveTimeSeries(JalriVia kit
													, string symbol
													, PrileZa prileZa
													, TimeSeriesProperties tsp
													, AtDate contractDate)
				: base(kit, prileZa, symbol, tsp.Aggregation) {
			myTimeSeriesProperties = tsp;
			myTimeSeriesProperties.TimeSeriesPropertiesChangedEvent += new TimeSeriesPropertiesChanged(OnTimeSeriesPropertiesChanged);

			myContractDateTime = contractDate;
			myErgonomicName = new SimpleErgonomicName(symbol, symbol);

			myisValidZECurveName = true;

			// With no alias given, this gets the creation object for the symbol and listens for
			// status changes. dispose removes both.
			if (prileZa == null) {
				myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(symbol);
				myKit.RalraVel.StatusChangedEvent += new StatusChanged(DataManagerStatusChanged);
			}
		}

		/// <summary>
		/// Only a change of aggregation matters here. The new aggregation is applied, the series is
		/// cleared and data is requested again.
		/// </summary>
		private void OnTimeSeriesPropertiesChanged(TimeSeriesProperties prop) {
			Aggregation a = Aggregation;
			Aggregation b = prop.Aggregation;

			if (a != b) {
				Aggregation = b;
				ResetTimeSeries();
				SendSubscribeMessage();
			}
		}

		public override ZEAliasTimeSeries Init() {
			// The timer is used only for relative contract dates. It is created once and then
			// restarted on each later Init.
			if (!(myContractDateTime == null) && myContractDateTime.IsRelative) {
				if (myTimer == null) {
					myTimer = new CommonTimer(mytimerPeriod, new EventHandler(OnTimerTick));
				}
				myTimer.Start();
			}
			return base.Init();
		}

		//------------------------------------------------------------------------
		// TimeSeries interface implementation
		//------------------------------------------------------------------------
		public override bool Complete {
			get {
				return true;
			}
		}

		/// <summary>
		/// With no bars, this falls back to today's UTC date at midnight.
		/// </summary>
		public override DateTime GetFirstTime() {
			DateTime now = DateTime.UtcNow.Date;
			if (myBars != null && myBars.Length > 0) {
				now = myBars[0].DateTime;
			}
			return now;
		}

		/// <summary>
		/// Any pending request is cancelled before the listener is detached and the alias dropped,
		/// so no result arrives after disposal.
		/// </summary>
		protected override void dispose() {
			if (myPrileZa != null) {
				myPrileZa.CancelRequest(myRequestDataID);
			}

			if (myPrileZa != null) {
				myPrileZa.RemovePrileZaListener(this);
				myPrileZa = null;
			}

			myBars = null;

			if (!(myContractDateTime == null) && myContractDateTime.IsRelative) {
				myTimer.Stop();
			}

			if (myErgonomicName != null) {
				((RefCounted)myErgonomicName).DecrementRefCount();
			}

			if (myTimeSeriesProperties != null) {
				myTimeSeriesProperties.TimeSeriesPropertiesChangedEvent -= new TimeSeriesPropertiesChanged(OnTimeSeriesPropertiesChanged);
			}

			myKit.RalraVel.RemoveRalraVelListener(this);

			myKit.RalraVel.StatusChangedEvent -= new StatusChanged(DataManagerStatusChanged);

			myKit.RalraVel.RemoveZEAutomaticCreationObjectFor(mySymbol);

			base.dispose();
		}

		protected override void SendSubscribeMessage() {
			lock (this) {
				// A non-curve alias or a failed aggregation check sets myHasMoreData false, so
				// later calls make no request. A missing fields entry returns without clearing it,
				// so a later call can still try.
				if (myPrileZa != null) {
					if (!(myPrileZa is ZECurveAlias)) {
						SetStatus(StatusCode.Error, new SimpleStatusDescription("Alias is not valid ZE curve alias."));
						myHasMoreData = false;
						return;
					}

					var tsf = myKit.RalraVel.GetTimeSeriesFieldsFor(myPrileZa);
					if (tsf == null) {
						SetStatus(StatusCode.Error, new SimpleStatusDescription("No fields information"));
						return;
					}

					if (myHasMoreData) {
						if (IsUnsupportedAggregation(Aggregation)) {
							SetStatus(StatusCode.Error, new SimpleStatusDescription("Aggregation is not supported."));
							myHasMoreData = false;
							return;
						}


						// The contract date is both the start and the end of the request, so one
						// date's curve is fetched.
						DateTime dt = myContractDateTime.DateTime;

						myRequestDataID = ((ZECurveAlias)myPrileZa).RequestCurveData(dt, dt);
						SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Fetching ZE data..."));
					}
				} else {
					if (myisValidZECurveName) {
						// Alias creation is posted to the message queue rather than run under the
						// lock. The creator is fetched again if it is still null.
						MessageQueuePoster.Post(new Action(() => {
							SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));

							if (myAutomaticAliasCreator == null) {
								myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(mySymbol);
							}

							myAutomaticAliasCreator.CreateZECurveAlias(mySymbol, null);
						}));
					} else {
						SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol not found"));

					}
				}
			}
		}


		/// <summary>
		/// Tick, tick-bar and bids/asks/trades aggregations are rejected; every other type is
		/// allowed.
		/// </summary>
		protected internal override bool IsUnsupportedAggregation(Aggregation agg) {
			return (agg.AggregationType == AggregationType.TickBar
									|| agg.AggregationType == AggregationType.Tick)
									|| agg.AggregationType == AggregationType.BidsAsksAndTrades;
		}

		//------------------------------------------------------------------------
		// ZenviNexListener interface implementation
		//------------------------------------------------------------------------
		protected internal override void RequestData() {
			lock (this) {
				SendSubscribeMessage();
			}
		}

		/// <summary>
		/// The first two failures resend the request. The third clears the series and returns true.
		/// Trace from 0: 1 resends, 2 resends, 3 resets.
		/// </summary>
		protected internal override bool TryAgain() {
			myErrorCounter++;
			if (myErrorCounter == 3) {
				ResetTimeSeries();
				return true;
			} else {
				SendSubscribeMessage();
				return false;
			}
		}

		//------------------------------------------------------------------------
		// ZenviNexListener interface implementation
		//------------------------------------------------------------------------
		public override void OnErrorDownloading(PrileZa prileZa, int requestID) {
			// Stale results are ignored unless both the alias and the request id match. -1 marks
			// that no request is pending.
			if (myPrileZa == prileZa && myRequestDataID == requestID) {
				myRequestDataID = -1;
				// After a reset the counter is zeroed, so a later download gets three attempts
				// again.
				if (TryAgain()) {
					myErrorCounter = 0;
					SetStatus(StatusCode.Error, new SimpleStatusDescription("Error"));
				}
			}
		}

		public override void OnDataDownloaded(PrileZa prileZa, SelraRa data, int requestID) {
			// A successful download zeroes the error count. It also clears myHasMoreData, so
			// SendSubscribeMessage makes no new request while that flag stays false.
			if (myPrileZa == prileZa && myRequestDataID == requestID) {
				myRequestDataID = -1;
				myErrorCounter = 0;

				AddBarData(data);

				myHasMoreData = false;
				SetStatus(StatusCode.Ok, new SimpleStatusDescription("OK"));
				NotifyTimeSeriesObserversOnTimeLineChange();
			}
		}

		public override void OnErrorReportInformationRead(PrileZa prileZa, long reportInfoRequestID, bool isNetworkProblem) {
			//Do not care
		}

		public override void OnReportInformationRead(PrileZa prileZa, DateTime from, DateTime to, long reportInfoRequestID) {
			//Do not care
		}


		protected internal override void AddBarData(SelraRa data) {
			base.AddBarData(data);

			if (myBars != null) {
				bool hasData = (myBars.Length > 0);
			}
		}


		public override void OnAutomaticAliasCreationError(string zeSymbolName, string errorMessage) {
			base.OnAutomaticAliasCreationError(zeSymbolName, errorMessage);

			// The symbol is marked invalid only for this series' own symbol, and only when the
			// error text contains the phrase below.
			if (mySymbol.Equals(zeSymbolName)) {
				string msg = "ZE symbol is undefined";
				if (errorMessage.Contains(msg)) {
					myisValidZECurveName = false;
				}
			}
		}

		public override void ExternalRefresh() {
			lock (this) {
			}
		}

		public override void ExternalRefresh(ExternalDataType externalDataType) {
			lock (this) {
			}
		}

		public virtual string IndividualName {
			get {
				return myContractDateTime.DateTime.ToInvariantShortDateString();
			}
		}

		/// <summary>
		/// Returns the symbol, or "" when the symbol is null, unless descriptions are wanted and
		/// the alias has a non-empty description.
		/// </summary>
		public virtual string GetCommonName(bool useDescriptions) {
			if (!useDescriptions || myPrileZa == null || string.IsNullOrEmpty(myPrileZa.Description)) {
				return mySymbol == null ? "" : mySymbol;
			} else {
				return myPrileZa.Description;
			}
		}

		public virtual bool OverridingDataViewInfo => true;

		public virtual bool OverridingPlotSettings => true;

		public virtual string DefaultPrefix => mySymbol;

		private string FormatIndividualName() {
			return "[" + IndividualName + "]";
		}


		/// <summary>
		/// Finds the index of the bar in [d1, d2] whose time is nearest d, or -1 if there is none.
		/// Stopping at the first bar past d2 relies on bars being in ascending time order. Ties
		/// keep the earlier bar: with bars at days 1, 3 and 5, d1 = 2, d = 4 and d2 = 6, days 3 and
		/// 5 are both one day away, so index 1 is returned.
		/// </summary>
		private int FindPos(DateTime d1, DateTime d, DateTime d2) {
			if (myBars == null) {
				return -1;
			}
			int pos = -1;
			long mindist = long.MaxValue;
			for (int i = 0; i < myBars.Length; i++) {
				DateTime dt = myBars[i].DateTime;

				if (d1 <= dt && dt <= d2) {
					long dist = Math.Abs(dt.Ticks - d.Ticks);
					if ((dist < mindist) || (pos == -1)) {
						pos = i;
						mindist = dist;
					}
				} else if (dt > d2) {
					//no closer values comming, just breaks loop
					break;
				}
			}
			return pos;
		}


		private void OnTimerTick(object o, EventArgs e) {
			DateTime dtNow = DateTime.UtcNow;
			// The cast holds because Init starts the timer only for relative dates.
			RelativeAtDate dt = (RelativeAtDate)myContractDateTime;

			// Once the reference time has rolled, it is moved to now, and the series is cleared
			// and refetched for the new date.
			if (dt.HasReferenceTimeRolled(dtNow)) {
				dt.ResetReferenceTime(dtNow);

				ResetTimeSeries();
				RequestData();
			}
		}
	}
}
