/*
 * Declares a builder that lays a timeline of DateTime values out as a grid addressed by detail and
 * master indices. Callers set a timeline, may narrow it by a date range, a single day or a month
 * set, and read the grid through header lists, counts and time lookups.
 */
using System;
using CU.Core;

namespace CU.Seasonality
{
    public interface ICUSeasonalityBuilder
    {
        DateTime    TopTime           { set; }
        string      TopTimeString     { get; }
        bool        IsNewestOnTop     { get; set; }

        void Clear();

        void SetTimeline(ICoreArrayViewT<DateTime> timeline);
 
        void SetTimelineFilter(DateTime start, DateTime end);
        void SetTimelineFilter(DateTime singleDay);
        void SetTimelineMonthFilter(CUMonthSet monthSet);
        
        int DetailCount     { get; }
        int MasterCount     { get; }
        int SeasonCount     { get; }
        int SeasonCountLimit{ get; set; }
        int SeriesCount     { get; set; }
        
        ICoreArrayViewT<string>    GetDetailHeaders();
        string                      GetDetailHeaderAt(int detailIndex);
        ICoreArrayViewT<string>    GetMasterHeaders();
        string                      GetMasterHeaderAt(int masterIndex);

        DateTime GetTimeAt(int detailIndex, int masterIndex);
        /// <summary>
        /// The Try form passes the time out through dt and reports by bool, where GetTimeAt has
        /// only its plain return.
        /// </summary>
        bool     TryGetTimeAt(int detailIndex, int masterIndex, out DateTime dt);
    } // end of interface ICUSeasonalityBuilder {

} // end of namespace CU.Seasonality
