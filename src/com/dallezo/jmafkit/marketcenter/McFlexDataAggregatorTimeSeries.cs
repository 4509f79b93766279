/*
 * Time series for an aggregated symbol. After the base setup it drops the flex symbol and the
 * predefined bar updaters, and installs an updater that refuses every live update, so bars come
 * only from received data. The server symbol is derived lazily from mySymbol. The bar type depends
 * on the aggregation. Requests carry the parsed query as an upper-cased, quoted FILTERQUERY
 * option.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.util;
using com.dallezo.jmaf;
using com.dallezo.jmafkit.marketcenter.barupdate;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmaf.dataaggregator;

namespace com.dallezo.jmafkit.marketcenter
{
    public class McFlexDataAggregatorTimeSeries : McFlexTimeSeries 
    {
        public McFlexDataAggregatorTimeSeries(McSession session, FlexExchange exchange,
                RawSymbolName symbol, Aggregation aggregation, int intradayMinutesAggregation,
                bool isCumulativeVOI, bool showAllSessions,
                bool isGapless, int tickFilterType, bool showAllInfo, TemplateRangeAndSessions timeTemplate,
                DateTime startTime, DateTime endTime, int nBars, string timeSeriesRefFieldInternalName, TickConditionFilter tickConditionFilter = null) 
            : base(session, exchange, symbol, aggregation, intradayMinutesAggregation, isCumulativeVOI, showAllSessions, isGapless,
                    tickFilterType, showAllInfo, timeTemplate, startTime, endTime, nBars, timeSeriesRefFieldInternalName, tickConditionFilter)
        {
            // If a ServerSymbol read during the base constructor cached a value, this resets it so
            // the next read derives it again.
            myFlexSymbol = null;
            myPredefineBarUpdaters.Clear();
            // With this updater, ticks never merge into or update existing bars.
            myBarUpdater = new NullBarUpdater();
        }

        /// <summary>
        /// Derived on first read and cached. A later change to mySymbol is not reflected.
        /// </summary>
        protected internal override string ServerSymbol {
            get 
            {
                if (myFlexSymbol == null)
                {
                    myFlexSymbol = DataAggregatorSymbolUtils.GenerateServerSymbol(mySymbol); 
                }
                return myFlexSymbol; 
            } 
        }
        /// <summary>
        /// The choice is made at each CreateBar call, so it follows myAggregation at that moment.
        /// Weekly or larger gives GenericWeatherBarData, anything else gives GenericBarData.
        /// </summary>
        protected internal override BarDataFactory CreateBarDataFactory()
        {
            return new BarDataFactoryHelper(() =>
            {
                if (!Aggregation.IsWeeklyAndLarger(myAggregation))
                {
                    return new GenericBarData();
                }
                return new GenericWeatherBarData();
            });
        }
        protected override void addRequestOptions(Dictionary<string, string> options)
        {
            var symbol = DataAggregatorSymbol.Create(mySymbol);    
            if (symbol != null)
            {
                // For example, a query of a>1 is sent as "A>1", quotes included. An unparsed
                // symbol sends an empty FILTERQUERY rather than leaving the option out.
                options["FILTERQUERY"] = "\"" + symbol.Query.ToUpper() + "\"";
            }
            else
            {
                options["FILTERQUERY"] = "";
            }
        }

        /// <summary>
        /// Every check, merge and update returns false, and SearchForBar returns null, so no
        /// existing bar is ever located or changed.
        /// </summary>
        private class NullBarUpdater : BarUpdater
        {
            public bool CanDoUpdateWith(ActiveField updateField, HashSet<ActiveField> changedFields)
            {
                return false;
            }

            public bool Merge(TimeSeriesField tickField, DateTime lastUpdateTime, bool newTickUpdate, GenericBarData newBar)
            {
                return false;
            }

            public void OnBarsReceived() 
            {
            }

            public void PreUpdateConfiguration(HashSet<ActiveField> changedFields)
            {
            }

            public Tuple<GenericBarData, int> SearchForBar(DateTime lastUpdateTime)
            {
                return null;
            }

            public bool Update(TimeSeriesField tickField, DateTime lastUpdateTime, bool newTickUpdate, GenericBarData newBar)
            {
                return false;
            }
        }

        private class BarDataFactoryHelper : BarDataFactory
        {
            public BarDataFactoryHelper(Func<GenericBarData> createBar)
            {
                myCreator = createBar;
            }

            public virtual GenericBarData CreateBar()
            {
                // Returns null when constructed with a null delegate.
                return myCreator?.Invoke();
            }

            Func<GenericBarData> myCreator;
        }
        private string myFlexSymbol = null;
    }
}
