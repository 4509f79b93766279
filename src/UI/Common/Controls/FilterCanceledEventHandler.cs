/*
 * Callback signatures a FilterTextControl uses to report a submitted or cancelled filter.
 */
using UI.Common.Data;

namespace UI.Common.Controls
{
    public delegate void FilterClickedEventHandler(FilterTextControl sender, string filter);
    public delegate void FilterCanceledEventHandler(FilterTextControl sender);
}
