/*
 * Holds one new-order request as a protocol buffers message and converts it to and from the binary
 * wire format. Seven plain fields sit beside eleven single-member oneofs. Each oneof is a private
 * object plus a case enum, so an explicitly set zero, empty string or None enum value can be told
 * apart from an unset one. WriteTo and CalculateSize apply the same presence tests in field-number
 * order, so the size one computes matches the bytes the other emits, and
 * MergeFrom(CodedInputStream) reads those bytes back tag by tag. Tags the reader does not
 * recognise go into _unknownFields, which copying, merging, equality, hashing and writing all
 * carry along.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

#region Messages
public sealed partial class NewOrderRequest : pb::IMessage<NewOrderRequest> {
  /// <summary>
  /// The shared parser builds each message through this factory, starting from a fresh instance
  /// with every field unset and every oneof case at None, and then fills it from the input.
  /// </summary>
  private static readonly pb::MessageParser<NewOrderRequest> _parser = new pb::MessageParser<NewOrderRequest>(() => new NewOrderRequest());
  /// <summary>
  /// Keeps wire fields whose tags the reader does not match; it stays null until the first such
  /// field arrives, and WriteTo, CalculateSize and GetHashCode test it for null before using it.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<NewOrderRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Looks the descriptor up by position among the message types of the reflection descriptor, so
    // this index must stay in step with where the message sits in that list.
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor.MessageTypes[10]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // The explicit interface member returns the same static descriptor, so code that sees the
    // message only as IMessage gets identical metadata.
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public NewOrderRequest() {
  }

  /// <summary>
  /// Makes a deep copy. Message-typed fields are cloned, so the copy shares no mutable sub-message
  /// with other. Scalars and enums are copied by value, and strings by reference, which is harmless
  /// because strings are immutable.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public NewOrderRequest(NewOrderRequest other) : this() {
    marketKey_ = other.marketKey_ != null ? other.marketKey_.Clone() : null;
    bid_ = other.bid_;
    companyId_ = other.companyId_;
    timeInForce_ = other.timeInForce_ != null ? other.timeInForce_.Clone() : null;
    orderType_ = other.orderType_;
    quantity_ = other.quantity_ != null ? other.quantity_.Clone() : null;
    clearingInfo_ = other.clearingInfo_ != null ? other.clearingInfo_.Clone() : null;
    // Each oneof is copied only when its case is set, and through the public setter, so the copy's
    // case field is set as well; an unset oneof leaves the copy's case at None from the field
    // initialiser.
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

    switch (other.MaybeGiveUpCase) {
      case MaybeGiveUpOneofCase.GiveUpInfo:
        GiveUpInfo = other.GiveUpInfo.Clone();
        break;
    }

    switch (other.MaybeToOpenToCloseIndicatorCase) {
      case MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator:
        ToOpenToCloseIndicator = other.ToOpenToCloseIndicator;
        break;
    }

    // The unknown fields are cloned rather than shared, so later merges into the copy leave the
    // original's set alone.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public NewOrderRequest Clone() {
    // Delegates to the copy constructor, so Clone and new NewOrderRequest(x) give the same deep
    // copy.
    return new NewOrderRequest(this);
  }

  /// <summary>Field number for the "market_key" field.</summary>
  public const int MarketKeyFieldNumber = 1;
  /// <summary>
  /// A plain message field where null means absent; WriteTo, CalculateSize and GetHashCode test
  /// this backing field rather than the property.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.MarketKey marketKey_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.MarketKey MarketKey {
    get { return marketKey_; }
    set {
      marketKey_ = value;
    }
  }

  /// <summary>Field number for the "bid" field.</summary>
  public const int BidFieldNumber = 2;
  /// <summary>
  /// A scalar without presence tracking: false is the default and is never written, so a reader
  /// cannot tell false from missing.
  /// </summary>
  private bool bid_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Bid {
    get { return bid_; }
    set {
      bid_ = value;
    }
  }

  /// <summary>Field number for the "company_id" field.</summary>
  public const int CompanyIdFieldNumber = 3;
  /// <summary>
  /// Zero is treated as absent. WriteTo skips it, and MergeFrom(NewOrderRequest) ignores it, so
  /// merging a source whose CompanyId is 0 keeps this message's current value.
  /// </summary>
  private int companyId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CompanyId {
    get { return companyId_; }
    set {
      companyId_ = value;
    }
  }

  /// <summary>Field number for the "time_in_force" field.</summary>
  public const int TimeInForceFieldNumber = 4;
  /// <summary>
  /// Null means absent; the readers create an empty TimeInForce on first use and then merge into
  /// it.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.TimeInForce timeInForce_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.TimeInForce TimeInForce {
    get { return timeInForce_; }
    set {
      timeInForce_ = value;
    }
  }

  /// <summary>Field number for the "order_type" field.</summary>
  public const int OrderTypeFieldNumber = 5;
  /// <summary>
  /// Starts at Limit, which is the value WriteTo omits and MergeFrom(NewOrderRequest) ignores. A
  /// Limit order therefore sends no tag 40, and it reads back as Limit only because of this
  /// initialiser.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.OrderType orderType_ = global::Com.Vellanex.Welsalio.Proto.OrderType.Limit;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.OrderType OrderType {
    get { return orderType_; }
    set {
      orderType_ = value;
    }
  }

  /// <summary>Field number for the "quantity" field.</summary>
  public const int QuantityFieldNumber = 6;
  /// <summary>
  /// Null means absent, as with the other plain message fields; the readers create it empty before
  /// merging.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.DecimalValue quantity_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue Quantity {
    get { return quantity_; }
    set {
      quantity_ = value;
    }
  }

  /// <summary>Field number for the "clearing_info" field.</summary>
  public const int ClearingInfoFieldNumber = 7;
  private global::Com.Vellanex.Welsalio.Proto.ClearingInfo clearingInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.ClearingInfo ClearingInfo {
    get { return clearingInfo_; }
    set {
      clearingInfo_ = value;
    }
  }

  /// <summary>Field number for the "price" field.</summary>
  public const int PriceFieldNumber = 8;
  /// <summary>
  /// Returns null unless the maybe_price case is Price. Assigning null resets the case to None, so
  /// Price = null and ClearMaybePrice() leave the same state.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue Price {
    get { return maybePriceCase_ == MaybePriceOneofCase.Price ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybePrice_ : null; }
    set {
      maybePrice_ = value;
      maybePriceCase_ = value == null ? MaybePriceOneofCase.None : MaybePriceOneofCase.Price;
    }
  }

  /// <summary>Field number for the "stop_price" field.</summary>
  public const int StopPriceFieldNumber = 9;
  /// <summary>
  /// Behaves like Price: null clears the case, and any non-null DecimalValue sets it to StopPrice.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue StopPrice {
    get { return maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeStopPrice_ : null; }
    set {
      maybeStopPrice_ = value;
      maybeStopPriceCase_ = value == null ? MaybeStopPriceOneofCase.None : MaybeStopPriceOneofCase.StopPrice;
    }
  }

  /// <summary>Field number for the "max_show_quantity" field.</summary>
  public const int MaxShowQuantityFieldNumber = 10;
  /// <summary>
  /// Behaves like Price: null clears the case, and any non-null DecimalValue sets it to
  /// MaxShowQuantity.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue MaxShowQuantity {
    get { return maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeMaxShowQuantity_ : null; }
    set {
      maybeMaxShowQuantity_ = value;
      maybeMaxShowQuantityCase_ = value == null ? MaybeMaxShowQuantityOneofCase.None : MaybeMaxShowQuantityOneofCase.MaxShowQuantity;
    }
  }

  /// <summary>Field number for the "memo" field.</summary>
  public const int MemoFieldNumber = 11;
  /// <summary>
  /// Reads "" when unset, so check MaybeMemoCase to tell an empty memo from no memo. The setter
  /// throws on null instead of clearing, so ClearMaybeMemo is the way back to unset.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string Memo {
    get { return maybeMemoCase_ == MaybeMemoOneofCase.Memo ? (string) maybeMemo_ : ""; }
    set {
      maybeMemo_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      maybeMemoCase_ = MaybeMemoOneofCase.Memo;
    }
  }

  /// <summary>Field number for the "compliance_key" field.</summary>
  public const int ComplianceKeyFieldNumber = 12;
  /// <summary>
  /// Any assignment, even 0L, marks the case as set, and the value is then written. For example,
  /// ComplianceKey = 0 makes WriteTo emit tag 96 followed by a one-byte zero, where an unset key
  /// emits nothing.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public long ComplianceKey {
    get { return maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey ? (long) maybeComplianceKey_ : 0L; }
    set {
      maybeComplianceKey_ = value;
      maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.ComplianceKey;
    }
  }

  /// <summary>Field number for the "stpf_id" field.</summary>
  public const int StpfIdFieldNumber = 13;
  /// <summary>
  /// Has the same presence rule as ComplianceKey: reads 0L when unset, and any assignment sets the
  /// case, so a set 0 is written as tag 104 and a zero byte.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public long StpfId {
    get { return maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId ? (long) maybeStpfId_ : 0L; }
    set {
      maybeStpfId_ = value;
      maybeStpfIdCase_ = MaybeStpfIdOneofCase.StpfId;
    }
  }

  /// <summary>Field number for the "stpf_instruction" field.</summary>
  public const int StpfInstructionFieldNumber = 14;
  /// <summary>
  /// Reads StpfInstruction.None when unset. The getter casts whatever the backing object holds,
  /// which MergeFrom(CodedInputStream) fills with the raw int from ReadEnum rather than going
  /// through this setter.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.StpfInstruction StpfInstruction {
    get { return maybeStpfInstructionCase_ == MaybeStpfInstructionOneofCase.StpfInstruction ? (global::Com.Vellanex.Welsalio.Proto.StpfInstruction) maybeStpfInstruction_ : global::Com.Vellanex.Welsalio.Proto.StpfInstruction.None; }
    set {
      maybeStpfInstruction_ = value;
      maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.StpfInstruction;
    }
  }

  /// <summary>Field number for the "broker" field.</summary>
  public const int BrokerFieldNumber = 15;
  /// <summary>
  /// Returns null unless the case is Broker; assigning null clears the case, like Price.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.UserInfo Broker {
    get { return maybeBrokerCase_ == MaybeBrokerOneofCase.Broker ? (global::Com.Vellanex.Welsalio.Proto.UserInfo) maybeBroker_ : null; }
    set {
      maybeBroker_ = value;
      maybeBrokerCase_ = value == null ? MaybeBrokerOneofCase.None : MaybeBrokerOneofCase.Broker;
    }
  }

  /// <summary>Field number for the "rate_identifier" field.</summary>
  public const int RateIdentifierFieldNumber = 16;
  /// <summary>
  /// Has the same rules as Memo: "" when unset and null rejected by the setter. Field 16 is the
  /// first field here whose tag takes two bytes on the wire.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string RateIdentifier {
    get { return maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier ? (string) maybeRateIdentifier_ : ""; }
    set {
      maybeRateIdentifier_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      maybeRateIdentifierCase_ = MaybeRateIdentifierOneofCase.RateIdentifier;
    }
  }

  /// <summary>Field number for the "give_up_info" field.</summary>
  public const int GiveUpInfoFieldNumber = 17;
  /// <summary>
  /// Returns null unless the case is GiveUpInfo; assigning null clears the case. The oneof is named
  /// maybe_give_up, so its case members are MaybeGiveUpCase and ClearMaybeGiveUp.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.GiveUpInfo GiveUpInfo {
    get { return maybeGiveUpCase_ == MaybeGiveUpOneofCase.GiveUpInfo ? (global::Com.Vellanex.Welsalio.Proto.GiveUpInfo) maybeGiveUp_ : null; }
    set {
      maybeGiveUp_ = value;
      maybeGiveUpCase_ = value == null ? MaybeGiveUpOneofCase.None : MaybeGiveUpOneofCase.GiveUpInfo;
    }
  }

  /// <summary>Field number for the "to_open_to_close_indicator" field.</summary>
  public const int ToOpenToCloseIndicatorFieldNumber = 18;
  /// <summary>
  /// Reads ToOpenToCloseIndicator.None when unset; like StpfInstruction, the reader stores the raw
  /// int directly into the backing object.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.ToOpenToCloseIndicator ToOpenToCloseIndicator {
    get { return maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator ? (global::Com.Vellanex.Welsalio.Proto.ToOpenToCloseIndicator) maybeToOpenToCloseIndicator_ : global::Com.Vellanex.Welsalio.Proto.ToOpenToCloseIndicator.None; }
    set {
      maybeToOpenToCloseIndicator_ = value;
      maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator;
    }
  }

  /// <summary>
  /// Backing slot for the oneof, typed as object so one slot can hold any member type. It is read
  /// only through the case check in the Price getter.
  /// </summary>
  private object maybePrice_;
  /// <summary>Enum of possible cases for the "maybe_price" oneof.</summary>
  public enum MaybePriceOneofCase {
    None = 0,
    Price = 8,
  }
  private MaybePriceOneofCase maybePriceCase_ = MaybePriceOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybePriceOneofCase MaybePriceCase {
    get { return maybePriceCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybePrice() {
    // Resets the case and drops the reference, so the old DecimalValue is no longer held by this
    // message.
    maybePriceCase_ = MaybePriceOneofCase.None;
    maybePrice_ = null;
  }
  private object maybeStopPrice_;
  /// <summary>Enum of possible cases for the "maybe_stop_price" oneof.</summary>
  public enum MaybeStopPriceOneofCase {
    None = 0,
    StopPrice = 9,
  }
  /// <summary>
  /// Read by the StopPrice getter, WriteTo, CalculateSize and the equality code; it must change
  /// together with maybeStopPrice_.
  /// </summary>
  private MaybeStopPriceOneofCase maybeStopPriceCase_ = MaybeStopPriceOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeStopPriceOneofCase MaybeStopPriceCase {
    get { return maybeStopPriceCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeMaxShowQuantityOneofCase MaybeMaxShowQuantityCase {
    get { return maybeMaxShowQuantityCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybeMaxShowQuantity() {
    maybeMaxShowQuantityCase_ = MaybeMaxShowQuantityOneofCase.None;
    maybeMaxShowQuantity_ = null;
  }
  /// <summary>
  /// Holds the memo string when the case is Memo; otherwise it is null and the getter substitutes
  /// "".
  /// </summary>
  private object maybeMemo_;
  /// <summary>Enum of possible cases for the "maybe_memo" oneof.</summary>
  public enum MaybeMemoOneofCase {
    None = 0,
    Memo = 11,
  }
  private MaybeMemoOneofCase maybeMemoCase_ = MaybeMemoOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeMemoOneofCase MaybeMemoCase {
    get { return maybeMemoCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybeMemo() {
    maybeMemoCase_ = MaybeMemoOneofCase.None;
    maybeMemo_ = null;
  }
  /// <summary>
  /// Holds a boxed long when set; ClearMaybeComplianceKey puts it back to null together with the
  /// case.
  /// </summary>
  private object maybeComplianceKey_;
  /// <summary>Enum of possible cases for the "maybe_compliance_key" oneof.</summary>
  public enum MaybeComplianceKeyOneofCase {
    None = 0,
    ComplianceKey = 12,
  }
  private MaybeComplianceKeyOneofCase maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeComplianceKeyOneofCase MaybeComplianceKeyCase {
    get { return maybeComplianceKeyCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeStpfIdOneofCase MaybeStpfIdCase {
    get { return maybeStpfIdCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybeStpfId() {
    maybeStpfIdCase_ = MaybeStpfIdOneofCase.None;
    maybeStpfId_ = null;
  }
  /// <summary>
  /// Holds the enum, or the raw int written by the reader, while the case is StpfInstruction.
  /// </summary>
  private object maybeStpfInstruction_;
  /// <summary>Enum of possible cases for the "maybe_stpf_instruction" oneof.</summary>
  public enum MaybeStpfInstructionOneofCase {
    None = 0,
    StpfInstruction = 14,
  }
  private MaybeStpfInstructionOneofCase maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeStpfInstructionOneofCase MaybeStpfInstructionCase {
    get { return maybeStpfInstructionCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybeStpfInstruction() {
    maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.None;
    maybeStpfInstruction_ = null;
  }
  /// <summary>
  /// Holds a UserInfo while the case is Broker; the reader replaces it with a freshly built
  /// instance each time tag 122 arrives.
  /// </summary>
  private object maybeBroker_;
  /// <summary>Enum of possible cases for the "maybe_broker" oneof.</summary>
  public enum MaybeBrokerOneofCase {
    None = 0,
    Broker = 15,
  }
  private MaybeBrokerOneofCase maybeBrokerCase_ = MaybeBrokerOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeBrokerOneofCase MaybeBrokerCase {
    get { return maybeBrokerCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybeBroker() {
    maybeBrokerCase_ = MaybeBrokerOneofCase.None;
    maybeBroker_ = null;
  }
  /// <summary>
  /// Holds the rate identifier string when set; its case value is 16, the first to exceed 15.
  /// </summary>
  private object maybeRateIdentifier_;
  /// <summary>Enum of possible cases for the "maybe_rate_identifier" oneof.</summary>
  public enum MaybeRateIdentifierOneofCase {
    None = 0,
    RateIdentifier = 16,
  }
  private MaybeRateIdentifierOneofCase maybeRateIdentifierCase_ = MaybeRateIdentifierOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeRateIdentifierOneofCase MaybeRateIdentifierCase {
    get { return maybeRateIdentifierCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybeRateIdentifier() {
    maybeRateIdentifierCase_ = MaybeRateIdentifierOneofCase.None;
    maybeRateIdentifier_ = null;
  }
  private object maybeGiveUp_;
  /// <summary>Enum of possible cases for the "maybe_give_up" oneof.</summary>
  public enum MaybeGiveUpOneofCase {
    None = 0,
    GiveUpInfo = 17,
  }
  private MaybeGiveUpOneofCase maybeGiveUpCase_ = MaybeGiveUpOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeGiveUpOneofCase MaybeGiveUpCase {
    get { return maybeGiveUpCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybeGiveUp() {
    maybeGiveUpCase_ = MaybeGiveUpOneofCase.None;
    maybeGiveUp_ = null;
  }
  /// <summary>
  /// Holds the enum, or the raw int written by the reader, while the case is
  /// ToOpenToCloseIndicator.
  /// </summary>
  private object maybeToOpenToCloseIndicator_;
  /// <summary>Enum of possible cases for the "maybe_to_open_to_close_indicator" oneof.</summary>
  public enum MaybeToOpenToCloseIndicatorOneofCase {
    None = 0,
    ToOpenToCloseIndicator = 18,
  }
  private MaybeToOpenToCloseIndicatorOneofCase maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeToOpenToCloseIndicatorOneofCase MaybeToOpenToCloseIndicatorCase {
    get { return maybeToOpenToCloseIndicatorCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybeToOpenToCloseIndicator() {
    maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.None;
    maybeToOpenToCloseIndicator_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    // The as cast turns null or any other type into null, and the typed overload then returns
    // false.
    return Equals(other as NewOrderRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(NewOrderRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Message fields compare with object.Equals, which handles null on either side and otherwise
    // calls the sub-message's own Equals.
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
    // Value checks alone cannot separate an unset oneof from one set to its default, such as Memo
    // "" or ComplianceKey 0, so the case fields are compared as well.
    if (MaybePriceCase != other.MaybePriceCase) return false;
    if (MaybeStopPriceCase != other.MaybeStopPriceCase) return false;
    if (MaybeMaxShowQuantityCase != other.MaybeMaxShowQuantityCase) return false;
    if (MaybeMemoCase != other.MaybeMemoCase) return false;
    if (MaybeComplianceKeyCase != other.MaybeComplianceKeyCase) return false;
    if (MaybeStpfIdCase != other.MaybeStpfIdCase) return false;
    if (MaybeStpfInstructionCase != other.MaybeStpfInstructionCase) return false;
    if (MaybeBrokerCase != other.MaybeBrokerCase) return false;
    if (MaybeRateIdentifierCase != other.MaybeRateIdentifierCase) return false;
    if (MaybeGiveUpCase != other.MaybeGiveUpCase) return false;
    if (MaybeToOpenToCloseIndicatorCase != other.MaybeToOpenToCloseIndicatorCase) return false;
    // The static object.Equals counts two null unknown-field sets as equal, and otherwise defers
    // to UnknownFieldSet's comparison.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each present field. The presence tests are the same as
    // in WriteTo, so absent plain fields and unset oneofs add nothing from their values.
    int hash = 1;
    if (marketKey_ != null) hash ^= MarketKey.GetHashCode();
    if (Bid != false) hash ^= Bid.GetHashCode();
    if (CompanyId != 0) hash ^= CompanyId.GetHashCode();
    if (timeInForce_ != null) hash ^= TimeInForce.GetHashCode();
    if (OrderType != global::Com.Vellanex.Welsalio.Proto.OrderType.Limit) hash ^= OrderType.GetHashCode();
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
    if (maybeGiveUpCase_ == MaybeGiveUpOneofCase.GiveUpInfo) hash ^= GiveUpInfo.GetHashCode();
    if (maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator) hash ^= ToOpenToCloseIndicator.GetHashCode();
    // Each case is XORed in as its field number or 0. Presence therefore feeds the hash: an unset
    // oneof adds 0, while a set ComplianceKey adds 12 on top of its value's hash.
    hash ^= (int) maybePriceCase_;
    hash ^= (int) maybeStopPriceCase_;
    hash ^= (int) maybeMaxShowQuantityCase_;
    hash ^= (int) maybeMemoCase_;
    hash ^= (int) maybeComplianceKeyCase_;
    hash ^= (int) maybeStpfIdCase_;
    hash ^= (int) maybeStpfInstructionCase_;
    hash ^= (int) maybeBrokerCase_;
    hash ^= (int) maybeRateIdentifierCase_;
    hash ^= (int) maybeGiveUpCase_;
    hash ^= (int) maybeToOpenToCloseIndicatorCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    // Gives JSON text from the library's diagnostic formatter, meant for logs and debugging rather
    // than for exchange.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    // Each tag is the field number shifted left three bits, ORed with the wire type. MarketKey's
    // 10 is 1<<3 | 2 (length-delimited), and Bid's 16 is 2<<3 | 0 (varint).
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
    // The enum is written as its int, so the receiver gets the number even when it does not know
    // the member.
    if (OrderType != global::Com.Vellanex.Welsalio.Proto.OrderType.Limit) {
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
    // Oneofs test their case field, not their value, so a set ComplianceKey of 0 or an empty Memo
    // is still written.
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
      // Field 16 gives 16<<3 | 2 = 130, which does not fit in seven bits, so it goes out as the
      // two varint bytes 130 and 1 (0x82 0x01). Fields 17 and 18 follow the same rule with 138 and
      // 144.
      output.WriteRawTag(130, 1);
      output.WriteString(RateIdentifier);
    }
    if (maybeGiveUpCase_ == MaybeGiveUpOneofCase.GiveUpInfo) {
      output.WriteRawTag(138, 1);
      output.WriteMessage(GiveUpInfo);
    }
    if (maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator) {
      output.WriteRawTag(144, 1);
      output.WriteEnum((int) ToOpenToCloseIndicator);
    }
    // Unknown fields are written last, after all known fields, so a message that is read and
    // rewritten keeps fields this type does not define.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    // Must apply exactly the presence tests WriteTo uses. The leading 1 or 2 is the tag length in
    // bytes, matching the one-byte tags for fields 1 to 15 and the two-byte tags for fields 16 to
    // 18.
    int size = 0;
    if (marketKey_ != null) {
      // ComputeMessageSize counts the nested message's length prefix as well as its body; the tag
      // byte is added separately.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(MarketKey);
    }
    if (Bid != false) {
      // A bool takes one tag byte and one value byte, so a true Bid always adds 2.
      size += 1 + 1;
    }
    if (CompanyId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CompanyId);
    }
    if (timeInForce_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TimeInForce);
    }
    if (OrderType != global::Com.Vellanex.Welsalio.Proto.OrderType.Limit) {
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
      // Adds 2 for the two-byte tag (130, 1) from WriteTo; ComputeStringSize adds the length
      // prefix and the UTF-8 bytes.
      size += 2 + pb::CodedOutputStream.ComputeStringSize(RateIdentifier);
    }
    if (maybeGiveUpCase_ == MaybeGiveUpOneofCase.GiveUpInfo) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GiveUpInfo);
    }
    if (maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator) {
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) ToOpenToCloseIndicator);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(NewOrderRequest other) {
    // A null source is ignored and leaves this message unchanged.
    if (other == null) {
      return;
    }
    // Sub-messages merge recursively into the existing one, which is created empty if absent,
    // instead of being replaced. Fields set here and unset in other therefore survive.
    if (other.marketKey_ != null) {
      if (marketKey_ == null) {
        MarketKey = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
      }
      MarketKey.MergeFrom(other.MarketKey);
    }
    // Scalars copy only when other holds a non-default value, so false, 0 or Limit in other never
    // overwrite this message.
    if (other.Bid != false) {
      Bid = other.Bid;
    }
    if (other.CompanyId != 0) {
      CompanyId = other.CompanyId;
    }
    if (other.timeInForce_ != null) {
      if (timeInForce_ == null) {
        TimeInForce = new global::Com.Vellanex.Welsalio.Proto.TimeInForce();
      }
      TimeInForce.MergeFrom(other.TimeInForce);
    }
    if (other.OrderType != global::Com.Vellanex.Welsalio.Proto.OrderType.Limit) {
      OrderType = other.OrderType;
    }
    if (other.quantity_ != null) {
      if (quantity_ == null) {
        Quantity = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
      }
      Quantity.MergeFrom(other.Quantity);
    }
    if (other.clearingInfo_ != null) {
      if (clearingInfo_ == null) {
        ClearingInfo = new global::Com.Vellanex.Welsalio.Proto.ClearingInfo();
      }
      ClearingInfo.MergeFrom(other.ClearingInfo);
    }
    // For message members of a oneof, the getter returns null when this message's case is unset,
    // which triggers creating an empty DecimalValue before the merge. The setter also switches the
    // case on.
    switch (other.MaybePriceCase) {
      case MaybePriceOneofCase.Price:
        if (Price == null) {
          Price = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Price.MergeFrom(other.Price);
        break;
    }
    switch (other.MaybeStopPriceCase) {
      case MaybeStopPriceOneofCase.StopPrice:
        if (StopPrice == null) {
          StopPrice = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        StopPrice.MergeFrom(other.StopPrice);
        break;
    }
    switch (other.MaybeMaxShowQuantityCase) {
      case MaybeMaxShowQuantityOneofCase.MaxShowQuantity:
        if (MaxShowQuantity == null) {
          MaxShowQuantity = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        MaxShowQuantity.MergeFrom(other.MaxShowQuantity);
        break;
    }
    // String, integer and enum oneof members are simply overwritten whenever other has them set,
    // including set-to-empty or set-to-zero values.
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
        if (Broker == null) {
          Broker = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
        }
        Broker.MergeFrom(other.Broker);
        break;
    }
    switch (other.MaybeRateIdentifierCase) {
      case MaybeRateIdentifierOneofCase.RateIdentifier:
        RateIdentifier = other.RateIdentifier;
        break;
    }
    switch (other.MaybeGiveUpCase) {
      case MaybeGiveUpOneofCase.GiveUpInfo:
        if (GiveUpInfo == null) {
          GiveUpInfo = new global::Com.Vellanex.Welsalio.Proto.GiveUpInfo();
        }
        GiveUpInfo.MergeFrom(other.GiveUpInfo);
        break;
    }
    switch (other.MaybeToOpenToCloseIndicatorCase) {
      case MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator:
        ToOpenToCloseIndicator = other.ToOpenToCloseIndicator;
        break;
    }

    // Combines other's unknown fields with this message's own, so neither side's unrecognised data
    // is lost.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop. Each other tag is matched on its
    // full value, field number and wire type together, so a known field arriving with an
    // unexpected wire type falls to default and is kept as unknown.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Unrecognised tags are kept rather than skipped, so WriteTo can emit them again.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        // A second tag 10 in the same input merges into the MarketKey already read instead of
        // replacing it; the same holds for tags 34, 50 and 58.
        case 10: {
          if (marketKey_ == null) {
            MarketKey = new global::Com.Vellanex.Welsalio.Proto.MarketKey();
          }
          input.ReadMessage(MarketKey);
          break;
        }
        case 16: {
          Bid = input.ReadBool();
          break;
        }
        case 24: {
          CompanyId = input.ReadInt32();
          break;
        }
        case 34: {
          if (timeInForce_ == null) {
            TimeInForce = new global::Com.Vellanex.Welsalio.Proto.TimeInForce();
          }
          input.ReadMessage(TimeInForce);
          break;
        }
        case 40: {
          // Casting an int to an enum keeps any number, so values outside OrderType's members are
          // stored as read.
          OrderType = (global::Com.Vellanex.Welsalio.Proto.OrderType) input.ReadEnum();
          break;
        }
        case 50: {
          if (quantity_ == null) {
            Quantity = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          }
          input.ReadMessage(Quantity);
          break;
        }
        case 58: {
          if (clearingInfo_ == null) {
            ClearingInfo = new global::Com.Vellanex.Welsalio.Proto.ClearingInfo();
          }
          input.ReadMessage(ClearingInfo);
          break;
        }
        // Builds a fresh DecimalValue, seeds it from the current Price only when the case is
        // already Price, then reads and assigns it. Assigning through the setter sets the case,
        // and the seeding makes a repeated tag 66 merge with the earlier value.
        case 66: {
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybePriceCase_ == MaybePriceOneofCase.Price) {
            subBuilder.MergeFrom(Price);
          }
          input.ReadMessage(subBuilder);
          Price = subBuilder;
          break;
        }
        case 74: {
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) {
            subBuilder.MergeFrom(StopPrice);
          }
          input.ReadMessage(subBuilder);
          StopPrice = subBuilder;
          break;
        }
        case 82: {
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) {
            subBuilder.MergeFrom(MaxShowQuantity);
          }
          input.ReadMessage(subBuilder);
          MaxShowQuantity = subBuilder;
          break;
        }
        case 90: {
          // Going through the setter marks the memo case as set, even for an empty string.
          Memo = input.ReadString();
          break;
        }
        case 96: {
          // The case is set even when the wire value is 0, because presence comes from the tag
          // itself.
          ComplianceKey = input.ReadInt64();
          break;
        }
        case 104: {
          StpfId = input.ReadInt64();
          break;
        }
        case 112: {
          // The raw enum int is stored directly in the backing field, with the case set by hand,
          // so numbers outside StpfInstruction's members are kept as read.
          maybeStpfInstruction_ = input.ReadEnum();
          maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.StpfInstruction;
          break;
        }
        case 122: {
          // Works like tag 66: the existing Broker seeds the new UserInfo only if the case is
          // already Broker, so repeated occurrences merge.
          global::Com.Vellanex.Welsalio.Proto.UserInfo subBuilder = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
          if (maybeBrokerCase_ == MaybeBrokerOneofCase.Broker) {
            subBuilder.MergeFrom(Broker);
          }
          input.ReadMessage(subBuilder);
          Broker = subBuilder;
          break;
        }
        case 130: {
          // Matched as 130 because ReadTag decodes the two bytes 0x82 0x01 back into a single
          // value; see WriteTo for the encoding.
          RateIdentifier = input.ReadString();
          break;
        }
        case 138: {
          // Works like tag 66, with GiveUpInfo: it seeds from the current value when that case is
          // set, reads, and then assigns through the setter.
          global::Com.Vellanex.Welsalio.Proto.GiveUpInfo subBuilder = new global::Com.Vellanex.Welsalio.Proto.GiveUpInfo();
          if (maybeGiveUpCase_ == MaybeGiveUpOneofCase.GiveUpInfo) {
            subBuilder.MergeFrom(GiveUpInfo);
          }
          input.ReadMessage(subBuilder);
          GiveUpInfo = subBuilder;
          break;
        }
        case 144: {
          // As with tag 112, the raw int goes straight into the backing field and the case is set
          // by hand.
          maybeToOpenToCloseIndicator_ = input.ReadEnum();
          maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator;
          break;
        }
      }
    }
  }

}
#endregion Messages

}
#endregion Designer generated code
