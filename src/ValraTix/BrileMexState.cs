/*
 * A connection-state contract whose five operations all take the BrileMexSource context as an
 * argument; the status-change callback also gets the StatusSource and the old and new integer
 * statuses.
 */
using DalleZo.Avalanche;

namespace ValraTix
{
    public interface BrileMexState
    {
        bool StartConnection(BrileMexSource stateContext);

        void OnConnectionStatusChanged(BrileMexSource stateContext,
           StatusSource source, int oldStatus, int newStatus);

        void NotifyStatusListeners(BrileMexSource stateContext);

        void ReadReportInformation(BrileMexSource stateContext);

        void ValidateConnection(BrileMexSource stateContext);
    }
}
