/*
 * Defines the fixed-size NodeMsg record and the helpers that build and decode each kind of
 * message. Send helpers stamp the sender's node ID as source and pack their arguments into Data4
 * (service or link IDs) and Data8 (a flat handle or a 64-bit value). Each Read helper checks the
 * type and unpacks the same fields, reporting success false on a type mismatch. Global messages
 * are routed by destination node ID through GlobalMsgSender.SendTo; local ones go through an
 * IPtpSender. String messages allocate a flat string on send, and the reader copies it out and
 * releases it.
 */
using System;

namespace CU.ShMem
{
    /// <summary>
    /// A message that is queued for processing on the destination node.
    /// Holds a message code header and two generic fields (a 32-bit one and a 64-bit one). 
    /// If the message involves a 64-bit flat memory handle then the handle goes in the second field.
    /// </summary>
    public struct NodeMsg
    {
        /// <summary>
        /// Default value with every field left at its default.
        /// </summary>
        public static readonly NodeMsg None = new NodeMsg();

        /// <summary>This is the expected fixed size of the message</summary>
        public const uint Size = 16;
        public ENodeMsgType MsgType; // message type code
        /// <summary>
        /// Carries the simple-value type code in UpdateSimpleValue messages.
        /// </summary>
        public byte Data1; // additional data in case we want to pack more stuff in the message type 
        public UInt16 SrcNodeID; // the node that sent this message

        /// <summary>
        /// Holds the service ID or link ID for the service messages below.
        /// </summary>
        public UInt32 Data4;

        /// <summary>General purpose member used to hold a 64-bit data</summary>
        public UInt64 Data8;

        #region Constructors

        /// <summary>
        /// data1 defaults to 0, which the global send path always uses.
        /// </summary>
        public NodeMsg(ENodeMsgType msgType, UInt16 srcNodeID, UInt32 data4, UInt64 data8, byte data1 = 0)
        {
            MsgType = msgType;
            Data1 = data1;
            SrcNodeID = srcNodeID;
            Data4 = data4;
            Data8 = data8;
        }

        /// <summary>
        /// Stores the handle's 64-bit form in Data8 and sets Data4 to 0.
        /// </summary>
        public NodeMsg(ENodeMsgType msgType, UInt16 srcNodeID, FlatHandle flatHandle, byte data1 = 0) : this(msgType, srcNodeID, 0, flatHandle.AsULong, data1) { }
        #endregion

        #region Custom members

        /// <summary>Checks the msgType against the given message type</summary>
        public bool IsType(ENodeMsgType msgType)
        {
            return MsgType == msgType;
        }
        /// <summary>A convenience way to check whether we have anything to process or not</summary>
        public bool IsNone => MsgType == ENodeMsgType.None;

        /// <summary>
        /// Reinterprets Data8, so on messages that carry no handle (e.g. LinkRp, where Data8 is a
        /// link ID) this yields a handle built from that number.
        /// </summary>
        public FlatHandle FlatHandle
        {
            get { return new FlatHandle(Data8); }
            set { Data8 = value.AsULong; }
        }

        /// <summary>
        /// Alias of Data4.
        /// </summary>
        public uint ServiceID
        {
            get { return Data4; }
            set { Data4 = value; }
        }
        #endregion
    }


    public static class NodeMsgExt
    {
        /// <summary>
        /// The source node ID always comes from sender.ThisNodeID, so callers cannot spoof it
        /// through this overload.
        /// </summary>
        public static bool Send(this IPtpSender sender, ENodeMsgType msgType, UInt32 data4, UInt64 data8, byte data1 = 0)
        {
            var msg = new NodeMsg(msgType, sender.ThisNodeID, data4, data8, data1);
            return sender.Send(msg);
        }

        /// <summary>
        /// BeginSend and CommitSend always bracket the loop, even on failure. Example: with three
        /// messages, if the second fails, the first has been sent, the third is never tried, and
        /// the result is false.
        /// </summary>
        public static bool SendRange(this IPtpSender sender, TRange<NodeMsg> range)
        {
            sender.BeginSend();
            var result = true;
            for (uint i= 0; i<range.Count; i++)
            {
                if(!sender.Send(range[i]))
                {
                    result = false;
                    break;
                }
            }
            sender.CommitSend();
            return result;

        }
        #region Global Messages

        /// <summary>
        /// Node ID 0 is rejected before a message is built; Data1 is always 0 on this path.
        /// </summary>
        static bool globalSendTo(UInt16 dstNodeID, ENodeMsgType msgType, UInt16 thisNodeID, UInt32 data4, UInt64 data8)
        {
            if (dstNodeID == 0)
                return false;

            var msg = new NodeMsg(msgType, thisNodeID, data4, data8, 0);
            return GlobalMsgSender.SendTo(dstNodeID, msg);
        }

