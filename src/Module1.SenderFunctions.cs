/*
 * Works on a connection record read through raw offsets: a connection pointer at the start, a
 * 16-bit handle at offset 4, dispatch flag bytes at 33 and 34, send and receive timestamps at 36
 * and 40, and two owned message pointers at 44 and 48. The ConnectionExt functions poll for, fetch
 * and release incoming messages, using the local message at 44 when no connection passes hch, and
 * keep the idle timers. The Sender functions obtain an outgoing message from a helper, fill its
 * payload at fixed offsets and dispatch it. Topics or values too long for one message are split
 * across continuation messages, and the V2 publish calls are tried before the older formats.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Reports whether a message is available. When the connection passes hch and hcj is true, any
	/// buffered message at 48 is freed as 128 bytes and the answer is true; when hcj is false, dau
	/// decides. With no such connection, the answer is whether a local message is held at 44.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_Poll(RtdConnectionBaseExt* c)
	{
		uint connection = (uint)(*(int*)c);
		if (connection != 0 && hch(connection))
		{
			if (hcj(*(int*)c))
			{
				// The slot is zeroed right after the free, so GetMessage and HasBufferedMessage
				// never see the freed pointer.
				uint buffered = (uint)(*(int*)((IntPtr)((void*)c) + 48));
				if (buffered != 0)
				{
					delete(buffered, 128u);
					*(int*)((IntPtr)((void*)c) + 48) = 0;
				}
				return true;
			}
			return dau(c);
		}
		return *(int*)((IntPtr)((void*)c) + 44) != 0;
	}

	/// <summary>
	/// With a connection that passes hch, the wait is left to hck for up to toutMs. Otherwise the
	/// thread only sleeps for toutMs and the result is always false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_Wait(RtdConnectionBaseExt* c, uint toutMs)
	{
		uint connection = (uint)(*(int*)c);
		if (connection != 0 && hch(connection))
		{
			return hck(*(int*)c, toutMs);
		}
		Sleep(toutMs);
		return false;
	}

	/// <summary>
	/// Returns a message without moving ownership out of the record. The buffered message at 48
	/// comes first, then one fetched with hcl, then whatever dau leaves in the buffered slot, and
	/// null if none of these gives one. Without a usable connection the local message at 44 is
	/// returned, which may be null.
	/// </summary>
	internal static unsafe SRtdMsg* ConnectionExt_GetMessage(RtdConnectionBaseExt* c)
	{
		uint connection = (uint)(*(int*)c);
		if (connection != 0 && hch(connection))
		{
			uint buffered = (uint)(*(int*)((IntPtr)((void*)c) + 48));
			if (buffered != 0)
			{
				return (SRtdMsg*)buffered;
			}
			SRtdMsg* msg = (SRtdMsg*)hcl(*(int*)c, 0u);
			if (msg != null)
			{
				*(ushort*)msg = *(ushort*)((IntPtr)((void*)c) + 4);
				return msg;
			}
			if (dau(c))
			{
				return (SRtdMsg*)(*(int*)((IntPtr)((void*)c) + 48));
			}
			return (SRtdMsg*)0;
		}
		return (SRtdMsg*)(*(int*)((IntPtr)((void*)c) + 44));
	}

	/// <summary>
	/// Releases what GetMessage would return. A buffered message is freed first. Otherwise the
	/// receive timestamp is set to now before hcm is called, so IsReceiveIdle counts from this
	/// release. Without a connection, the local message is freed as 8 bytes.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_ReleaseMessage(RtdConnectionBaseExt* c)
	{
		uint connection = (uint)(*(int*)c);
		if (connection != 0 && hch(connection))
		{
			uint buffered = (uint)(*(int*)((IntPtr)((void*)c) + 48));
			if (buffered != 0)
			{
				delete(buffered, 128u);
				*(int*)((IntPtr)((void*)c) + 48) = 0;
				return true;
			}
			*(int*)((IntPtr)((void*)c) + 40) = (int)MsCounter();
			return hcm(*(int*)c);
		}
		uint local = (uint)(*(int*)((IntPtr)((void*)c) + 44));
		if (local != 0)
		{
			delete(local, 8u);
			*(int*)((IntPtr)((void*)c) + 44) = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Counts queued messages only when the connection passes both hch and hcj. An hcg result below
	/// 2 selects hci, and any other result selects hcp. Every other case reports 0.
	/// </summary>
	internal static unsafe uint ConnectionExt_GetQueueSize(RtdConnectionBaseExt* c)
	{
		uint connection = (uint)(*(int*)c);
		if (connection != 0 && hch(connection) && hcj(*(int*)c))
		{
			if (hcg(*(int*)c) < 2u)
			{
				return hci(*(int*)c);
			}
			return hcp(*(int*)c);
		}
		return 0u;
	}

	/// <summary>
	/// Without a usable connection this returns -1 cast to a pointer, not null.
	/// </summary>
	internal static unsafe void* ConnectionExt_GetEventHandle(RtdConnectionBaseExt* c)
	{
		uint connection = (uint)(*(int*)c);
		if (connection != 0 && hch(connection))
		{
			return(void*)hco(*(int*)c);
		}
		return(void*)(-1);
	}

	/// <summary>
	/// The elapsed time is an unsigned 32-bit difference, so it stays right if the counter wraps: a
	/// send stamped at 0xFFFFFF00, read at 0x100, gives 0x200, which is 512 ms.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_IsSendIdle(RtdConnectionBaseExt* c, uint periodMs)
	{
		return (uint)((int)MsCounter() - *(int*)((IntPtr)((void*)c) + 36)) >= periodMs;
	}

	/// <summary>
	/// Uses the same unsigned difference as IsSendIdle, measured from the receive timestamp that
	/// MarkReceived, ResetTimers, Attach and ReleaseMessage set.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_IsReceiveIdle(RtdConnectionBaseExt* c, uint periodMs)
	{
		return (uint)((int)MsCounter() - *(int*)((IntPtr)((void*)c) + 40)) >= periodMs;
	}

	/// <summary>
	/// True when either direction has been quiet for periodMs. MsCounter is read again for the
	/// second test.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_IsIdle(RtdConnectionBaseExt* c, uint periodMs)
	{
		if ((uint)((int)MsCounter() - *(int*)((IntPtr)((void*)c) + 36)) >= periodMs)
		{
			return true;
		}
		if ((uint)((int)MsCounter() - *(int*)((IntPtr)((void*)c) + 40)) >= periodMs)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only when nothing has been received for at least 15000 ms and a connection is attached
	/// for which hcj is false. With no connection it stays false however long the silence lasts.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_IsReceiveTimedOut(RtdConnectionBaseExt* c)
	{
		if ((uint)((int)MsCounter() - *(int*)((IntPtr)((void*)c) + 40)) >= 15000u)
		{
			uint connection = (uint)(*(int*)c);
			if (connection != 0)
			{
				if (hcj(connection))
				{
					return false;
				}
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// A connection already attached is passed to gzz before the pointer is replaced. Both timers
	/// then restart, so the new connection does not start out idle or timed out.
	/// </summary>
	internal static unsafe void ConnectionExt_Attach(RtdConnectionBaseExt* c, SfSMFConnection* conn)
	{
		if (*(int*)c != 0)
		{
			gzz(c);
		}
		*(int*)c = (int)conn;
		uint now = MsCounter();
		*(int*)((IntPtr)((void*)c) + 40) = (int)now;
		*(int*)((IntPtr)((void*)c) + 36) = (int)now;
	}

	/// <summary>
	/// Fills the common header: the message ID at offset 2, the record's handle in the first 16
	/// bits, and the current MsCounter value at offset 4. A null message is left alone.
	/// </summary>
	internal static unsafe void ConnectionExt_InitMessage(RtdConnectionBaseExt* c, SRtdMsg* pMsg, ERtdMsgID msgID)
	{
		if (pMsg != null)
		{
			*(ERtdMsgID*)((IntPtr)((void*)pMsg) + 2) = msgID;
			*(ushort*)pMsg = *(ushort*)((IntPtr)((void*)c) + 4);
			*(int*)((IntPtr)((void*)pMsg) + 4) = (int)MsCounter();
		}
	}

	/// <summary>
	/// Restarts both timers from one counter reading, the same step Attach ends with.
	/// </summary>
	internal static unsafe void ConnectionExt_ResetTimers(RtdConnectionBaseExt* c)
	{
		uint now = MsCounter();
		*(int*)((IntPtr)((void*)c) + 40) = (int)now;
		*(int*)((IntPtr)((void*)c) + 36) = (int)now;
	}

	/// <summary>
	/// Only the send timestamp changes here, and IsSendIdle and Sender_KeepAlive read it.
	/// </summary>
	internal static unsafe void ConnectionExt_MarkSent(RtdConnectionBaseExt* c)
	{
		*(int*)((IntPtr)((void*)c) + 36) = (int)MsCounter();
	}

	internal static unsafe void ConnectionExt_MarkReceived(RtdConnectionBaseExt* c)
	{
		*(int*)((IntPtr)((void*)c) + 40) = (int)MsCounter();
	}

	/// <summary>
	/// Frees the local message as 8 bytes and zeroes the slot, so a second call returns false
	/// instead of freeing again.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_FreeLocalMessage(RtdConnectionBaseExt* c)
	{
		uint local = (uint)(*(int*)((IntPtr)((void*)c) + 44));
		if (local != 0)
		{
			delete(local, 8u);
			*(int*)((IntPtr)((void*)c) + 44) = 0;
			return true;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_HasLocalMessage(RtdConnectionBaseExt* c)
	{
		return *(int*)((IntPtr)((void*)c) + 44) != 0;
	}

	/// <summary>
	/// Frees the buffered message as 128 bytes, the same size Poll and ReleaseMessage use for this
	/// slot.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_FreeBufferedMessage(RtdConnectionBaseExt* c)
	{
		uint buffered = (uint)(*(int*)((IntPtr)((void*)c) + 48));
		if (buffered != 0)
		{
			delete(buffered, 128u);
			*(int*)((IntPtr)((void*)c) + 48) = 0;
			return true;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConnectionExt_HasBufferedMessage(RtdConnectionBaseExt* c)
	{
		return *(int*)((IntPtr)((void*)c) + 48) != 0;
	}

	/// <summary>
	/// Both constructors hand the same memory, viewed as the base record, to gzs and return the
	/// pointer unchanged.
	/// </summary>
	internal static unsafe RtdConnectionBaseSender* Sender_Construct(RtdConnectionBaseSender* c, [MarshalAs(UnmanagedType.U1)] bool useAutoFlush)
	{
		gzs((RtdConnectionBaseExt*)c, useAutoFlush);
		return c;
	}

	internal static unsafe RtdConnectionBaseSender* Sender_Construct(RtdConnectionBaseSender* c, SfSMFConnection* conn, ushort connHandle, [MarshalAs(UnmanagedType.U1)] bool useAutoFlush)
	{
		gzs((RtdConnectionBaseExt*)c, conn, connHandle, useAutoFlush);
		return c;
	}

	/// <summary>
	/// Builds message ID 1 through eqz. The sid and name texts are copied to payload offsets 8 and
	/// 20, and the two role flags to bytes 84 and 85, before dispatch. Returns false if eqz gives
	/// null or neither dispatch flag is set.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_Connect(RtdConnectionBaseSender* c, std.gv* sid, std.gv* name, [MarshalAs(UnmanagedType.U1)] bool isPub, [MarshalAs(UnmanagedType.U1)] bool isSub)
	{
		SRtdMsgConnectRq* request = (SRtdMsgConnectRq*)eqz((RtdConnectionBaseExt*)c, (ERtdMsgID)1);
		if (request == null)
		{
			return false;
		}
		sbyte* sidText = ehw((std.pc*)sid);
		eek((kz*)((IntPtr)((void*)request) + 8), sidText, 0u);
		sbyte* nameText = ehw((std.pc*)name);
		eej((ky*)((IntPtr)((void*)request) + 20), nameText, 0u);
		*(bool*)((IntPtr)((void*)request) + 84) = isPub;
		*(bool*)((IntPtr)((void*)request) + 85) = isSub;
		// Dispatch rule for each Sender call that sends: byte 33 selects gzv, otherwise byte 34
		// selects gzx, otherwise nothing is sent and the result is false. Connect, Disconnect,
		// both heartbeat calls and SendEmptyRequest pass true to gzv, and the rest pass false.
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, true);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// eeh copies the reason text into offset 8 of message ID 3.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_Disconnect(RtdConnectionBaseSender* c, sbyte* reason)
	{
		SRtdMsgDisconnectRq* request = (SRtdMsgDisconnectRq*)erb((RtdConnectionBaseExt*)c, (ERtdMsgID)3);
		if (request == null)
		{
			return false;
		}
		eeh((kx*)((IntPtr)((void*)request) + 8), reason, 0u);
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, true);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_SendHeartbeatRequest(RtdConnectionBaseSender* c, uint heartbeatID)
	{
		SRtdMsgHeartbeatRq* request = (SRtdMsgHeartbeatRq*)erc((RtdConnectionBaseExt*)c, (ERtdMsgID)5);
		if (request == null)
		{
			return false;
		}
		*(int*)((IntPtr)((void*)request) + 8) = (int)heartbeatID;
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, true);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// Uses the request's layout under message ID 6, with the heartbeat ID at offset 8.
	/// Sender_KeepAlive calls this with ID 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_SendHeartbeatReply(RtdConnectionBaseSender* c, uint heartbeatID)
	{
		SRtdMsgHeartbeatRp* reply = (SRtdMsgHeartbeatRp*)erd((RtdConnectionBaseExt*)c, (ERtdMsgID)6);
		if (reply == null)
		{
			return false;
		}
		*(int*)((IntPtr)((void*)reply) + 8) = (int)heartbeatID;
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, true);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// Sends a heartbeat reply only when a connection passes hch and at least 5000 ms have passed
	/// since the send timestamp at 36. Every other case returns true without sending.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_KeepAlive(RtdConnectionBaseSender* c)
	{
		uint connection = (uint)(*(int*)c);
		if (connection != 0 && hch(connection) && (uint)((int)MsCounter() - *(int*)((IntPtr)((void*)c) + 36)) >= 5000u)
		{
			return Sender_SendHeartbeatReply(c, 0u);
		}
		return true;
	}

	/// <summary>
	/// Returns true at once if dbd reports true. Otherwise message ID 7 is obtained, from gzw with
	/// 128 bytes when czu is true or from gzu otherwise, and the topic text is written after the
	/// handle.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_Subscribe(RtdConnectionBaseSender* c, uint subsHandle, std.gv* subsTopic)
	{
		if (dbd(c, subsHandle, subsTopic))
		{
			return true;
		}
		SRtdMsg* msg;
		if (czu((RtdConnectionBaseExt*)c))
		{
			msg = gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)7, 128u);
		}
		else
		{
			msg = gzu((RtdConnectionBaseExt*)c, (ERtdMsgID)7);
		}
		SRtdMsgSubscribeRq* request = (SRtdMsgSubscribeRq*)msg;
		if (msg == null)
		{
			return false;
		}
		*(int*)((IntPtr)((void*)msg) + 8) = (int)subsHandle;
		sbyte* topicText = ehw((std.pc*)subsTopic);
		// When eeg reports false, the filled message is relabelled ID 48 and sent, and the rest of
		// the topic goes into ID 49 messages. Each of these starts at a running offset into the
		// text, advanced by the 16-bit value at payload offset 12 of the message just filled. The
		// loop stops once eeg reports true, and the block below sends that last message.
		if (!eeg((kw*)((IntPtr)((void*)msg) + 12), topicText, 0u))
		{
			uint offset = 0u;
			while (true)
			{
				offset = (uint)(*(ushort*)((IntPtr)((void*)request) + 12)) + offset;
				*(short*)((IntPtr)((void*)request) + 2) = 48;
				// A failed send stops the split at once and returns false. Pieces already sent
				// stay sent.
				if (!((*(byte*)((IntPtr)((void*)c) + 33) != 0) ? gzv((RtdConnectionBaseExt*)c, false) : (*(byte*)((IntPtr)((void*)c) + 34) != 0 && gzx((RtdConnectionBaseExt*)c))))
				{
					return false;
				}
				if (czu((RtdConnectionBaseExt*)c))
				{
					msg = gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)49, 128u);
				}
				else
				{
					msg = gzu((RtdConnectionBaseExt*)c, (ERtdMsgID)49);
				}
				request = (SRtdMsgSubscribeRq*)msg;
				if (msg == null)
				{
					return false;
				}
				*(int*)((IntPtr)((void*)msg) + 8) = (int)subsHandle;
				sbyte* restText = ehw((std.pc*)subsTopic);
				if (eeg((kw*)((IntPtr)((void*)msg) + 12), (sbyte*)((IntPtr)((void*)restText) + (int)offset), 0u))
				{
					break;
				}
			}
		}
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, false);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// Returns true at once if dbf reports true. Otherwise topic handles are sent in message ID 8,
	/// at most 29 per message.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_QuickSubscribe(RtdConnectionBaseSender* c, uint count, uint* topicHandles)
	{
		if (dbf(c, count, topicHandles))
		{
			return true;
		}
		SRtdMsg* msg;
		// A longer list is handled by recursive calls on slices of at most 29 handles, each
		// starting done*4 bytes into the array and each passing through dbf again. For example, 70
		// handles go as 29, 29 and 12. The first slice that fails ends the loop with false.
		if (count > 29)
		{
			uint done = 0u;
			uint remaining = count;
			while (true)
			{
				uint chunk = ((29 < remaining) ? 29u : remaining);
				if (!Sender_QuickSubscribe(c, chunk, (uint*)((ulong)(done * 4) + (ulong)topicHandles)))
				{
					break;
				}
				done = chunk + done;
				remaining -= chunk;
				if (remaining != 0)
				{
					continue;
				}
				return true;
			}
			return false;
		}
		if (czu((RtdConnectionBaseExt*)c))
		{
			msg = gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)8, 128u);
		}
		else
		{
			msg = gzu((RtdConnectionBaseExt*)c, (ERtdMsgID)8);
		}
		if (msg != null)
		{
			*(int*)((IntPtr)((void*)msg) + 8) = (int)count;
			// The count goes at offset 8, and count*4 bytes are copied into the 116-byte area at
			// 12. At the 29-handle limit that is exactly 116 bytes.
			cfy((void*)((IntPtr)((void*)msg) + 12), 116u, (void*)topicHandles, count << 2);
			if ((*(byte*)((IntPtr)((void*)c) + 33) != 0) ? gzv((RtdConnectionBaseExt*)c, false) : (*(byte*)((IntPtr)((void*)c) + 34) != 0 && gzx((RtdConnectionBaseExt*)c)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only the subscription handle is written, at offset 8 of message ID 9.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_Unsubscribe(RtdConnectionBaseSender* c, uint subsHandle)
	{
		SRtdMsgUnsubscribeRq* request = (SRtdMsgUnsubscribeRq*)ere((RtdConnectionBaseExt*)c, (ERtdMsgID)9);
		if (request == null)
		{
			return false;
		}
		*(int*)((IntPtr)((void*)request) + 8) = (int)subsHandle;
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, false);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// Nothing is written into message ID 11 after erf returns it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_SendEmptyRequest(RtdConnectionBaseSender* c)
	{
		if (erf((RtdConnectionBaseExt*)c, (ERtdMsgID)11) == null)
		{
			return false;
		}
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, true);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// cyl gives the payload size, and a size of 0 fails before any message is requested. The
	/// handle goes at offset 8. If cyp reports false, nothing is dispatched.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_PublishValueV2(RtdConnectionBaseSender* c, uint subsHandle, SfVariant* value)
	{
		uint size = cyl(value);
		if (size == 0)
		{
			return false;
		}
		SRtdMsgPublishValue_V2* message = (SRtdMsgPublishValue_V2*)gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)66, size);
		if (message == null)
		{
			return false;
		}
		*(int*)((IntPtr)((void*)message) + 8) = (int)subsHandle;
		if (!cyp(message, value))
		{
			return false;
		}
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, false);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// Any false from the V2 call, such as a zero size from cyl or a failed send, falls back to
	/// message ID 13.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_PublishValue(RtdConnectionBaseSender* c, uint subsHandle, SfVariant* value)
	{
		if (Sender_PublishValueV2(c, subsHandle, value))
		{
			return true;
		}
		SRtdMsg* msg;
		if (czu((RtdConnectionBaseExt*)c))
		{
			msg = gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)13, 128u);
		}
		else
		{
			msg = gzu((RtdConnectionBaseExt*)c, (ERtdMsgID)13);
		}
		SRtdMsgPublishValue* message = (SRtdMsgPublishValue*)msg;
		if (msg == null)
		{
			return false;
		}
		*(int*)((IntPtr)((void*)msg) + 8) = (int)subsHandle;
		// dtk writes the value from offset 0. If it reports false, the message is relabelled ID 50
		// and sent, and the rest goes into ID 51 messages. Each of these resumes at the offset
		// summed from dth of every filled message, until dtk reports true. The block below sends
		// the last one.
		if (!dtk((kv*)((IntPtr)((void*)msg) + 12), value, 0u))
		{
			uint offset = 0u;
			while (true)
			{
				offset = dth((kv*)((IntPtr)((void*)message) + 12)) + offset;
				*(short*)((IntPtr)((void*)message) + 2) = 50;
				if (!((*(byte*)((IntPtr)((void*)c) + 33) != 0) ? gzv((RtdConnectionBaseExt*)c, false) : (*(byte*)((IntPtr)((void*)c) + 34) != 0 && gzx((RtdConnectionBaseExt*)c))))
				{
					return false;
				}
				if (czu((RtdConnectionBaseExt*)c))
				{
					msg = gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)51, 128u);
				}
				else
				{
					msg = gzu((RtdConnectionBaseExt*)c, (ERtdMsgID)51);
				}
				message = (SRtdMsgPublishValue*)msg;
				if (msg == null)
				{
					return false;
				}
				*(int*)((IntPtr)((void*)msg) + 8) = (int)subsHandle;
				if (dtk((kv*)((IntPtr)((void*)msg) + 12), value, offset))
				{
					break;
				}
			}
		}
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, false);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// Requests message ID 67 sized as the 32-bit value at offset 16 of statusText plus 17, so a
	/// value of 10 gives 27 bytes. cyt then fills the message after the handle.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_PublishStatusV2(RtdConnectionBaseSender* c, uint subsHandle, std.gv* statusText)
	{
		uint textLength = (uint)(*(int*)((IntPtr)((void*)statusText) + 16));
		SRtdMsgPublishStatus_V2* message = (SRtdMsgPublishStatus_V2*)gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)67, textLength + 17);
		if (message == null)
		{
			return false;
		}
		*(int*)((IntPtr)((void*)message) + 8) = (int)subsHandle;
		cyt(message, statusText);
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, false);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// Falls back to message ID 15 when the V2 call reports false. Here the eeg result is not
	/// checked and no continuation messages are built.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_PublishStatus(RtdConnectionBaseSender* c, uint subsHandle, std.gv* statusText)
	{
		if (Sender_PublishStatusV2(c, subsHandle, statusText))
		{
			return true;
		}
		SRtdMsg* msg;
		if (czu((RtdConnectionBaseExt*)c))
		{
			msg = gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)15, 128u);
		}
		else
		{
			msg = gzu((RtdConnectionBaseExt*)c, (ERtdMsgID)15);
		}
		if (msg != null)
		{
			*(int*)((IntPtr)((void*)msg) + 8) = (int)subsHandle;
			sbyte* text = ehw((std.pc*)statusText);
			eeg((kw*)((IntPtr)((void*)msg) + 12), text, 0u);
			if ((*(byte*)((IntPtr)((void*)c) + 33) != 0) ? gzv((RtdConnectionBaseExt*)c, false) : (*(byte*)((IntPtr)((void*)c) + 34) != 0 && gzx((RtdConnectionBaseExt*)c)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Follows PublishStatusV2 step for step, with message ID 68 and cyw as the writer.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_PublishErrorV2(RtdConnectionBaseSender* c, uint subsHandle, std.gv* errorText)
	{
		uint textLength = (uint)(*(int*)((IntPtr)((void*)errorText) + 16));
		SRtdMsgPublishError_V2* message = (SRtdMsgPublishError_V2*)gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)68, textLength + 17);
		if (message == null)
		{
			return false;
		}
		*(int*)((IntPtr)((void*)message) + 8) = (int)subsHandle;
		cyw(message, errorText);
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, false);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// The fallback uses message ID 14, again without checking eeg and without continuation
	/// messages.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_PublishError(RtdConnectionBaseSender* c, uint subsHandle, std.gv* errorText)
	{
		if (Sender_PublishErrorV2(c, subsHandle, errorText))
		{
			return true;
		}
		SRtdMsg* msg;
		if (czu((RtdConnectionBaseExt*)c))
		{
			msg = gzw((RtdConnectionBaseExt*)c, (ERtdMsgID)14, 128u);
		}
		else
		{
			msg = gzu((RtdConnectionBaseExt*)c, (ERtdMsgID)14);
		}
		if (msg != null)
		{
			*(int*)((IntPtr)((void*)msg) + 8) = (int)subsHandle;
			sbyte* text = ehw((std.pc*)errorText);
			eeg((kw*)((IntPtr)((void*)msg) + 12), text, 0u);
			if ((*(byte*)((IntPtr)((void*)c) + 33) != 0) ? gzv((RtdConnectionBaseExt*)c, false) : (*(byte*)((IntPtr)((void*)c) + 34) != 0 && gzx((RtdConnectionBaseExt*)c)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// eek copies the publisher ID into offset 8 of message ID 19, the same copier Connect uses for
	/// sid.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_SetDefaultPublisher(RtdConnectionBaseSender* c, std.gv* publisherID)
	{
		SRtdMsgSetDefaultPublisherRq* request = (SRtdMsgSetDefaultPublisherRq*)erg((RtdConnectionBaseExt*)c, (ERtdMsgID)19);
		if (request == null)
		{
			return false;
		}
		sbyte* publisherText = ehw((std.pc*)publisherID);
		eek((kz*)((IntPtr)((void*)request) + 8), publisherText, 0u);
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, false);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}

	/// <summary>
	/// Each of the six flags takes one byte, at offsets 8 through 13 of message ID 32, in parameter
	/// order.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Sender_Monitor(RtdConnectionBaseSender* c, [MarshalAs(UnmanagedType.U1)] bool topicListSnapshot, [MarshalAs(UnmanagedType.U1)] bool topicListUpdates, [MarshalAs(UnmanagedType.U1)] bool topicValueSnapshot, [MarshalAs(UnmanagedType.U1)] bool topicValueUpdates, [MarshalAs(UnmanagedType.U1)] bool clientListSnapshot, [MarshalAs(UnmanagedType.U1)] bool clientListUpdates)
	{
		SRtdMsgMonitorRq* request = (SRtdMsgMonitorRq*)erh((RtdConnectionBaseExt*)c, (ERtdMsgID)32);
		if (request == null)
		{
			return false;
		}
		*(bool*)((IntPtr)((void*)request) + 8) = topicListSnapshot;
		*(bool*)((IntPtr)((void*)request) + 9) = topicListUpdates;
		*(bool*)((IntPtr)((void*)request) + 10) = topicValueSnapshot;
		*(bool*)((IntPtr)((void*)request) + 11) = topicValueUpdates;
		*(bool*)((IntPtr)((void*)request) + 12) = clientListSnapshot;
		*(bool*)((IntPtr)((void*)request) + 13) = clientListUpdates;
		if (*(byte*)((IntPtr)((void*)c) + 33) != 0)
		{
			return gzv((RtdConnectionBaseExt*)c, false);
		}
		if (*(byte*)((IntPtr)((void*)c) + 34) != 0)
		{
			return gzx((RtdConnectionBaseExt*)c);
		}
		return false;
	}
}
