/*
 * Encodes protocol messages into buffers taken from a connection and sends them, and drives a set
 * of server connections through raw byte offsets. Each sender writes its fields at fixed offsets
 * and then dispatches through gzv or gzx, chosen by two flag bytes of the connection. Topic
 * inserts and values try one V2 message first and fall back to a legacy form that is split into
 * fragments when it does not fit. Connection-set scans walk round-robin from the set's cursor, and
 * the multi-connection wrappers look a connection up by handle before delegating to the senders.
 * ReceiveNextMessage and ReleaseReceivedMessage share state and are called in that order.
 */
using System.Runtime.CompilerServices;

internal
unsafe
partial
class
Module1
{
    //==============================================================================
    // RtdConnectionBaseSender
    //==============================================================================

    internal
    static
    unsafe
    bool
    SendMonitorRp(RtdConnectionBaseSender* c, uint topicCount, uint clientCount)
    {
        // eri is asked for a MsMonitorRp buffer; a null result returns false without sending
        // anything.
        SRtdMsgMonitorRp* msg = eri((RtdConnectionBaseExt*)c, ERtdMsgID.MsMonitorRp);
        if (msg == null) {
            return false;
        }
        *(uint*)((byte*)msg + 8) = topicCount;
        *(uint*)((byte*)msg + 12) = clientCount;
        // Dispatch rule shared by every sender here: a nonzero byte at offset 33 sends through
        // gzv(c, false), otherwise a nonzero byte at offset 34 sends through gzx(c); with both
        // bytes zero the message is built but the method reports false.
        if (*((byte*)c + 33) != 0) {
            return (byte)(gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0) != 0;
        } else if (*((byte*)c + 34) != 0) {
            return (byte)(gzx((RtdConnectionBaseExt*)c) ? 1 : 0) != 0;
        }
        return false;
    }

    internal
    static
    unsafe
    bool
    SendTopicInsertV2(RtdConnectionBaseSender* c, uint topicHandle, std.gv* topic)
    {
        // The topic length is the int at offset 16 of the string object, and the V2 message is
        // sized as that length plus 17, so a topic of length 10 asks gzw for 27.
        uint topicLen = (uint)*(int*)((byte*)topic + 16);
        // A null buffer returns false, which makes SendTopicInsert fall back to the legacy
        // fragmented form.
        SRtdMsgTopicInsert_V2* msg = (SRtdMsgTopicInsert_V2*)gzw((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicInsert_V2, topicLen + 17);
        if (msg == null) {
            return false;
        }
        *(uint*)((byte*)msg + 8) = topicHandle;
        // cyz fills the topic text into the buffer sized above.
        cyz(msg, topic);
        if (*((byte*)c + 33) != 0) {
            return (byte)(gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0) != 0;
        } else if (*((byte*)c + 34) != 0) {
            return (byte)(gzx((RtdConnectionBaseExt*)c) ? 1 : 0) != 0;
        }
        return false;
    }

    internal
    static
    unsafe
    bool
    SendTopicInsert(RtdConnectionBaseSender* c, uint topicHandle, std.gv* topic)
    {
        // Any false from the V2 path, whether from a missing buffer or from a failed send, leads
        // to the legacy encoding below.
        if (SendTopicInsertV2(c, topicHandle, topic)) {
            return true;
        }
        SRtdMsg* msg;
        uint offset;
        SRtdMsgTopicInsert* fragMsg;

        // When czu(c) is true the buffer is requested through gzw with an explicit size of 128;
        // otherwise gzu is asked for it by id alone.
        if ((byte)(czu((RtdConnectionBaseExt*)c) ? 1 : 0) != 0)
            msg = gzw((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicInsert, 128);
        else
            msg = gzu((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicInsert);

        fragMsg = (SRtdMsgTopicInsert*)msg;
        if (msg == null) {
            return false;
        }
        *(uint*)((byte*)msg + 8) = topicHandle;
        // eeg writes the topic text into the field at offset 12 starting at position 0; a false
        // result is treated as meaning text remains, which starts fragmenting.
        if (!eeg((kw*)((byte*)msg + 12), ehw((std.pc*)topic), 0)) {
            offset = 0;
            while (true) {
                // The ushort at offset 12 of the filled fragment is added to offset and becomes
                // the position where the next fragment resumes; e.g. fragments taking 100 and then
                // 100 put the third fragment's start at 200.
                offset += *(ushort*)((byte*)fragMsg + 12);
                *(short*)((byte*)fragMsg + 2) = (short)ERtdMsgID.MsTopicInsert_Frag;
                // A failed send of any fragment abandons the rest and returns false.
                if ((byte)(*((byte*)c + 33) != 0 ? gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0 : *((byte*)c + 34) != 0 ? gzx((RtdConnectionBaseExt*)c) ? 1 : 0 : 0) == 0) {
                    return false;
                }
                // Each following fragment starts as MsTopicInsert_FragLast and keeps that id only
                // if the remaining text fits in it.
                if ((byte)(czu((RtdConnectionBaseExt*)c) ? 1 : 0) != 0)
                    msg = gzw((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicInsert_FragLast, 128);
                else
                    msg = gzu((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicInsert_FragLast);
                fragMsg = (SRtdMsgTopicInsert*)msg;
                if (msg == null) {
                    return false;
                }
                *(uint*)((byte*)msg + 8) = topicHandle;
                // ehw(topic) + offset points into the text at the resume position; a true result
                // ends the loop with this last fragment still unsent, left for the final send
                // below.
                if (eeg((kw*)((byte*)msg + 12), ehw((std.pc*)topic) + offset, 0))
                    break;
            }
        }

        // Sends either the single unfragmented message or the final FragLast fragment, with the
        // same flag-byte dispatch as the other senders.
        return (byte)(*((byte*)c + 33) != 0 ? gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0 : *((byte*)c + 34) != 0 ? gzx((RtdConnectionBaseExt*)c) ? 1 : 0 : 0) != 0;
    }

    internal
    static
    unsafe
    bool
    SendTopicRemove(RtdConnectionBaseSender* c, uint topicHandle)
    {
        // erj supplies the buffer for the removal id; only the handle at offset 8 is filled in.
        SRtdMsgTopicRemove* msg = erj((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicRemove);
        if (msg == null) {
            return false;
        }
        *(uint*)((byte*)msg + 8) = topicHandle;
        if (*((byte*)c + 33) != 0) {
            return (byte)(gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0) != 0;
        } else if (*((byte*)c + 34) != 0)
            return (byte)(gzx((RtdConnectionBaseExt*)c) ? 1 : 0) != 0;
        return false;
    }

    internal
    static
    unsafe
    bool
    SendTopicValueV2(RtdConnectionBaseSender* c, uint topicHandle, SfVariant* value)
    {
        // czb gives the encoded size of the value; zero returns false before any buffer is taken,
        // which sends SendTopicValue to the legacy path.
        uint valueLen = czb(value);
        if (valueLen == 0) {
            return false;
        }
        SRtdMsgTopicValue_V2* msg = (SRtdMsgTopicValue_V2*)gzw((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicValue_V2, valueLen);
        if (msg == null) {
            return false;
        }
        *(uint*)((byte*)msg + 8) = topicHandle;
        // If czf cannot write the value, false is returned and the obtained buffer is not sent.
        if (!czf(msg, value)) {
            return false;
        }
        if (*((byte*)c + 33) != 0) {
            return (byte)(gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0) != 0;
        } else if (*((byte*)c + 34) != 0) {
            return (byte)(gzx((RtdConnectionBaseExt*)c) ? 1 : 0) != 0;
        }
        return false;
    }

    internal
    static
    unsafe
    bool
    SendTopicValue(RtdConnectionBaseSender* c, uint topicHandle, SfVariant* value)
    {
        // Same two-stage scheme as SendTopicInsert: the V2 form first, then the legacy message,
        // split into Frag and FragLast pieces when the value does not fit.
        if (SendTopicValueV2(c, topicHandle, value)) {
            return true;
        }

        SRtdMsg* msg;
        if ((byte)(czu((RtdConnectionBaseExt*)c) ? 1 : 0) != 0)
            msg = gzw((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicValue, 128);
        else
            msg = gzu((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicValue);

        SRtdMsgTopicValue* fragMsg = (SRtdMsgTopicValue*)msg;
        if (msg == null) {
            return false;
        }
        *(uint*)((byte*)msg + 8) = topicHandle;
        // dtk writes the value into the field at offset 12 starting at position 0; false means
        // part of it remains.
        if (!dtk((kv*)((byte*)msg + 12), value, 0)) {
            uint offset = 0;
            while (true) {
                // dth reports how much of the value the filled fragment holds, and the running
                // offset is where the next dtk call resumes.
                offset += dth((kv*)((byte*)fragMsg + 12));
                *(short*)((byte*)fragMsg + 2) = (short)ERtdMsgID.MsTopicValue_Frag;
                if ((byte)(*((byte*)c + 33) != 0 ? gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0 : *((byte*)c + 34) != 0 ? gzx((RtdConnectionBaseExt*)c) ? 1 : 0 : 0) == 0)
                    return false;
                if ((byte)(czu((RtdConnectionBaseExt*)c) ? 1 : 0) != 0)
                    msg = gzw((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicValue_FragLast, 128);
                else
                    msg = gzu((RtdConnectionBaseExt*)c, ERtdMsgID.MsTopicValue_FragLast);

                fragMsg = (SRtdMsgTopicValue*)msg;
                if (msg == null) {
                    return false;
                }
                *(uint*)((byte*)msg + 8) = topicHandle;
                // A true result means the rest of the value fit, so this FragLast message is the
                // one sent after the loop.
                if (dtk((kv*)((byte*)msg + 12), value, offset))
                    break;
            }
        }
        return (byte)(*((byte*)c + 33) != 0 ? gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0 : *((byte*)c + 34) != 0 ? gzx((RtdConnectionBaseExt*)c) ? 1 : 0 : 0) != 0;
    }

    internal
    static
    unsafe
    bool
    SendClientProfile(RtdConnectionBaseSender* c, ushort clientHandle, std.gv* clientSID, std.gv* clientName, bool isPublisher, bool isSubscriber)
    {
        // The profile always goes as one message; unlike topic inserts and values it has no
        // fragmenting path.
        SRtdMsg* msg;
        if ((byte)(czu((RtdConnectionBaseExt*)c) ? 1 : 0) != 0)
            msg = gzw((RtdConnectionBaseExt*)c, ERtdMsgID.MsClientProfile, 128);
        else
            msg = gzu((RtdConnectionBaseExt*)c, ERtdMsgID.MsClientProfile);

        if (msg == null) {
            return false;
        }
        // The SID text goes into the field at offset 12 and the name into the field at offset 24,
        // each written from position 0; the handle and the publisher and subscriber flags then
        // fill offsets 8, 10 and 11.
        eek((kz*)((byte*)msg + 12), ehw((std.pc*)clientSID), 0);
        eej((ky*)((byte*)msg + 24), ehw((std.pc*)clientName), 0);
        *(ushort*)((byte*)msg + 8) = clientHandle;
        *(bool*)((byte*)msg + 10) = isPublisher;
        *(bool*)((byte*)msg + 11) = isSubscriber;
        if (*((byte*)c + 33) != 0)
            return (byte)(gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0) != 0;
        else if (*((byte*)c + 34) != 0)
            return (byte)(gzx((RtdConnectionBaseExt*)c) ? 1 : 0) != 0;
        return false;
    }

    internal
    static
    unsafe
    bool
    SendCloseClient(RtdConnectionBaseSender* c, ushort clientHandle, std.gv* reason)
    {
        SRtdMsg* msg;
        if ((byte)(czu((RtdConnectionBaseExt*)c) ? 1 : 0) != 0)
            msg = gzw((RtdConnectionBaseExt*)c, ERtdMsgID.MsCloseClient, 128);
        else
            msg = gzu((RtdConnectionBaseExt*)c, ERtdMsgID.MsCloseClient);

        if (msg == null) {
            return false;
        }
        *(ushort*)((byte*)msg + 8) = clientHandle;
        // The reason text is written from position 0 into the field at offset 12, and the message
        // is sent in one piece.
        eeg((kw*)((byte*)msg + 12), ehw((std.pc*)reason), 0);
        if (*((byte*)c + 33) != 0)
            return (byte)(gzv((RtdConnectionBaseExt*)c, false) ? 1 : 0) != 0;
        else if (*((byte*)c + 34) != 0)
            return (byte)(gzx((RtdConnectionBaseExt*)c) ? 1 : 0) != 0;
        return false;
    }

    internal
    static
    unsafe
    void
    DestroySender(RtdConnectionBaseSender* c)
    {
        // gzt is the same teardown step used by DeleteServerConnection and
        // DestroyServerConnection.
        gzt((RtdConnectionBaseExt*)c);
    }

    //==============================================================================
    // RtdServerConnectionSet
    //==============================================================================

    internal
    static
    unsafe
    uint
    GetConnectionCount(RtdServerConnectionSet* c)
    {
        // The count is the int at offset 4 of the set.
        return (uint)*(int*)((byte*)c + 4);
    }

    internal
    static
    unsafe
    RtdServerConnection*
    NextReadableConnection(RtdServerConnectionSet* c)
    {
        // The set's cursor is the connection pointer stored as a 4-byte int at offset 8; zero
        // means there is nothing to scan, and null is returned.
        uint start = (uint)*(int*)((byte*)c + 8);
        if ((byte)(start == 0 ? 1 : 0) != 0)
            return null;
        RtdServerConnection* p = (RtdServerConnection*)start;

        // The cursor connection is returned first when czz accepts it, so repeated calls keep
        // yielding it while it stays readable.
        if ((byte)(czz((RtdConnectionBaseExt*)p) ? 1 : 0) != 0)
            return p;

        // dcn(c) is called for each further step; the loop stops when a connection with the same
        // ushort handle at offset 4 as the starting one comes back, so each connection is checked
        // at most once per call as long as dcn cycles back to the start.
        RtdServerConnection* n = dcn(c);
        while (*(ushort*)((byte*)n + 4) != *(ushort*)((byte*)p + 4)) {
            if ((byte)(czz((RtdConnectionBaseExt*)n) ? 1 : 0) != 0)
                return n;
            n = dcn(c);
        }
        // Null after a full circuit means no connection in the set passed czz.
        return null;
    }

    internal
    static
    unsafe
    RtdServerConnection*
    NextFlushableConnection(RtdServerConnectionSet* c)
    {
        // Same round-robin scan as NextReadableConnection, but the test is czy instead of czz.
        uint start = (uint)*(int*)((byte*)c + 8);
        if ((byte)(start == 0 ? 1 : 0) != 0)
            return null;
        RtdServerConnection* p = (RtdServerConnection*)start;

        if ((byte)(czy((RtdConnectionBaseExt*)p) ? 1 : 0) != 0)
            return p;

        RtdServerConnection* n = dcn(c);
        while (*(ushort*)((byte*)n + 4) != *(ushort*)((byte*)p + 4)) {
            if ((byte)(czy((RtdConnectionBaseExt*)n) ? 1 : 0) != 0)
                return n;
            n = dcn(c);
        }
        return null;
    }

    internal
    static
    unsafe
    RtdServerConnection*
    NextIdleConnection(RtdServerConnectionSet* c, uint periodMs)
    {
        uint start = (uint)*(int*)((byte*)c + 8);
        if ((byte)(start == 0 ? 1 : 0) != 0)
            return null;
        RtdServerConnection* p = (RtdServerConnection*)start;

        // The int at offset 40 is subtracted from MsCounter() as unsigned, which keeps the elapsed
        // time right across counter wraparound, e.g. a stamp of 0xFFFFFFF0 and a counter of 0x10
        // give 32 ms. A connection qualifies when the elapsed time is at least periodMs and czz
        // rejects it, so a periodMs of 0 picks any connection czz rejects.
        if ((byte)((uint)((int)MsCounter() - *(int*)((byte*)p + 40)) < periodMs ? 0 : 1) != 0 && !czz((RtdConnectionBaseExt*)p))
            return p;

        RtdServerConnection* n = dcn(c);
        while (*(ushort*)((byte*)n + 4) != *(ushort*)((byte*)p + 4)) {
            if ((byte)((uint)((int)MsCounter() - *(int*)((byte*)n + 40)) < periodMs ? 0 : 1) != 0 && !czz((RtdConnectionBaseExt*)n))
                return n;
            n = dcn(c);
        }
        return null;
    }

    internal
    static
    unsafe
    void
    DestroyConnectionList(std.iq* c)
    {
        // dtb tears down the list object at c.
        dtb((std.kt*)c);
    }

    //==============================================================================
    // RtdServerConnection
    // scalar deleting destructor — body: gzt(base) then optional delete
    //==============================================================================

    internal
    static
    unsafe
    void*
    DeleteServerConnection(RtdServerConnection* c, uint flags)
    {
        // gzt always runs first; only when bit 0 of flags is set is the 104-byte block also freed,
        // and c is returned in both cases, so the caller must not use it after a freeing call.
        gzt((RtdConnectionBaseExt*)c);
        if ((flags & 1) != 0)
            delete(c, 104u);
        return c;
    }

    internal
    static
    unsafe
    void
    DestroyServerConnection(RtdServerConnection* c)
    {
        gzt((RtdConnectionBaseExt*)c);
    }

    //==============================================================================
    // RtdServerMultiConnection
    //==============================================================================

    internal
    static
    unsafe
    bool
    WaitWorker(RtdServerMultiConnection* c, uint toutMs)
    {
        // The worker thread object lives at offset 156; toutMs is passed straight to hcb.
        return hcb((SfThreadBase*)((byte*)c + 156), toutMs);
    }

    internal
    static
    unsafe
    bool
    CheckAcceptor(RtdServerMultiConnection* c)
    {
        // The acceptor is embedded at offset 12 and checked by hbr.
        return hbr((SfSMFAcceptor*)((byte*)c + 12));
    }

    internal
    static
    unsafe
    bool
    IsWorkerActive(RtdServerMultiConnection* c)
    {
        return cms((SfThreadBase*)((byte*)c + 156));
    }

    internal
    static
    unsafe
    bool
    IsWorkerDone(RtdServerMultiConnection* c)
    {
        return cmr((SfThreadBase*)((byte*)c + 156));
    }

    internal
    static
    unsafe
    uint
    FlushConnections(RtdServerMultiConnection* c, bool flush)
    {
        // The connection set embedded at offset 52 is the one every lookup and scan on this object
        // uses.
        return dcf((RtdServerConnectionSet*)((byte*)c + 52), flush);
    }

    internal
    static
    unsafe
    bool
    SendConnectionStatus(RtdServerMultiConnection* c, ushort connHandle, bool isConnected, sbyte* statusText)
    {
        // dcg looks the connection up by handle in the set at offset 52; an unknown handle makes
        // this and every other To wrapper return false without sending.
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return dax((RtdConnectionBaseSender*)conn, isConnected, statusText);
    }

    internal
    static
    unsafe
    bool
    SendDisconnect(RtdServerMultiConnection* c, ushort connHandle, sbyte* reason)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return daz((RtdConnectionBaseSender*)conn, reason);
    }

    internal
    static
    unsafe
    bool
    SendServerParameter(RtdServerMultiConnection* c, ushort connHandle)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        // The value at offset 240 of the multi-connection is what gets passed as the parameter
        // sent to this connection.
        return dba((RtdConnectionBaseSender*)conn, *(uint*)((byte*)c + 240));
    }

    internal
    static
    unsafe
    bool
    SendSubscribe(RtdServerMultiConnection* c, ushort connHandle, uint subsHandle, std.gv* subsTopic)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return dbe((RtdConnectionBaseSender*)conn, subsHandle, subsTopic);
    }

    internal
    static
    unsafe
    bool
    SendTopicHandles(RtdServerMultiConnection* c, ushort connHandle, uint count, uint* topicHandles)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return dbg((RtdConnectionBaseSender*)conn, count, topicHandles);
    }

    internal
    static
    unsafe
    bool
    SendUnsubscribe(RtdServerMultiConnection* c, ushort connHandle, uint subsHandle)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return dbh((RtdConnectionBaseSender*)conn, subsHandle);
    }

    internal
    static
    unsafe
    bool
    SendSubscriptionValue(RtdServerMultiConnection* c, ushort connHandle, uint subsHandle, SfVariant* value)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return dbk((RtdConnectionBaseSender*)conn, subsHandle, value);
    }

    internal
    static
    unsafe
    bool
    SendSubscriptionStatus(RtdServerMultiConnection* c, ushort connHandle, uint subsHandle, std.gv* statusText)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return dbm((RtdConnectionBaseSender*)conn, subsHandle, statusText);
    }

    internal
    static
    unsafe
    bool
    SendSubscriptionError(RtdServerMultiConnection* c, ushort connHandle, uint subsHandle, std.gv* errorText)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return dbo((RtdConnectionBaseSender*)conn, subsHandle, errorText);
    }

    internal
    static
    unsafe
    bool
    SendMonitorRpTo(RtdServerMultiConnection* c, ushort connHandle, uint topicCount, uint clientCount)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        // Delegates to the sender above, so the same flag-byte dispatch applies to the looked-up
        // connection.
        return SendMonitorRp((RtdConnectionBaseSender*)conn, topicCount, clientCount);
    }

    internal
    static
    unsafe
    bool
    SendTopicInsertTo(RtdServerMultiConnection* c, ushort connHandle, uint topicHandle, std.gv* topic)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        // Goes through SendTopicInsert, so the V2 attempt and the fragmented fallback both apply.
        return SendTopicInsert((RtdConnectionBaseSender*)conn, topicHandle, topic);
    }

    internal
    static
    unsafe
    bool
    SendTopicRemoveTo(RtdServerMultiConnection* c, ushort connHandle, uint topicHandle)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return SendTopicRemove((RtdConnectionBaseSender*)conn, topicHandle);
    }

    internal
    static
    unsafe
    bool
    SendTopicValueTo(RtdServerMultiConnection* c, ushort connHandle, uint topicHandle, SfVariant* value)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        // Goes through SendTopicValue, with its V2 attempt and fragmented fallback.
        return SendTopicValue((RtdConnectionBaseSender*)conn, topicHandle, value);
    }

    internal
    static
    unsafe
    bool
    SendClientProfileTo(RtdServerMultiConnection* c, ushort connHandle, ushort clientHandle, std.gv* clientSID, std.gv* clientName, bool isPublisher, bool isSubscriber)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return SendClientProfile((RtdConnectionBaseSender*)conn, clientHandle, clientSID, clientName, isPublisher, isSubscriber);
    }

    internal
    static
    unsafe
    bool
    SendCloseClientTo(RtdServerMultiConnection* c, ushort connHandle, ushort clientHandle, std.gv* reason)
    {
        RtdServerConnection* conn = dcg((RtdServerConnectionSet*)((byte*)c + 52), connHandle);
        if (conn == null) {
            return false;
        }
        return SendCloseClient((RtdConnectionBaseSender*)conn, clientHandle, reason);
    }

    internal
    static
    unsafe
    SRtdMsg*
    ReceiveNextMessage(RtdServerMultiConnection* c)
    {
        // The chosen connection, or null, is stored at offset 220 before anything else, so a scan
        // that finds nothing also clears the previous one.
        RtdServerConnection* aConn = NextReadableConnection((RtdServerConnectionSet*)((byte*)c + 52));
        *(RtdServerConnection**)((byte*)c + 220) = aConn;
        if (aConn == null) {
            return null;
        }
        *((byte*)c + 229) = (byte)(czu((RtdConnectionBaseExt*)aConn) ? 1 : 0);
        *(uint*)((byte*)c + 224) = (uint)dad(*(RtdServerConnection**)((byte*)c + 220));
        // Offset 229 keeps the czu result and offset 224 the value from dad for the message being
        // handed out; dab then returns the message itself from that connection.
        return dab(*(RtdServerConnection**)((byte*)c + 220));
    }

    internal
    static
    unsafe
    bool
    ReleaseReceivedMessage(RtdServerMultiConnection* c)
    {
        // Offsets 220, 224 and 229 were set by ReceiveNextMessage; with no current connection
        // nothing is released and false is returned.
        RtdServerConnection* conn = *(RtdServerConnection**)((byte*)c + 220);
        if (conn == null) {
            return false;
        }
        // dac's result is returned only after all three fields are zeroed, so the next
        // ReceiveNextMessage starts from cleared state even if dac failed.
        bool result = dac(conn);
        *((byte*)c + 229) = 0;
        *(uint*)((byte*)c + 224) = 0;
        *(int*)((byte*)c + 220) = 0;
        return result;
    }

    internal
    static
    unsafe
    void
    SetFlag(RtdServerMultiConnection* c)
    {
        *((byte*)c + 4) = 1;
    }

    internal
    static
    unsafe
    void
    ClearFlag(RtdServerMultiConnection* c)
    {
        *((byte*)c + 4) = 0;
    }

    internal
    static
    unsafe
    uint
    DrainMessages(RtdServerMultiConnection* c)
    {
        uint count = 0;
        // dea is called until it returns false and the true results are counted, e.g. three trues
        // then a false give 3; a first false gives 0.
        if (dea(c)) {
            do {
                ++count;
            } while (dea(c));
        }
        return count;
    }

    internal
    static
    unsafe
    uint
    FlushAllConnections(RtdServerMultiConnection* c)
    {
        uint count = 0;
        // mc is the address of the connection set at offset 52, cast back to the set type for each
        // scan.
        RtdServerMultiConnection* mc = (RtdServerMultiConnection*)((byte*)c + 52);
        RtdServerConnection* conn = NextFlushableConnection((RtdServerConnectionSet*)mc);
        if (conn != null) {
            do {
                // Sums what gzy(conn, 0) returns for each flushable connection; the loop ends only
                // when NextFlushableConnection finds none left, so it relies on gzy taking the
                // connection out of what czy accepts.
                count = gzy((RtdConnectionBaseExt*)conn, 0) + count;
                conn = NextFlushableConnection((RtdServerConnectionSet*)mc);
            } while (conn != null);
        }
        return count;
    }

    internal
    static
    unsafe
    RtdClientRecord.RtdSubsToTopicHandleMap*
    ConstructSubsMap(RtdClientRecord.RtdSubsToTopicHandleMap* dest)
    {
        // drp initialises the map in place at dest, and dest is returned so the call can be
        // chained.
        drp((std.ir*)dest);
        return dest;
    }

    internal
    static
    unsafe
    void
    DestroySubsMap(RtdClientRecord.RtdSubsToTopicHandleMap* c)
    {
        drv((std.km*)c);
    }

    internal
    static
    unsafe
    void
    DestroyMapBase(std.ir* c)
    {
        // Same teardown as DestroySubsMap, applied through the base map type.
        drv((std.km*)c);
    }

    //==============================================================================
    // RtdClientRecordList
    //==============================================================================

    internal
    static
    unsafe
    uint
    GetRecordCount(RtdClientRecordList* c)
    {
        // The list keeps two counts, at offsets 4 and 12.
        return (uint)*(int*)((byte*)c + 4);
    }

    internal
    static
    unsafe
    uint
    GetSecondaryCount(RtdClientRecordList* c)
    {
        return (uint)*(int*)((byte*)c + 12);
    }

    internal
    static
    unsafe
    bool
    ValidateClient(RtdClientRecordList* c, ushort connHandle, std.gv* name, std.gv* sid, bool isPublisher, bool isSubscriber)
    {
        // A true result from dez for the connection handle rejects the client.
        if (dez(c, connHandle))
            return false;
        // A publisher must have a non-empty SID, judged by the length int at offset 16; clients
        // that are not publishers pass with an empty SID.
        if (isPublisher && (byte)(*(int*)((byte*)sid + 16) == 0 ? 1 : 0) != 0)
            return false;
        return true;
    }

    internal
    static
    unsafe
    bool
    ContainsHandle(RtdClientRecordList* c, ushort handle)
    {
        // Linear walk from dfh through dfi until null; each record's handle is the ushort at its
        // offset 0, and the first match ends the walk.
        RtdClientRecord* aRec = dfh(c);
        while (aRec != null) {
            ushort h = *(ushort*)aRec;
            if (h == handle)
                return true;
            aRec = dfi(c, aRec);
        }
        return false;
    }

    internal
    static
    unsafe
    bool
    ContainsSid(RtdClientRecordList* c, std.gv* sid)
    {
        // True exactly when dfc finds a record for the SID.
        return (byte)((dfc(c, sid) == null) ? 0 : 1) != 0;
    }

    internal
    static
    unsafe
    RtdClientRecord*
    FindBySid(RtdClientRecordList* c, std.gv* sid)
    {
        return dfk(c, sid);
    }

    internal
    static
    unsafe
    void*
    DeleteClientRecord(RtdClientRecord* c, uint flags)
    {
        // Same pattern as DeleteServerConnection: dfm tears the record down, bit 0 of flags frees
        // its 104 bytes, and c is returned either way.
        dfm(c);
        if ((flags & 1) != 0)
            delete(c, 104u);
        return c;
    }

    //==============================================================================
    // RtdSubscriptionRecord
    //==============================================================================

    internal
    static
    unsafe
    RtdSubscriptionRecord*
    InitSubscriptionRecord(RtdSubscriptionRecord* c, ushort connHandle, uint subsHandle)
    {
        *(ushort*)c = connHandle;
        *(uint*)((byte*)c + 4) = subsHandle;
        // c now holds connHandle at offset 0 and subsHandle at offset 4, the layout
        // SubscriptionRecordLess compares.
        return c;
    }

    [SpecialName]
    internal
    static
    unsafe
    RtdSubscriptionRecord*
    InitSubscriptionRecord(RtdSubscriptionRecord* c, RtdSubscriptionRecord* other)
    {
        *(ushort*)c = *(ushort*)other;
        *(uint*)((byte*)c + 4) = *(uint*)((byte*)other + 4);
        return c;
    }

    internal
    static
    unsafe
    bool
    SubscriptionRecordLess(RtdSubscriptionRecord* c, RtdSubscriptionRecord* other)
    {
        ushort cHandle = *(ushort*)c;
        ushort oHandle = *(ushort*)other;
        // Orders records by connection handle and then by subscription handle, e.g. (1, 99) sorts
        // before (2, 0) and (2, 5) before (2, 7); two records with equal pairs are not less than
        // each other either way.
        if ((uint)cHandle < (uint)oHandle)
            return true;
        if (cHandle == oHandle)
            return (byte)((*(uint*)((byte*)c + 4) < *(uint*)((byte*)other + 4)) ? 1 : 0) != 0;
        return false;
    }

    //==============================================================================
    // RtdTopicDesignator
    //==============================================================================

    internal
    static
    unsafe
    RtdTopicDesignator*
    InitTopicDesignator(RtdTopicDesignator* c)
    {
        // dya initialises the designator in place as a string object; the overload below copies
        // from other instead.
        dya((std.gv*)c);
        return c;
    }

    [SpecialName]
    internal
    static
    unsafe
    RtdTopicDesignator*
    InitTopicDesignator(RtdTopicDesignator* c, RtdTopicDesignator* other)
    {
        dya((std.gv*)c, (std.gv*)other);
        return c;
    }

    internal
    static
    unsafe
    bool
    TopicDesignatorIsEmpty(RtdTopicDesignator* c)
    {
        // Empty means the length int at offset 16 is zero, the same field SendTopicInsertV2 uses
        // to size its message.
        return (byte)(*(int*)((byte*)c + 16) == 0 ? 1 : 0) != 0;
    }

    internal
    static
    unsafe
    RtdTopicDesignator*
    AssignTopicDesignator(RtdTopicDesignator* c, RtdTopicDesignator* other)
    {
        dxy((std.gv*)c, (std.gv*)other);
        return c;
    }

    internal
    static
    unsafe
    bool
    TopicDesignatorEquals(RtdTopicDesignator* c, RtdTopicDesignator* other)
    {
        // Equality and inequality both come from eqp on the underlying strings, so the two cannot
        // disagree.
        return eqp((std.gv*)c, (std.gv*)other);
    }

    internal
    static
    unsafe
    bool
    TopicDesignatorNotEquals(RtdTopicDesignator* c, RtdTopicDesignator* other)
    {
        return (byte)(!eqp((std.gv*)c, (std.gv*)other) ? 1 : 0) != 0;
    }
}
