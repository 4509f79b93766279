/*
 * Callback signature delivering received field names through FieldNamesReceivedEventArgs.
 */
using UI.Common.Data.EventArgs;

namespace UI.Common.Data
{
    public delegate void FieldNamesReceivedEventHandler(FieldNamesReceivedEventArgs e);
}
