/*
 * Callbacks that receive the sender whose connection was made or lost.
 */
namespace CU.ShMem
{
    public interface IPtpConnectorListener
    {
        void OnConnected(IPtpSender src);
        void OnDisconnected(IPtpSender src);
    }

}
