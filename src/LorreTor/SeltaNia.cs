/*
 * Exposes a COM-visible class whose methods take loosely typed object arguments and pass them,
 * without checking or converting them, to the PythonServices singleton, handing its arrays or
 * values straight back to the caller. Quote, time-series, time-and-sales, search, field-listing,
 * subscription, timeout, hibernation, delta and publisher calls all take this same path, so the
 * singleton's state decides every result. The two node-status checks read static members of
 * PythonServices instead of going through Instance. Because disposal ends the shared service, a
 * caller should dispose only once no other object still relies on it.
 */
using System;
using System.Runtime.InteropServices;
using PythonServices = global::SeltaNia.PythonServices;

namespace LorreTor
{
    /// <summary>
    /// COM-visible facade: every member forwards to the shared PythonServices.Instance, so state
    /// such as subscriptions, timeout and hibernation is shared by all SeltaNia objects in the
    /// process.
    /// </summary>
    [ComVisible(true)]
    public class SeltaNia : IDisposable
    {
        /// <summary>
        /// Unlike the other members, this reads a static property of PythonServices directly rather
        /// than a member of Instance.
        /// </summary>
        public bool IsNodeInitialized() {
            return PythonServices.IsNodeInitialized;
        }

        /// <summary>
        /// Like IsNodeInitialized, this returns a static property of PythonServices as it stands,
        /// without going through Instance.
        /// </summary>
        public string LastNodeError() {
            return PythonServices.LastNodeError;
        }

        /// <summary>
        /// Deinit runs on the shared instance, so disposing any one SeltaNia object tears down the
        /// service for every other SeltaNia in the process as well.
        /// </summary>
        public void Dispose()
        {
            PythonServices.Instance.Deinit();
        }

        /// <summary>
        /// The subscribe argument stays an untyped object here, so how a given value is interpreted
        /// is left entirely to PythonServices.
        /// </summary>
        public object[,] GetQuotes(
                        object[] symbols,
                        object[] fields,
                        object subscribe
                        )
        {
            return PythonServices.Instance.GetQuotes(
                        symbols,
                        fields,
                        subscribe
                        );
        }

        /// <summary>
        /// The last three parameters default to null, so a COM client may omit them and
        /// PythonServices then receives null for each omitted one.
        /// </summary>
        public object[,] GetTimeSeries(
                        object[] symbols,
                        object[] fields,
                        object granularity,
                        object startdate,
                        object enddate,
                        object timeline = null,
                        object timeReference = null,
                        object intradayFilter = null
                        )
        {
            return PythonServices.Instance.GetTimeSeries(
                        symbols,
                        fields,
                        granularity,
                        startdate,
                        enddate,
                        timeline,
                        timeReference,
                        intradayFilter
                        );
        }

        /// <summary>
        /// Omitted filter, conditions and conditionslogic arrive at PythonServices as null, since
        /// this method substitutes nothing for them.
        /// </summary>
        public object[,] GetTimeSales(
                        object[] symbols,
                        object[] fields,
                        object startdate,
                        object enddate,
                        object filter = null,
                        object[] conditions = null,
                        object conditionslogic = null
                        )
        {
            return PythonServices.Instance.GetTimeSales(
                        symbols,
                        fields,
                        startdate,
                        enddate,
                        filter,
                        conditions,
                        conditionslogic
                        );
        }

        public object[] GetConditions()
        {
            return PythonServices.Instance.GetConditions();
        }

        public object[] GetSubscriptions()
        {
            return PythonServices.Instance.GetSubscriptions();
        }

        public void ClearSubscriptions() {
            PythonServices.Instance.ClearSubscriptions();
        }

        public object[] GetAutoList(object root)
        {
            return PythonServices.Instance.GetAutoList(root);
        }

        public object SetTimeout(object timeout)
        {
            return PythonServices.Instance.SetTimeout(timeout);
        }

        public object SetHibernation(object val)
        {
            return PythonServices.Instance.SetHibernation(val);
        }

        public object GetHibernation()
        {
            return PythonServices.Instance.GetHibernation();
        }

        public object[,] GetQuotesFields()
        {
            return PythonServices.Instance.GetQuotesFields();
        }

        public object[,] GetTimeSeriesFields(
                        object symbol,
                        object aggregation
                        )
        {
            return PythonServices.Instance.GetTimeSeriesFields(
                        symbol,
                        aggregation
                        );
        }

        public object[,] GetTimeSalesFields(
                        object symbol,
                        object viewType
                        )
        {
            return PythonServices.Instance.GetTimeSalesFields(
                        symbol,
                        viewType
                        );
        }

        public object[] GetSymbolSearchFacets()
        {
            return PythonServices.Instance.GetSymbolSearchFacets();
        }

        public object[,] GetSymbolSearchFilters(object[] facets)
        {
            return PythonServices.Instance.GetSymbolSearchFilters(facets);
        }

        /// <summary>
        /// No range or type check is made on start, rows or symbolsOnly before forwarding, so
        /// invalid values are handled, or not, by PythonServices.
        /// </summary>
        public object[,] GetSymbolSearch(
                        object query,
                        object start,
                        object rows,
                        object[] filters,
                        object symbolsOnly
                        )
        {
            return PythonServices.Instance.GetSymbolSearch(
                        query,
                        start,
                        rows,
                        filters,
                        symbolsOnly
                        );
        }

        /// <summary>
        /// When reset is left out it is forwarded as null rather than as false.
        /// </summary>
        public object[] GetDeltas(
                        object[] fields,
                        object reset = null
                        )
        {
            return PythonServices.Instance.GetDeltas(
                        fields,
                        reset
                        );
        }

        /// <summary>
        /// This and RestartPublisher call the same StartPublisher method, differing only in the
        /// flag: this passes false and RestartPublisher passes true, and the returned bool is
        /// passed back unchanged.
        /// </summary>
        public bool StartPublisher()
        {
            return PythonServices.Instance.StartPublisher(false);
        }

        public bool RestartPublisher()
        {
            return PythonServices.Instance.StartPublisher(true);
        }
    }
}
