/*
 * Sends one bar update to a set of child updaters, each keyed by the field it handles. Update and
 * OnBarsReceived reach every child. Merge calls children in dictionary order until one causes a
 * bar to be inserted in the supplier, which shows up as a rise in BarCount. It then runs an insert
 * hook and stops. CreateFlexibleCompositeBarUpdater builds the map from a flexible field's
 * children according to their inner aggregation types.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using RenviRio;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;

namespace com.dallezo.jmafkit.marketcenter.barupdate
{
    public class DefaultCompositeBarUpdater : BarUpdater
    {
        // ----------------------- Class Local Variables ---
        private readonly Dictionary<TimeSeriesField, BarUpdater> myUpdaters;
        private readonly BarUpdater_Supplier mySupplier;

        protected internal DefaultCompositeBarUpdater(BarUpdater_Supplier barDataSupplier, Dictionary<TimeSeriesField, BarUpdater> updaters)
        {
            myUpdaters = updaters;
            this.mySupplier = barDataSupplier;
        }

        public virtual bool CanDoUpdateWith(ActiveField updateField, HashSet<ActiveField> changedFields)
        {
            // Returns true if any child can handle the update. An empty map gives false.
            return myUpdaters.Count > 0 && myUpdaters.Values.Where(x => x.CanDoUpdateWith(updateField, changedFields)).Any();
        }

        public virtual bool Update(TimeSeriesField tickField, DateTime lastUpdateTime, bool newTickUpdate, GenericBarData newBar)
        {
            // Each child receives its own key field, not tickField. Update always reports true
            // whatever the children return.
            foreach (var field in myUpdaters.Keys)
            {
                myUpdaters[field].Update(field, lastUpdateTime, newTickUpdate, newBar);
            }
            return true;
        }

        public virtual bool Merge(TimeSeriesField tickField, DateTime lastUpdateTime, bool newTickUpdate, GenericBarData newBar)
        {
            // An empty map reports no merge and leaves the supplier alone.
            if (myUpdaters.Count == 0)
            {
                return false;
            }

            var agg = mySupplier.Aggregation;
            // The count is taken once, before any child runs, so an insertion by any child is
            // caught by the comparison below.
            var barCount = mySupplier.BarCount; // this is the current size of the barGrouping before this updater does anything.
            bool updated = false;
            foreach (var field in myUpdaters.Keys)
            {
                // Once any child reports an update, the |= keeps the result true.
                updated |= myUpdaters[field].Merge(field, lastUpdateTime, newTickUpdate, newBar);
                
                // The hooks receive the composite tickField, not the child's field. Aggregations
                // that are neither daily-and-larger nor intraday get no hook. The break leaves the
                // remaining children unmerged for this call.
                if (barCount < mySupplier.BarCount) // this means that the updater did launch the insertNewBar method in the barGrouping so a new bar has been inserted
                {
                    // new bar has been inserted
                    if (Aggregation.IsDailyAndLarger(agg))
                    {
                        OnNewDWMBarInserted(newBar, tickField);
                    }
                    else if (agg == Aggregation.INTRADAY)
                    {
                        OnNewIntradayBarInserted(newBar, tickField);
                    }
                    break;
                }
            }

            return updated;
        }

        public virtual void PreUpdateConfiguration(HashSet<ActiveField> changedFields)
        {
            //do nothing
        }

        public virtual void OnBarsReceived()
        {
            foreach (var updater in myUpdaters.Values)
            {
                updater.OnBarsReceived();
            }
        }

        public virtual Tuple<GenericBarData, int> SearchForBar(DateTime lastUpdateTime)
        {
            // Returns null when there are no children. Otherwise the search uses whichever child
            // enumerates first.
            if (myUpdaters.Count <= 0) return null;
            return myUpdaters.Values.FirstOrDefault().SearchForBar(lastUpdateTime);
        }

        /// <summary>
        /// Whenever a new bar has been inserted for daily and larger. 
        /// </summary>
        /// <param name="newBar"> the new bar that has been inserted</param>
        /// <param name="tickField"> </param>
        protected internal virtual void OnNewDWMBarInserted(GenericBarData newBar, TimeSeriesField tickField)
        {
        }

        /// <summary>
        /// Whenever a new bar has been inserted for Intraday.
        /// </summary>
        /// <param name="newBar"> the new bar that has been inserted</param>
        /// <param name="tickField"> </param>
        protected internal virtual void OnNewIntradayBarInserted(GenericBarData newBar, TimeSeriesField tickField)
        {
        }

        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(DefaultCompositeBarUpdater));

        /// <summary>
        /// A flexible aggType requires flexibleField to be a FlexibleTimeSeriesField, because the
        /// as-cast gives null otherwise and reading Children then throws. Only CUMULATIVE and
        /// AVERAGE inner types get a child. For example, inner types CUMULATIVE, LAST_VALUE,
        /// AVERAGE give updaters for children 0 and 2 only.
        /// </summary>
        public static DefaultCompositeBarUpdater CreateFlexibleCompositeBarUpdater(TimeSeriesField flexibleField, TimeSeriesField.EAggregationType aggType, BarUpdater_Supplier supplier, FlexExchange exchange)
        {
            var updaters = new Dictionary<TimeSeriesField, BarUpdater>();

            if (TimeSeriesField.IsFlexibleAggregation(aggType))
            {
                var flexibleTSF = flexibleField as FlexibleTimeSeriesField;
                for (int i = 0; i < flexibleTSF.Children.Length; i++)
                {
                    if (TimeSeriesField.GetInnerType(aggType, i) == TimeSeriesField.EAggregationType.CUMULATIVE)
                    {
                        updaters[flexibleTSF.Children[i]] = new CumulativeDeltaBarUpdater(supplier, exchange);
                    }
                    else if (TimeSeriesField.GetInnerType(aggType, i) == TimeSeriesField.EAggregationType.AVERAGE)
                    {
                        updaters[flexibleTSF.Children[i]] = new McFlexDefaultBarUpdater(supplier, exchange);
                    }
                }
            }
            else
            {
                // The empty composite this returns makes Merge and CanDoUpdateWith return false
                // and SearchForBar return null.
                logger.warn("createFlexibleCompositeBarUpdater() -> flexible field's aggregation type is not flexible, creating empty default composite bar updater!!!");
            }
            return new DefaultCompositeBarUpdater(supplier, updaters);
        }
    }
}
