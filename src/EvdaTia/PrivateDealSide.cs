/*
 * Holds one side of a private deal as a Protocol Buffers message and converts it to and from the
 * wire format. Some fields are plain backing fields whose default value means absent. The others
 * are single-member oneofs that pair an object slot with a case enum, so an explicitly set default
 * can be told apart from an unset field. Parsing goes through Parser or
 * MergeFrom(CodedInputStream) into InternalMergeFrom, and writing goes through WriteTo into
 * InternalWriteTo; CalculateSize must agree byte for byte with what InternalWriteTo emits. Clone,
 * MergeFrom(PrivateDealSide), Equals and GetHashCode all walk the same field set, including the
 * unknown fields kept for round-tripping.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace EvdaTia {

  #region Messages
  /// <summary>
  /// IBufferMessage supplies the ref-context InternalWriteTo and InternalMergeFrom that the
  /// stream-based WriteTo and MergeFrom below delegate to.
  /// </summary>
  public sealed class PrivateDealSide : pb::IMessage<PrivateDealSide>
      , pb::IBufferMessage
{
    /// <summary>
    /// Shared parser instance; its factory produces an empty message that parsing then fills
    /// through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<PrivateDealSide> _parser = new pb::MessageParser<PrivateDealSide>(() => new PrivateDealSide());
    /// <summary>
    /// Fields whose tags match none of the known cases while parsing. Null until the first such
    /// field arrives, and carried through clone, merge, equality, hashing, size and write so
    /// unrecognised data survives a round trip.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Entry point for parsing from bytes or streams; each parse starts from a new empty instance
    /// made by the factory above.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<PrivateDealSide> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks the descriptor up by position in the MessageTypes list of
      // MarketDataPrivateReflection.Descriptor, so that position must match this message's place
      // in the descriptor.
      get { return global::EvdaTia.MarketDataPrivateReflection.Descriptor.MessageTypes[27]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit IMessage implementation, so callers holding only the interface get the same
      // static descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateDealSide() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateDealSide(PrivateDealSide other) : this() {
      // Null stays null, so an unset sub-message remains unset in the copy instead of becoming an
      // empty instance.
      participantInfo_ = other.participantInfo_ != null ? other.participantInfo_.Clone() : null;
      clearingInfo_ = other.clearingInfo_ != null ? other.clearingInfo_.Clone() : null;
      orderAppType_ = other.orderAppType_;
      stpfInstruction_ = other.stpfInstruction_;
      originalQuantity_ = other.originalQuantity_ != null ? other.originalQuantity_.Clone() : null;
      userFlag_ = other.userFlag_;
      // Each oneof is copied only when other has its member set; otherwise this instance keeps its
      // initial None case, which matches other.
      switch (other.MaybeBrokerInfoCase) {
        case MaybeBrokerInfoOneofCase.BrokerInfo:
          // Assigns through the property setter, which also sets the case field; assigning the
          // object slot alone would leave the case at None and hide the value.
          BrokerInfo = other.BrokerInfo.Clone();
          break;
      }

      switch (other.MaybeMemoCase) {
        case MaybeMemoOneofCase.Memo:
          // Strings are immutable, so copying the reference is enough for an independent copy.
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

      switch (other.MaybeToOpenToCloseIndicatorCase) {
        case MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator:
          ToOpenToCloseIndicator = other.ToOpenToCloseIndicator;
          break;
      }

      switch (other.MaybeEfrpInfoCase) {
        case MaybeEfrpInfoOneofCase.EfrpInfo:
          EfrpInfo = other.EfrpInfo.Clone();
          break;
      }

      switch (other.MaybeSmartOrderInfoForDealCase) {
        case MaybeSmartOrderInfoForDealOneofCase.SmartOrderInfoForDeal:
          SmartOrderInfoForDeal = other.SmartOrderInfoForDeal.Clone();
          break;
      }

      // Unknown fields are copied too, so the clone writes the same unrecognised data as the
      // original.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PrivateDealSide Clone() {
      // Delegates to the copy constructor, so any new field must be added there to be cloned.
      return new PrivateDealSide(this);
    }

    /// <summary>Field number for the "participant_info" field.</summary>
    public const int ParticipantInfoFieldNumber = 1;
    /// <summary>
    /// Plain reference field: null means absent, and size, write, merge and hashing all test
    /// presence with a null check.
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

    /// <summary>Field number for the "broker_info" field.</summary>
    public const int BrokerInfoFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.UserInfo BrokerInfo {
      // Reads through the case field rather than the object slot, so the getter returns null
      // whenever the case is None.
      get { return maybeBrokerInfoCase_ == MaybeBrokerInfoOneofCase.BrokerInfo ? (global::EvdaTia.UserInfo) maybeBrokerInfo_ : null; }
      set {
        maybeBrokerInfo_ = value;
        // Assigning null clears the oneof, leaving the same state as ClearMaybeBrokerInfo.
        maybeBrokerInfoCase_ = value == null ? MaybeBrokerInfoOneofCase.None : MaybeBrokerInfoOneofCase.BrokerInfo;
      }
    }

    /// <summary>Field number for the "clearing_info" field.</summary>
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

    /// <summary>Field number for the "order_app_type" field.</summary>
    public const int OrderAppTypeFieldNumber = 4;
    /// <summary>
    /// Starts at OrderAppType.Unknown, which acts as the default. That value is never written,
    /// sized or hashed, and MergeFrom does not copy it over a set value.
    /// </summary>
    private global::EvdaTia.OrderAppType orderAppType_ = global::EvdaTia.OrderAppType.Unknown;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.OrderAppType OrderAppType {
      get { return orderAppType_; }
      set {
        orderAppType_ = value;
      }
    }

    /// <summary>Field number for the "memo" field.</summary>
    public const int MemoFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Memo {
      // Returns the empty string when unset, so check MaybeMemoCase to tell an absent memo from
      // one explicitly set to empty.
      get { return maybeMemoCase_ == MaybeMemoOneofCase.Memo ? (string) maybeMemo_ : ""; }
      set {
        // CheckNotNull throws on null, so unlike the message-typed members this string cannot be
        // cleared by assigning null; ClearMaybeMemo does that.
        maybeMemo_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        maybeMemoCase_ = MaybeMemoOneofCase.Memo;
      }
    }

    /// <summary>Field number for the "compliance_key" field.</summary>
    public const int ComplianceKeyFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long ComplianceKey {
      // An unset key reads as 0; when set, the cast unboxes the long stored in the object slot.
      get { return maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey ? (long) maybeComplianceKey_ : 0L; }
      set {
        maybeComplianceKey_ = value;
        // Setting any value, 0 included, marks the field present, so an explicit 0 is still
        // written.
        maybeComplianceKeyCase_ = MaybeComplianceKeyOneofCase.ComplianceKey;
      }
    }

    /// <summary>Field number for the "stpf_id" field.</summary>
    public const int StpfIdFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.StpfId StpfId {
      get { return maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId ? (global::EvdaTia.StpfId) maybeStpfId_ : null; }
      set {
        maybeStpfId_ = value;
        // Null clears the case, so assigning null and calling ClearMaybeStpfId leave the same
        // state.
        maybeStpfIdCase_ = value == null ? MaybeStpfIdOneofCase.None : MaybeStpfIdOneofCase.StpfId;
      }
    }

    /// <summary>Field number for the "stpf_instruction" field.</summary>
    public const int StpfInstructionFieldNumber = 9;
    /// <summary>
    /// StpfInstruction.None is the default that writing, sizing, hashing and merging skip.
    /// </summary>
    private global::EvdaTia.StpfInstruction stpfInstruction_ = global::EvdaTia.StpfInstruction.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.StpfInstruction StpfInstruction {
      get { return stpfInstruction_; }
      set {
        stpfInstruction_ = value;
      }
    }

    /// <summary>Field number for the "rate_identifier" field.</summary>
    public const int RateIdentifierFieldNumber = 10;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string RateIdentifier {
      get { return maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier ? (string) maybeRateIdentifier_ : ""; }
      set {
        // Same null rule as Memo: null throws, and ClearMaybeRateIdentifier is the way to unset.
        maybeRateIdentifier_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        maybeRateIdentifierCase_ = MaybeRateIdentifierOneofCase.RateIdentifier;
      }
    }

    /// <summary>Field number for the "give_up_info" field.</summary>
    public const int GiveUpInfoFieldNumber = 11;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.GiveUpInfo GiveUpInfo {
      get { return maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo ? (global::EvdaTia.GiveUpInfo) maybeGiveUpInfo_ : null; }
      set {
        maybeGiveUpInfo_ = value;
        maybeGiveUpInfoCase_ = value == null ? MaybeGiveUpInfoOneofCase.None : MaybeGiveUpInfoOneofCase.GiveUpInfo;
      }
    }

    /// <summary>Field number for the "original_quantity" field.</summary>
    public const int OriginalQuantityFieldNumber = 12;
    /// <summary>
    /// Presence is tested by null, as with ParticipantInfo; MergeFrom merges into an existing
    /// DecimalValue rather than replacing it.
    /// </summary>
    private global::Ice.Common.DecimalValue originalQuantity_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Ice.Common.DecimalValue OriginalQuantity {
      get { return originalQuantity_; }
      set {
        originalQuantity_ = value;
      }
    }

    /// <summary>Field number for the "to_open_to_close_indicator" field.</summary>
    public const int ToOpenToCloseIndicatorFieldNumber = 13;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.ToOpenToCloseIndicator ToOpenToCloseIndicator {
      // Unset reads as ToOpenToCloseIndicator.None, the same value a caller could set explicitly;
      // only MaybeToOpenToCloseIndicatorCase distinguishes the two.
      get { return maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator ? (global::EvdaTia.ToOpenToCloseIndicator) maybeToOpenToCloseIndicator_ : global::EvdaTia.ToOpenToCloseIndicator.None; }
      set {
        maybeToOpenToCloseIndicator_ = value;
        maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator;
      }
    }

    /// <summary>Field number for the "user_flag" field.</summary>
    public const int UserFlagFieldNumber = 14;
    /// <summary>
    /// Plain bool: false counts as absent, so false is never written, and a false in a merged
    /// message never clears a true here.
    /// </summary>
    private bool userFlag_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UserFlag {
      get { return userFlag_; }
      set {
        userFlag_ = value;
      }
    }

    /// <summary>Field number for the "efrp_info" field.</summary>
    public const int EfrpInfoFieldNumber = 15;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.EFRPInfo EfrpInfo {
      get { return maybeEfrpInfoCase_ == MaybeEfrpInfoOneofCase.EfrpInfo ? (global::EvdaTia.EFRPInfo) maybeEfrpInfo_ : null; }
      set {
        maybeEfrpInfo_ = value;
        maybeEfrpInfoCase_ = value == null ? MaybeEfrpInfoOneofCase.None : MaybeEfrpInfoOneofCase.EfrpInfo;
      }
    }

    /// <summary>Field number for the "smart_order_info_for_deal" field.</summary>
    public const int SmartOrderInfoForDealFieldNumber = 16;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.SmartOrderInfoForDeal SmartOrderInfoForDeal {
      get { return maybeSmartOrderInfoForDealCase_ == MaybeSmartOrderInfoForDealOneofCase.SmartOrderInfoForDeal ? (global::EvdaTia.SmartOrderInfoForDeal) maybeSmartOrderInfoForDeal_ : null; }
      set {
        maybeSmartOrderInfoForDeal_ = value;
        maybeSmartOrderInfoForDealCase_ = value == null ? MaybeSmartOrderInfoForDealOneofCase.None : MaybeSmartOrderInfoForDealOneofCase.SmartOrderInfoForDeal;
      }
    }

    /// <summary>
    /// Object slot for BrokerInfo; its content is meaningful only while maybeBrokerInfoCase_ is
    /// BrokerInfo.
    /// </summary>
    private object maybeBrokerInfo_;
    /// <summary>Enum of possible cases for the "MaybeBrokerInfo" oneof.</summary>
    public enum MaybeBrokerInfoOneofCase {
      None = 0,
      /// <summary>
      /// Each case value equals its field number, here 2, and GetHashCode XORs that number in while
      /// the case is set.
      /// </summary>
      BrokerInfo = 2,
    }
    private MaybeBrokerInfoOneofCase maybeBrokerInfoCase_ = MaybeBrokerInfoOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeBrokerInfoOneofCase MaybeBrokerInfoCase {
      get { return maybeBrokerInfoCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeBrokerInfo() {
      // Resets the case and drops the reference, so the old sub-message is no longer held by this
      // message.
      maybeBrokerInfoCase_ = MaybeBrokerInfoOneofCase.None;
      maybeBrokerInfo_ = null;
    }

    private object maybeMemo_;
    /// <summary>Enum of possible cases for the "MaybeMemo" oneof.</summary>
    public enum MaybeMemoOneofCase {
      None = 0,
      Memo = 6,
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
    /// <summary>Enum of possible cases for the "MaybeComplianceKey" oneof.</summary>
    public enum MaybeComplianceKeyOneofCase {
      None = 0,
      ComplianceKey = 7,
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
      // The boxed long is dropped; once the case is None, the getter returns 0L.
      maybeComplianceKey_ = null;
    }

    private object maybeStpfId_;
    /// <summary>Enum of possible cases for the "MaybeStpfId" oneof.</summary>
    public enum MaybeStpfIdOneofCase {
      None = 0,
      StpfId = 8,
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
      RateIdentifier = 10,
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
    /// <summary>Enum of possible cases for the "MaybeGiveUpInfo" oneof.</summary>
    public enum MaybeGiveUpInfoOneofCase {
      None = 0,
      GiveUpInfo = 11,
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
    /// <summary>Enum of possible cases for the "MaybeToOpenToCloseIndicator" oneof.</summary>
    public enum MaybeToOpenToCloseIndicatorOneofCase {
      None = 0,
      /// <summary>
      /// 13 is the field number; the case, not the enum value, records whether the indicator is
      /// present.
      /// </summary>
      ToOpenToCloseIndicator = 13,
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

    private object maybeEfrpInfo_;
    /// <summary>Enum of possible cases for the "MaybeEfrpInfo" oneof.</summary>
    public enum MaybeEfrpInfoOneofCase {
      None = 0,
      EfrpInfo = 15,
    }
    private MaybeEfrpInfoOneofCase maybeEfrpInfoCase_ = MaybeEfrpInfoOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeEfrpInfoOneofCase MaybeEfrpInfoCase {
      get { return maybeEfrpInfoCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeEfrpInfo() {
      maybeEfrpInfoCase_ = MaybeEfrpInfoOneofCase.None;
      maybeEfrpInfo_ = null;
    }

    private object maybeSmartOrderInfoForDeal_;
    /// <summary>Enum of possible cases for the "MaybeSmartOrderInfoForDeal" oneof.</summary>
    public enum MaybeSmartOrderInfoForDealOneofCase {
      None = 0,
      SmartOrderInfoForDeal = 16,
    }
    private MaybeSmartOrderInfoForDealOneofCase maybeSmartOrderInfoForDealCase_ = MaybeSmartOrderInfoForDealOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeSmartOrderInfoForDealOneofCase MaybeSmartOrderInfoForDealCase {
      get { return maybeSmartOrderInfoForDealCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeSmartOrderInfoForDeal() {
      maybeSmartOrderInfoForDealCase_ = MaybeSmartOrderInfoForDealOneofCase.None;
      // Same reset pattern as the other Clear methods: case to None, slot to null.
      maybeSmartOrderInfoForDeal_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // Arguments that are not a PrivateDealSide become null through the as cast and so compare
      // unequal.
      return Equals(other as PrivateDealSide);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(PrivateDealSide other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Sub-messages compare by value through object.Equals, which also treats two nulls as equal.
      if (!object.Equals(ParticipantInfo, other.ParticipantInfo)) return false;
      if (!object.Equals(BrokerInfo, other.BrokerInfo)) return false;
      if (!object.Equals(ClearingInfo, other.ClearingInfo)) return false;
      if (OrderAppType != other.OrderAppType) return false;
      // An unset Memo and one set to empty both read as "" here, so the case comparison further
      // down is what separates them.
      if (Memo != other.Memo) return false;
      if (ComplianceKey != other.ComplianceKey) return false;
      if (!object.Equals(StpfId, other.StpfId)) return false;
      if (StpfInstruction != other.StpfInstruction) return false;
      if (RateIdentifier != other.RateIdentifier) return false;
      if (!object.Equals(GiveUpInfo, other.GiveUpInfo)) return false;
      if (!object.Equals(OriginalQuantity, other.OriginalQuantity)) return false;
      if (ToOpenToCloseIndicator != other.ToOpenToCloseIndicator) return false;
      if (UserFlag != other.UserFlag) return false;
      if (!object.Equals(EfrpInfo, other.EfrpInfo)) return false;
      if (!object.Equals(SmartOrderInfoForDeal, other.SmartOrderInfoForDeal)) return false;
      // Case comparisons catch presence differences that the value checks miss, such as
      // ComplianceKey unset versus set to 0.
      if (MaybeBrokerInfoCase != other.MaybeBrokerInfoCase) return false;
      if (MaybeMemoCase != other.MaybeMemoCase) return false;
      if (MaybeComplianceKeyCase != other.MaybeComplianceKeyCase) return false;
      if (MaybeStpfIdCase != other.MaybeStpfIdCase) return false;
      if (MaybeRateIdentifierCase != other.MaybeRateIdentifierCase) return false;
      if (MaybeGiveUpInfoCase != other.MaybeGiveUpInfoCase) return false;
      if (MaybeToOpenToCloseIndicatorCase != other.MaybeToOpenToCloseIndicatorCase) return false;
      if (MaybeEfrpInfoCase != other.MaybeEfrpInfoCase) return false;
      if (MaybeSmartOrderInfoForDealCase != other.MaybeSmartOrderInfoForDealCase) return false;
      // Resolves to the static object.Equals, so two null unknown-field sets count as equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each present field. Values that writing skips are
      // skipped here too, so equal messages hash alike.
      int hash = 1;
      if (participantInfo_ != null) hash ^= ParticipantInfo.GetHashCode();
      // Oneof members are hashed only while their case is set, matching the getters, which return
      // null or a default otherwise.
      if (maybeBrokerInfoCase_ == MaybeBrokerInfoOneofCase.BrokerInfo) hash ^= BrokerInfo.GetHashCode();
      if (clearingInfo_ != null) hash ^= ClearingInfo.GetHashCode();
      if (OrderAppType != global::EvdaTia.OrderAppType.Unknown) hash ^= OrderAppType.GetHashCode();
      if (maybeMemoCase_ == MaybeMemoOneofCase.Memo) hash ^= Memo.GetHashCode();
      if (maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey) hash ^= ComplianceKey.GetHashCode();
      if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) hash ^= StpfId.GetHashCode();
      if (StpfInstruction != global::EvdaTia.StpfInstruction.None) hash ^= StpfInstruction.GetHashCode();
      if (maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier) hash ^= RateIdentifier.GetHashCode();
      if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) hash ^= GiveUpInfo.GetHashCode();
      if (originalQuantity_ != null) hash ^= OriginalQuantity.GetHashCode();
      if (maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator) hash ^= ToOpenToCloseIndicator.GetHashCode();
      // Only true contributes, keeping the rule that defaults add nothing.
      if (UserFlag != false) hash ^= UserFlag.GetHashCode();
      if (maybeEfrpInfoCase_ == MaybeEfrpInfoOneofCase.EfrpInfo) hash ^= EfrpInfo.GetHashCode();
      if (maybeSmartOrderInfoForDealCase_ == MaybeSmartOrderInfoForDealOneofCase.SmartOrderInfoForDeal) hash ^= SmartOrderInfoForDeal.GetHashCode();
      // Case numbers are mixed in so presence changes the hash: with only Memo set, 6 is XORed
      // here, while every None case contributes 0.
      hash ^= (int) maybeBrokerInfoCase_;
      hash ^= (int) maybeMemoCase_;
      hash ^= (int) maybeComplianceKeyCase_;
      hash ^= (int) maybeStpfIdCase_;
      hash ^= (int) maybeRateIdentifierCase_;
      hash ^= (int) maybeGiveUpInfoCase_;
      hash ^= (int) maybeToOpenToCloseIndicatorCase_;
      hash ^= (int) maybeEfrpInfoCase_;
      hash ^= (int) maybeSmartOrderInfoForDealCase_;
      // With no unknown fields nothing is added.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders the message as JSON through JsonFormatter.ToDiagnosticString for debugging output.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each tag is (field number << 3) | wire type: participant_info is field 1 with
      // length-delimited type 2, giving 8 + 2 = 10. Fields are emitted in field-number order, and
      // each presence test mirrors the one in CalculateSize.
      if (participantInfo_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(ParticipantInfo);
      }
      if (maybeBrokerInfoCase_ == MaybeBrokerInfoOneofCase.BrokerInfo) {
        output.WriteRawTag(18);
        output.WriteMessage(BrokerInfo);
      }
      if (clearingInfo_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(ClearingInfo);
      }
      if (OrderAppType != global::EvdaTia.OrderAppType.Unknown) {
        // Field 4 with varint type 0: 4 << 3 = 32.
        output.WriteRawTag(32);
        output.WriteEnum((int) OrderAppType);
      }
      if (maybeMemoCase_ == MaybeMemoOneofCase.Memo) {
        output.WriteRawTag(50);
        output.WriteString(Memo);
      }
      if (maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey) {
        // Field 7 varint gives tag 56; a negative key is encoded as a ten-byte varint.
        output.WriteRawTag(56);
        output.WriteInt64(ComplianceKey);
      }
      if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) {
        // Field 8 length-delimited: 64 + 2 = 66.
        output.WriteRawTag(66);
        output.WriteMessage(StpfId);
      }
      if (StpfInstruction != global::EvdaTia.StpfInstruction.None) {
        output.WriteRawTag(72);
        output.WriteEnum((int) StpfInstruction);
      }
      if (maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier) {
        output.WriteRawTag(82);
        output.WriteString(RateIdentifier);
      }
      if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) {
        output.WriteRawTag(90);
        output.WriteMessage(GiveUpInfo);
      }
      if (originalQuantity_ != null) {
        output.WriteRawTag(98);
        output.WriteMessage(OriginalQuantity);
      }
      if (maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator) {
        // Field 13 varint: 13 << 3 = 104.
        output.WriteRawTag(104);
        output.WriteEnum((int) ToOpenToCloseIndicator);
      }
      if (UserFlag != false) {
        output.WriteRawTag(112);
        // Field 14 varint gives 112; only true reaches this line, and it is written as one byte.
        output.WriteBool(UserFlag);
      }
      if (maybeEfrpInfoCase_ == MaybeEfrpInfoOneofCase.EfrpInfo) {
        output.WriteRawTag(122);
        output.WriteMessage(EfrpInfo);
      }
      if (maybeSmartOrderInfoForDealCase_ == MaybeSmartOrderInfoForDealOneofCase.SmartOrderInfoForDeal) {
        // Field 16 with type 2 gives 130, which exceeds 127, so the tag is a two-byte varint: the
        // low seven bits, 2, plus the continuation bit make 130, then the remaining 1.
        output.WriteRawTag(130, 1);
        output.WriteMessage(SmartOrderInfoForDeal);
      }
      if (_unknownFields != null) {
        // Unknown fields are appended after all known fields.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must return exactly the byte count InternalWriteTo produces, because the library uses it
      // to size buffers and to write the length prefix when this message is nested.
      int size = 0;
      if (participantInfo_ != null) {
        // 1 counts the one-byte tag; ComputeMessageSize adds the length prefix and the nested
        // message's own size.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ParticipantInfo);
      }
      if (maybeBrokerInfoCase_ == MaybeBrokerInfoOneofCase.BrokerInfo) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BrokerInfo);
      }
      if (clearingInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClearingInfo);
      }
      if (OrderAppType != global::EvdaTia.OrderAppType.Unknown) {
        // ComputeEnumSize gives the varint length of the enum number; any value from 0 to 127
        // takes one byte.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) OrderAppType);
      }
      if (maybeMemoCase_ == MaybeMemoOneofCase.Memo) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Memo);
      }
      if (maybeComplianceKeyCase_ == MaybeComplianceKeyOneofCase.ComplianceKey) {
        // Counts the varint bytes, for example 1 for a key of 100 and 10 for any negative key.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ComplianceKey);
      }
      if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StpfId);
      }
      if (StpfInstruction != global::EvdaTia.StpfInstruction.None) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) StpfInstruction);
      }
      if (maybeRateIdentifierCase_ == MaybeRateIdentifierOneofCase.RateIdentifier) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(RateIdentifier);
      }
      if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GiveUpInfo);
      }
      if (originalQuantity_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(OriginalQuantity);
      }
      if (maybeToOpenToCloseIndicatorCase_ == MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ToOpenToCloseIndicator);
      }
      if (UserFlag != false) {
        // One tag byte plus one byte for the bool value.
        size += 1 + 1;
      }
      if (maybeEfrpInfoCase_ == MaybeEfrpInfoOneofCase.EfrpInfo) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(EfrpInfo);
      }
      if (maybeSmartOrderInfoForDealCase_ == MaybeSmartOrderInfoForDealOneofCase.SmartOrderInfoForDeal) {
        // 2 because field 16's tag takes two bytes, as in InternalWriteTo.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SmartOrderInfoForDeal);
      }
      if (_unknownFields != null) {
        // Unknown fields report their own size, tags included.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(PrivateDealSide other) {
      // Merging from null is a no-op.
      if (other == null) {
        return;
      }
      // Sub-messages merge recursively: an existing value is kept and other's fields are merged
      // into it, after an empty one is created if none exists.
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
      // Plain scalars are copied only when other holds a non-default value, so merging a message
      // with OrderAppType.Unknown leaves this one's type intact.
      if (other.OrderAppType != global::EvdaTia.OrderAppType.Unknown) {
        OrderAppType = other.OrderAppType;
      }
      if (other.StpfInstruction != global::EvdaTia.StpfInstruction.None) {
        StpfInstruction = other.StpfInstruction;
      }
      if (other.originalQuantity_ != null) {
        if (originalQuantity_ == null) {
          OriginalQuantity = new global::Ice.Common.DecimalValue();
        }
        OriginalQuantity.MergeFrom(other.OriginalQuantity);
      }
      if (other.UserFlag != false) {
        UserFlag = other.UserFlag;
      }
      // Oneof members are copied whenever other has the case set, even to a default value; message
      // members are merged into the current value rather than replacing it.
      switch (other.MaybeBrokerInfoCase) {
        case MaybeBrokerInfoOneofCase.BrokerInfo:
          // BrokerInfo is null when the case is None, so a fresh UserInfo is created and the
          // setter switches the case on.
          if (BrokerInfo == null) {
            BrokerInfo = new global::EvdaTia.UserInfo();
          }
          BrokerInfo.MergeFrom(other.BrokerInfo);
          break;
      }
      switch (other.MaybeMemoCase) {
        case MaybeMemoOneofCase.Memo:
          // Copied even when other's memo is empty, because other's case says it is present.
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
      switch (other.MaybeToOpenToCloseIndicatorCase) {
        case MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator:
          ToOpenToCloseIndicator = other.ToOpenToCloseIndicator;
          break;
      }
      switch (other.MaybeEfrpInfoCase) {
        case MaybeEfrpInfoOneofCase.EfrpInfo:
          if (EfrpInfo == null) {
            EfrpInfo = new global::EvdaTia.EFRPInfo();
          }
          EfrpInfo.MergeFrom(other.EfrpInfo);
          break;
      }
      switch (other.MaybeSmartOrderInfoForDealCase) {
        case MaybeSmartOrderInfoForDealOneofCase.SmartOrderInfoForDeal:
          if (SmartOrderInfoForDeal == null) {
            SmartOrderInfoForDeal = new global::EvdaTia.SmartOrderInfoForDeal();
          }
          SmartOrderInfoForDeal.MergeFrom(other.SmartOrderInfoForDeal);
          break;
      }
      // Unknown fields from both sides are combined into this message.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage routes into InternalMergeFrom; reading merges into the current contents
      // rather than resetting them.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop. The switch matches whole tag
      // values, so a known field number arriving with an unexpected wire type falls to default.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are kept rather than dropped, so they are written back out later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Reads in place into the existing ParticipantInfo, so repeated occurrences of field 1
            // merge, and a caller holding the old instance sees the update.
            if (participantInfo_ == null) {
              ParticipantInfo = new global::EvdaTia.UserInfo();
            }
            input.ReadMessage(ParticipantInfo);
            break;
          }
          case 18: {
            // Oneof message fields use a new instance seeded from the current value and then
            // swapped in. Repeated occurrences still merge, but an object a caller already holds
            // is left unchanged.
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
            // The enum number is cast without a range check, so a value outside OrderAppType's
            // named members is kept as a plain number.
            OrderAppType = (global::EvdaTia.OrderAppType) input.ReadEnum();
            break;
          }
          case 50: {
            // The last occurrence wins for scalars: a second memo tag overwrites the first.
            Memo = input.ReadString();
            break;
          }
          case 56: {
            ComplianceKey = input.ReadInt64();
            break;
          }
          case 66: {
            global::EvdaTia.StpfId subBuilder = new global::EvdaTia.StpfId();
            if (maybeStpfIdCase_ == MaybeStpfIdOneofCase.StpfId) {
              subBuilder.MergeFrom(StpfId);
            }
            input.ReadMessage(subBuilder);
            StpfId = subBuilder;
            break;
          }
          case 72: {
            StpfInstruction = (global::EvdaTia.StpfInstruction) input.ReadEnum();
            break;
          }
          case 82: {
            RateIdentifier = input.ReadString();
            break;
          }
          case 90: {
            global::EvdaTia.GiveUpInfo subBuilder = new global::EvdaTia.GiveUpInfo();
            if (maybeGiveUpInfoCase_ == MaybeGiveUpInfoOneofCase.GiveUpInfo) {
              subBuilder.MergeFrom(GiveUpInfo);
            }
            input.ReadMessage(subBuilder);
            GiveUpInfo = subBuilder;
            break;
          }
          case 98: {
            if (originalQuantity_ == null) {
              OriginalQuantity = new global::Ice.Common.DecimalValue();
            }
            input.ReadMessage(OriginalQuantity);
            break;
          }
          case 104: {
            // Stores the read number straight into the slot and sets the case, bypassing the
            // property; the getter's cast to ToOpenToCloseIndicator then unboxes it.
            maybeToOpenToCloseIndicator_ = input.ReadEnum();
            maybeToOpenToCloseIndicatorCase_ = MaybeToOpenToCloseIndicatorOneofCase.ToOpenToCloseIndicator;
            break;
          }
          case 112: {
            // A false read here still assigns false, so a later false overrides an earlier true.
            UserFlag = input.ReadBool();
            break;
          }
          case 122: {
            global::EvdaTia.EFRPInfo subBuilder = new global::EvdaTia.EFRPInfo();
            if (maybeEfrpInfoCase_ == MaybeEfrpInfoOneofCase.EfrpInfo) {
              subBuilder.MergeFrom(EfrpInfo);
            }
            input.ReadMessage(subBuilder);
            EfrpInfo = subBuilder;
            break;
          }
          // ReadTag yields the decoded value 130 from the two bytes 130, 1 written for field 16.
          case 130: {
            global::EvdaTia.SmartOrderInfoForDeal subBuilder = new global::EvdaTia.SmartOrderInfoForDeal();
            if (maybeSmartOrderInfoForDealCase_ == MaybeSmartOrderInfoForDealOneofCase.SmartOrderInfoForDeal) {
              subBuilder.MergeFrom(SmartOrderInfoForDeal);
            }
            input.ReadMessage(subBuilder);
            SmartOrderInfoForDeal = subBuilder;
            break;
          }
        }
      }
    }

  }

  #endregion

}
