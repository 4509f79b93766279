/*
 * Wraps a ChartDataSource as an expression value of CustomType so it can be passed through
 * expression evaluation. Its scalar accessors return fixed neutral values, and every Is* check is
 * false, so consumers reach the data through Type, ObjectValue or InnerExpValue. The wrapper holds
 * one reference on the data source from construction until Dispose. GetInnerExpValue adds another
 * reference that the caller must release, while InnerExpValue and ObjectValue add none.
 */
using System;
using JaltaZa.Interfaces;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.TimeSeriesSuite;
using JaltaZa.Implementation.Values;

namespace DalleZo.Avalanche.Utility
{
    public class ExpValueChartDataSource : IExpValue, IDisposable
    {
        /// <summary>
        /// Becomes null after Dispose, which makes Aggregation report Daily and Status report Error
        /// from then on.
        /// </summary>
        private ChartDataSource myChartDataSource;
        /// <summary>
        /// The field that consumers of this value should read. It may be null when none was
        /// requested.
        /// </summary>
        public TimeSeriesField PreferredField { get; set; }

        public ExpValueChartDataSource(ChartDataSource dataSource, TimeSeriesField preferredField = null)
        {
            myChartDataSource = dataSource;
            // This reference is the one released in Dispose.
            myChartDataSource.IncrementRefCount();

            PreferredField = preferredField;
        }

        public Aggregation Aggregation
        {
            get
            {
                // A disposed wrapper, or a data source without a series, falls back to Daily
                // instead of failing.
                if (this.InnerExpValue == null)
                {
                    return Aggregation.Daily;
                }

                TimeSeries ts = this.InnerExpValue.GetTimeSeries();

                if (ts == null)
                {
                    return Aggregation.Daily;
                }

                // The aggregation is read before the series obtained from GetTimeSeries is
                // released on the next line.
                var aggregation = ts.GetAggregation();

                ts.DecrementRefCount();

                return aggregation;
            }
        }

        public StatusCode Status
        {
            get
            {
                if (this.InnerExpValue == null)
                {
                    // A missing data source or series is reported as Error, not as a missing
                    // value.
                    return StatusCode.Error;
                }

                TimeSeries ts = this.InnerExpValue.GetTimeSeries();

                if (ts == null)
                {
                    return StatusCode.Error;
                }

                var status = ts.StatusCode;

                // Releases the series obtained above once its status code has been copied.
                ts.DecrementRefCount();

                return status;
            }
        }

        public ChartDataSource InnerExpValue
        {
            get
            {
                // No reference is added here, so callers must not release what this property
                // returns.
                return myChartDataSource;
            }
        }

        public object ObjectValue
        {
            get { return myChartDataSource; }
        }

        /// <summary>
        /// The caller owns the extra reference taken here and must release it. Null is returned
        /// once the wrapper is disposed.
        /// </summary>
        public ChartDataSource GetInnerExpValue()
        {
            if (myChartDataSource != null)
            {
                myChartDataSource.IncrementRefCount();
            }

            return myChartDataSource;
        }

        #region IExpValue Members

        public IExpValue[] AsArray
        {
            get { return null; }
        }

        public bool AsBool
        {
            get { return false; }
        }

        public double AsDouble
        {
            get { return double.NaN; }
        }

        public string AsError
        {
            get { return string.Empty; }
        }

        public long AsLong
        {
            // long.MinValue and NaN serve as the "no number" answers for this non-scalar value.
            get { return long.MinValue; }
        }

        public string AsString
        {
            get { return string.Empty; }
        }

        public bool IsArray
        {
            get { return false; }
        }

        public bool IsBool
        {
            get { return false; }
        }

        public bool IsDouble
        {
            get { return false; }
        }

        public bool IsError
        {
            get { return false; }
        }

        public bool IsLong
        {
            get { return false; }
        }

        public bool IsString
        {
            get { return false; }
        }

        public bool IsDateTime
        {
            get { return false; }
        }

        public DateTime AsDateTime
        {
            get { return DateTime.MinValue; }
        }

        public ExpressionValueType Type
        {
            // CustomType tells expression code to use ObjectValue instead of the scalar accessors.
            get { return ExpressionValueType.CustomType; }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases this wrapper's reference. The null check makes a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (myChartDataSource != null)
            {
                myChartDataSource.DecrementRefCount();
                myChartDataSource = null;
            }
        }

        #endregion
    }
}
