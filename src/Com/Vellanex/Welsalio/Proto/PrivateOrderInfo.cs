/*
 * Stores the private details of one order as a Protocol Buffers message and converts it to and
 * from the protobuf binary format. Parser creates an empty instance and fills it through
 * MergeFrom(CodedInputStream). WriteTo emits the fields in ascending field-number order, and
 * CalculateSize predicts the byte count of that same output. Most singular fields are left out of
 * the output when they hold their starting value. Six fields each sit in a single-member oneof, so
 * a backing object plus a case enum record whether they were set, even to a default value. Clone,
 * the two MergeFrom overloads, Equals and GetHashCode all follow these presence rules, and
 * unrecognized input fields are kept and written back.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {
#region Messages
/// <summary>
/// Order Message to hold an order details
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
public sealed class PrivateOrderInfo : pb::IMessage<PrivateOrderInfo>
{
  /// <summary>
  /// The factory lambda gives the parser a fresh, empty instance to merge input into, so every
  /// parse starts from the starting values below.
  /// </summary>
  private static readonly pb::MessageParser<PrivateOrderInfo> _parser = new pb::MessageParser<PrivateOrderInfo>(() => new PrivateOrderInfo());
  /// <summary>
  /// Stays null until a tag with no matching case is read. Its contents are written after the known
  /// fields, so unrecognized data survives a read-then-write round trip.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<PrivateOrderInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Looks the descriptor up by position 26 in the reflection class's message types, so that
    // position must be where this message's descriptor sits in that list.
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor.MessageTypes[26]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // Lets callers that only hold the non-generic IMessage interface reach the same static
    // descriptor.
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateOrderInfo() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateOrderInfo(PrivateOrderInfo other) : this() {
    // Nested messages are cloned rather than shared, so changing a nested message on the copy
    // leaves the source untouched. A null field stays null.
    participantInfo_ = other.participantInfo_ != null ? other.participantInfo_.Clone() : null;
    brokerInfo_ = other.brokerInfo_ != null ? other.brokerInfo_.Clone() : null;
    clearingInfo_ = other.clearingInfo_ != null ? other.clearingInfo_.Clone() : null;
    // Enums, the long, the bool and the string are assigned directly. Strings are immutable, so
    // sharing the reference is harmless.
    orderType_ = other.orderType_;
    orderAppType_ = other.orderAppType_;
    tradingSilo_ = other.tradingSilo_;
    timeInForce_ = other.timeInForce_ != null ? other.timeInForce_.Clone() : null;
    creationDate_ = other.creationDate_;
    cumulativeFilledQuantity_ = other.cumulativeFilledQuantity_ != null ? other.cumulativeFilledQuantity_.Clone() : null;
    traderId_ = other.traderId_;
    isSmartOrder_ = other.isSmartOrder_;
    // Each oneof is copied only when the source has it set, and the copy goes through the public
    // setter, which also sets the case. When the source case is None, this instance keeps the None
    // case from its field initializers.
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

    // Copies the unrecognized fields too, so the copy writes the same bytes as the source.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PrivateOrderInfo Clone() {
    // Returns a deep copy built by the copy constructor above.
    return new PrivateOrderInfo(this);
  }

  /// <summary>Field number for the "participant_info" field.</summary>
  public const int ParticipantInfoFieldNumber = 1;
  /// <summary>
  /// A null reference means absent: WriteTo, CalculateSize and GetHashCode skip it. Assigning null
  /// through the setter therefore removes the field.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.UserInfo participantInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.UserInfo ParticipantInfo {
    get { return participantInfo_; }
    set {
      participantInfo_ = value;
    }
  }

  /// <summary>Field number for the "broker_info" field.</summary>
  public const int BrokerInfoFieldNumber = 2;
  private global::Com.Vellanex.Welsalio.Proto.UserInfo brokerInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.UserInfo BrokerInfo {
    get { return brokerInfo_; }
    set {
      brokerInfo_ = value;
    }
  }

  /// <summary>Field number for the "clearing_info" field.</summary>
  public const int ClearingInfoFieldNumber = 3;
  private global::Com.Vellanex.Welsalio.Proto.ClearingInfo clearingInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.ClearingInfo ClearingInfo {
    get { return clearingInfo_; }
    set {
      clearingInfo_ = value;
    }
  }

  /// <summary>Field number for the "order_type" field.</summary>
  public const int OrderTypeFieldNumber = 4;
  /// <summary>
  /// Starts as Limit. WriteTo, CalculateSize, MergeFrom and GetHashCode treat Limit as "not set",
  /// so a Limit order writes no field 4 and still reads back as Limit.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.OrderType orderType_ = global::Com.Vellanex.Welsalio.Proto.OrderType.Limit;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.OrderType OrderType {
    get { return orderType_; }
    set {
      orderType_ = value;
    }
  }

  /// <summary>Field number for the "order_app_type" field.</summary>
  public const int OrderAppTypeFieldNumber = 5;
  /// <summary>
  /// Starts as Pao, and Pao is treated like the Limit default above: it is never written and never
  /// overwrites a value during a merge.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.OrderAppType orderAppType_ = global::Com.Vellanex.Welsalio.Proto.OrderAppType.Pao;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.OrderAppType OrderAppType {
    get { return orderAppType_; }
    set {
      orderAppType_ = value;
    }
  }

  /// <summary>Field number for the "trading_silo" field.</summary>
  public const int TradingSiloFieldNumber = 6;
  /// <summary>
  /// Starts as GlobalSilo, which is skipped on write and ignored as a merge source, like the other
  /// enum defaults.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo tradingSilo_ = global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo.GlobalSilo;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo TradingSilo {
    get { return tradingSilo_; }
    set {
      tradingSilo_ = value;
    }
  }

  /// <summary>Field number for the "time_in_force" field.</summary>
  public const int TimeInForceFieldNumber = 7;
  private global::Com.Vellanex.Welsalio.Proto.TimeInForce timeInForce_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.TimeInForce TimeInForce {
    get { return timeInForce_; }
    set {
      timeInForce_ = value;
    }
  }

  /// <summary>Field number for the "creation_date" field.</summary>
  public const int CreationDateFieldNumber = 8;
  /// <summary>
  /// A value of 0 counts as absent. Any other value is written as a varint, so a negative value
  /// costs ten bytes after its tag.
  /// </summary>
  private long creationDate_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long CreationDate {
    get { return creationDate_; }
    set {
      creationDate_ = value;
    }
  }

  /// <summary>Field number for the "cumulative_filled_quantity" field.</summary>
  public const int CumulativeFilledQuantityFieldNumber = 9;
  private global::Com.Vellanex.Welsalio.Proto.DecimalValue cumulativeFilledQuantity_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue CumulativeFilledQuantity {
    get { return cumulativeFilledQuantity_; }
    set {
      cumulativeFilledQuantity_ = value;
    }
  }

  /// <summary>Field number for the "trader_id" field.</summary>
  public const int TraderIdFieldNumber = 10;
  /// <summary>
  /// Starts as an empty string and can never become null, because the setter rejects null through
  /// CheckNotNull. An empty string counts as absent and is not written.
  /// </summary>
  private string traderId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string TraderId {
    get { return traderId_; }
    set {
      traderId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "stop_price" field.</summary>
  public const int StopPriceFieldNumber = 11;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue StopPrice {
    // Returns null unless the case says StopPrice. The setter maps null to case None, so assigning
    // null has the same effect as ClearMaybeStopPrice.
    get { return maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeStopPrice_ : null; }
    set {
      maybeStopPrice_ = value;
      maybeStopPriceCase_ = value == null ? MaybeStopPriceOneofCase.None : MaybeStopPriceOneofCase.StopPrice;
    }
  }

  /// <summary>Field number for the "max_show_quantity" field.</summary>
  public const int MaxShowQuantityFieldNumber = 13;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue MaxShowQuantity {
    // Returns null when unset. A null assignment clears the case, the same way StopPrice does.
    get { return maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeMaxShowQuantity_ : null; }
    set {
      maybeMaxShowQuantity_ = value;
      maybeMaxShowQuantityCase_ = value == null ? MaybeMaxShowQuantityOneofCase.None : MaybeMaxShowQuantityOneofCase.MaxShowQuantity;
    }
  }

  /// <summary>Field number for the "memo" field.</summary>
  public const int MemoFieldNumber = 14;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string Memo {
    // Returns "" when unset, but the setter marks the field present even for "". So Memo = ""
    // writes field 14 with an empty string, unlike TraderId, which skips empty values.
    get { return maybeMemoCase_ == MaybeMemoOneofCase.Memo ? (string) maybeMemo_ : ""; }
    set {
      maybeMemo_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      maybeMemoCase_ = MaybeMemoOneofCase.Memo;
    }
  }

  /// <summary>Field number for the "compliance_key" field.</summary>
  public const int ComplianceKeyFieldNumber = 15;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long ComplianceKey {
    // Reads 0 both when unset and when explicitly set to 0. Check MaybeComplianceKeyCase to tell
    // these apart, since only the set case is written.
    get { return maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey ? (long) maybeComplianceKey_ : 0L; }
    set {
      maybeComplianceKey_ = value;
      maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.ComplianceKey;
    }
  }

  /// <summary>Field number for the "stpf_id" field.</summary>
  public const int StpfIdFieldNumber = 16;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long StpfId {
    // Like ComplianceKey: the getter reads 0 when unset, and setting 0 still marks the field
    // present and writes it.
    get { return maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId ? (long) maybeStpfId_ : 0L; }
    set {
      maybeStpfId_ = value;
      maybeStpfIdCase_ = MaybeStpfIdOneofCase.StpfId;
    }
  }

  /// <summary>Field number for the "stpf_instruction" field.</summary>
  public const int StpfInstructionFieldNumber = 17;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.StpfInstruction StpfInstruction {
    // Returns StpfInstruction.None when the oneof is unset. Assigning StpfInstruction.None sets
    // the case to StpfInstruction, so the field is still written.
    get { return maybeStpfInstructionCase_ == MaybeStpfInstructionOneofCase.StpfInstruction ? (global::Com.Vellanex.Welsalio.Proto.StpfInstruction) maybeStpfInstruction_ : global::Com.Vellanex.Welsalio.Proto.StpfInstruction.None; }
    set {
      maybeStpfInstruction_ = value;
      maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.StpfInstruction;
    }
  }

  /// <summary>Field number for the "is_smart_order" field.</summary>
  public const int IsSmartOrderFieldNumber = 18;
  /// <summary>
  /// A plain bool: false counts as absent, and only true is written or copied by MergeFrom.
  /// </summary>
  private bool isSmartOrder_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool IsSmartOrder {
    get { return isSmartOrder_; }
    set {
      isSmartOrder_ = value;
    }
  }

  /// <summary>
  /// Untyped storage shared by the property and the clear method. Its contents matter only while
  /// the case below is StopPrice.
  /// </summary>
  private object maybeStopPrice_;
  /// <summary>Enum of possible cases for the "maybe_stop_price" oneof.</summary>
  public enum MaybeStopPriceOneofCase {
    None = 0,
    StopPrice = 11,
  }
  /// <summary>
  /// The case enum values equal the field numbers, so casting to int gives 0 when unset or 11 when
  /// set. GetHashCode uses these numbers.
  /// </summary>
  private MaybeStopPriceOneofCase maybeStopPriceCase_ = MaybeStopPriceOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeStopPriceOneofCase MaybeStopPriceCase {
    get { return maybeStopPriceCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeStopPrice() {
    // Resets the case and drops the stored value together, so the getter returns null afterward.
    maybeStopPriceCase_ = MaybeStopPriceOneofCase.None;
    maybeStopPrice_ = null;
  }

  private object maybeMaxShowQuantity_;
  /// <summary>Enum of possible cases for the "maybe_max_show_quantity" oneof.</summary>
  public enum MaybeMaxShowQuantityOneofCase {
    None = 0,
    MaxShowQuantity = 13,
  }
  private MaybeMaxShowQuantityOneofCase maybeMaxShowQuantityCase_ = MaybeMaxShowQuantityOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeMaxShowQuantityOneofCase MaybeMaxShowQuantityCase {
    get { return maybeMaxShowQuantityCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeMaxShowQuantity() {
    maybeMaxShowQuantityCase_ = MaybeMaxShowQuantityOneofCase.None;
    maybeMaxShowQuantity_ = null;
  }

  /// <summary>
  /// Holds the memo string only while the case is Memo. Otherwise the getter ignores it and returns
  /// "".
  /// </summary>
  private object maybeMemo_;
  /// <summary>Enum of possible cases for the "maybe_memo" oneof.</summary>
  public enum MaybeMemoOneofCase {
    None = 0,
    Memo = 14,
  }
  private MaybeMemoOneofCase maybeMemoCase_ = MaybeMemoOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeMemoOneofCase MaybeMemoCase {
    get { return maybeMemoCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeMemo() {
    // After clearing, Memo reads "" and is no longer written. This differs from assigning "",
    // which keeps the field present.
    maybeMemoCase_ = MaybeMemoOneofCase.None;
    maybeMemo_ = null;
  }

  /// <summary>
  /// Holds the boxed long while the case is ComplianceKey.
  /// </summary>
  private object maybeComplianceKey_;
  /// <summary>Enum of possible cases for the "maybe_compliance_key" oneof.</summary>
  public enum MaybeComplianceKeyOneofCase {
    None = 0,
    ComplianceKey = 15,
  }
  private MaybeComplianceKeyOneofCase maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeComplianceKeyOneofCase MaybeComplianceKeyCase {
    get { return maybeComplianceKeyCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeComplianceKey() {
    // Clearing is the only way back to the unset state, because the ComplianceKey setter always
    // marks the field present.
    maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.None;
    maybeComplianceKey_ = null;
  }

  private object maybeStpfId_;
  /// <summary>Enum of possible cases for the "maybe_stpf_id" oneof.</summary>
  public enum MaybeStpfIdOneofCase {
    None = 0,
    StpfId = 16,
  }
  private MaybeStpfIdOneofCase maybeStpfIdCase_ = MaybeStpfIdOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeStpfIdOneofCase MaybeStpfIdCase {
    get { return maybeStpfIdCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeStpfId() {
    maybeStpfIdCase_ = MaybeStpfIdOneofCase.None;
    // Like ComplianceKey, StpfId can only return to unset through this method.
    maybeStpfId_ = null;
  }

  private object maybeStpfInstruction_;
  /// <summary>Enum of possible cases for the "maybe_stpf_instruction" oneof.</summary>
  public enum MaybeStpfInstructionOneofCase {
    None = 0,
    StpfInstruction = 17,
  }
  private MaybeStpfInstructionOneofCase maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeStpfInstructionOneofCase MaybeStpfInstructionCase {
    get { return maybeStpfInstructionCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeStpfInstruction() {
    maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.None;
    // Clearing sets the case to None. The getter then returns StpfInstruction.None, and the field
    // is not written.
    maybeStpfInstruction_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // The as-cast turns an object of any other type into null, which the typed overload treats as
    // not equal.
    return Equals(other as PrivateOrderInfo);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(PrivateOrderInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals treats two nulls as equal and otherwise uses the nested message's own value
    // Equals.
    if (!object.Equals(ParticipantInfo, other.ParticipantInfo)) return false;
    if (!object.Equals(BrokerInfo, other.BrokerInfo)) return false;
    if (!object.Equals(ClearingInfo, other.ClearingInfo)) return false;
    if (OrderType != other.OrderType) return false;
    if (OrderAppType != other.OrderAppType) return false;
    if (TradingSilo != other.TradingSilo) return false;
    if (!object.Equals(TimeInForce, other.TimeInForce)) return false;
    if (CreationDate != other.CreationDate) return false;
    if (!object.Equals(CumulativeFilledQuantity, other.CumulativeFilledQuantity)) return false;
    if (TraderId != other.TraderId) return false;
    // The oneof getters return defaults when unset, so these value checks alone cannot tell unset
    // from set-to-default. The case checks below settle it: if ComplianceKey is unset on one side
    // and set to 0 on the other, this line passes (0L == 0L) but the ComplianceKey case check
    // fails.
    if (!object.Equals(StopPrice, other.StopPrice)) return false;
    if (!object.Equals(MaxShowQuantity, other.MaxShowQuantity)) return false;
    if (Memo != other.Memo) return false;
    if (ComplianceKey != other.ComplianceKey) return false;
    if (StpfId != other.StpfId) return false;
    if (StpfInstruction != other.StpfInstruction) return false;
    if (IsSmartOrder != other.IsSmartOrder) return false;
    if (MaybeStopPriceCase != other.MaybeStopPriceCase) return false;
    if (MaybeMaxShowQuantityCase != other.MaybeMaxShowQuantityCase) return false;
    if (MaybeMemoCase != other.MaybeMemoCase) return false;
    if (MaybeComplianceKeyCase != other.MaybeComplianceKeyCase) return false;
    if (MaybeStpfIdCase != other.MaybeStpfIdCase) return false;
    if (MaybeStpfInstructionCase != other.MaybeStpfInstructionCase) return false;
    // Unrecognized fields take part in equality, so two messages that differ only in data this
    // type does not understand are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each field that differs from its starting value. Fields
    // equal under Equals therefore contribute identically.
    int hash = 1;
    if (participantInfo_ != null) hash ^= ParticipantInfo.GetHashCode();
    if (brokerInfo_ != null) hash ^= BrokerInfo.GetHashCode();
    if (clearingInfo_ != null) hash ^= ClearingInfo.GetHashCode();
    if (OrderType != global::Com.Vellanex.Welsalio.Proto.OrderType.Limit) hash ^= OrderType.GetHashCode();
    if (OrderAppType != global::Com.Vellanex.Welsalio.Proto.OrderAppType.Pao) hash ^= OrderAppType.GetHashCode();
    if (TradingSilo != global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo.GlobalSilo) hash ^= TradingSilo.GetHashCode();
    if (timeInForce_ != null) hash ^= TimeInForce.GetHashCode();
    if (CreationDate != 0L) hash ^= CreationDate.GetHashCode();
    if (cumulativeFilledQuantity_ != null) hash ^= CumulativeFilledQuantity.GetHashCode();
    if (TraderId.Length != 0) hash ^= TraderId.GetHashCode();
    if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) hash ^= StopPrice.GetHashCode();
    if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) hash ^= MaxShowQuantity.GetHashCode();
    if (maybeMemoCase_ == MaybeMemoOneofCase.Memo) hash ^= Memo.GetHashCode();
    if (maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey) hash ^= ComplianceKey.GetHashCode();
    if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) hash ^= StpfId.GetHashCode();
    if (maybeStpfInstructionCase_ == MaybeStpfInstructionOneofCase.StpfInstruction) hash ^= StpfInstruction.GetHashCode();
    if (IsSmartOrder != false) hash ^= IsSmartOrder.GetHashCode();
    // XORs in each case number (0 or the field number), so a oneof set to its default still
    // changes the hash. With only ComplianceKey set to 0, the hash is 1 ^ 0 ^ 15 = 14.
    hash ^= (int) maybeStopPriceCase_;
    hash ^= (int) maybeMaxShowQuantityCase_;
    hash ^= (int) maybeMemoCase_;
    hash ^= (int) maybeComplianceKeyCase_;
    hash ^= (int) maybeStpfIdCase_;
    hash ^= (int) maybeStpfInstructionCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Produces JSON text for diagnostics rather than the binary wire format.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // Each raw tag byte is the field number times 8 plus the wire type. Here 10 = 1*8 + 2 marks a
    // length-delimited nested message, and WriteMessage writes its length before its bytes.
    if (participantInfo_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(ParticipantInfo);
    }
    if (brokerInfo_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(BrokerInfo);
    }
    if (clearingInfo_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(ClearingInfo);
    }
    if (OrderType != global::Com.Vellanex.Welsalio.Proto.OrderType.Limit) {
      // 32 = 4*8 + 0, the varint wire type used for enums, int64 and bool.
      output.WriteRawTag(32);
      output.WriteEnum((int) OrderType);
    }
    if (OrderAppType != global::Com.Vellanex.Welsalio.Proto.OrderAppType.Pao) {
      output.WriteRawTag(40);
      output.WriteEnum((int) OrderAppType);
    }
    if (TradingSilo != global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo.GlobalSilo) {
      output.WriteRawTag(48);
      output.WriteEnum((int) TradingSilo);
    }
    if (timeInForce_ != null) {
      // 58 = 7*8 + 2. The nested TimeInForce is written with a length prefix like the other
      // messages.
      output.WriteRawTag(58);
      output.WriteMessage(TimeInForce);
    }
    if (CreationDate != 0L) {
      output.WriteRawTag(64);
      output.WriteInt64(CreationDate);
    }
    if (cumulativeFilledQuantity_ != null) {
      output.WriteRawTag(74);
      output.WriteMessage(CumulativeFilledQuantity);
    }
    if (TraderId.Length != 0) {
      // 82 = 10*8 + 2. Strings are written as a length prefix followed by the UTF-8 bytes.
      output.WriteRawTag(82);
      output.WriteString(TraderId);
    }
    if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) {
      output.WriteRawTag(90);
      output.WriteMessage(StopPrice);
    }
    if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) {
      output.WriteRawTag(106);
      output.WriteMessage(MaxShowQuantity);
    }
    if (maybeMemoCase_ == MaybeMemoOneofCase.Memo) {
      // 114 = 14*8 + 2. This is written whenever the case is set, even for an empty memo.
      output.WriteRawTag(114);
      output.WriteString(Memo);
    }
    if (maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey) {
      output.WriteRawTag(120);
      output.WriteInt64(ComplianceKey);
    }
    if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) {
      // Field numbers 16 and above need a two-byte tag. Here 16*8 + 0 = 128 is encoded as a
      // varint, giving the bytes 128 and 1.
      output.WriteRawTag(128, 1);
      output.WriteInt64(StpfId);
    }
    if (maybeStpfInstructionCase_ == MaybeStpfInstructionOneofCase.StpfInstruction) {
      // 17*8 + 0 = 136 is encoded as the varint bytes 136 and 1.
      output.WriteRawTag(136, 1);
      output.WriteEnum((int) StpfInstruction);
    }
    if (IsSmartOrder != false) {
      // 18*8 + 0 = 144 is encoded as the varint bytes 144 and 1.
      output.WriteRawTag(144, 1);
      output.WriteBool(IsSmartOrder);
    }
    if (_unknownFields != null) {
      // Unrecognized fields go last, in the form they were read.
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Must follow exactly the same conditions as WriteTo. Any field added to one method and not
    // the other makes the predicted size disagree with the bytes written.
    int size = 0;
    if (participantInfo_ != null) {
      // One tag byte plus ComputeMessageSize, which counts the length prefix and the body. An
      // empty nested message costs 1 + 1 = 2 bytes.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ParticipantInfo);
    }
    if (brokerInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BrokerInfo);
    }
    if (clearingInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClearingInfo);
    }
    if (OrderType != global::Com.Vellanex.Welsalio.Proto.OrderType.Limit) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) OrderType);
    }
    if (OrderAppType != global::Com.Vellanex.Welsalio.Proto.OrderAppType.Pao) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) OrderAppType);
    }
    if (TradingSilo != global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo.GlobalSilo) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) TradingSilo);
    }
    if (timeInForce_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TimeInForce);
    }
    if (CreationDate != 0L) {
      // Example: CreationDate 1 costs 1 + 1 = 2 bytes, and 300 costs 1 + 2 = 3, because 300 needs
      // two varint bytes.
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(CreationDate);
    }
    if (cumulativeFilledQuantity_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CumulativeFilledQuantity);
    }
    if (TraderId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(TraderId);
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
      // The 2 matches the two tag bytes written for field 16.
      size += 2 + pb::CodedOutputStream.ComputeInt64Size(StpfId);
    }
    if (maybeStpfInstructionCase_ == MaybeStpfInstructionOneofCase.StpfInstruction) {
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) StpfInstruction);
    }
    if (IsSmartOrder != false) {
      // Two tag bytes plus one byte for the bool value true, so 3 in total.
      size += 2 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(PrivateOrderInfo other) {
    // A null source is ignored and leaves this message unchanged.
    if (other == null) {
      return;
    }
    // Nested messages merge recursively instead of being replaced. An empty instance is created
    // first when absent, so this message never shares the source's nested object.
    if (other.participantInfo_ != null) {
      if (participantInfo_ == null) {
        ParticipantInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
      }
      ParticipantInfo.MergeFrom(other.ParticipantInfo);
    }
    if (other.brokerInfo_ != null) {
      if (brokerInfo_ == null) {
        BrokerInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
      }
      BrokerInfo.MergeFrom(other.BrokerInfo);
    }
    if (other.clearingInfo_ != null) {
      if (clearingInfo_ == null) {
        ClearingInfo = new global::Com.Vellanex.Welsalio.Proto.ClearingInfo();
      }
      ClearingInfo.MergeFrom(other.ClearingInfo);
    }
    // Scalars are copied only when the source differs from its starting value. A merge can
    // therefore never reset a field to Limit, 0, "" or false.
    if (other.OrderType != global::Com.Vellanex.Welsalio.Proto.OrderType.Limit) {
      OrderType = other.OrderType;
    }
    if (other.OrderAppType != global::Com.Vellanex.Welsalio.Proto.OrderAppType.Pao) {
      OrderAppType = other.OrderAppType;
    }
    if (other.TradingSilo != global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo.GlobalSilo) {
      TradingSilo = other.TradingSilo;
    }
    if (other.timeInForce_ != null) {
      if (timeInForce_ == null) {
        TimeInForce = new global::Com.Vellanex.Welsalio.Proto.TimeInForce();
      }
      TimeInForce.MergeFrom(other.TimeInForce);
    }
    if (other.CreationDate != 0L) {
      CreationDate = other.CreationDate;
    }
    if (other.cumulativeFilledQuantity_ != null) {
      if (cumulativeFilledQuantity_ == null) {
        CumulativeFilledQuantity = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
      }
      CumulativeFilledQuantity.MergeFrom(other.CumulativeFilledQuantity);
    }
    if (other.TraderId.Length != 0) {
      TraderId = other.TraderId;
    }
    if (other.IsSmartOrder != false) {
      IsSmartOrder = other.IsSmartOrder;
    }
    // A present StopPrice merges into any existing one field by field. The other oneofs below are
    // overwritten whenever the source has them set, even to a default: a source ComplianceKey set
    // to 0 replaces a local 42 with 0.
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
    // Adds the source's unrecognized fields to this message's set.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop. Each case consumes exactly one
    // value for its tag.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // A tag with no case is not dropped. Its value is kept and later written back by
          // WriteTo.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        // When the field is already present, the new bytes merge into it. Two occurrences of field
        // 1 in the input therefore combine rather than the last one winning.
        case 10: {
          if (participantInfo_ == null) {
            ParticipantInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
          }
          input.ReadMessage(ParticipantInfo);
          break;
        }
        case 18: {
          if (brokerInfo_ == null) {
            BrokerInfo = new global::Com.Vellanex.Welsalio.Proto.UserInfo();
          }
          input.ReadMessage(BrokerInfo);
          break;
        }
        case 26: {
          if (clearingInfo_ == null) {
            ClearingInfo = new global::Com.Vellanex.Welsalio.Proto.ClearingInfo();
          }
          input.ReadMessage(ClearingInfo);
          break;
        }
        case 32: {
          // The number read is cast to the enum without a range check. A number with no named
          // member is kept as is.
          OrderType = (global::Com.Vellanex.Welsalio.Proto.OrderType) input.ReadEnum();
          break;
        }
        case 40: {
          OrderAppType = (global::Com.Vellanex.Welsalio.Proto.OrderAppType) input.ReadEnum();
          break;
        }
        case 48: {
          TradingSilo = (global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo) input.ReadEnum();
          break;
        }
        case 58: {
          if (timeInForce_ == null) {
            TimeInForce = new global::Com.Vellanex.Welsalio.Proto.TimeInForce();
          }
          input.ReadMessage(TimeInForce);
          break;
        }
        case 64: {
          CreationDate = input.ReadInt64();
          break;
        }
        case 74: {
          if (cumulativeFilledQuantity_ == null) {
            CumulativeFilledQuantity = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          }
          input.ReadMessage(CumulativeFilledQuantity);
          break;
        }
        case 82: {
          TraderId = input.ReadString();
          break;
        }
        case 90: {
          // Builds a fresh value and seeds it with the current StopPrice when set, then reads over
          // it. Repeated occurrences merge this way, and the setter marks the case.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) {
            subBuilder.MergeFrom(StopPrice);
          }
          input.ReadMessage(subBuilder);
          StopPrice = subBuilder;
          break;
        }
        case 106: {
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) {
            subBuilder.MergeFrom(MaxShowQuantity);
          }
          input.ReadMessage(subBuilder);
          MaxShowQuantity = subBuilder;
          break;
        }
        case 114: {
          // Assigning through the setter marks the memo present even when the string read is
          // empty.
          Memo = input.ReadString();
          break;
        }
        case 120: {
          ComplianceKey = input.ReadInt64();
          break;
        }
        // 128 is the decoded tag value for field 16, matching the two bytes written by WriteTo.
        case 128: {
          StpfId = input.ReadInt64();
          break;
        }
        case 136: {
          // Stores the raw number from ReadEnum straight into the backing object and sets the
          // case, without going through the setter. The getter casts the number back to
          // StpfInstruction.
          maybeStpfInstruction_ = input.ReadEnum();
          maybeStpfInstructionCase_ = MaybeStpfInstructionOneofCase.StpfInstruction;
          break;
        }
        case 144: {
          // Any bool read here replaces the current value, including false, unlike
          // MergeFrom(PrivateOrderInfo), which ignores false.
          IsSmartOrder = input.ReadBool();
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
