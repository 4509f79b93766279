using System;
using DalleZo.Utility;
using System.Collections.Generic;
using DalleZo.Avalanche.Expressions;


namespace DalleZo.Avalanche.Charts.Expressions
{
    using TimeSeries = TimeSeriesSuite.TimeSeries;
    using TimeSeriesField = TimeSeriesSuite.TimeSeriesField;
    using TimeSeriesFieldCollection = TimeSeriesSuite.FieldCollection;
    using TimeSeriesFields = TimeSeriesSuite.StandardFields;

    /// <summary>
    /// A data source that results from arithmetic operations
    /// </summary>
    [Serializable]
    public abstract class ArithmeticResultChartDataSource : RefCountedImpl, ChartDataSource, System.Runtime.Serialization.IDeserializationCallback
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ArithmeticResultChartDataSource()
        {
        }
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="forcedRefCount"></param>
        protected ArithmeticResultChartDataSource(int forcedRefCount)
            : base(forcedRefCount)
        {
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        public string GetName(KindOfName kind)
        {
            // Every kind of name derives from the abstract name hooks, so subclasses only supply
            // the text as entered, the common name and the individual name.
            switch (kind)
            {
                case KindOfName.ShortAsEntered:
                case KindOfName.ShortAsDisplayed:
                case KindOfName.LongAsDisplayed:
                    return GetNameAsEntered();

                // The exact formula is the entered text with a leading "=", e.g. "GC,2" becomes
                // "=GC,2".
                case KindOfName.LongAsEntered:
                    return "=" + GetNameAsEntered();

                case KindOfName.Common:
                    return GetCommonName();

                case KindOfName.Individual:
                    return GetIndividualName();
            }

            // Any kind not listed yields an empty string rather than an exception.
            return "";
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public bool DependsOn(ChartDataSource chartDataSource)
        {
            // Only identity counts here; subclasses do not extend this to their operands, so a
            // source depends on nothing but itself through this check.
            return chartDataSource == this;
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public abstract string GetNameAsEntered();
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public abstract string GetCommonName();
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public abstract string GetIndividualName();

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>       
        /// <returns></returns>
        public abstract bool IsAggregationSpecific();
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>       
        /// <returns></returns>
        public abstract bool IsWithDefaultField();
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>       
        /// <returns></returns>
        public abstract ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d);
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>       
        /// <returns></returns>
        public abstract ExtendedTimeSeriesInfoAtTime
            GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2);
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>       
        /// <returns></returns>
        public abstract bool TimeSeriesHasFirstTime { get; }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public TimeSeriesField DefaultField
        {
            // Derived series expose a single computed value, so the default field is always the
            // default double field.
            get { return TimeSeriesFields.DefaultDoubleField; }
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public abstract TimeZoneOffset GetTimeZoneOffset();
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public abstract LiveFormatDef GetFormatDef();
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public abstract TimeSeries GetTimeSeries();
        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public abstract ErgonomicName GetErgonomicName();

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        /// <returns></returns>
        public abstract TimeSeriesField[] Fields { get; }

        /// <summary>
        /// Implement IDeserializationCallback
        /// </summary>   
        /// <returns></returns>
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            // The explicit interface method only forwards, so subclasses hook in by overriding the
            // protected virtual method.
            OnDeserialization();
        }
        /// <summary>
        /// Called after deserialization is complete (though it can be called otherwise as well)
        /// </summary>        
        protected virtual void OnDeserialization()
        {
        }


        /// <summary>
        /// Implement RefCountImpl
        /// </summary>     
        /// <returns></returns>
        protected override void dispose()
        {
        }

        /// <summary>
        /// Helper
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        protected static void DecrementRefCounts(RefCounted c1, RefCounted c2)
        {
            // Releases each argument once; none may be null, since no null check is made.
            c1.DecrementRefCount();
            c2.DecrementRefCount();
        }
        /// <summary>
        /// Helper
        /// </summary>
        protected static void DecrementRefCounts(RefCounted c1, RefCounted c2, RefCounted c3)
        {
            c1.DecrementRefCount();
            c2.DecrementRefCount();
            c3.DecrementRefCount();
        }
        /// <summary>
        /// Helper
        /// </summary>
        protected static void DecrementRefCounts(RefCounted c1, RefCounted c2, RefCounted c3, RefCounted c4)
        {
            c1.DecrementRefCount();
            c2.DecrementRefCount();
            c3.DecrementRefCount();
            c4.DecrementRefCount();
        }

        /// <summary>
        /// Helper
        /// </summary>        
        protected bool IsDataSourceLinear(ChartDataSource ds)
        {
            // A source that does not implement QuestionablyLinear counts as linear; only one that
            // does can report otherwise.
            return !(ds is QuestionablyLinear) || (ds as QuestionablyLinear).IsLinear;
        }

        /// <summary>
        /// Implement ChartDataSource
        /// </summary>
        public virtual ChartDataSource[] DependingOn
        {
            get { return new ChartDataSource[] { }; }
        }

        /// <summary>
        /// gets a list of all SymbolChartDataSources in the DependingOn tree
        /// ignoring the LeftOffset, RightOffset, Period
        /// </summary>
        /// <returns></returns>
        public string[] GetSymbolDependancies()
        {
            // Walks the dependency graph one level at a time, starting from this source's direct
            // inputs.
            var q = new List<ChartDataSource>(DependingOn);
            var r = new List<string>();
            while (q.Count > 0)
            {
                var p = q;
                q = new List<ChartDataSource>();
                foreach (var chartDataSource in p)
                {
                    // Symbol sources are leaves: their decoded name is collected and their own
                    // inputs are not followed.
                    if (chartDataSource is SymbolChartDataSource)
                    {
                        string s = ((SymbolChartDataSource)chartDataSource).SymbolName.Decoded;
                        // A symbol reached through several paths is listed once, in order of first
                        // discovery.
                        if (!r.Contains(s))
                        {
                            r.Add(s);
                        }
                    }
                    else if (chartDataSource is ArithmeticResultChartDataSource)
                    {
                        // Only arithmetic results are expanded further; any other kind of source
                        // ends its branch without adding a name.
                        q.AddRange(((ArithmeticResultChartDataSource)chartDataSource).DependingOn);
                    }
                }
            }
            // No visited set is kept, so a source shared by several branches is expanded once per
            // path, and a cycle would never end.
            return r.ToArray();
        }
    }
}
