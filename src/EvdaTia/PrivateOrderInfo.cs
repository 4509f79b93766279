/*
 * Defines PrivateOrderInfo, a mutable protocol buffers message with 22 fields, and its binary
 * encoding, merging, cloning and value equality on top of Google.Protobuf. Twelve fields follow
 * plain proto3 rules: a null message, or a zero, false or zero-valued enum, counts as absent and
 * is not written. The other ten are each wrapped in a single-member oneof whose case enum records
 * presence, so a set empty string or zero is still written. Writing runs WriteTo and then
 * InternalWriteTo, whose byte count must match CalculateSize; parsing runs
 * MergeFrom(CodedInputStream) and then InternalMergeFrom, which dispatches on each tag.
 * Unrecognised tags are kept in _unknownFields and carried through clone, merge, equality, hashing
 * and output.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  #region Messages
  /// <summary>
  /// Every oneof-backed member uses the same pair of fields: an object slot for the value and a
  /// case field for presence. Getters check the case before casting the slot, and the write, size,
  /// hash and merge code test the case rather than the value.
  /// </summary>
  public sealed class PrivateOrderInfo : pb::IMessage<PrivateOrderInfo>, pb::IBufferMessage {
    /// <summary>
    /// Shared parser whose factory produces an empty PrivateOrderInfo for each parse, so the parsed
    /// bytes are merged into a fresh instance and nothing carries over from an earlier message.
    /// </summary>
    private static readonly pb::MessageParser<PrivateOrderInfo> _parser = new pb::MessageParser<PrivateOrderInfo>(() => new PrivateOrderInfo());
    /// <summary>
    /// Holds fields read with tags this class does not recognise. It stays null until
    /// InternalMergeFrom meets such a tag, or a clone or merge brings some in, and the code below
    /// treats null as having no unknown fields.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<PrivateOrderInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is taken by position from the containing file's message list, so this index
      // must match where the message sits in that list; reflection users such as JsonFormatter in
      // ToString depend on it.
      get { return global::EvdaTia.MarketDataPrivateReflection.Descriptor.MessageTypes[21]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit interface member, so code that holds only an IMessage still reaches the same
      // static descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateOrderInfo() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateOrderInfo(PrivateOrderInfo other) : this() {
      // A null nested message stays null, so the copy keeps the source's absent state, and that
      // state decides whether the field is written at all.
      participantInfo_ = other.participantInfo_ != null ? other.participantInfo_.Clone() : null;
      clearingInfo_ = other.clearingInfo_ != null ? other.clearingInfo_.Clone() : null;
      orderType_ = other.orderType_;
      orderAppType_ = other.orderAppType_;
      timeInForce_ = other.timeInForce_ != null ? other.timeInForce_.Clone() : null;
      creationDate_ = other.creationDate_;
      cumulativeFilledQuantity_ = other.cumulativeFilledQuantity_ != null ? other.cumulativeFilledQuantity_.Clone() : null;
      stpfInstruction_ = other.stpfInstruction_;
      isSmartOrder_ = other.isSmartOrder_;
      isGAL_ = other.isGAL_;
      isStopElected_ = other.isStopElected_;
      toOpenToCloseIndicator_ = other.toOpenToCloseIndicator_;
      // Oneof members go through their public setters, which store the value and set the case in
      // one step. When the source case is None, no switch arm matches and the copy keeps its
      // default None, so absence is copied without an extra branch.
      switch (other.MaybeBrokerInfoCase) {
        case MaybeBrokerInfoOneofCase.BrokerInfo:
          BrokerInfo = other.BrokerInfo.Clone();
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
          // Memo is read only after its case has been checked, so it is the stored string. The
          // setter then marks the copy's case as Memo even when that string is empty.
          Memo = other.Memo;
          break;
      }

      switch (other.MaybeComplianceKeyCase) {
        case MaybeComplianceKeyOneofCase.ComplianceKey:
          // The long is unboxed from the source and boxed again by the setter, so the two
          // instances hold separate boxed objects.
          ComplianceKey = other.ComplianceKey;
          break;
      }

      switch (other.MaybeStpfIdCase) {
        case MaybeStpfIdOneofCase.StpfId:
          StpfId = other.StpfId.Clone();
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

      switch (other.MaybeEndexOrderInfoCase) {
        case MaybeEndexOrderInfoOneofCase.EndexOrderInfo:
          EndexOrderInfo = other.EndexOrderInfo.Clone();
          break;
      }

      switch (other.MaybeSmartOrderInfoCase) {
        case MaybeSmartOrderInfoOneofCase.SmartOrderInfo:
          SmartOrderInfo = other.SmartOrderInfo.Clone();
          break;
      }

      // Unknown fields are cloned too, so a copy of a message parsed from input with unrecognised
      // tags writes the same extra bytes as its source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateOrderInfo Clone() {
      return new PrivateOrderInfo(this);
    }

    /// <summary>Field number for the "ParticipantInfo" field.</summary>
    public const int ParticipantInfoFieldNumber = 1;
    /// <summary>
    /// Plain message field, where null means absent. The write, size and hash code test this
    /// backing field directly, and the setter accepts null to clear it.
    /// </summary>
    private global::EvdaTia.UserInfo participantInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.UserInfo ParticipantInfo {
      get { return participantInfo_; }
      set {
        participantInfo_ = value;
      }
    }

    /// <summary>Field number for the "BrokerInfo" field.</summary>
    public const int BrokerInfoFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.UserInfo BrokerInfo {
      // Reads the shared oneof slot and returns null unless the case is BrokerInfo. Assigning null
      // stores null and resets the case to None, so the field drops from output and
      // MaybeBrokerInfoCase reports None.
      get { return maybeBrokerInfoCase_ == MaybeBrokerInfoOneofCase.BrokerInfo ? (global::EvdaTia.UserInfo) maybeBrokerInfo_ : null; }
      set {
        maybeBrokerInfo_ = value;
        maybeBrokerInfoCase_ = value == null ? MaybeBrokerInfoOneofCase.None : MaybeBrokerInfoOneofCase.BrokerInfo;
      }
    }

    /// <summary>Field number for the "ClearingInfo" field.</summary>
    public const int ClearingInfoFieldNumber = 3;
    private global::EvdaTia.ClearingInfo clearingInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ClearingInfo ClearingInfo {
      get { return clearingInfo_; }
      set {
        clearingInfo_ = value;
      }
    }

    /// <summary>Field number for the "OrderType" field.</summary>
    public const int OrderTypeFieldNumber = 4;
    /// <summary>
    /// Enum with default 0. The zero value is treated as absent everywhere below, so after a round
    /// trip, explicitly assigning the zero member looks the same as never setting it.
    /// </summary>
    private global::EvdaTia.OrderType orderType_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.OrderType OrderType {
      get { return orderType_; }
      set {
        orderType_ = value;
      }
    }

    /// <summary>Field number for the "OrderAppType" field.</summary>
    public const int OrderAppTypeFieldNumber = 5;
    private global::EvdaTia.OrderAppType orderAppType_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.OrderAppType OrderAppType {
      get { return orderAppType_; }
      set {
        orderAppType_ = value;
      }
    }

    /// <summary>Field number for the "TimeInForce" field.</summary>
    public const int TimeInForceFieldNumber = 6;
    /// <summary>
    /// Nested message field: absent while null, merged field by field in MergeFrom, and cloned in
    /// the copy constructor.
    /// </summary>
    private global::EvdaTia.TimeInForce timeInForce_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.TimeInForce TimeInForce {
      get { return timeInForce_; }
      set {
        timeInForce_ = value;
      }
    }

    /// <summary>Field number for the "CreationDate" field.</summary>
    public const int CreationDateFieldNumber = 7;
    /// <summary>
    /// Compared with 0L in the write, size, hash and merge steps. CreationDate = 0 is skipped on
    /// output, and MergeFrom will not copy a 0 over a nonzero value.
    /// </summary>
    private long creationDate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long CreationDate {
      get { return creationDate_; }
      set {
        creationDate_ = value;
      }
    }

    /// <summary>Field number for the "CumulativeFilledQuantity" field.</summary>
    public const int CumulativeFilledQuantityFieldNumber = 8;
    /// <summary>
    /// DecimalValue is a message type, so this field follows the null-means-absent rule and is
    /// merged recursively rather than replaced.
    /// </summary>
    private global::Ice.Common.DecimalValue cumulativeFilledQuantity_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue CumulativeFilledQuantity {
      get { return cumulativeFilledQuantity_; }
      set {
        cumulativeFilledQuantity_ = value;
      }
    }

    /// <summary>Field number for the "StopPrice" field.</summary>
    public const int StopPriceFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue StopPrice {
      // Same oneof shape as BrokerInfo, typed DecimalValue. A null result means MaybeStopPriceCase
      // is None, which is how a missing StopPrice is told apart from one that is present and holds
      // zero.
      get { return maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice ? (global::Ice.Common.DecimalValue) maybeStopPrice_ : null; }
      set {
        maybeStopPrice_ = value;
        maybeStopPriceCase_ = value == null ? MaybeStopPriceOneofCase.None : MaybeStopPriceOneofCase.StopPrice;
      }
    }

    /// <summary>Field number for the "MaxShowQuantity" field.</summary>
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

    /// <summary>Field number for the "Memo" field.</summary>
    public const int MemoFieldNumber = 11;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Memo {
      // Reads as the empty string when unset, so callers must check MaybeMemoCase to tell no memo
      // from an empty memo.
      get { return maybeMemoCase_ == MaybeMemoOneofCase.Memo ? (string) maybeMemo_ : ""; }
      set {
        // CheckNotNull throws ArgumentNullException for null, so Memo can only be cleared with
        // ClearMaybeMemo. Setting the empty string still marks the case as Memo, and
        // InternalWriteTo then emits tag 90 and a zero length byte, two bytes in all.
        maybeMemo_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        maybeMemoCase_ = MaybeMemoOneofCase.Memo;
      }
    }

    /// <summary>Field number for the "ComplianceKey" field.</summary>
    public const int ComplianceKeyFieldNumber = 12;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long ComplianceKey {
      // Reads 0L when unset, and the boxed slot is unboxed only while the case is ComplianceKey.
      // Assigning 0 still sets the case, so the value is written as tag byte 96 plus a one-byte
      // varint 0, and CalculateSize adds 1 + 1 = 2.
      get { return maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey ? (long) maybeComplianceKey_ : 0L; }
      set {
        maybeComplianceKey_ = value;
        maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.ComplianceKey;
      }
    }

    /// <summary>Field number for the "StpfId" field.</summary>
    public const int StpfIdFieldNumber = 13;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.StpfId StpfId {
      // Same rules as the other message-typed oneof members: null when unset, and assigning null
      // resets the case to None.
      get { return maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId ? (global::EvdaTia.StpfId) maybeStpfId_ : null; }
      set {
        maybeStpfId_ = value;
        maybeStpfIdCase_ = value == null ? MaybeStpfIdOneofCase.None : MaybeStpfIdOneofCase.StpfId;
      }
    }

    /// <summary>Field number for the "StpfInstruction" field.</summary>
    public const int StpfInstructionFieldNumber = 14;
    private global::EvdaTia.StpfInstruction stpfInstruction_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.StpfInstruction StpfInstruction {
      get { return stpfInstruction_; }
      set {
        stpfInstruction_ = value;
      }
    }

    /// <summary>Field number for the "IsSmartOrder" field.</summary>
    public const int IsSmartOrderFieldNumber = 15;
    private bool isSmartOrder_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsSmartOrder {
      get { return isSmartOrder_; }
      set {
        isSmartOrder_ = value;
      }
    }

    /// <summary>Field number for the "IsGAL" field.</summary>
    public const int IsGALFieldNumber = 16;
    private bool isGAL_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsGAL {
      get { return isGAL_; }
      set {
        isGAL_ = value;
      }
    }

    /// <summary>Field number for the "IsStopElected" field.</summary>
    public const int IsStopElectedFieldNumber = 17;
    private bool isStopElected_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsStopElected {
      get { return isStopElected_; }
      set {
        isStopElected_ = value;
      }
    }

    /// <summary>Field number for the "RateIdentifier" field.</summary>
    public const int RateIdentifierFieldNumber = 18;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string RateIdentifier {
      // Same rules as Memo: empty when unset, null rejected, and an empty string still counts as
      // present. Field 18 needs a two-byte tag, so a set empty RateIdentifier costs three bytes:
      // 146, 1 and a zero length.
      get { return maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier ? (string) maybeRateIdentifier_ : ""; }
      set {
        maybeRateIdentifier_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        maybeRateIdentifierCase_ = MaybeRateIdentifierOneofCase.RateIdentifier;
      }
    }

    /// <summary>Field number for the "GiveUpInfo" field.</summary>
    public const int GiveUpInfoFieldNumber = 19;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.GiveUpInfo GiveUpInfo {
      get { return maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo ? (global::EvdaTia.GiveUpInfo) maybeGiveUpInfo_ : null; }
      set {
        maybeGiveUpInfo_ = value;
        maybeGiveUpInfoCase_ = value == null ? MaybeGiveUpInfoOneofCase.None : MaybeGiveUpInfoOneofCase.GiveUpInfo;
      }
    }

    /// <summary>Field number for the "EndexOrderInfo" field.</summary>
    public const int EndexOrderInfoFieldNumber = 20;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.EndexOrderInfo EndexOrderInfo {
      get { return maybeEndexOrderInfoCase_ == MaybeEndexOrderInfoOneofCase.EndexOrderInfo ? (global::EvdaTia.EndexOrderInfo) maybeEndexOrderInfo_ : null; }
      set {
        maybeEndexOrderInfo_ = value;
        maybeEndexOrderInfoCase_ = value == null ? MaybeEndexOrderInfoOneofCase.None : MaybeEndexOrderInfoOneofCase.EndexOrderInfo;
      }
    }

    /// <summary>Field number for the "ToOpenToCloseIndicator" field.</summary>
    public const int ToOpenToCloseIndicatorFieldNumber = 21;
    /// <summary>
    /// Field 21 enum. Its tag 21 &lt;&lt; 3 = 168 is written as the two bytes 168 and 1, and the
    /// zero value is not written.
    /// </summary>
    private global::EvdaTia.ToOpenToCloseIndicator toOpenToCloseIndicator_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ToOpenToCloseIndicator ToOpenToCloseIndicator {
      get { return toOpenToCloseIndicator_; }
      set {
        toOpenToCloseIndicator_ = value;
      }
    }

    /// <summary>Field number for the "SmartOrderInfo" field.</summary>
    public const int SmartOrderInfoFieldNumber = 22;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.SmartOrderInfo SmartOrderInfo {
      get { return maybeSmartOrderInfoCase_ == MaybeSmartOrderInfoOneofCase.SmartOrderInfo ? (global::EvdaTia.SmartOrderInfo) maybeSmartOrderInfo_ : null; }
      set {
        maybeSmartOrderInfo_ = value;
        maybeSmartOrderInfoCase_ = value == null ? MaybeSmartOrderInfoOneofCase.None : MaybeSmartOrderInfoOneofCase.SmartOrderInfo;
      }
    }

    /// <summary>
    /// Untyped slot behind the BrokerInfo property. It holds a UserInfo or null and only counts
    /// while maybeBrokerInfoCase_ is BrokerInfo.
    /// </summary>
    private object maybeBrokerInfo_;
    /// <summary>Enum of possible cases for the "MaybeBrokerInfo" oneof.</summary>
    public enum MaybeBrokerInfoOneofCase {
      /// <summary>
      /// None is 0, so a new instance starts with the member unset. The other value equals the
      /// field number, 2 here, and GetHashCode XORs that number in when the case is set.
      /// </summary>
      None = 0,
      BrokerInfo = 2,
    }
    /// <summary>
    /// Starts at None, so a fresh message reports BrokerInfo as absent and its getter returns null.
    /// </summary>
    private MaybeBrokerInfoOneofCase maybeBrokerInfoCase_ = MaybeBrokerInfoOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeBrokerInfoOneofCase MaybeBrokerInfoCase {
      get { return maybeBrokerInfoCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeBrokerInfo() {
      // Case and slot are reset together, so the instance matches one that was never set and no
      // longer refers to the old UserInfo.
      maybeBrokerInfoCase_ = MaybeBrokerInfoOneofCase.None;
      maybeBrokerInfo_ = null;
    }

    private object maybeStopPrice_;
    /// <summary>Enum of possible cases for the "MaybeStopPrice" oneof.</summary>
    public enum MaybeStopPriceOneofCase {
      None = 0,
      /// <summary>
      /// StopPrice is 9, equal to StopPriceFieldNumber, as with every non-None case value in these
      /// enums.
      /// </summary>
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
      // Same effect as assigning null to StopPrice.
      maybeStopPriceCase_ = MaybeStopPriceOneofCase.None;
      maybeStopPrice_ = null;
    }

    private object maybeMaxShowQuantity_;
    /// <summary>Enum of possible cases for the "MaybeMaxShowQuantity" oneof.</summary>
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
    /// <summary>Enum of possible cases for the "MaybeMemo" oneof.</summary>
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
      // The only way to mark Memo absent again, because its setter rejects null.
      maybeMemoCase_ = MaybeMemoOneofCase.None;
      maybeMemo_ = null;
    }

    private object maybeComplianceKey_;
    /// <summary>Enum of possible cases for the "MaybeComplianceKey" oneof.</summary>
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
      // Setting the boxed slot to null is harmless, because ComplianceKey unboxes only while the
      // case is ComplianceKey. After this call it reads 0L.
      maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.None;
      maybeComplianceKey_ = null;
    }

    private object maybeStpfId_;
    /// <summary>Enum of possible cases for the "MaybeStpfId" oneof.</summary>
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

    private object maybeRateIdentifier_;
    /// <summary>Enum of possible cases for the "MaybeRateIdentifier" oneof.</summary>
    public enum MaybeRateIdentifierOneofCase {
      None = 0,
      RateIdentifier = 18,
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
      // The only way back to absent for RateIdentifier, because, as with Memo, its setter rejects
      // null.
      maybeRateIdentifierCase_ = MaybeRateIdentifierOneofCase.None;
      maybeRateIdentifier_ = null;
    }

    private object maybeGiveUpInfo_;
    /// <summary>Enum of possible cases for the "MaybeGiveUpInfo" oneof.</summary>
    public enum MaybeGiveUpInfoOneofCase {
      None = 0,
      GiveUpInfo = 19,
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
      // Same effect as assigning null to GiveUpInfo.
      maybeGiveUpInfoCase_ = MaybeGiveUpInfoOneofCase.None;
      maybeGiveUpInfo_ = null;
    }

    private object maybeEndexOrderInfo_;
    /// <summary>Enum of possible cases for the "MaybeEndexOrderInfo" oneof.</summary>
    public enum MaybeEndexOrderInfoOneofCase {
      None = 0,
      EndexOrderInfo = 20,
    }
    private MaybeEndexOrderInfoOneofCase maybeEndexOrderInfoCase_ = MaybeEndexOrderInfoOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeEndexOrderInfoOneofCase MaybeEndexOrderInfoCase {
      get { return maybeEndexOrderInfoCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeEndexOrderInfo() {
      maybeEndexOrderInfoCase_ = MaybeEndexOrderInfoOneofCase.None;
      maybeEndexOrderInfo_ = null;
    }

    private object maybeSmartOrderInfo_;
    /// <summary>Enum of possible cases for the "MaybeSmartOrderInfo" oneof.</summary>
    public enum MaybeSmartOrderInfoOneofCase {
      None = 0,
      SmartOrderInfo = 22,
    }
    private MaybeSmartOrderInfoOneofCase maybeSmartOrderInfoCase_ = MaybeSmartOrderInfoOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeSmartOrderInfoOneofCase MaybeSmartOrderInfoCase {
      get { return maybeSmartOrderInfoCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeSmartOrderInfo() {
      maybeSmartOrderInfoCase_ = MaybeSmartOrderInfoOneofCase.None;
      maybeSmartOrderInfo_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast turns an object of any other type into null, and the typed overload answers
      // that with false.
      return Equals(other as PrivateOrderInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(PrivateOrderInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Fast path: an instance always equals itself, so the field checks are skipped.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares through the public getters, so an unset oneof member compares as null, the empty
      // string or 0. object.Equals treats two nulls as equal and otherwise uses the nested
      // message's own Equals.
      if (!object.Equals(ParticipantInfo, other.ParticipantInfo)) return false;
      if (!object.Equals(BrokerInfo, other.BrokerInfo)) return false;
      if (!object.Equals(ClearingInfo, other.ClearingInfo)) return false;
      if (OrderType != other.OrderType) return false;
      if (OrderAppType != other.OrderAppType) return false;
      if (!object.Equals(TimeInForce, other.TimeInForce)) return false;
      if (CreationDate != other.CreationDate) return false;
      if (!object.Equals(CumulativeFilledQuantity, other.CumulativeFilledQuantity)) return false;
      if (!object.Equals(StopPrice, other.StopPrice)) return false;
      if (!object.Equals(MaxShowQuantity, other.MaxShowQuantity)) return false;
      if (Memo != other.Memo) return false;
      if (ComplianceKey != other.ComplianceKey) return false;
      if (!object.Equals(StpfId, other.StpfId)) return false;
      if (StpfInstruction != other.StpfInstruction) return false;
      if (IsSmartOrder != other.IsSmartOrder) return false;
      if (IsGAL != other.IsGAL) return false;
      if (IsStopElected != other.IsStopElected) return false;
      if (RateIdentifier != other.RateIdentifier) return false;
      if (!object.Equals(GiveUpInfo, other.GiveUpInfo)) return false;
      if (!object.Equals(EndexOrderInfo, other.EndexOrderInfo)) return false;
      if (ToOpenToCloseIndicator != other.ToOpenToCloseIndicator) return false;
      if (!object.Equals(SmartOrderInfo, other.SmartOrderInfo)) return false;
      // The case checks separate an unset member from a set one that holds the default, which the
      // getter comparisons above cannot do.
      if (MaybeBrokerInfoCase != other.MaybeBrokerInfoCase) return false;
      if (MaybeStopPriceCase != other.MaybeStopPriceCase) return false;
      if (MaybeMaxShowQuantityCase != other.MaybeMaxShowQuantityCase) return false;
      // With Memo unset on one side and set to the empty string on the other, both getters return
      // the empty string, so only this comparison, Memo (11) against None (0), finds the
      // difference.
      if (MaybeMemoCase != other.MaybeMemoCase) return false;
      if (MaybeComplianceKeyCase != other.MaybeComplianceKeyCase) return false;
      if (MaybeStpfIdCase != other.MaybeStpfIdCase) return false;
      if (MaybeRateIdentifierCase != other.MaybeRateIdentifierCase) return false;
      if (MaybeGiveUpInfoCase != other.MaybeGiveUpInfoCase) return false;
      if (MaybeEndexOrderInfoCase != other.MaybeEndexOrderInfoCase) return false;
      if (MaybeSmartOrderInfoCase != other.MaybeSmartOrderInfoCase) return false;
      // Unknown fields count too, so two messages with the same known fields but different
      // unrecognised bytes are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // XORs together the hashes of the present fields, using the same presence tests as
      // InternalWriteTo, so equal messages hash alike. Example: with only ComplianceKey set to 0,
      // the hash starts at 1, 0L.GetHashCode() is 0 so it stays 1, then the case value 12 gives 1
      // ^ 12 = 13.
      int hash = 1;
      if (participantInfo_ != null) hash ^= ParticipantInfo.GetHashCode();
      if (maybeBrokerInfoCase_ == MaybeBrokerInfoOneofCase.BrokerInfo) hash ^= BrokerInfo.GetHashCode();
      if (clearingInfo_ != null) hash ^= ClearingInfo.GetHashCode();
      if (OrderType != 0) hash ^= OrderType.GetHashCode();
      if (OrderAppType != 0) hash ^= OrderAppType.GetHashCode();
      if (timeInForce_ != null) hash ^= TimeInForce.GetHashCode();
      if (CreationDate != 0L) hash ^= CreationDate.GetHashCode();
      if (cumulativeFilledQuantity_ != null) hash ^= CumulativeFilledQuantity.GetHashCode();
      if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) hash ^= StopPrice.GetHashCode();
      if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) hash ^= MaxShowQuantity.GetHashCode();
      if (maybeMemoCase_ == MaybeMemoOneofCase.Memo) hash ^= Memo.GetHashCode();
      if (maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey) hash ^= ComplianceKey.GetHashCode();
      if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) hash ^= StpfId.GetHashCode();
      if (StpfInstruction != 0) hash ^= StpfInstruction.GetHashCode();
      if (IsSmartOrder != false) hash ^= IsSmartOrder.GetHashCode();
      if (IsGAL != false) hash ^= IsGAL.GetHashCode();
      if (IsStopElected != false) hash ^= IsStopElected.GetHashCode();
      if (maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier) hash ^= RateIdentifier.GetHashCode();
      if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) hash ^= GiveUpInfo.GetHashCode();
      if (maybeEndexOrderInfoCase_ == MaybeEndexOrderInfoOneofCase.EndexOrderInfo) hash ^= EndexOrderInfo.GetHashCode();
      if (ToOpenToCloseIndicator != 0) hash ^= ToOpenToCloseIndicator.GetHashCode();
      if (maybeSmartOrderInfoCase_ == MaybeSmartOrderInfoOneofCase.SmartOrderInfo) hash ^= SmartOrderInfo.GetHashCode();
      // Each oneof case is mixed in as its int value (its field number, or 0 for None), so a set
      // member that holds the default still changes the hash.
      hash ^= (int) maybeBrokerInfoCase_;
      hash ^= (int) maybeStopPriceCase_;
      hash ^= (int) maybeMaxShowQuantityCase_;
      hash ^= (int) maybeMemoCase_;
      hash ^= (int) maybeComplianceKeyCase_;
      hash ^= (int) maybeStpfIdCase_;
      hash ^= (int) maybeRateIdentifierCase_;
      hash ^= (int) maybeGiveUpInfoCase_;
      hash ^= (int) maybeEndexOrderInfoCase_;
      hash ^= (int) maybeSmartOrderInfoCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON text for logs and debugging, not the binary wire form.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls InternalWriteTo below with a WriteContext over the stream. Only this
      // message's fields are written, with no outer length prefix.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in ascending field-number order, each as a tag and then a value, where
      // a tag is fieldNumber << 3 | wireType. ParticipantInfo is field 1 and length-delimited
      // (type 2), so its tag is 1 << 3 | 2 = 10, and WriteMessage puts the nested length before
      // the nested bytes.
      if (participantInfo_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(ParticipantInfo);
      }
      // Oneof members are written when their case is set, not when their value is non-default, so
      // a present ComplianceKey or Memo is written even when it holds 0 or the empty string.
      if (maybeBrokerInfoCase_ == MaybeBrokerInfoOneofCase.BrokerInfo) {
        output.WriteRawTag(18);
        output.WriteMessage(BrokerInfo);
      }
      if (clearingInfo_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(ClearingInfo);
      }
      // Enums use varint wire type 0. OrderType is field 4, so its tag is 4 << 3 | 0 = 32, and the
      // value 0 never reaches the wire.
      if (OrderType != 0) {
        output.WriteRawTag(32);
        output.WriteEnum((int) OrderType);
      }
      if (OrderAppType != 0) {
        output.WriteRawTag(40);
        output.WriteEnum((int) OrderAppType);
      }
      if (timeInForce_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(TimeInForce);
      }
      // Field 7, varint: 7 << 3 = 56.
      if (CreationDate != 0L) {
        output.WriteRawTag(56);
        output.WriteInt64(CreationDate);
      }
      if (cumulativeFilledQuantity_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(CumulativeFilledQuantity);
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
        output.WriteRawTag(106);
        output.WriteMessage(StpfId);
      }
      if (StpfInstruction != 0) {
        output.WriteRawTag(112);
        output.WriteEnum((int) StpfInstruction);
      }
      // Field 15 is the last whose tag fits in one varint byte: 15 << 3 | 0 = 120.
      if (IsSmartOrder != false) {
        output.WriteRawTag(120);
        output.WriteBool(IsSmartOrder);
      }
      if (IsGAL != false) {
        // From field 16 on, the tag exceeds 127 and takes two varint bytes. 16 << 3 = 128 becomes
        // 128, 1: the low seven bits (0) with the continuation bit set, then 1. CalculateSize
        // counts 2 for these tags for the same reason.
        output.WriteRawTag(128, 1);
        output.WriteBool(IsGAL);
      }
      if (IsStopElected != false) {
        output.WriteRawTag(136, 1);
        output.WriteBool(IsStopElected);
      }
      if (maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier) {
        // Field 18, length-delimited: 18 << 3 | 2 = 146, split into the varint bytes 146 and 1.
        output.WriteRawTag(146, 1);
        output.WriteString(RateIdentifier);
      }
      if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(GiveUpInfo);
      }
      if (maybeEndexOrderInfoCase_ == MaybeEndexOrderInfoOneofCase.EndexOrderInfo) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(EndexOrderInfo);
      }
      if (ToOpenToCloseIndicator != 0) {
        output.WriteRawTag(168, 1);
        output.WriteEnum((int) ToOpenToCloseIndicator);
      }
      if (maybeSmartOrderInfoCase_ == MaybeSmartOrderInfoOneofCase.SmartOrderInfo) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(SmartOrderInfo);
      }
      // Unknown fields go last, after all known fields, whatever their position in the input they
      // were parsed from.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must return exactly the number of bytes InternalWriteTo produces, using the same presence
      // tests. Each term adds the tag length (1 for fields 1 to 15, 2 for 16 to 22) to the encoded
      // value. A present StopPrice whose body is 4 bytes counts 1 + (1 length byte + 4) = 6.
      int size = 0;
      if (participantInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ParticipantInfo);
      }
      if (maybeBrokerInfoCase_ == MaybeBrokerInfoOneofCase.BrokerInfo) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BrokerInfo);
      }
      if (clearingInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClearingInfo);
      }
      if (OrderType != 0) {
        // ComputeEnumSize sizes the int as a varint, so a negative enum value takes ten bytes, as
        // in the protobuf encoding of negative int32.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) OrderType);
      }
      if (OrderAppType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) OrderAppType);
      }
      if (timeInForce_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TimeInForce);
      }
      if (CreationDate != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(CreationDate);
      }
      if (cumulativeFilledQuantity_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(CumulativeFilledQuantity);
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
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StpfId);
      }
      if (StpfInstruction != 0) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) StpfInstruction);
      }
      if (IsSmartOrder != false) {
        // A true bool is one tag byte plus a one-byte varint 1.
        size += 1 + 1;
      }
      if (IsGAL != false) {
        // Two tag bytes for field 16 plus one value byte, three in all.
        size += 2 + 1;
      }
      if (IsStopElected != false) {
        size += 2 + 1;
      }
      if (maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier) {
        // ComputeStringSize covers the length prefix and the UTF-8 bytes, and the 2 is the tag for
        // field 18.
        size += 2 + pb::CodedOutputStream.ComputeStringSize(RateIdentifier);
      }
      if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GiveUpInfo);
      }
      if (maybeEndexOrderInfoCase_ == MaybeEndexOrderInfoOneofCase.EndexOrderInfo) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(EndexOrderInfo);
      }
      if (ToOpenToCloseIndicator != 0) {
        size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) ToOpenToCloseIndicator);
      }
      if (maybeSmartOrderInfoCase_ == MaybeSmartOrderInfoOneofCase.SmartOrderInfo) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SmartOrderInfo);
      }
      if (_unknownFields != null) {
        // Unknown fields add their own encoded size, matching what _unknownFields.WriteTo emits at
        // the end of InternalWriteTo.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(PrivateOrderInfo other) {
      // A null source is ignored rather than rejected.
      if (other == null) {
        return;
      }
      // Nested messages are merged recursively, creating an empty target first when this one is
      // absent, so values the source leaves unset inside ParticipantInfo are kept here.
      if (other.participantInfo_ != null) {
        if (participantInfo_ == null) {
          ParticipantInfo = new global::EvdaTia.UserInfo();
        }
        ParticipantInfo.MergeFrom(other.ParticipantInfo);
      }
      if (other.clearingInfo_ != null) {
        if (clearingInfo_ == null) {
          ClearingInfo = new global::EvdaTia.ClearingInfo();
        }
        ClearingInfo.MergeFrom(other.ClearingInfo);
      }
      // Scalars are copied only when the source holds a non-default value, so a merge can set
      // OrderType but never reset it to 0. If this has a nonzero OrderType and the source has 0,
      // this keeps its own.
      if (other.OrderType != 0) {
        OrderType = other.OrderType;
      }
      if (other.OrderAppType != 0) {
        OrderAppType = other.OrderAppType;
      }
      if (other.timeInForce_ != null) {
        if (timeInForce_ == null) {
          TimeInForce = new global::EvdaTia.TimeInForce();
        }
        TimeInForce.MergeFrom(other.TimeInForce);
      }
      if (other.CreationDate != 0L) {
        CreationDate = other.CreationDate;
      }
      if (other.cumulativeFilledQuantity_ != null) {
        if (cumulativeFilledQuantity_ == null) {
          CumulativeFilledQuantity = new global::Ice.Common.DecimalValue();
        }
        CumulativeFilledQuantity.MergeFrom(other.CumulativeFilledQuantity);
      }
      if (other.StpfInstruction != 0) {
        StpfInstruction = other.StpfInstruction;
      }
      // Same rule for bools: a false in the source never clears a true here.
      if (other.IsSmartOrder != false) {
        IsSmartOrder = other.IsSmartOrder;
      }
      if (other.IsGAL != false) {
        IsGAL = other.IsGAL;
      }
      if (other.IsStopElected != false) {
        IsStopElected = other.IsStopElected;
      }
      if (other.ToOpenToCloseIndicator != 0) {
        ToOpenToCloseIndicator = other.ToOpenToCloseIndicator;
      }
      // Oneof members follow the plain fields. For message members, an existing value here takes
      // in the source's fields instead of being replaced.
      switch (other.MaybeBrokerInfoCase) {
        case MaybeBrokerInfoOneofCase.BrokerInfo:
          // BrokerInfo is null exactly when the case is None, because its setter ties the two
          // together, so this test also serves as the case check.
          if (BrokerInfo == null) {
            BrokerInfo = new global::EvdaTia.UserInfo();
          }
          BrokerInfo.MergeFrom(other.BrokerInfo);
          break;
      }

      switch (other.MaybeStopPriceCase) {
        case MaybeStopPriceOneofCase.StopPrice:
          if (StopPrice == null) {
            StopPrice = new global::Ice.Common.DecimalValue();
          }
          StopPrice.MergeFrom(other.StopPrice);
          break;
      }

      switch (other.MaybeMaxShowQuantityCase) {
        case MaybeMaxShowQuantityOneofCase.MaxShowQuantity:
          if (MaxShowQuantity == null) {
            MaxShowQuantity = new global::Ice.Common.DecimalValue();
          }
          MaxShowQuantity.MergeFrom(other.MaxShowQuantity);
          break;
      }

      switch (other.MaybeMemoCase) {
        case MaybeMemoOneofCase.Memo:
          // String members are overwritten outright, including with an empty string, because the
          // source's case decides, not its value.
          Memo = other.Memo;
          break;
      }

      switch (other.MaybeComplianceKeyCase) {
        case MaybeComplianceKeyOneofCase.ComplianceKey:
          // Unlike CreationDate, a ComplianceKey of 0 from the source is copied and sets the case
          // here, because presence comes from the case.
          ComplianceKey = other.ComplianceKey;
          break;
      }

      switch (other.MaybeStpfIdCase) {
        case MaybeStpfIdOneofCase.StpfId:
          if (StpfId == null) {
            StpfId = new global::EvdaTia.StpfId();
          }
          StpfId.MergeFrom(other.StpfId);
          break;
      }

      switch (other.MaybeRateIdentifierCase) {
        case MaybeRateIdentifierOneofCase.RateIdentifier:
          RateIdentifier = other.RateIdentifier;
          break;
      }

      switch (other.MaybeGiveUpInfoCase) {
        case MaybeGiveUpInfoOneofCase.GiveUpInfo:
          if (GiveUpInfo == null) {
            GiveUpInfo = new global::EvdaTia.GiveUpInfo();
          }
          GiveUpInfo.MergeFrom(other.GiveUpInfo);
          break;
      }

      switch (other.MaybeEndexOrderInfoCase) {
        case MaybeEndexOrderInfoOneofCase.EndexOrderInfo:
          if (EndexOrderInfo == null) {
            EndexOrderInfo = new global::EvdaTia.EndexOrderInfo();
          }
          EndexOrderInfo.MergeFrom(other.EndexOrderInfo);
          break;
      }

      switch (other.MaybeSmartOrderInfoCase) {
        case MaybeSmartOrderInfoOneofCase.SmartOrderInfo:
          if (SmartOrderInfo == null) {
            SmartOrderInfo = new global::EvdaTia.SmartOrderInfo();
          }
          SmartOrderInfo.MergeFrom(other.SmartOrderInfo);
          break;
      }

      // Combines the unknown fields of both sides. MergeFrom returns the set to keep, which is why
      // the result is assigned back.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Merges into this instance rather than starting fresh. ReadRawMessage calls
      // InternalMergeFrom with a ParseContext over the stream.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag yields 0 at the end of the input or of the nested message's length, which ends the
      // loop. Each other value is the whole decoded tag varint, so field 16 arrives as 128 rather
      // than as its first byte.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed here, including a known field number with an unexpected wire type
            // (field 1 sent as a varint is tag 8), goes into _unknownFields and is written back
            // out later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A repeated field 1 merges into the existing ParticipantInfo instead of replacing it,
            // which is how protobuf combines split copies of an embedded message.
            if (participantInfo_ == null) {
              ParticipantInfo = new global::EvdaTia.UserInfo();
            }
            input.ReadMessage(ParticipantInfo);
            break;
          }
          case 18: {
            // Oneof message members are read into a new object, seeded from the current value when
            // the case already holds this member, and then assigned through the setter so the case
            // becomes BrokerInfo. The old UserInfo is not changed, so an outside reference to it
            // keeps the old content.
            global::EvdaTia.UserInfo subBuilder = new global::EvdaTia.UserInfo();
            if (maybeBrokerInfoCase_ == MaybeBrokerInfoOneofCase.BrokerInfo) {
              subBuilder.MergeFrom(BrokerInfo);
            }
            input.ReadMessage(subBuilder);
            BrokerInfo = subBuilder;
            break;
          }
          case 26: {
            if (clearingInfo_ == null) {
              ClearingInfo = new global::EvdaTia.ClearingInfo();
            }
            input.ReadMessage(ClearingInfo);
            break;
          }
          case 32: {
            // The int is cast straight to the enum, so a number with no named member is kept as
            // that number and written back unchanged.
            OrderType = (global::EvdaTia.OrderType) input.ReadEnum();
            break;
          }
          case 40: {
            OrderAppType = (global::EvdaTia.OrderAppType) input.ReadEnum();
            break;
          }
          case 50: {
            if (timeInForce_ == null) {
              TimeInForce = new global::EvdaTia.TimeInForce();
            }
            input.ReadMessage(TimeInForce);
            break;
          }
          case 56: {
            // Scalars take the last value read, so a second field 7 in the input replaces the
            // first.
            CreationDate = input.ReadInt64();
            break;
          }
          case 66: {
            if (cumulativeFilledQuantity_ == null) {
              CumulativeFilledQuantity = new global::Ice.Common.DecimalValue();
            }
            input.ReadMessage(CumulativeFilledQuantity);
            break;
          }
          case 74: {
            global::Ice.Common.DecimalValue subBuilder = new global::Ice.Common.DecimalValue();
            if (maybeStopPriceCase_ == MaybeStopPriceOneofCase.StopPrice) {
              subBuilder.MergeFrom(StopPrice);
            }
            input.ReadMessage(subBuilder);
            StopPrice = subBuilder;
            break;
          }
          case 82: {
            global::Ice.Common.DecimalValue subBuilder = new global::Ice.Common.DecimalValue();
            if (maybeMaxShowQuantityCase_ == MaybeMaxShowQuantityOneofCase.MaxShowQuantity) {
              subBuilder.MergeFrom(MaxShowQuantity);
            }
            input.ReadMessage(subBuilder);
            MaxShowQuantity = subBuilder;
            break;
          }
          case 90: {
            // A Memo read from the wire always sets the case, even for a zero-length string.
            Memo = input.ReadString();
            break;
          }
          case 96: {
            // ComplianceKey becomes present here even when the encoded value is 0.
            ComplianceKey = input.ReadInt64();
            break;
          }
          case 106: {
            global::EvdaTia.StpfId subBuilder = new global::EvdaTia.StpfId();
            if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) {
              subBuilder.MergeFrom(StpfId);
            }
            input.ReadMessage(subBuilder);
            StpfId = subBuilder;
            break;
          }
          case 112: {
            StpfInstruction = (global::EvdaTia.StpfInstruction) input.ReadEnum();
            break;
          }
          case 120: {
            IsSmartOrder = input.ReadBool();
            break;
          }
          // Case labels are whole tags: 128 is field 16 with wire type 0, 136 is field 17.
          case 128: {
            IsGAL = input.ReadBool();
            break;
          }
          case 136: {
            IsStopElected = input.ReadBool();
            break;
          }
          case 146: {
            RateIdentifier = input.ReadString();
            break;
          }
          case 154: {
            global::EvdaTia.GiveUpInfo subBuilder = new global::EvdaTia.GiveUpInfo();
            if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) {
              subBuilder.MergeFrom(GiveUpInfo);
            }
            input.ReadMessage(subBuilder);
            GiveUpInfo = subBuilder;
            break;
          }
          case 162: {
            global::EvdaTia.EndexOrderInfo subBuilder = new global::EvdaTia.EndexOrderInfo();
            if (maybeEndexOrderInfoCase_ == MaybeEndexOrderInfoOneofCase.EndexOrderInfo) {
              subBuilder.MergeFrom(EndexOrderInfo);
            }
            input.ReadMessage(subBuilder);
            EndexOrderInfo = subBuilder;
            break;
          }
          case 168: {
            ToOpenToCloseIndicator = (global::EvdaTia.ToOpenToCloseIndicator) input.ReadEnum();
            break;
          }
          case 178: {
            // Same read-into-new-object path as BrokerInfo, so the member's case becomes
            // SmartOrderInfo once the read finishes.
            global::EvdaTia.SmartOrderInfo subBuilder = new global::EvdaTia.SmartOrderInfo();
            if (maybeSmartOrderInfoCase_ == MaybeSmartOrderInfoOneofCase.SmartOrderInfo) {
              subBuilder.MergeFrom(SmartOrderInfo);
            }
            input.ReadMessage(subBuilder);
            SmartOrderInfo = subBuilder;
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
