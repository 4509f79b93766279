/*
 * Callbacks that receive the acceptor and the connection when a client connects or disconnects.
 */
namespace CU.ShMem
{
    interface IPtpAcceptorListener
    {
        void OnClientConnected(TPtpAcceptor source, TPtpConnection conn);
        void OnClientDisconnected(TPtpAcceptor source, TPtpConnection conn);
    }
}
