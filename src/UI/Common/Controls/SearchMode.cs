/*
 * Names the two search modes a control can use: Instant and Delayed.
 */
namespace UI.Common.Controls
{
    public enum SearchMode { Instant, Delayed };
}
