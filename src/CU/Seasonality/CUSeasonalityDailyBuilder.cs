/*
 * Arranges dated values into a seasonal grid whose rows are days of year and whose columns are
 * years, or year pairs when the top day is not year end, with one block of year columns per data
 * source. The timeline fills the year headers and the day-of-year details, and each added source
 * also bumps the header's source count. A cell is read by turning its row and column back into a
 * calendar date and looking that date up in the column's source. Legacy helpers flatten the grid
 * into one timeline and a season header.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.Seasonality
{
    /// <summary>
    /// Daily layout: rows are days of year and columns are years, with one block of years per data
    /// source.
    /// </summary>
    public class CUSeasonalityDailyBuilder
    {
        /// <summary>
        /// Holds the years found in the timeline together with the data source count, which the
        /// Data Sources methods keep in step with myDataSources.
        /// </summary>
        CUSeasonalityYearHeadersList myYearHeaders = new CUSeasonalityYearHeadersList(false, 0);
        CUSeasonalityYearDetails myYearDetails = new CUSeasonalityYearDetails();
        List<CU.Core.ICoreMapViewT<Date>> myDataSources = new List<ICoreMapViewT<Date>>();

        #region "Timeline"
        public CUDayOfYear TopDayOfYear 
        { 
            get { return myYearDetails.TopDayOfYear; }
            set 
            {
                myYearDetails.TopDayOfYear = value;
                // A year-end top day means each column is one calendar year. Otherwise columns
                // pair two years.
                myYearHeaders.IsPair = !value.IsYearEnd;
            }
        }

        public void ClearTimeline()
        {
            myYearHeaders.ClearYears();
            myYearDetails.Clear();
        }

        /// <summary>
        /// Merging adds to both headers and details without clearing, so times accumulate across
        /// calls.
        /// </summary>
        public void MergeTime(DateTime t)
        {            
           myYearHeaders.AddYear(t);
           myYearDetails.Add((CUDayOfYear)t);
         }

        public void MergeTime(Date t)
        {
            myYearHeaders.AddYear(t);
            myYearDetails.Add((CUDayOfYear)t);
        }


        public void MergeTimeline(IEnumerable<DateTime> timeline)
        {
            myYearHeaders.AddYears(timeline);
            myYearDetails.AddList(timeline);
        }

        public void MergeTimeline(IEnumerable<Date> timeline)
        {
            myYearHeaders.AddYears(timeline);
            myYearDetails.AddList(timeline);
        }

        /// <summary>
        /// Clearing first makes this a replacement, so calling it twice does not mix the two
        /// timelines.
        /// </summary>
        public void SetTimeline(IEnumerable<DateTime> timeline)
        {
            ClearTimeline();
            MergeTimeline(timeline); 
        }

        public void SetTimeline(IEnumerable<Date> timeline)
        {
            ClearTimeline();
            MergeTimeline(timeline);
        }

        #endregion
        #region "Data Sources"
        /// <summary>
        /// The count is reset along with the list so the column blocks shrink to match.
        /// </summary>
        public void ClearDataSources() { myDataSources.Clear(); myYearHeaders.DataSourceCount = 0; }
        public void AddDataSource(CU.Core.ICoreMapViewT<Date> src) { myDataSources.Add(src); myYearHeaders.IncrementDataSourceCount();}
        public void AddDataSources(IEnumerable< CU.Core.ICoreMapViewT< Date>> srcList) { foreach(var src in srcList) AddDataSource(src); }
        /// <summary>
        /// Keys sorted in descending order are detected from the first two entries and passed on as
        /// reversed.
        /// </summary>
        public void AddDataSources(DateTime[] keys, IList<IList<object>> values)
        {
            if (keys == null) return;
            // Only the first two keys are checked, for example 2020-03-02 then 2020-03-01 gives
            // true, while zero or one key gives false.
            bool isRevKey = keys.Length > 1 && keys[0] > keys[1];
            Date[] dateKeys = new Date[keys.Length];
            for (int k = 0; k < dateKeys.Length; ++k) dateKeys[k] = Date.From(keys[k]);
            // The result is enumerated as a sequence of maps, each added as its own data source.
            var arrayMap = CoreMapView.ConstructAll<Date, object>(dateKeys, values, isRevKey);
            AddDataSources((IEnumerable<CU.Core.ICoreMapViewT<Date>>)arrayMap);
        }

        #endregion
        #region "Defined values"
        public int NDataSources { get { return myDataSources.Count; } }
        public int NRows { get { return myYearDetails.Count; } }
        /// <summary>
        /// This is the header Count, which covers every source's block, whereas GetDataSourceAt
        /// divides by YearCount, the years in one block.
        /// </summary>
        public int NCols { get { return myYearHeaders.Count; } }
        public string[] RowHeaders { get { return myYearDetails.ToStringArrayView().ToArray(); } }
        public string[] ColHeaders { get { return myYearHeaders.ToStringArray(); } }
        #endregion
        #region "Matrix Values"
        public Date GetDateAt(int rowIndex, int colIndex)
        {
            var doy = myYearDetails.GetAt(rowIndex);
            // Days after the top day fall in the later year of a paired column.
            bool isPostYearEnd = doy > TopDayOfYear;
            int yy = myYearHeaders.GetYearAt(colIndex, isPostYearEnd);
            // The year is set on the row's day of year to give the cell's calendar date.
            return doy.GetDate(yy);
        }

        public CU.Core.ICoreMapViewT<Date> GetDataSourceAt(int colIndex)
        {
            // Dividing by the year count picks which data source's block the column belongs to,
            // for example 4 years make column 9 belong to source 2.
            int nYear = colIndex / myYearHeaders.YearCount;
            return myDataSources[nYear];
        }

        public object GetValueAt(int rowIndex, int colIndex)
        {
            var d = GetDateAt(rowIndex, colIndex);
            // The column picks both the year, through GetDateAt, and the source, through
            // GetDataSourceAt.
            return GetDataSourceAt(colIndex).GetObjValue(d);
        }

        public object[,] GetValueMatrix()
        {
            // Fills the same values as GetValueListOfLists, but as a rectangular array.
            object[,] matrix = new object[NRows, NCols];
            for(int row = 0; row < NRows; row++)
                for (int col = 0; col < NCols; col++)
                    matrix[row, col] = GetValueAt(row, col);
            
            return matrix;
        }

        public IList<IList<object>> GetValueListOfLists()
        {
            List<IList<object>> listOfLists = new List<IList<object>>();
            for(int row = 0; row < NRows; ++row)
            {
                // Capacity is set to NCols since every row gets exactly one entry per column.
                var list = new List<object>(NCols);
                for (int col = 0; col < NCols; ++col)
                {
                    object val = GetValueAt(row, col);
                    list.Add(val);
                }
                listOfLists.Add(list);
            }
            return listOfLists;
        }


        /// <summary>
        /// Reads the original dates straight from each source, giving one column per source rather
        /// than the seasonal layout.
        /// </summary>
        public IList<IList<object>> GetValueListOfListsFor(DateTime[] timeline)
        {
            List<IList<object>> listOfLists = new List<IList<object>>();
            for(int row = 0; row < timeline.Length; ++row)
            {
                // Row count follows the given timeline rather than NRows, so an empty timeline or
                // no sources give empty rows or an empty list.
                var list = new List<object>(NDataSources);
                for (int col = 0; col < NDataSources; col++)
                {
                    var d = Date.From(timeline[row]);
                    object val =  myDataSources[col].GetObjValue(d);
                    list.Add(val);
                }
                listOfLists.Add(list);
            }

            return listOfLists;
        }

        #endregion
        #region "Legacy"
        public DateTime[]   GetLegacyTimeline()
        { 
            // One entry per row, in the same order as the grid's rows.
            DateTime[] timeline = new DateTime[myYearDetails.Count];
            for (int i = 0; i < timeline.Length; ++i)
            {
                // The legacy timeline uses column 0's years for every row.
                var d = GetDateAt(i, 0);
                timeline[i] = d.ToDateTime();
            }

            return timeline;
        }

        /// <summary>
        /// The season labels come from the year headers, so they follow IsPair and the source
        /// count.
        /// </summary>
        public string[] GetLegacySeasons() { return myYearHeaders.GetLegacySeasonHeader(); }
        #endregion
    }
}
