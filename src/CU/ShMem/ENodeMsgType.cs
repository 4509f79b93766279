/*
 * Byte-sized node message type codes, fixed from 0 to 21. Ping, connect and link each have a
 * request (Rq) and reply (Rp) pair. The other codes are single requests, updates, info, errors and
 * callbacks.
 */
namespace CU.ShMem
{
    public enum ENodeMsgType : byte
    {
        None = 0,
        PingRq = 1,
        PingRp = 2,
        ConnectRq = 3,
        ConnectRp = 4,
        DisconnectRq = 5,
        FreeBlockRq = 6,
        NextPtpBlock = 7,
        ConnectionError = 8,
        LinkRq = 9,
        LinkRp = 10,
        RefreshRq = 11,
        Update = 12,
        UnlinkRq = 13,
        Info = 14,
        UpdateSimpleValue = 15,
        RemoteAddRefRq = 16,
        RemoteReleaseRq = 17,
        RefreshXLWorkbookRq = 18,
        RefreshXLWorksheetRq = 19,
        RefreshXLSelectionRq = 20,
        Callback = 21
    }
}
