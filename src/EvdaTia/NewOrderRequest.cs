#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  /// <summary>NewOrderRequest</summary>
  #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  #endif
  public sealed class NewOrderRequest : pb::IMessage<NewOrderRequest>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<NewOrderRequest> _parser = new pb::MessageParser<NewOrderRequest>(() => new NewOrderRequest());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<NewOrderRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::EvdaTia.MarketDataPrivateReflection.Descriptor.MessageTypes[18]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public NewOrderRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public NewOrderRequest(NewOrderRequest other) : this() {
      marketKey_ = other.marketKey_ != null ? other.marketKey_.Clone() : null;
      bid_ = other.bid_;
      companyId_ = other.companyId_;
      timeInForce_ = other.timeInForce_ != null ? other.timeInForce_.Clone() : null;
      orderType_ = other.orderType_;
      quantity_ = other.quantity_ != null ? other.quantity_.Clone() : null;
      clearingInfo_ = other.clearingInfo_ != null ? other.clearingInfo_.Clone() : null;
      isHeld_ = other.isHeld_;
      gal_ = other.gal_;
      switch (other.MaybePriceCase) {
        case MaybePriceOneofCase.Price:
          Price = other.Price.Clone();
          break;
      }

      switch (other.MaybeStopPriceCase) {
        case MaybeStopPriceOneofCase.StopPrice:
          StopPrice = other.StopPrice.Clone();
          break;
      }

      switch (other.MaybeMaxShowQuantityCase) {
        case MaybeMaxShowQuantityOneofCase.MaxShowQuantity:
          MaxShowQuantity = other.MaxShowQuantity.Clone();
          break;
      }

      switch (other.MaybeMemoCase) {
        case MaybeMemoOneofCase.Memo:
          Memo = other.Memo;
          break;
      }

      switch (other.MaybeComplianceKeyCase) {
        case MaybeComplianceKeyOneofCase.ComplianceKey:
          ComplianceKey = other.ComplianceKey;
          break;
      }

      switch (other.MaybeStpfIdCase) {
        case MaybeStpfIdOneofCase.StpfId:
          StpfId = other.StpfId;
          break;
      }

      switch (other.MaybeStpfInstructionCase) {
        case MaybeStpfInstructionOneofCase.StpfInstruction:
          StpfInstruction = other.StpfInstruction;
          break;
      }

      switch (other.MaybeBrokerCase) {
        case MaybeBrokerOneofCase.Broker:
          Broker = other.Broker.Clone();
          break;
      }

      switch (other.MaybeRateIdentifierCase) {
        case MaybeRateIdentifierOneofCase.RateIdentifier:
          RateIdentifier = other.RateIdentifier;
          break;
      }

      switch (other.MaybeGiveUpInfoCase) {
        case MaybeGiveUpInfoOneofCase.GiveUpInfo:
          GiveUpInfo = other.GiveUpInfo.Clone();
          break;
      }

      switch (other.MaybeToOpenToCloseIndicatorCase) {
        case MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator:
          ToOpenToCloseIndicator = other.ToOpenToCloseIndicator;
          break;
      }

      switch (other.MaybeSmartOrderRequestCase) {
        case MaybeSmartOrderRequestOneofCase.SmartOrderRequest:
          SmartOrderRequest = other.SmartOrderRequest.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public NewOrderRequest Clone() {
      return new NewOrderRequest(this);
    }

    /// <summary>Field number for the "market_key" field.</summary>
    public const int MarketKeyFieldNumber = 1;
    private global::EvdaTia.MarketKey marketKey_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.MarketKey MarketKey {
      get { return marketKey_; }
      set {
        marketKey_ = value;
      }
    }

    /// <summary>Field number for the "bid" field.</summary>
    public const int BidFieldNumber = 2;
    private bool bid_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Bid {
      get { return bid_; }
      set {
        bid_ = value;
      }
    }

    /// <summary>Field number for the "company_id" field.</summary>
    public const int CompanyIdFieldNumber = 3;
    private int companyId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CompanyId {
      get { return companyId_; }
      set {
        companyId_ = value;
      }
    }

    /// <summary>Field number for the "time_in_force" field.</summary>
    public const int TimeInForceFieldNumber = 4;
    private global::EvdaTia.TimeInForce timeInForce_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.TimeInForce TimeInForce {
      get { return timeInForce_; }
      set {
        timeInForce_ = value;
      }
    }

    /// <summary>Field number for the "order_type" field.</summary>
    public const int OrderTypeFieldNumber = 5;
    private global::EvdaTia.OrderType orderType_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.OrderType OrderType {
      get { return orderType_; }
      set {
        orderType_ = value;
      }
    }

    /// <summary>Field number for the "quantity" field.</summary>
    public const int QuantityFieldNumber = 6;
    private global::Ice.Common.DecimalValue quantity_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue Quantity {
      get { return quantity_; }
      set {
        quantity_ = value;
      }
    }

    /// <summary>Field number for the "clearing_info" field.</summary>
    public const int ClearingInfoFieldNumber = 7;
    private global::EvdaTia.ClearingInfo clearingInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ClearingInfo ClearingInfo {
      get { return clearingInfo_; }
      set {
        clearingInfo_ = value;
      }
    }

    /// <summary>Field number for the "price" field.</summary>
    public const int PriceFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue Price {
      get { return maybePriceCase_ == MaybePriceOneofCase.Price ? (global::Ice.Common.DecimalValue) maybePrice_ : null; }
      set {
        maybePrice_ = value;
        maybePriceCase_ = value == null ? MaybePriceOneofCase.None : MaybePriceOneofCase.Price;
      }
    }

    /// <summary>Field number for the "stop_price" field.</summary>
    public const int StopPriceFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue StopPrice {
      get { return maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice ? (global::Ice.Common.DecimalValue) maybeStopPrice_ : null; }
      set {
        maybeStopPrice_ = value;
        maybeStopPriceCase_ = value == null ? MaybeStopPriceOneofCase.None : MaybeStopPriceOneofCase.StopPrice;
      }
    }

    /// <summary>Field number for the "max_show_quantity" field.</summary>
    public const int MaxShowQuantityFieldNumber = 10;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue MaxShowQuantity {
      get { return maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity ? (global::Ice.Common.DecimalValue) maybeMaxShowQuantity_ : null; }
      set {
        maybeMaxShowQuantity_ = value;
        maybeMaxShowQuantityCase_ = value == null ? MaybeMaxShowQuantityOneofCase.None : MaybeMaxShowQuantityOneofCase.MaxShowQuantity;
      }
    }

    /// <summary>Field number for the "memo" field.</summary>
    public const int MemoFieldNumber = 11;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Memo {
      get { return maybeMemoCase_ == MaybeMemoOneofCase.Memo ? (string) maybeMemo_ : ""; }
      set {
        maybeMemo_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        maybeMemoCase_ = MaybeMemoOneofCase.Memo;
      }
    }

    /// <summary>Field number for the "compliance_key" field.</summary>
    public const int ComplianceKeyFieldNumber = 12;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long ComplianceKey {
      get { return maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey ? (long) maybeComplianceKey_ : 0L; }
      set {
        maybeComplianceKey_ = value;
        maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.ComplianceKey;
      }
    }

    /// <summary>Field number for the "stpf_id" field.</summary>
    public const int StpfIdFieldNumber = 13;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long StpfId {
      get { return maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId ? (long) maybeStpfId_ : 0L; }
      set {
        maybeStpfId_ = value;
        maybeStpfIdCase_ = MaybeStpfIdOneofCase.StpfId;
      }
    }

    /// <summary>Field number for the "stpf_instruction" field.</summary>
    public const int StpfInstructionFieldNumber = 14;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.StpfInstruction StpfInstruction {
      get { return maybeStpfInstructionCase_ == MaybeStpfInstructionOneofCase.StpfInstruction ? (global::EvdaTia.StpfInstruction) maybeStpfInstruction_ : global::EvdaTia.StpfInstruction.None; }
      set {
        maybeStpfInstruction_ = value;
        maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.StpfInstruction;
      }
    }

    /// <summary>Field number for the "broker" field.</summary>
    public const int BrokerFieldNumber = 15;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.UserInfo Broker {
      get { return maybeBrokerCase_ == MaybeBrokerOneofCase.Broker ? (global::EvdaTia.UserInfo) maybeBroker_ : null; }
      set {
        maybeBroker_ = value;
        maybeBrokerCase_ = value == null ? MaybeBrokerOneofCase.None : MaybeBrokerOneofCase.Broker;
      }
    }

    /// <summary>Field number for the "rate_identifier" field.</summary>
    public const int RateIdentifierFieldNumber = 16;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string RateIdentifier {
      get { return maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier ? (string) maybeRateIdentifier_ : ""; }
      set {
        maybeRateIdentifier_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        maybeRateIdentifierCase_ = MaybeRateIdentifierOneofCase.RateIdentifier;
      }
    }

    /// <summary>Field number for the "give_up_info" field.</summary>
    public const int GiveUpInfoFieldNumber = 17;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.GiveUpInfo GiveUpInfo {
      get { return maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo ? (global::EvdaTia.GiveUpInfo) maybeGiveUpInfo_ : null; }
      set {
        maybeGiveUpInfo_ = value;
        maybeGiveUpInfoCase_ = value == null ? MaybeGiveUpInfoOneofCase.None : MaybeGiveUpInfoOneofCase.GiveUpInfo;
      }
    }

    /// <summary>Field number for the "to_open_to_close_indicator" field.</summary>
    public const int ToOpenToCloseIndicatorFieldNumber = 18;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ToOpenToCloseIndicator ToOpenToCloseIndicator {
      get { return maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator ? (global::EvdaTia.ToOpenToCloseIndicator) maybeToOpenToCloseIndicator_ : global::EvdaTia.ToOpenToCloseIndicator.None; }
      set {
        maybeToOpenToCloseIndicator_ = value;
        maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator;
      }
    }

    /// <summary>Field number for the "is_held" field.</summary>
    public const int IsHeldFieldNumber = 19;
    private bool isHeld_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsHeld {
      get { return isHeld_; }
      set {
        isHeld_ = value;
      }
    }

    /// <summary>Field number for the "gal" field.</summary>
    public const int GalFieldNumber = 20;
    private bool gal_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Gal {
      get { return gal_; }
      set {
        gal_ = value;
      }
    }

    /// <summary>Field number for the "smart_order_request" field.</summary>
    public const int SmartOrderRequestFieldNumber = 21;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.SmartOrderRequest SmartOrderRequest {
      get { return maybeSmartOrderRequestCase_ == MaybeSmartOrderRequestOneofCase.SmartOrderRequest ? (global::EvdaTia.SmartOrderRequest) maybeSmartOrderRequest_ : null; }
      set {
        maybeSmartOrderRequest_ = value;
        maybeSmartOrderRequestCase_ = value == null ? MaybeSmartOrderRequestOneofCase.None : MaybeSmartOrderRequestOneofCase.SmartOrderRequest;
      }
    }

    private object maybePrice_;
    /// <summary>Enum of possible cases for the "maybe_price" oneof.</summary>
    public enum MaybePriceOneofCase {
      None = 0,
      Price = 8,
    }
    private MaybePriceOneofCase maybePriceCase_ = MaybePriceOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybePriceOneofCase MaybePriceCase {
      get { return maybePriceCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybePrice() {
      maybePriceCase_ = MaybePriceOneofCase.None;
      maybePrice_ = null;
    }

    private object maybeStopPrice_;
    /// <summary>Enum of possible cases for the "maybe_stop_price" oneof.</summary>
    public enum MaybeStopPriceOneofCase {
      None = 0,
      StopPrice = 9,
    }
    private MaybeStopPriceOneofCase maybeStopPriceCase_ = MaybeStopPriceOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeStopPriceOneofCase MaybeStopPriceCase {
      get { return maybeStopPriceCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeStopPrice() {
      maybeStopPriceCase_ = MaybeStopPriceOneofCase.None;
      maybeStopPrice_ = null;
    }

    private object maybeMaxShowQuantity_;
    /// <summary>Enum of possible cases for the "maybe_max_show_quantity" oneof.</summary>
    public enum MaybeMaxShowQuantityOneofCase {
      None = 0,
      MaxShowQuantity = 10,
    }
    private MaybeMaxShowQuantityOneofCase maybeMaxShowQuantityCase_ = MaybeMaxShowQuantityOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeMaxShowQuantityOneofCase MaybeMaxShowQuantityCase {
      get { return maybeMaxShowQuantityCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeMaxShowQuantity() {
      maybeMaxShowQuantityCase_ = MaybeMaxShowQuantityOneofCase.None;
      maybeMaxShowQuantity_ = null;
    }

    private object maybeMemo_;
    /// <summary>Enum of possible cases for the "maybe_memo" oneof.</summary>
    public enum MaybeMemoOneofCase {
      None = 0,
      Memo = 11,
    }
    private MaybeMemoOneofCase maybeMemoCase_ = MaybeMemoOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeMemoOneofCase MaybeMemoCase {
      get { return maybeMemoCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeMemo() {
      maybeMemoCase_ = MaybeMemoOneofCase.None;
      maybeMemo_ = null;
    }

    private object maybeComplianceKey_;
    /// <summary>Enum of possible cases for the "maybe_compliance_key" oneof.</summary>
    public enum MaybeComplianceKeyOneofCase {
      None = 0,
      ComplianceKey = 12,
    }
    private MaybeComplianceKeyOneofCase maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeComplianceKeyOneofCase MaybeComplianceKeyCase {
      get { return maybeComplianceKeyCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeComplianceKey() {
      maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.None;
      maybeComplianceKey_ = null;
    }

    private object maybeStpfId_;
    /// <summary>Enum of possible cases for the "maybe_stpf_id" oneof.</summary>
    public enum MaybeStpfIdOneofCase {
      None = 0,
      StpfId = 13,
    }
    private MaybeStpfIdOneofCase maybeStpfIdCase_ = MaybeStpfIdOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeStpfIdOneofCase MaybeStpfIdCase {
      get { return maybeStpfIdCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeStpfId() {
      maybeStpfIdCase_ = MaybeStpfIdOneofCase.None;
      maybeStpfId_ = null;
    }

    private object maybeStpfInstruction_;
    /// <summary>Enum of possible cases for the "maybe_stpf_instruction" oneof.</summary>
    public enum MaybeStpfInstructionOneofCase {
      None = 0,
      StpfInstruction = 14,
    }
    private MaybeStpfInstructionOneofCase maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeStpfInstructionOneofCase MaybeStpfInstructionCase {
      get { return maybeStpfInstructionCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeStpfInstruction() {
      maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.None;
      maybeStpfInstruction_ = null;
    }

    private object maybeBroker_;
    /// <summary>Enum of possible cases for the "maybe_broker" oneof.</summary>
    public enum MaybeBrokerOneofCase {
      None = 0,
      Broker = 15,
    }
    private MaybeBrokerOneofCase maybeBrokerCase_ = MaybeBrokerOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeBrokerOneofCase MaybeBrokerCase {
      get { return maybeBrokerCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeBroker() {
      maybeBrokerCase_ = MaybeBrokerOneofCase.None;
      maybeBroker_ = null;
    }

    private object maybeRateIdentifier_;
    /// <summary>Enum of possible cases for the "maybe_rate_identifier" oneof.</summary>
    public enum MaybeRateIdentifierOneofCase {
      None = 0,
      RateIdentifier = 16,
    }
    private MaybeRateIdentifierOneofCase maybeRateIdentifierCase_ = MaybeRateIdentifierOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeRateIdentifierOneofCase MaybeRateIdentifierCase {
      get { return maybeRateIdentifierCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeRateIdentifier() {
      maybeRateIdentifierCase_ = MaybeRateIdentifierOneofCase.None;
      maybeRateIdentifier_ = null;
    }

    private object maybeGiveUpInfo_;
    /// <summary>Enum of possible cases for the "maybe_give_up_info" oneof.</summary>
    public enum MaybeGiveUpInfoOneofCase {
      None = 0,
      GiveUpInfo = 17,
    }
    private MaybeGiveUpInfoOneofCase maybeGiveUpInfoCase_ = MaybeGiveUpInfoOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeGiveUpInfoOneofCase MaybeGiveUpInfoCase {
      get { return maybeGiveUpInfoCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeGiveUpInfo() {
      maybeGiveUpInfoCase_ = MaybeGiveUpInfoOneofCase.None;
      maybeGiveUpInfo_ = null;
    }

    private object maybeToOpenToCloseIndicator_;
    /// <summary>Enum of possible cases for the "maybe_to_open_to_close_indicator" oneof.</summary>
    public enum MaybeToOpenToCloseIndicatorOneofCase {
      None = 0,
      ToOpenToCloseIndicator = 18,
    }
    private MaybeToOpenToCloseIndicatorOneofCase maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeToOpenToCloseIndicatorOneofCase MaybeToOpenToCloseIndicatorCase {
      get { return maybeToOpenToCloseIndicatorCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeToOpenToCloseIndicator() {
      maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.None;
      maybeToOpenToCloseIndicator_ = null;
    }

    private object maybeSmartOrderRequest_;
    /// <summary>Enum of possible cases for the "maybe_smart_order_request" oneof.</summary>
    public enum MaybeSmartOrderRequestOneofCase {
      None = 0,
      SmartOrderRequest = 21,
    }
    private MaybeSmartOrderRequestOneofCase maybeSmartOrderRequestCase_ = MaybeSmartOrderRequestOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeSmartOrderRequestOneofCase MaybeSmartOrderRequestCase {
      get { return maybeSmartOrderRequestCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeSmartOrderRequest() {
      maybeSmartOrderRequestCase_ = MaybeSmartOrderRequestOneofCase.None;
      maybeSmartOrderRequest_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as NewOrderRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(NewOrderRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(MarketKey, other.MarketKey)) return false;
      if (Bid != other.Bid) return false;
      if (CompanyId != other.CompanyId) return false;
      if (!object.Equals(TimeInForce, other.TimeInForce)) return false;
      if (OrderType != other.OrderType) return false;
      if (!object.Equals(Quantity, other.Quantity)) return false;
      if (!object.Equals(ClearingInfo, other.ClearingInfo)) return false;
      if (!object.Equals(Price, other.Price)) return false;
      if (!object.Equals(StopPrice, other.StopPrice)) return false;
      if (!object.Equals(MaxShowQuantity, other.MaxShowQuantity)) return false;
      if (Memo != other.Memo) return false;
      if (ComplianceKey != other.ComplianceKey) return false;
      if (StpfId != other.StpfId) return false;
      if (StpfInstruction != other.StpfInstruction) return false;
      if (!object.Equals(Broker, other.Broker)) return false;
      if (RateIdentifier != other.RateIdentifier) return false;
      if (!object.Equals(GiveUpInfo, other.GiveUpInfo)) return false;
      if (ToOpenToCloseIndicator != other.ToOpenToCloseIndicator) return false;
      if (IsHeld != other.IsHeld) return false;
      if (Gal != other.Gal) return false;
      if (!object.Equals(SmartOrderRequest, other.SmartOrderRequest)) return false;
      if (MaybePriceCase != other.MaybePriceCase) return false;
      if (MaybeStopPriceCase != other.MaybeStopPriceCase) return false;
      if (MaybeMaxShowQuantityCase != other.MaybeMaxShowQuantityCase) return false;
      if (MaybeMemoCase != other.MaybeMemoCase) return false;
      if (MaybeComplianceKeyCase != other.MaybeComplianceKeyCase) return false;
      if (MaybeStpfIdCase != other.MaybeStpfIdCase) return false;
      if (MaybeStpfInstructionCase != other.MaybeStpfInstructionCase) return false;
      if (MaybeBrokerCase != other.MaybeBrokerCase) return false;
      if (MaybeRateIdentifierCase != other.MaybeRateIdentifierCase) return false;
      if (MaybeGiveUpInfoCase != other.MaybeGiveUpInfoCase) return false;
      if (MaybeToOpenToCloseIndicatorCase != other.MaybeToOpenToCloseIndicatorCase) return false;
      if (MaybeSmartOrderRequestCase != other.MaybeSmartOrderRequestCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (marketKey_ != null) hash ^= MarketKey.GetHashCode();
      if (Bid != false) hash ^= Bid.GetHashCode();
      if (CompanyId != 0) hash ^= CompanyId.GetHashCode();
      if (timeInForce_ != null) hash ^= TimeInForce.GetHashCode();
      if (OrderType != 0) hash ^= OrderType.GetHashCode();
      if (quantity_ != null) hash ^= Quantity.GetHashCode();
      if (clearingInfo_ != null) hash ^= ClearingInfo.GetHashCode();
      if (maybePriceCase_ == MaybePriceOneofCase.Price) hash ^= Price.GetHashCode();
      if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) hash ^= StopPrice.GetHashCode();
      if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) hash ^= MaxShowQuantity.GetHashCode();
      if (maybeMemoCase_ == MaybeMemoOneofCase.Memo) hash ^= Memo.GetHashCode();
      if (maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey) hash ^= ComplianceKey.GetHashCode();
      if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) hash ^= StpfId.GetHashCode();
      if (maybeStpfInstructionCase_ == MaybeStpfInstructionOneofCase.StpfInstruction) hash ^= StpfInstruction.GetHashCode();
      if (maybeBrokerCase_ == MaybeBrokerOneofCase.Broker) hash ^= Broker.GetHashCode();
      if (maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier) hash ^= RateIdentifier.GetHashCode();
      if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) hash ^= GiveUpInfo.GetHashCode();
      if (maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator) hash ^= ToOpenToCloseIndicator.GetHashCode();
      if (IsHeld != false) hash ^= IsHeld.GetHashCode();
      if (Gal != false) hash ^= Gal.GetHashCode();
      if (maybeSmartOrderRequestCase_ == MaybeSmartOrderRequestOneofCase.SmartOrderRequest) hash ^= SmartOrderRequest.GetHashCode();
      hash ^= (int) maybePriceCase_;
      hash ^= (int) maybeStopPriceCase_;
      hash ^= (int) maybeMaxShowQuantityCase_;
      hash ^= (int) maybeMemoCase_;
      hash ^= (int) maybeComplianceKeyCase_;
      hash ^= (int) maybeStpfIdCase_;
      hash ^= (int) maybeStpfInstructionCase_;
      hash ^= (int) maybeBrokerCase_;
      hash ^= (int) maybeRateIdentifierCase_;
      hash ^= (int) maybeGiveUpInfoCase_;
      hash ^= (int) maybeToOpenToCloseIndicatorCase_;
      hash ^= (int) maybeSmartOrderRequestCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (marketKey_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(MarketKey);
      }
      if (Bid != false) {
        output.WriteRawTag(16);
        output.WriteBool(Bid);
      }
      if (CompanyId != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(CompanyId);
      }
      if (timeInForce_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(TimeInForce);
      }
      if (OrderType != 0) {
        output.WriteRawTag(40);
        output.WriteEnum((int) OrderType);
      }
      if (quantity_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(Quantity);
      }
      if (clearingInfo_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(ClearingInfo);
      }
      if (maybePriceCase_ == MaybePriceOneofCase.Price) {
        output.WriteRawTag(66);
        output.WriteMessage(Price);
      }
      if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) {
        output.WriteRawTag(74);
        output.WriteMessage(StopPrice);
      }
      if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) {
        output.WriteRawTag(82);
        output.WriteMessage(MaxShowQuantity);
      }
      if (maybeMemoCase_ == MaybeMemoOneofCase.Memo) {
        output.WriteRawTag(90);
        output.WriteString(Memo);
      }
      if (maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey) {
        output.WriteRawTag(96);
        output.WriteInt64(ComplianceKey);
      }
      if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) {
        output.WriteRawTag(104);
        output.WriteInt64(StpfId);
      }
      if (maybeStpfInstructionCase_ == MaybeStpfInstructionOneofCase.StpfInstruction) {
        output.WriteRawTag(112);
        output.WriteEnum((int) StpfInstruction);
      }
      if (maybeBrokerCase_ == MaybeBrokerOneofCase.Broker) {
        output.WriteRawTag(122);
        output.WriteMessage(Broker);
      }
      if (maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier) {
        output.WriteRawTag(130, 1);
        output.WriteString(RateIdentifier);
      }
      if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(GiveUpInfo);
      }
      if (maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator) {
        output.WriteRawTag(144, 1);
        output.WriteEnum((int) ToOpenToCloseIndicator);
      }
      if (IsHeld != false) {
        output.WriteRawTag(152, 1);
        output.WriteBool(IsHeld);
      }
      if (Gal != false) {
        output.WriteRawTag(160, 1);
        output.WriteBool(Gal);
      }
      if (maybeSmartOrderRequestCase_ == MaybeSmartOrderRequestOneofCase.SmartOrderRequest) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(SmartOrderRequest);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (marketKey_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketKey);
      }
      if (Bid != false) {
        size += 1 + 1;
      }
      if (CompanyId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(CompanyId);
      }
      if (timeInForce_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TimeInForce);
      }
      if (OrderType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) OrderType);
      }
      if (quantity_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Quantity);
      }
      if (clearingInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClearingInfo);
      }
      if (maybePriceCase_ == MaybePriceOneofCase.Price) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Price);
      }
      if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StopPrice);
      }
      if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MaxShowQuantity);
      }
      if (maybeMemoCase_ == MaybeMemoOneofCase.Memo) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Memo);
      }
      if (maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ComplianceKey);
      }
      if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(StpfId);
      }
      if (maybeStpfInstructionCase_ == MaybeStpfInstructionOneofCase.StpfInstruction) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) StpfInstruction);
      }
      if (maybeBrokerCase_ == MaybeBrokerOneofCase.Broker) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Broker);
      }
      if (maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(RateIdentifier);
      }
      if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GiveUpInfo);
      }
      if (maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator) {
        size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) ToOpenToCloseIndicator);
      }
      if (IsHeld != false) {
        size += 2 + 1;
      }
      if (Gal != false) {
        size += 2 + 1;
      }
      if (maybeSmartOrderRequestCase_ == MaybeSmartOrderRequestOneofCase.SmartOrderRequest) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SmartOrderRequest);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(NewOrderRequest other) {
      if (other == null) {
        return;
      }
      if (other.marketKey_ != null) {
        if (marketKey_ == null) {
          MarketKey = new global::EvdaTia.MarketKey();
        }
        MarketKey.MergeFrom(other.MarketKey);
      }
      if (other.Bid != false) {
        Bid = other.Bid;
      }
      if (other.CompanyId != 0) {
        CompanyId = other.CompanyId;
      }
      if (other.timeInForce_ != null) {
        if (timeInForce_ == null) {
          TimeInForce = new global::EvdaTia.TimeInForce();
        }
        TimeInForce.MergeFrom(other.TimeInForce);
      }
      if (other.OrderType != 0) {
        OrderType = other.OrderType;
      }
      if (other.quantity_ != null) {
        if (quantity_ == null) {
          Quantity = new global::Ice.Common.DecimalValue();
        }
        Quantity.MergeFrom(other.Quantity);
      }
      if (other.clearingInfo_ != null) {
        if (clearingInfo_ == null) {
          ClearingInfo = new global::EvdaTia.ClearingInfo();
        }
        ClearingInfo.MergeFrom(other.ClearingInfo);
      }
      if (other.IsHeld != false) {
        IsHeld = other.IsHeld;
      }
      if (other.Gal != false) {
        Gal = other.Gal;
      }
      switch (other.MaybePriceCase) {
        case MaybePriceOneofCase.Price: {
          if (Price == null) {
            Price = new global::Ice.Common.DecimalValue();
          }
          Price.MergeFrom(other.Price);
          break;
        }
      }

      switch (other.MaybeStopPriceCase) {
        case MaybeStopPriceOneofCase.StopPrice: {
          if (StopPrice == null) {
            StopPrice = new global::Ice.Common.DecimalValue();
          }
          StopPrice.MergeFrom(other.StopPrice);
          break;
        }
      }

      switch (other.MaybeMaxShowQuantityCase) {
        case MaybeMaxShowQuantityOneofCase.MaxShowQuantity: {
          if (MaxShowQuantity == null) {
            MaxShowQuantity = new global::Ice.Common.DecimalValue();
          }
          MaxShowQuantity.MergeFrom(other.MaxShowQuantity);
          break;
        }
      }

      switch (other.MaybeMemoCase) {
        case MaybeMemoOneofCase.Memo: {
          Memo = other.Memo;
          break;
        }
      }

      switch (other.MaybeComplianceKeyCase) {
        case MaybeComplianceKeyOneofCase.ComplianceKey: {
          ComplianceKey = other.ComplianceKey;
          break;
        }
      }

      switch (other.MaybeStpfIdCase) {
        case MaybeStpfIdOneofCase.StpfId: {
          StpfId = other.StpfId;
          break;
        }
      }

      switch (other.MaybeStpfInstructionCase) {
        case MaybeStpfInstructionOneofCase.StpfInstruction: {
          StpfInstruction = other.StpfInstruction;
          break;
        }
      }

      switch (other.MaybeBrokerCase) {
        case MaybeBrokerOneofCase.Broker: {
          if (Broker == null) {
            Broker = new global::EvdaTia.UserInfo();
          }
          Broker.MergeFrom(other.Broker);
          break;
        }
      }

      switch (other.MaybeRateIdentifierCase) {
        case MaybeRateIdentifierOneofCase.RateIdentifier: {
          RateIdentifier = other.RateIdentifier;
          break;
        }
      }

      switch (other.MaybeGiveUpInfoCase) {
        case MaybeGiveUpInfoOneofCase.GiveUpInfo: {
          if (GiveUpInfo == null) {
            GiveUpInfo = new global::EvdaTia.GiveUpInfo();
          }
          GiveUpInfo.MergeFrom(other.GiveUpInfo);
          break;
        }
      }

      switch (other.MaybeToOpenToCloseIndicatorCase) {
        case MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator: {
          ToOpenToCloseIndicator = other.ToOpenToCloseIndicator;
          break;
        }
      }

      switch (other.MaybeSmartOrderRequestCase) {
        case MaybeSmartOrderRequestOneofCase.SmartOrderRequest: {
          if (SmartOrderRequest == null) {
            SmartOrderRequest = new global::EvdaTia.SmartOrderRequest();
          }
          SmartOrderRequest.MergeFrom(other.SmartOrderRequest);
          break;
        }
      }

      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        if(tag <= 82) {
          if (tag <= 40) {
            if (tag <= 16) {
              if (tag == 10) {
                if (marketKey_ == null) {
                  MarketKey = new global::EvdaTia.MarketKey();
                }
                input.ReadMessage(MarketKey);
                continue;
              }
              if (tag == 16) {
                Bid = input.ReadBool();
                continue;
              }
            } else {
              if (tag == 24) {
                CompanyId = input.ReadInt32();
                continue;
              }
              if (tag == 34) {
                if (timeInForce_ == null) {
                  TimeInForce = new global::EvdaTia.TimeInForce();
                }
                input.ReadMessage(TimeInForce);
                continue;
              }
              if (tag == 40) {
                OrderType = (global::EvdaTia.OrderType) input.ReadEnum();
                continue;
              }
            }
          } else {
            if (tag <= 58) {
              if (tag == 50) {
                if (quantity_ == null) {
                  Quantity = new global::Ice.Common.DecimalValue();
                }
                input.ReadMessage(Quantity);
                continue;
              }
              if (tag == 58) {
                if (clearingInfo_ == null) {
                  ClearingInfo = new global::EvdaTia.ClearingInfo();
                }
                input.ReadMessage(ClearingInfo);
                continue;
              }
            } else {
              if (tag == 66) {
                global::Ice.Common.DecimalValue subBuilder = new global::Ice.Common.DecimalValue();
                if (maybePriceCase_ == MaybePriceOneofCase.Price) {
                  subBuilder.MergeFrom(Price);
                }
                input.ReadMessage(subBuilder);
                Price = subBuilder;
                continue;
              }
              if (tag == 74) {
                global::Ice.Common.DecimalValue subBuilder = new global::Ice.Common.DecimalValue();
                if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) {
                  subBuilder.MergeFrom(StopPrice);
                }
                input.ReadMessage(subBuilder);
                StopPrice = subBuilder;
                continue;
              }
              if (tag == 82) {
                global::Ice.Common.DecimalValue subBuilder = new global::Ice.Common.DecimalValue();
                if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) {
                  subBuilder.MergeFrom(MaxShowQuantity);
                }
                input.ReadMessage(subBuilder);
                MaxShowQuantity = subBuilder;
                continue;
              }
            }
          }
        } else {
          if (tag <= 122) {
            if (tag == 90) {
              Memo = input.ReadString();
              continue;
            }
            if (tag == 96) {
              ComplianceKey = input.ReadInt64();
              continue;
            }
            if (tag == 104) {
              StpfId = input.ReadInt64();
              continue;
            }
            if (tag == 112) {
              maybeStpfInstruction_ = input.ReadEnum();
              maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.StpfInstruction;
              continue;
            }
            if (tag == 122) {
              global::EvdaTia.UserInfo subBuilder = new global::EvdaTia.UserInfo();
              if (maybeBrokerCase_ == MaybeBrokerOneofCase.Broker) {
                subBuilder.MergeFrom(Broker);
              }
              input.ReadMessage(subBuilder);
              Broker = subBuilder;
              continue;
            }
          } else {
            if (tag <= 144) {
              if (tag == 130) {
                RateIdentifier = input.ReadString();
                continue;
              }
              if (tag == 138) {
                global::EvdaTia.GiveUpInfo subBuilder = new global::EvdaTia.GiveUpInfo();
                if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) {
                  subBuilder.MergeFrom(GiveUpInfo);
                }
                input.ReadMessage(subBuilder);
                GiveUpInfo = subBuilder;
                continue;
              }
              if (tag == 144) {
                maybeToOpenToCloseIndicator_ = input.ReadEnum();
                maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator;
                continue;
              }
            } else {
              if (tag == 152) {
                IsHeld = input.ReadBool();
                continue;
              }
              if (tag == 160) {
                Gal = input.ReadBool();
                continue;
              }
              if (tag == 170) {
                global::EvdaTia.SmartOrderRequest subBuilder = new global::EvdaTia.SmartOrderRequest();
                if (maybeSmartOrderRequestCase_ == MaybeSmartOrderRequestOneofCase.SmartOrderRequest) {
                  subBuilder.MergeFrom(SmartOrderRequest);
                }
                input.ReadMessage(subBuilder);
                SmartOrderRequest = subBuilder;
                continue;
              }
            }
          }
        }
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
      }
    }

  }

}

#endregion Designer generated code
