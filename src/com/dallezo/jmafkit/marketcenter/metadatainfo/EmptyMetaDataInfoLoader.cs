/*
 * Supplies no metadata at all: no fields, no symbol info and no holiday checker, and it reports
 * that symbol info never arrives. Dispose and MarkBars do nothing, so a caller can use this loader
 * wherever one is required without checking the loader for null.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.symbolinfo;

namespace com.dallezo.jmafkit.marketcenter.metadatainfo
{
    public class EmptyMetaDataInfoLoader : MetaDataInfoLoader
    {
        public virtual TimeSeriesField[] Fields
        {
            get
            {
                // A new empty array is built on each read, so callers always get zero fields to
                // iterate.
                return new TimeSeriesField[] { };
            }
        }

        public virtual void Dispose()
        {
        }

        public virtual void MarkBars()
        {
        }

        public virtual object ReadFieldFor(AbstractBarData e, TimeSeriesField field, ChartFilter chartFilter, int offsetPos)
        {
            return null;
        }

        public virtual SymbolInfoProvider SymbolInfo
        {
            get
            {
                return null;
            }
        }

        public virtual bool SymbolInfoArrived
        {
            get
            {
                return false;
            }
        }

        public virtual HolidayChecker HolidayChecker
        {
            get
            {
                return null;
            }
        }
    }
}
