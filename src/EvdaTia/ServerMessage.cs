using Google.Protobuf;
using Google.Protobuf.Reflection;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace EvdaTia
{
    public sealed class ServerMessage : IMessage<ServerMessage>, IMessage, IEquatable<ServerMessage>, IDeepCloneable<ServerMessage>, IBufferMessage
    {
        private static readonly MessageParser<ServerMessage> _parser = new MessageParser<ServerMessage>(() => new ServerMessage());

        private UnknownFieldSet _unknownFields;

        public const int MessageIdFieldNumber = 1;
        private long messageId_;

        public const int ReferenceDataFieldNumber = 2;
        public const int MarketDataFieldNumber = 3;
        public const int HeartbeatFieldNumber = 4;
        public const int TradeSupportUpdateFieldNumber = 5;
        public const int UserMessageFieldNumber = 16;
        public const int LoginResponseFieldNumber = 17;
        public const int RequestResponseFieldNumber = 18;
        public const int ConnectionStatusFieldNumber = 19;
        public const int ShutdownFieldNumber = 20;
        public const int MarketDataOnDemandFieldNumber = 21;
        public const int TradeSupportFieldNumber = 22;
        public const int IceBlockFieldNumber = 23;
        public const int TradeExecutionFieldNumber = 24;
        public const int UpdateDataFieldNumber = 25;
        public const int OrderFollowupFieldNumber = 26;

        private object content_;
        private ContentOneofCase contentCase_ = ContentOneofCase.None;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<ServerMessage> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return ApiReflection.Descriptor.MessageTypes[1]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ServerMessage()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ServerMessage(ServerMessage other) : this()
        {
            messageId_ = other.messageId_;
            switch (other.ContentCase)
            {
                case ContentOneofCase.ReferenceData:
                    ReferenceData = other.ReferenceData.Clone();
                    break;
                case ContentOneofCase.MarketData:
                    MarketData = other.MarketData.Clone();
                    break;
                case ContentOneofCase.Heartbeat:
                    Heartbeat = other.Heartbeat.Clone();
                    break;
                case ContentOneofCase.TradeSupportUpdate:
                    TradeSupportUpdate = other.TradeSupportUpdate.Clone();
                    break;
                case ContentOneofCase.UserMessage:
                    UserMessage = other.UserMessage.Clone();
                    break;
                case ContentOneofCase.LoginResponse:
                    LoginResponse = other.LoginResponse.Clone();
                    break;
                case ContentOneofCase.RequestResponse:
                    RequestResponse = other.RequestResponse.Clone();
                    break;
                case ContentOneofCase.ConnectionStatus:
                    ConnectionStatus = other.ConnectionStatus.Clone();
                    break;
                case ContentOneofCase.Shutdown:
                    Shutdown = other.Shutdown.Clone();
                    break;
                case ContentOneofCase.MarketDataOnDemand:
                    MarketDataOnDemand = other.MarketDataOnDemand.Clone();
                    break;
                case ContentOneofCase.TradeSupport:
                    TradeSupport = other.TradeSupport.Clone();
                    break;
                case ContentOneofCase.IceBlock:
                    IceBlock = other.IceBlock.Clone();
                    break;
                case ContentOneofCase.TradeExecution:
                    TradeExecution = other.TradeExecution.Clone();
                    break;
                case ContentOneofCase.UpdateData:
                    UpdateData = other.UpdateData.Clone();
                    break;
                case ContentOneofCase.OrderFollowup:
                    OrderFollowup = other.OrderFollowup.Clone();
                    break;
            }
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ServerMessage Clone()
        {
            return new ServerMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long MessageId
        {
            get { return messageId_; }
            set { messageId_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ReferenceDataNotification ReferenceData
        {
            get { return contentCase_ == ContentOneofCase.ReferenceData ? (ReferenceDataNotification)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ReferenceData;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public MarketDataNotification MarketData
        {
            get { return contentCase_ == ContentOneofCase.MarketData ? (MarketDataNotification)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.MarketData;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Heartbeat Heartbeat
        {
            get { return contentCase_ == ContentOneofCase.Heartbeat ? (Heartbeat)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Heartbeat;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public TradeSupportUpdateEvent TradeSupportUpdate
        {
            get { return contentCase_ == ContentOneofCase.TradeSupportUpdate ? (TradeSupportUpdateEvent)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TradeSupportUpdate;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public UserMessage UserMessage
        {
            get { return contentCase_ == ContentOneofCase.UserMessage ? (UserMessage)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.UserMessage;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public LoginResponse LoginResponse
        {
            get { return contentCase_ == ContentOneofCase.LoginResponse ? (LoginResponse)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.LoginResponse;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RequestResponse RequestResponse
        {
            get { return contentCase_ == ContentOneofCase.RequestResponse ? (RequestResponse)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.RequestResponse;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ServerConnectionStatus ConnectionStatus
        {
            get { return contentCase_ == ContentOneofCase.ConnectionStatus ? (ServerConnectionStatus)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ConnectionStatus;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ServerShutdown Shutdown
        {
            get { return contentCase_ == ContentOneofCase.Shutdown ? (ServerShutdown)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Shutdown;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public MarketDataOnDemandResponse MarketDataOnDemand
        {
            get { return contentCase_ == ContentOneofCase.MarketDataOnDemand ? (MarketDataOnDemandResponse)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.MarketDataOnDemand;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public TradeSupportResponse TradeSupport
        {
            get { return contentCase_ == ContentOneofCase.TradeSupport ? (TradeSupportResponse)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TradeSupport;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public IceBlockResponse IceBlock
        {
            get { return contentCase_ == ContentOneofCase.IceBlock ? (IceBlockResponse)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.IceBlock;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public TradeExecutionResponse TradeExecution
        {
            get { return contentCase_ == ContentOneofCase.TradeExecution ? (TradeExecutionResponse)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TradeExecution;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public UpdateDataEvent UpdateData
        {
            get { return contentCase_ == ContentOneofCase.UpdateData ? (UpdateDataEvent)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.UpdateData;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public OrderFollowupEvent OrderFollowup
        {
            get { return contentCase_ == ContentOneofCase.OrderFollowup ? (OrderFollowupEvent)content_ : null; }
            set
            {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.OrderFollowup;
            }
        }

        public enum ContentOneofCase
        {
            None = 0,
            ReferenceData = 2,
            MarketData = 3,
            Heartbeat = 4,
            TradeSupportUpdate = 5,
            UserMessage = 16,
            LoginResponse = 17,
            RequestResponse = 18,
            ConnectionStatus = 19,
            Shutdown = 20,
            MarketDataOnDemand = 21,
            TradeSupport = 22,
            IceBlock = 23,
            TradeExecution = 24,
            UpdateData = 25,
            OrderFollowup = 26,
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ContentOneofCase ContentCase
        {
            get { return contentCase_; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void ClearContent()
        {
            contentCase_ = ContentOneofCase.None;
            content_ = null;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as ServerMessage);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(ServerMessage other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (MessageId != other.MessageId) return false;
            if (!object.Equals(ReferenceData, other.ReferenceData)) return false;
            if (!object.Equals(MarketData, other.MarketData)) return false;
            if (!object.Equals(Heartbeat, other.Heartbeat)) return false;
            if (!object.Equals(TradeSupportUpdate, other.TradeSupportUpdate)) return false;
            if (!object.Equals(UserMessage, other.UserMessage)) return false;
            if (!object.Equals(LoginResponse, other.LoginResponse)) return false;
            if (!object.Equals(RequestResponse, other.RequestResponse)) return false;
            if (!object.Equals(ConnectionStatus, other.ConnectionStatus)) return false;
            if (!object.Equals(Shutdown, other.Shutdown)) return false;
            if (!object.Equals(MarketDataOnDemand, other.MarketDataOnDemand)) return false;
            if (!object.Equals(TradeSupport, other.TradeSupport)) return false;
            if (!object.Equals(IceBlock, other.IceBlock)) return false;
            if (!object.Equals(TradeExecution, other.TradeExecution)) return false;
            if (!object.Equals(UpdateData, other.UpdateData)) return false;
            if (!object.Equals(OrderFollowup, other.OrderFollowup)) return false;
            if (ContentCase != other.ContentCase) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (MessageId != 0L) hash ^= MessageId.GetHashCode();
            if (contentCase_ == ContentOneofCase.ReferenceData) hash ^= ReferenceData.GetHashCode();
            if (contentCase_ == ContentOneofCase.MarketData) hash ^= MarketData.GetHashCode();
            if (contentCase_ == ContentOneofCase.Heartbeat) hash ^= Heartbeat.GetHashCode();
            if (contentCase_ == ContentOneofCase.TradeSupportUpdate) hash ^= TradeSupportUpdate.GetHashCode();
            if (contentCase_ == ContentOneofCase.UserMessage) hash ^= UserMessage.GetHashCode();
            if (contentCase_ == ContentOneofCase.LoginResponse) hash ^= LoginResponse.GetHashCode();
            if (contentCase_ == ContentOneofCase.RequestResponse) hash ^= RequestResponse.GetHashCode();
            if (contentCase_ == ContentOneofCase.ConnectionStatus) hash ^= ConnectionStatus.GetHashCode();
            if (contentCase_ == ContentOneofCase.Shutdown) hash ^= Shutdown.GetHashCode();
            if (contentCase_ == ContentOneofCase.MarketDataOnDemand) hash ^= MarketDataOnDemand.GetHashCode();
            if (contentCase_ == ContentOneofCase.TradeSupport) hash ^= TradeSupport.GetHashCode();
            if (contentCase_ == ContentOneofCase.IceBlock) hash ^= IceBlock.GetHashCode();
            if (contentCase_ == ContentOneofCase.TradeExecution) hash ^= TradeExecution.GetHashCode();
            if (contentCase_ == ContentOneofCase.UpdateData) hash ^= UpdateData.GetHashCode();
            if (contentCase_ == ContentOneofCase.OrderFollowup) hash ^= OrderFollowup.GetHashCode();
            hash ^= (int)contentCase_;
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (MessageId != 0L)
            {
                output.WriteRawTag(8);
                output.WriteInt64(MessageId);
            }
            if (contentCase_ == ContentOneofCase.ReferenceData)
            {
                output.WriteRawTag(18);
                output.WriteMessage(ReferenceData);
            }
            if (contentCase_ == ContentOneofCase.MarketData)
            {
                output.WriteRawTag(26);
                output.WriteMessage(MarketData);
            }
            if (contentCase_ == ContentOneofCase.Heartbeat)
            {
                output.WriteRawTag(34);
                output.WriteMessage(Heartbeat);
            }
            if (contentCase_ == ContentOneofCase.TradeSupportUpdate)
            {
                output.WriteRawTag(42);
                output.WriteMessage(TradeSupportUpdate);
            }
            if (contentCase_ == ContentOneofCase.UserMessage)
            {
                output.WriteRawTag(130, 1);
                output.WriteMessage(UserMessage);
            }
            if (contentCase_ == ContentOneofCase.LoginResponse)
            {
                output.WriteRawTag(138, 1);
                output.WriteMessage(LoginResponse);
            }
            if (contentCase_ == ContentOneofCase.RequestResponse)
            {
                output.WriteRawTag(146, 1);
                output.WriteMessage(RequestResponse);
            }
            if (contentCase_ == ContentOneofCase.ConnectionStatus)
            {
                output.WriteRawTag(154, 1);
                output.WriteMessage(ConnectionStatus);
            }
            if (contentCase_ == ContentOneofCase.Shutdown)
            {
                output.WriteRawTag(162, 1);
                output.WriteMessage(Shutdown);
            }
            if (contentCase_ == ContentOneofCase.MarketDataOnDemand)
            {
                output.WriteRawTag(170, 1);
                output.WriteMessage(MarketDataOnDemand);
            }
            if (contentCase_ == ContentOneofCase.TradeSupport)
            {
                output.WriteRawTag(178, 1);
                output.WriteMessage(TradeSupport);
            }
            if (contentCase_ == ContentOneofCase.IceBlock)
            {
                output.WriteRawTag(186, 1);
                output.WriteMessage(IceBlock);
            }
            if (contentCase_ == ContentOneofCase.TradeExecution)
            {
                output.WriteRawTag(194, 1);
                output.WriteMessage(TradeExecution);
            }
            if (contentCase_ == ContentOneofCase.UpdateData)
            {
                output.WriteRawTag(202, 1);
                output.WriteMessage(UpdateData);
            }
            if (contentCase_ == ContentOneofCase.OrderFollowup)
            {
                output.WriteRawTag(210, 1);
                output.WriteMessage(OrderFollowup);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (MessageId != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(MessageId);
            if (contentCase_ == ContentOneofCase.ReferenceData) size += 1 + CodedOutputStream.ComputeMessageSize(ReferenceData);
            if (contentCase_ == ContentOneofCase.MarketData) size += 1 + CodedOutputStream.ComputeMessageSize(MarketData);
            if (contentCase_ == ContentOneofCase.Heartbeat) size += 1 + CodedOutputStream.ComputeMessageSize(Heartbeat);
            if (contentCase_ == ContentOneofCase.TradeSupportUpdate) size += 1 + CodedOutputStream.ComputeMessageSize(TradeSupportUpdate);
            if (contentCase_ == ContentOneofCase.UserMessage) size += 2 + CodedOutputStream.ComputeMessageSize(UserMessage);
            if (contentCase_ == ContentOneofCase.LoginResponse) size += 2 + CodedOutputStream.ComputeMessageSize(LoginResponse);
            if (contentCase_ == ContentOneofCase.RequestResponse) size += 2 + CodedOutputStream.ComputeMessageSize(RequestResponse);
            if (contentCase_ == ContentOneofCase.ConnectionStatus) size += 2 + CodedOutputStream.ComputeMessageSize(ConnectionStatus);
            if (contentCase_ == ContentOneofCase.Shutdown) size += 2 + CodedOutputStream.ComputeMessageSize(Shutdown);
            if (contentCase_ == ContentOneofCase.MarketDataOnDemand) size += 2 + CodedOutputStream.ComputeMessageSize(MarketDataOnDemand);
            if (contentCase_ == ContentOneofCase.TradeSupport) size += 2 + CodedOutputStream.ComputeMessageSize(TradeSupport);
            if (contentCase_ == ContentOneofCase.IceBlock) size += 2 + CodedOutputStream.ComputeMessageSize(IceBlock);
            if (contentCase_ == ContentOneofCase.TradeExecution) size += 2 + CodedOutputStream.ComputeMessageSize(TradeExecution);
            if (contentCase_ == ContentOneofCase.UpdateData) size += 2 + CodedOutputStream.ComputeMessageSize(UpdateData);
            if (contentCase_ == ContentOneofCase.OrderFollowup) size += 2 + CodedOutputStream.ComputeMessageSize(OrderFollowup);
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(ServerMessage other)
        {
            if (other == null)
            {
                return;
            }
            if (other.MessageId != 0L)
            {
                MessageId = other.MessageId;
            }
            switch (other.ContentCase)
            {
                case ContentOneofCase.ReferenceData:
                    if (ReferenceData == null)
                    {
                        ReferenceData = new ReferenceDataNotification();
                    }
                    ReferenceData.MergeFrom(other.ReferenceData);
                    break;
                case ContentOneofCase.MarketData:
                    if (MarketData == null)
                    {
                        MarketData = new MarketDataNotification();
                    }
                    MarketData.MergeFrom(other.MarketData);
                    break;
                case ContentOneofCase.Heartbeat:
                    if (Heartbeat == null)
                    {
                        Heartbeat = new Heartbeat();
                    }
                    Heartbeat.MergeFrom(other.Heartbeat);
                    break;
                case ContentOneofCase.TradeSupportUpdate:
                    if (TradeSupportUpdate == null)
                    {
                        TradeSupportUpdate = new TradeSupportUpdateEvent();
                    }
                    TradeSupportUpdate.MergeFrom(other.TradeSupportUpdate);
                    break;
                case ContentOneofCase.UserMessage:
                    if (UserMessage == null)
                    {
                        UserMessage = new UserMessage();
                    }
                    UserMessage.MergeFrom(other.UserMessage);
                    break;
                case ContentOneofCase.LoginResponse:
                    if (LoginResponse == null)
                    {
                        LoginResponse = new LoginResponse();
                    }
                    LoginResponse.MergeFrom(other.LoginResponse);
                    break;
                case ContentOneofCase.RequestResponse:
                    if (RequestResponse == null)
                    {
                        RequestResponse = new RequestResponse();
                    }
                    RequestResponse.MergeFrom(other.RequestResponse);
                    break;
                case ContentOneofCase.ConnectionStatus:
                    if (ConnectionStatus == null)
                    {
                        ConnectionStatus = new ServerConnectionStatus();
                    }
                    ConnectionStatus.MergeFrom(other.ConnectionStatus);
                    break;
                case ContentOneofCase.Shutdown:
                    if (Shutdown == null)
                    {
                        Shutdown = new ServerShutdown();
                    }
                    Shutdown.MergeFrom(other.Shutdown);
                    break;
                case ContentOneofCase.MarketDataOnDemand:
                    if (MarketDataOnDemand == null)
                    {
                        MarketDataOnDemand = new MarketDataOnDemandResponse();
                    }
                    MarketDataOnDemand.MergeFrom(other.MarketDataOnDemand);
                    break;
                case ContentOneofCase.TradeSupport:
                    if (TradeSupport == null)
                    {
                        TradeSupport = new TradeSupportResponse();
                    }
                    TradeSupport.MergeFrom(other.TradeSupport);
                    break;
                case ContentOneofCase.IceBlock:
                    if (IceBlock == null)
                    {
                        IceBlock = new IceBlockResponse();
                    }
                    IceBlock.MergeFrom(other.IceBlock);
                    break;
                case ContentOneofCase.TradeExecution:
                    if (TradeExecution == null)
                    {
                        TradeExecution = new TradeExecutionResponse();
                    }
                    TradeExecution.MergeFrom(other.TradeExecution);
                    break;
                case ContentOneofCase.UpdateData:
                    if (UpdateData == null)
                    {
                        UpdateData = new UpdateDataEvent();
                    }
                    UpdateData.MergeFrom(other.UpdateData);
                    break;
                case ContentOneofCase.OrderFollowup:
                    if (OrderFollowup == null)
                    {
                        OrderFollowup = new OrderFollowupEvent();
                    }
                    OrderFollowup.MergeFrom(other.OrderFollowup);
                    break;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8:
                        MessageId = input.ReadInt64();
                        break;
                    case 18:
                        {
                            ReferenceDataNotification subBuilder = new ReferenceDataNotification();
                            if (contentCase_ == ContentOneofCase.ReferenceData)
                            {
                                subBuilder.MergeFrom(ReferenceData);
                            }
                            input.ReadMessage(subBuilder);
                            ReferenceData = subBuilder;
                            break;
                        }
                    case 26:
                        {
                            MarketDataNotification subBuilder = new MarketDataNotification();
                            if (contentCase_ == ContentOneofCase.MarketData)
                            {
                                subBuilder.MergeFrom(MarketData);
                            }
                            input.ReadMessage(subBuilder);
                            MarketData = subBuilder;
                            break;
                        }
                    case 34:
                        {
                            Heartbeat subBuilder = new Heartbeat();
                            if (contentCase_ == ContentOneofCase.Heartbeat)
                            {
                                subBuilder.MergeFrom(Heartbeat);
                            }
                            input.ReadMessage(subBuilder);
                            Heartbeat = subBuilder;
                            break;
                        }
                    case 42:
                        {
                            TradeSupportUpdateEvent subBuilder = new TradeSupportUpdateEvent();
                            if (contentCase_ == ContentOneofCase.TradeSupportUpdate)
                            {
                                subBuilder.MergeFrom(TradeSupportUpdate);
                            }
                            input.ReadMessage(subBuilder);
                            TradeSupportUpdate = subBuilder;
                            break;
                        }
                    case 130:
                        {
                            UserMessage subBuilder = new UserMessage();
                            if (contentCase_ == ContentOneofCase.UserMessage)
                            {
                                subBuilder.MergeFrom(UserMessage);
                            }
                            input.ReadMessage(subBuilder);
                            UserMessage = subBuilder;
                            break;
                        }
                    case 138:
                        {
                            LoginResponse subBuilder = new LoginResponse();
                            if (contentCase_ == ContentOneofCase.LoginResponse)
                            {
                                subBuilder.MergeFrom(LoginResponse);
                            }
                            input.ReadMessage(subBuilder);
                            LoginResponse = subBuilder;
                            break;
                        }
                    case 146:
                        {
                            RequestResponse subBuilder = new RequestResponse();
                            if (contentCase_ == ContentOneofCase.RequestResponse)
                            {
                                subBuilder.MergeFrom(RequestResponse);
                            }
                            input.ReadMessage(subBuilder);
                            RequestResponse = subBuilder;
                            break;
                        }
                    case 154:
                        {
                            ServerConnectionStatus subBuilder = new ServerConnectionStatus();
                            if (contentCase_ == ContentOneofCase.ConnectionStatus)
                            {
                                subBuilder.MergeFrom(ConnectionStatus);
                            }
                            input.ReadMessage(subBuilder);
                            ConnectionStatus = subBuilder;
                            break;
                        }
                    case 162:
                        {
                            ServerShutdown subBuilder = new ServerShutdown();
                            if (contentCase_ == ContentOneofCase.Shutdown)
                            {
                                subBuilder.MergeFrom(Shutdown);
                            }
                            input.ReadMessage(subBuilder);
                            Shutdown = subBuilder;
                            break;
                        }
                    case 170:
                        {
                            MarketDataOnDemandResponse subBuilder = new MarketDataOnDemandResponse();
                            if (contentCase_ == ContentOneofCase.MarketDataOnDemand)
                            {
                                subBuilder.MergeFrom(MarketDataOnDemand);
                            }
                            input.ReadMessage(subBuilder);
                            MarketDataOnDemand = subBuilder;
                            break;
                        }
                    case 178:
                        {
                            TradeSupportResponse subBuilder = new TradeSupportResponse();
                            if (contentCase_ == ContentOneofCase.TradeSupport)
                            {
                                subBuilder.MergeFrom(TradeSupport);
                            }
                            input.ReadMessage(subBuilder);
                            TradeSupport = subBuilder;
                            break;
                        }
                    case 186:
                        {
                            IceBlockResponse subBuilder = new IceBlockResponse();
                            if (contentCase_ == ContentOneofCase.IceBlock)
                            {
                                subBuilder.MergeFrom(IceBlock);
                            }
                            input.ReadMessage(subBuilder);
                            IceBlock = subBuilder;
                            break;
                        }
                    case 194:
                        {
                            TradeExecutionResponse subBuilder = new TradeExecutionResponse();
                            if (contentCase_ == ContentOneofCase.TradeExecution)
                            {
                                subBuilder.MergeFrom(TradeExecution);
                            }
                            input.ReadMessage(subBuilder);
                            TradeExecution = subBuilder;
                            break;
                        }
                    case 202:
                        {
                            UpdateDataEvent subBuilder = new UpdateDataEvent();
                            if (contentCase_ == ContentOneofCase.UpdateData)
                            {
                                subBuilder.MergeFrom(UpdateData);
                            }
                            input.ReadMessage(subBuilder);
                            UpdateData = subBuilder;
                            break;
                        }
                    case 210:
                        {
                            OrderFollowupEvent subBuilder = new OrderFollowupEvent();
                            if (contentCase_ == ContentOneofCase.OrderFollowup)
                            {
                                subBuilder.MergeFrom(OrderFollowup);
                            }
                            input.ReadMessage(subBuilder);
                            OrderFollowup = subBuilder;
                            break;
                        }
                }
            }
        }
    }
}
