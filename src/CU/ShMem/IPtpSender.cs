/*
 * Point-to-point sender between two node IDs; it sends a whole message with Send or uses a
 * BeginSend/CommitSend pair, and each call returns a bool.
 */
namespace CU.ShMem
{
    public interface IPtpSender
    {
        ushort ThisNodeID { get; }
        ushort OtherNodeID { get; }
        bool IsInitialized { get; }

        bool BeginSend();
        bool CommitSend();
        bool Send(NodeMsg msg);
    }

}
