/*
 * Callback signature for disposal notifications, carrying only the sender object.
 */
namespace UI.Common.Data
{
    public delegate void DisposingEventHandler(object sender);
}
