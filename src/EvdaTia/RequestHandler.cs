using Google.Protobuf;
using Google.Protobuf.Reflection;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace EvdaTia
{
    public sealed class OrderEntryConfigurationResponse : IMessage<OrderEntryConfigurationResponse>, IMessage, IEquatable<OrderEntryConfigurationResponse>, IDeepCloneable<OrderEntryConfigurationResponse>, IBufferMessage
    {
        private static readonly MessageParser<OrderEntryConfigurationResponse> _parser = new MessageParser<OrderEntryConfigurationResponse>(() => new OrderEntryConfigurationResponse());
        private UnknownFieldSet _unknownFields;
        public const int ClearingModeFieldNumber = 2;
        private OrderEntryClearingMode clearingMode_;
        public const int TimeInForceFieldNumber = 3;
        private TimeInForceSupport timeInForce_;
        public const int ClearingAccountSystemIdsFieldNumber = 4;
        private ListInt32 clearingAccountSystemIds_;
        public const int MnemonicTypeFieldNumber = 5;
        private OrderEntryConfigurationResponse.Types.MnemonicType mnemonicType_;
        public const int GiveUpsFieldNumber = 6;
        public const int RateIdentifiersFieldNumber = 7;
        public const int SupportToOpenToCloseIndicatorFieldNumber = 8;
        private bool supportToOpenToCloseIndicator_;
        public const int SupportsReserveQuantityFieldNumber = 9;
        private bool supportsReserveQuantity_;
        public const int RfqConfigurationFieldNumber = 10;
        private RFQConfiguration rfqConfiguration_;
        public const int OrderTypesSupportFieldNumber = 11;
        private OrderTypesSupport orderTypesSupport_;
        private object maybeGiveUps_;
        private OrderEntryConfigurationResponse.MaybeGiveUpsOneofCase maybeGiveUpsCase_;
        private object maybeRateIdentifiers_;
        private OrderEntryConfigurationResponse.MaybeRateIdentifiersOneofCase maybeRateIdentifiersCase_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<OrderEntryConfigurationResponse> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return TradeSupportMessagesReflection.Descriptor.MessageTypes[27]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public OrderEntryConfigurationResponse()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public OrderEntryConfigurationResponse(OrderEntryConfigurationResponse other) : this()
        {
            clearingMode_ = other.clearingMode_;
            timeInForce_ = other.timeInForce_ != null ? other.timeInForce_.Clone() : null;
            clearingAccountSystemIds_ = other.clearingAccountSystemIds_ != null ? other.clearingAccountSystemIds_.Clone() : null;
            mnemonicType_ = other.mnemonicType_;
            supportToOpenToCloseIndicator_ = other.supportToOpenToCloseIndicator_;
            supportsReserveQuantity_ = other.supportsReserveQuantity_;
            rfqConfiguration_ = other.rfqConfiguration_ != null ? other.rfqConfiguration_.Clone() : null;
            orderTypesSupport_ = other.orderTypesSupport_ != null ? other.orderTypesSupport_.Clone() : null;
            switch (other.MaybeGiveUpsCase)
            {
                case MaybeGiveUpsOneofCase.GiveUps:
                    GiveUps = other.GiveUps.Clone();
                    break;
            }

            switch (other.MaybeRateIdentifiersCase)
            {
                case MaybeRateIdentifiersOneofCase.RateIdentifiers:
                    RateIdentifiers = other.RateIdentifiers.Clone();
                    break;
            }

            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public OrderEntryConfigurationResponse Clone()
        {
            return new OrderEntryConfigurationResponse(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public OrderEntryClearingMode ClearingMode
        {
            get { return clearingMode_; }
            set { clearingMode_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public TimeInForceSupport TimeInForce
        {
            get { return timeInForce_; }
            set { timeInForce_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ListInt32 ClearingAccountSystemIds
        {
            get { return clearingAccountSystemIds_; }
            set { clearingAccountSystemIds_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public OrderEntryConfigurationResponse.Types.MnemonicType MnemonicType
        {
            get { return mnemonicType_; }
            set { mnemonicType_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GiveUps GiveUps
        {
            get { return maybeGiveUpsCase_ == MaybeGiveUpsOneofCase.GiveUps ? (GiveUps)maybeGiveUps_ : null; }
            set
            {
                maybeGiveUps_ = value;
                maybeGiveUpsCase_ = value == null ? MaybeGiveUpsOneofCase.None : MaybeGiveUpsOneofCase.GiveUps;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RateIdentifiers RateIdentifiers
        {
            get { return maybeRateIdentifiersCase_ == MaybeRateIdentifiersOneofCase.RateIdentifiers ? (RateIdentifiers)maybeRateIdentifiers_ : null; }
            set
            {
                maybeRateIdentifiers_ = value;
                maybeRateIdentifiersCase_ = value == null ? MaybeRateIdentifiersOneofCase.None : MaybeRateIdentifiersOneofCase.RateIdentifiers;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool SupportToOpenToCloseIndicator
        {
            get { return supportToOpenToCloseIndicator_; }
            set { supportToOpenToCloseIndicator_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool SupportsReserveQuantity
        {
            get { return supportsReserveQuantity_; }
            set { supportsReserveQuantity_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RFQConfiguration RfqConfiguration
        {
            get { return rfqConfiguration_; }
            set { rfqConfiguration_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public OrderTypesSupport OrderTypesSupport
        {
            get { return orderTypesSupport_; }
            set { orderTypesSupport_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public MaybeGiveUpsOneofCase MaybeGiveUpsCase
        {
            get { return maybeGiveUpsCase_; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void ClearMaybeGiveUps()
        {
            maybeGiveUpsCase_ = MaybeGiveUpsOneofCase.None;
            maybeGiveUps_ = null;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public MaybeRateIdentifiersOneofCase MaybeRateIdentifiersCase
        {
            get { return maybeRateIdentifiersCase_; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void ClearMaybeRateIdentifiers()
        {
            maybeRateIdentifiersCase_ = MaybeRateIdentifiersOneofCase.None;
            maybeRateIdentifiers_ = null;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as OrderEntryConfigurationResponse);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(OrderEntryConfigurationResponse other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (ClearingMode != other.ClearingMode) return false;
            if (!object.Equals(TimeInForce, other.TimeInForce)) return false;
            if (!object.Equals(ClearingAccountSystemIds, other.ClearingAccountSystemIds)) return false;
            if (MnemonicType != other.MnemonicType) return false;
            if (!object.Equals(GiveUps, other.GiveUps)) return false;
            if (!object.Equals(RateIdentifiers, other.RateIdentifiers)) return false;
            if (SupportToOpenToCloseIndicator != other.SupportToOpenToCloseIndicator) return false;
            if (SupportsReserveQuantity != other.SupportsReserveQuantity) return false;
            if (!object.Equals(RfqConfiguration, other.RfqConfiguration)) return false;
            if (!object.Equals(OrderTypesSupport, other.OrderTypesSupport)) return false;
            if (MaybeGiveUpsCase != other.MaybeGiveUpsCase) return false;
            if (MaybeRateIdentifiersCase != other.MaybeRateIdentifiersCase) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (ClearingMode != 0) hash ^= ClearingMode.GetHashCode();
            if (timeInForce_ != null) hash ^= TimeInForce.GetHashCode();
            if (clearingAccountSystemIds_ != null) hash ^= ClearingAccountSystemIds.GetHashCode();
            if (MnemonicType != 0) hash ^= MnemonicType.GetHashCode();
            if (maybeGiveUpsCase_ == MaybeGiveUpsOneofCase.GiveUps) hash ^= GiveUps.GetHashCode();
            if (maybeRateIdentifiersCase_ == MaybeRateIdentifiersOneofCase.RateIdentifiers) hash ^= RateIdentifiers.GetHashCode();
            if (SupportToOpenToCloseIndicator) hash ^= SupportToOpenToCloseIndicator.GetHashCode();
            if (SupportsReserveQuantity) hash ^= SupportsReserveQuantity.GetHashCode();
            if (rfqConfiguration_ != null) hash ^= RfqConfiguration.GetHashCode();
            if (orderTypesSupport_ != null) hash ^= OrderTypesSupport.GetHashCode();
            hash ^= (int)maybeGiveUpsCase_;
            hash ^= (int)maybeRateIdentifiersCase_;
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
            if (ClearingMode != 0)
            {
                output.WriteRawTag(16);
                output.WriteEnum((int)ClearingMode);
            }
            if (timeInForce_ != null)
            {
                output.WriteRawTag(26);
                output.WriteMessage(TimeInForce);
            }
            if (clearingAccountSystemIds_ != null)
            {
                output.WriteRawTag(34);
                output.WriteMessage(ClearingAccountSystemIds);
            }
            if (MnemonicType != 0)
            {
                output.WriteRawTag(40);
                output.WriteEnum((int)MnemonicType);
            }
            if (maybeGiveUpsCase_ == MaybeGiveUpsOneofCase.GiveUps)
            {
                output.WriteRawTag(50);
                output.WriteMessage(GiveUps);
            }
            if (maybeRateIdentifiersCase_ == MaybeRateIdentifiersOneofCase.RateIdentifiers)
            {
                output.WriteRawTag(58);
                output.WriteMessage(RateIdentifiers);
            }
            if (SupportToOpenToCloseIndicator)
            {
                output.WriteRawTag(64);
                output.WriteBool(SupportToOpenToCloseIndicator);
            }
            if (SupportsReserveQuantity)
            {
                output.WriteRawTag(72);
                output.WriteBool(SupportsReserveQuantity);
            }
            if (rfqConfiguration_ != null)
            {
                output.WriteRawTag(82);
                output.WriteMessage(RfqConfiguration);
            }
            if (orderTypesSupport_ != null)
            {
                output.WriteRawTag(90);
                output.WriteMessage(OrderTypesSupport);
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
            if (ClearingMode != 0)
            {
                size += 1 + CodedOutputStream.ComputeEnumSize((int)ClearingMode);
            }
            if (timeInForce_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(TimeInForce);
            }
            if (clearingAccountSystemIds_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(ClearingAccountSystemIds);
            }
            if (MnemonicType != 0)
            {
                size += 1 + CodedOutputStream.ComputeEnumSize((int)MnemonicType);
            }
            if (maybeGiveUpsCase_ == MaybeGiveUpsOneofCase.GiveUps)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(GiveUps);
            }
            if (maybeRateIdentifiersCase_ == MaybeRateIdentifiersOneofCase.RateIdentifiers)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(RateIdentifiers);
            }
            if (SupportToOpenToCloseIndicator)
            {
                size += 1 + 1;
            }
            if (SupportsReserveQuantity)
            {
                size += 1 + 1;
            }
            if (rfqConfiguration_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(RfqConfiguration);
            }
            if (orderTypesSupport_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(OrderTypesSupport);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(OrderEntryConfigurationResponse other)
        {
            if (other == null)
            {
                return;
            }
            if (other.ClearingMode != 0)
            {
                ClearingMode = other.ClearingMode;
            }
            if (other.timeInForce_ != null)
            {
                if (timeInForce_ == null)
                {
                    TimeInForce = new TimeInForceSupport();
                }
                TimeInForce.MergeFrom(other.TimeInForce);
            }
            if (other.clearingAccountSystemIds_ != null)
            {
                if (clearingAccountSystemIds_ == null)
                {
                    ClearingAccountSystemIds = new ListInt32();
                }
                ClearingAccountSystemIds.MergeFrom(other.ClearingAccountSystemIds);
            }
            if (other.MnemonicType != 0)
            {
                MnemonicType = other.MnemonicType;
            }
            if (other.SupportToOpenToCloseIndicator)
            {
                SupportToOpenToCloseIndicator = other.SupportToOpenToCloseIndicator;
            }
            if (other.SupportsReserveQuantity)
            {
                SupportsReserveQuantity = other.SupportsReserveQuantity;
            }
            if (other.rfqConfiguration_ != null)
            {
                if (rfqConfiguration_ == null)
                {
                    RfqConfiguration = new RFQConfiguration();
                }
                RfqConfiguration.MergeFrom(other.RfqConfiguration);
            }
            if (other.orderTypesSupport_ != null)
            {
                if (orderTypesSupport_ == null)
                {
                    OrderTypesSupport = new OrderTypesSupport();
                }
                OrderTypesSupport.MergeFrom(other.OrderTypesSupport);
            }
            switch (other.MaybeGiveUpsCase)
            {
                case MaybeGiveUpsOneofCase.GiveUps:
                    if (GiveUps == null)
                    {
                        GiveUps = new GiveUps();
                    }
                    GiveUps.MergeFrom(other.GiveUps);
                    break;
            }

            switch (other.MaybeRateIdentifiersCase)
            {
                case MaybeRateIdentifiersOneofCase.RateIdentifiers:
                    if (RateIdentifiers == null)
                    {
                        RateIdentifiers = new RateIdentifiers();
                    }
                    RateIdentifiers.MergeFrom(other.RateIdentifiers);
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
                    case 16:
                        ClearingMode = (OrderEntryClearingMode)input.ReadEnum();
                        break;
                    case 26:
                        if (timeInForce_ == null)
                        {
                            TimeInForce = new TimeInForceSupport();
                        }
                        input.ReadMessage(TimeInForce);
                        break;
                    case 34:
                        if (clearingAccountSystemIds_ == null)
                        {
                            ClearingAccountSystemIds = new ListInt32();
                        }
                        input.ReadMessage(ClearingAccountSystemIds);
                        break;
                    case 40:
                        MnemonicType = (OrderEntryConfigurationResponse.Types.MnemonicType)input.ReadEnum();
                        break;
                    case 50:
                        {
                            GiveUps subBuilder = new GiveUps();
                            if (maybeGiveUpsCase_ == MaybeGiveUpsOneofCase.GiveUps)
                            {
                                subBuilder.MergeFrom(GiveUps);
                            }
                            input.ReadMessage(subBuilder);
                            GiveUps = subBuilder;
                            break;
                        }
                    case 58:
                        {
                            RateIdentifiers subBuilder = new RateIdentifiers();
                            if (maybeRateIdentifiersCase_ == MaybeRateIdentifiersOneofCase.RateIdentifiers)
                            {
                                subBuilder.MergeFrom(RateIdentifiers);
                            }
                            input.ReadMessage(subBuilder);
                            RateIdentifiers = subBuilder;
                            break;
                        }
                    case 64:
                        SupportToOpenToCloseIndicator = input.ReadBool();
                        break;
                    case 72:
                        SupportsReserveQuantity = input.ReadBool();
                        break;
                    case 82:
                        if (rfqConfiguration_ == null)
                        {
                            RfqConfiguration = new RFQConfiguration();
                        }
                        input.ReadMessage(RfqConfiguration);
                        break;
                    case 90:
                        if (orderTypesSupport_ == null)
                        {
                            OrderTypesSupport = new OrderTypesSupport();
                        }
                        input.ReadMessage(OrderTypesSupport);
                        break;
                }
            }
        }

        public enum MaybeGiveUpsOneofCase
        {
            None = 0,
            GiveUps = 6,
        }

        public enum MaybeRateIdentifiersOneofCase
        {
            None = 0,
            RateIdentifiers = 7,
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static class Types
        {
            public enum MnemonicType
            {
                [OriginalName("UNSUPPORTED")] Unsupported = 0,
                [OriginalName("SHORT")] Short = 1,
                [OriginalName("LONG")] Long = 2,
            }
        }
    }

    public sealed class TraderCompanyOnDemandRequest : IMessage<TraderCompanyOnDemandRequest>, IMessage, IEquatable<TraderCompanyOnDemandRequest>, IDeepCloneable<TraderCompanyOnDemandRequest>, IBufferMessage
    {
        private static readonly MessageParser<TraderCompanyOnDemandRequest> _parser = new MessageParser<TraderCompanyOnDemandRequest>(() => new TraderCompanyOnDemandRequest());
        private UnknownFieldSet _unknownFields;
        public const int CompanyIdsFieldNumber = 2;
        private ListInt32 companyIds_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<TraderCompanyOnDemandRequest> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return TradeSupportMessagesReflection.Descriptor.MessageTypes[28]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public TraderCompanyOnDemandRequest()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public TraderCompanyOnDemandRequest(TraderCompanyOnDemandRequest other) : this()
        {
            companyIds_ = other.companyIds_ != null ? other.companyIds_.Clone() : null;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public TraderCompanyOnDemandRequest Clone()
        {
            return new TraderCompanyOnDemandRequest(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ListInt32 CompanyIds
        {
            get { return companyIds_; }
            set { companyIds_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as TraderCompanyOnDemandRequest);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(TraderCompanyOnDemandRequest other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (!object.Equals(CompanyIds, other.CompanyIds)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (companyIds_ != null) hash ^= CompanyIds.GetHashCode();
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
            if (companyIds_ != null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(CompanyIds);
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
            if (companyIds_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(CompanyIds);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(TraderCompanyOnDemandRequest other)
        {
            if (other == null)
            {
                return;
            }
            if (other.companyIds_ != null)
            {
                if (companyIds_ == null)
                {
                    CompanyIds = new ListInt32();
                }
                CompanyIds.MergeFrom(other.CompanyIds);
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
                    case 18:
                        if (companyIds_ == null)
                        {
                            CompanyIds = new ListInt32();
                        }
                        input.ReadMessage(CompanyIds);
                        break;
                }
            }
        }
    }
}