        public static bool SendPingRq(UInt16 dstNodeID, UInt16 thisNodeID)
        {
            return globalSendTo(dstNodeID, ENodeMsgType.PingRq, thisNodeID, 0, 0);
        }

        /// <summary>
        /// Goes through the Send extension above, so the source is the sender's own node ID.
        /// </summary>
        public static bool SendPingRq(this IPtpSender sender)
        {
            return sender.Send(ENodeMsgType.PingRq, 0, 0);
        }
      
        /// <summary>
        /// srcNodeID is returned even when the type does not match, so callers must test success
        /// first.
        /// </summary>
        public static (bool success, UInt16 srcNodeID) ReadPingRq(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.PingRq), msg.SrcNodeID);
        }

        public static bool SendPingRp(UInt16 dstNodeID, UInt16 thisNodeID)
        {
            return globalSendTo(dstNodeID, ENodeMsgType.PingRp, thisNodeID, 0, 0);
        }

        public static (bool success, UInt16 srcNodeID) ReadPingRp(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.PingRp), msg.SrcNodeID);
        }

        /// <summary>
        /// Data8 carries the handle of the sender's message block for the peer to use.
        /// </summary>
        public static bool SendConnectRq(UInt16 dstNodeID, UInt16 thisNodeID, FlatHandle msgBlock)
        {
            return globalSendTo(dstNodeID, ENodeMsgType.ConnectRq, thisNodeID, 0, msgBlock.AsULong);
        }

        public static (bool success, UInt16 srcNodeID, FlatHandle msgBlock) ReadConnectRq(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.ConnectRq), msg.SrcNodeID, msg.FlatHandle);
        }

        public static bool SendConnectRp(UInt16 dstNodeID, UInt16 thisNodeID, FlatHandle msgBlock)
        {
            return globalSendTo(dstNodeID, ENodeMsgType.ConnectRp, thisNodeID, 0, msgBlock.AsULong);
        }

        public static (bool success, UInt16 srcNodeID, FlatHandle msgBlock) ReadConnectRp(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.ConnectRp), msg.SrcNodeID, msg.FlatHandle);
        }

        public static bool SendDisconnectRq(UInt16 dstNodeID, UInt16 thisNodeID)
        {
            return globalSendTo(dstNodeID, ENodeMsgType.DisconnectRq, thisNodeID, 0, 0);
        }

        /// <summary>
        /// Uses the global route to sender.OtherNodeID rather than sender.Send.
        /// </summary>
        public static bool SendDisconnectRq(this IPtpSender sender)
        {
            return globalSendTo(sender.OtherNodeID, ENodeMsgType.DisconnectRq, sender.ThisNodeID, 0, 0);
        }

        public static (bool success, UInt16 srcNodeID) ReadDisconnectRq(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.DisconnectRq), msg.SrcNodeID);
        }
        #endregion

        #region Local Messages

        /// <summary>
        /// Data8 carries the handle of the block the receiver is asked to free.
        /// </summary>
        public static bool SendFreeBlockRq(this IPtpSender sender, FlatHandle hBlk)
        {
            return sender.Send(ENodeMsgType.FreeBlockRq, 0, hBlk.AsULong);
        }
        public static (bool success, FlatHandle hBlk) ReadFreeBlockRq(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.FreeBlockRq), msg.FlatHandle);
        }

        /// <summary>
        /// Data4 carries the service ID and Data8 the request data handle.
        /// </summary>
        public static bool SendLinkRq(this IPtpSender sender, UInt32 svcID, FlatHandle rqData)
        {
            return sender.Send(ENodeMsgType.LinkRq, svcID, rqData.AsULong);
        }

        public static (bool success, UInt16 srcNodeID, uint svcID, FlatHandle rqData) ReadLinkRq(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.LinkRq), msg.SrcNodeID, msg.Data4, msg.FlatHandle);
        }

        public static bool SendLinkRp(this IPtpSender sender, uint svcID, uint svcLinkID)
        {
            return sender.Send(ENodeMsgType.LinkRp, svcID, svcLinkID);
        }

        /// <summary>
        /// Data8 is narrowed to 32 bits; SendLinkRp stores a uint there, so nothing is lost.
        /// </summary>
        public static (bool success, uint svcID, uint svcLinkID) ReadLinkRp(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.LinkRp), msg.Data4, (UInt32) msg.Data8);
        }

        public static bool SendUnlinkRq(this IPtpSender sender, uint svcLinkID)
        {
            return sender.Send(ENodeMsgType.UnlinkRq, svcLinkID, 0);
        }

        public static (bool success, uint svcLinkID) ReadUnlinkRq(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.UnlinkRq), msg.Data4);
        }

        public static bool SendRefreshRq(this IPtpSender sender, uint svcLinkID)
        {
            return sender.Send(ENodeMsgType.RefreshRq, svcLinkID, 0);
        }

        public static (bool success, uint svcLinkID) ReadRefreshRq(this NodeMsg msg)
        {
            return (msg.IsType(ENodeMsgType.RefreshRq), msg.Data4);
        }

        /// <summary>
        /// As a simple value, the value goes in Data8 and its type code in Data1, so the message
        /// refers to no flat block; otherwise the handle itself is sent.
        /// </summary>
        public static bool SendUpdate(this IPtpSender sender, uint svcID, FlatHandle rpData, bool asSimpleValue)
        {
            if(asSimpleValue)
                return sender.Send(ENodeMsgType.UpdateSimpleValue, svcID, rpData.SimpleValue, rpData.SimpleValueType);
            else
                return sender.Send(ENodeMsgType.Update, svcID, rpData.AsULong);
        }

        /// <summary>
        /// For a simple value, a new handle is allocated from Data8 and Data1 on read. Any other
        /// type yields FlatHandle.Null.
        /// </summary>
        public static (bool success, uint svcID, FlatHandle infoData) ReadUpdate(this NodeMsg msg)
        {
            if (msg.IsType(ENodeMsgType.Update))
            {
                return (true, msg.Data4, msg.FlatHandle);
            }

            if (msg.IsType(ENodeMsgType.UpdateSimpleValue))
            {
                var hdl = FlatHandle.AllocSimpleValue(msg.Data8, msg.Data1);
                return (true, msg.Data4, hdl);
            }           

            return (false, 0, FlatHandle.Null);
        }

        public static bool SendInfo(this IPtpSender sender, uint svcID, FlatHandle infoData)
        {
            return sender.Send(ENodeMsgType.Info, svcID, infoData.AsULong);
        }

        /// <summary>
        /// The handle and service ID are returned even when the type does not match.
        /// </summary>
        public static (bool success, uint svcID, FlatHandle infoData) ReadInfo(this NodeMsg msg)
        {
            var hdl = msg.FlatHandle;
            return (msg.IsType(ENodeMsgType.Info), msg.Data4, hdl);
        }
        #region Refresh functions

        /// <summary>
        /// Allocates a flat string on each send, which readStringMsg later releases; Data4 is 0.
        /// </summary>
        static bool sendStringMsg(this IPtpSender sender, ENodeMsgType msgType, string value)
        {
            var strHandle = FlatHandle.AllocString(value);
            return sender.Send(msgType, 0, strHandle.AsULong);
        }

        /// <summary>
        /// The text is copied into a managed string before the handle is released, so the returned
        /// string stays valid afterwards.
        /// </summary>
        static (bool success, string ) readStringMsg(this NodeMsg msg, ENodeMsgType msgType)
        {
            if(msg.IsType(msgType))
            {
                var hdl = msg.FlatHandle;
                var txt = TStringView.FromHandle(hdl).ToString();
                hdl.Release();
                return (true, txt);
            }
            else
                return (false, null);
        }

        /// <summary>
        /// The three refresh helpers differ only in message type; each carries one selection
        /// string.
        /// </summary>
        public static bool SendRefreshXLWorkbookRq(this IPtpSender sender, string selection)
        {
            return sender.sendStringMsg(ENodeMsgType.RefreshXLWorkbookRq, selection);
        }

        public static (bool success, string selection) ReadRefreshXLWorkbookRq(this NodeMsg msg)
        {
            var result = msg.readStringMsg(ENodeMsgType.RefreshXLWorkbookRq);
            return (result.success, result.Item2);
        }

        public static bool SendRefreshXLWorksheetRq(this IPtpSender sender, string selection)
        {
            return sender.sendStringMsg(ENodeMsgType.RefreshXLWorksheetRq, selection);
        }

        public static (bool success, string selection) ReadRefreshXLWorksheetRq(this NodeMsg msg)
        {
            var result = msg.readStringMsg(ENodeMsgType.RefreshXLWorksheetRq);
            return (result.success, result.Item2);
        }

        public static bool SendRefreshXLSelectionRq(this IPtpSender sender, string selection)
        {
            return sender.sendStringMsg(ENodeMsgType.RefreshXLSelectionRq, selection);
        }

        public static (bool success, string selection) ReadRefreshXLSelectionRq(this NodeMsg msg)
        {
            var result = msg.readStringMsg(ENodeMsgType.RefreshXLSelectionRq);
            return (result.success, result.Item2);
        }

        #endregion


        #endregion
    }

}
