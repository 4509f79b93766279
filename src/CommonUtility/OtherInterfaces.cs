/*
 * Declares enums for rolling mode, AND/OR logic, plot and sort direction, and time-and-sales
 * filters and views. It also declares two interfaces: one adds support-user switching on top of
 * IConnectionStatus, and one receives new JavaProperties when session properties change.
 */
using System;
using System.Collections.Generic;

namespace CommonUtility
{
    public enum ERollingString
    {
        /// <summary>
        /// Relative is explicitly 0, so it is the default value.
        /// </summary>
        Relative = 0,
        Absolute
    }

    public enum ELogicString { AND, OR }

    public enum EPlotDirection
    {
        Horizontal,
        Vertical
    }

    public enum ESortDirection
    {
        Ascending,
        Descending
    }

    public enum ETimeAndSalesTickTypeFilter
    {
        ETSTFAllData,
        ETSTFTrades,
        ETSTFTradesNoSettles,
        ETSTFBlocks,
        ETSTFQuotes, 
        ETSTFBids,
        ETSTFAsks
    }

    public enum ETandSView
    {
        LONG,
        SHORT,
        TICK
    }

    public interface IQuoteBoardSupportUser : IConnectionStatus
    {
        event Action<bool> SupportUserSet;
        bool IsSupportUser { get; }
        List<string> SupportCompanies { get; }
        bool SwitchToSupportCompany(string companyName);
    }

    public interface SessionPropertiesChangeListener
    {
        void PropertiesChanged(JavaProperties newProperties);
    }
}
