/*
 * Evaluates a time-series expression into a single value reply through a
 * TimeSeriesExpressionValueLink. An empty expression fails in the constructor without registering
 * as a Kit listener. Otherwise each connect notification disposes any previous link, checks
 * formula or forward-curve entitlement, builds a new link and forwards its value and status
 * changes to the reply. Expressions starting with "^e^" are passed on without that prefix and
 * without the request's interval, fill, time or session settings; all other expressions are built
 * from those settings.
 */
using System;

using CU.ShMem;

using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;

using DORLABEX.Base.DataPoint;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.Kit;

using DalleZo.Avalanche.TimeSeriesSuite;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Service link for expressions. 
    /// </summary>
    public class ExpressionPointSvcLink : ExpressionPointSvcLinkBase, KitListener
    {
        /// <summary>
        /// The current value link. It is null before the first connection and after disconnect or
        /// release, and it is replaced on each reconnect.
        /// </summary>
        private IValueLink myValueLink;

        /// <summary> Constructor </summary>
        /// <param name="link"> NodeSvcLink for this instance </param>
        public ExpressionPointSvcLink (NodeSvcLink link)
            : base(link)
        {
            if (string.IsNullOrWhiteSpace(RqView.Expression.Value))
            {
                SetError("Missing Expression");
                return;
            }

            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            CommonUtility.IConnectionStatus kit = KitProvider.Instance.Kit;
            if (kit.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) { return; }

            // Disposing before the entitlement check means a reconnect without entitlement leaves
            // no old link raising events.
            disposeLink();

            if (!EnablementsHandler.Instance.AllowFormulaBuilder && !EnablementsHandler.Instance.AllowForwardCurves)
            {
                SetError("Not Entitled for Formulas or Forward Curves");
                return;
            }

            CommonExpressionEngineValueLinkFactory.CurrentKit = kit as Kit;

            string expression = RqView.Expression.Value;
            if (expression.StartsWith("^e^"))
            {
                myValueLink = new TimeSeriesExpressionValueLink(expression.Substring(3));

                myValueLink.ValueChangedEvent += OnValueLink_ValueChanged;
                myValueLink.StatusChangedEvent += OnValueLink_StatusChanged;

                // send first reply, because links might be already in ready state, in which case they they will NOT raise change events
                OnValueLink_ValueChanged(myValueLink);
                return;
            }

            Aggregation aggregation;
            try
            {
                // An invalid interval and count combination throws here, and the exception message
                // becomes the error reply.
                aggregation = ParamsConversionUtility.AggregationFromEAggregation(RqView.Interval.Value, RqView.IntervalCount.Value);
            }
            catch (Exception ex)
            {
                SetError(ex.Message);
                return;
            }

            EFillOption fillOption = ParamsConversionUtility.EFillOptionFromEFill(RqView.Fill.Value);

            TimeOfDayRange rth = null;
            if (aggregation.IsIntraday ||
                aggregation.IsTickBar)
            if (rth == null && fillOption != EFillOption.None)
                rth = TimeOfDayRange.FULL;

            TimelineSpec timeline = new TimelineSpec(MergingStrategy.Intersection, "", null);

            DateTime timeBound = RqView.Time.Value;
            // For daily or longer bars, the bound is converted to local time, relabeled as UTC
            // without shifting, and truncated to midnight. For example, 2 a.m. UTC in a UTC-5 zone
            // becomes 9 p.m. local time on the previous day, so the bound becomes that previous
            // date.
            if (aggregation.IsDailyOrGreater)
            {
                DateTime asLocal = timeBound.ToLocalTime();
                DateTime asLocalAndUtc = new DateTime(asLocal.Ticks, DateTimeKind.Utc);
                timeBound = asLocalAndUtc.Date;
            }
            string timeOfDayRange = RqView.TimeOfDayRange.Value;
            // A non-empty session range that does not already end in L, in any case, gets " L"
            // appended before parsing. A range that fails to parse falls back to the full day.
            if (!string.IsNullOrEmpty(timeOfDayRange) && !timeOfDayRange.ToUpperInvariant().EndsWith("L"))
            {
                timeOfDayRange = timeOfDayRange + " L";
            }
            TimeOfDayRange rthOverride;
            if (!ParamsConversionUtility.ParseTimeOfDayRange(timeOfDayRange, out rthOverride))
            {
                rthOverride = TimeOfDayRange.FULL;
            }

            myValueLink = new TimeSeriesExpressionValueLink(
                expression, 
                aggregation, 
                timeBound, 
                fillOption, 
                timeline,
                rthOverride);

            myValueLink.ValueChangedEvent += OnValueLink_ValueChanged; 
            myValueLink.StatusChangedEvent += OnValueLink_StatusChanged;

            // send first reply, because links might be already in ready state, in which case they they will NOT raise change events
            OnValueLink_ValueChanged(myValueLink);
        }

        private void OnValueLink_StatusChanged(StatusSource source)
        {
            sendReply();
        }

        private void OnValueLink_ValueChanged(IValueLink link)
        {
            sendReply();
        }

        private void sendReply()
        {
            // Only Error and Ok statuses produce a reply; any other status sends nothing.
            if (myValueLink.StatusCode == StatusCode.Error)
            {
                ReplyBuilder.SetError(myValueLink.StatusDescription.ToString());
                FlushReply();
            }
            else if (myValueLink.StatusCode == StatusCode.Ok)
            {
                object reply = myValueLink.Value;
                ReplyBuilder.Set(reply);
                FlushReply();
            }
            else if (myValueLink.StatusCode == StatusCode.Ok)
            {
                object reply = myValueLink.Value;
                ReplyBuilder.Set(reply);
                FlushReply();
            }
        }

        private void disposeLink()
        {
            // The null check lets disconnect, reconnect and release call this in any order and any
            // number of times.
            if (myValueLink != null) {

                ((IDisposable)myValueLink).Dispose();
                myValueLink = null;
            }
        }

        public void KitDisconnected()
        {
            disposeLink(); 
        }

        public override void Release()
        {
            disposeLink();
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }
}
