/*
 * Defines two Google.Protobuf message classes. TradingSystemConnectionStatus carries a silo enum,
 * three ConnectionState enums and an optional nested TradingSystemExecutionState. That nested
 * message holds a login flag and an optional TextMessage error kept in a one-member oneof. Each
 * class follows one cycle: the static Parser creates empty instances, MergeFrom(CodedInputStream)
 * fills them tag by tag, WriteTo emits set fields in field-number order, and CalculateSize
 * predicts the exact byte count WriteTo will produce. Fields at their default (0, false, null) are
 * not written, hashed or copied by MergeFrom. Unrecognised tags are kept in _unknownFields and
 * written back after the known fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

#region Messages
/// <summary>
/// Holds one TradingSystemSilo value, three ConnectionState values and an optional execution state.
/// A new instance has every enum at 0 and ExecutionState null, so it serializes to zero bytes and
/// its CalculateSize is 0.
/// </summary>
public sealed class TradingSystemConnectionStatus : pb::IMessage<TradingSystemConnectionStatus> {
  /// <summary>
  /// Shared parser whose factory returns a fresh empty instance for every parse, which
  /// MergeFrom(CodedInputStream) then fills; parsed messages therefore never share state with each
  /// other.
  /// </summary>
  private static readonly pb::MessageParser<TradingSystemConnectionStatus> _parser = new pb::MessageParser<TradingSystemConnectionStatus>(() => new TradingSystemConnectionStatus());
  /// <summary>
  /// Stays null until an unrecognised tag is read or another message's unknown fields are merged
  /// in; the methods below test it for null or pass it to static UnknownFieldSet helpers.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<TradingSystemConnectionStatus> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 11 is this message's position in the StandardMessagesReflection file descriptor's
    // message list; reflection and JSON formatting read field layout from that entry, so the index
    // has to match the declared order there.
    get { return global::Com.Vellanex.Welsalio.Proto.StandardMessagesReflection.Descriptor.MessageTypes[11]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradingSystemConnectionStatus() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradingSystemConnectionStatus(TradingSystemConnectionStatus other) : this() {
    tradingSilo_ = other.tradingSilo_;
    marketData_ = other.marketData_;
    positionKeeper_ = other.positionKeeper_;
    valuationEngine_ = other.valuationEngine_;
    // An absent execution state stays null in the copy, keeping presence identical to the source.
    executionState_ = other.executionState_ != null ? other.executionState_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradingSystemConnectionStatus Clone() {
    return new TradingSystemConnectionStatus(this);
  }

  public const int TradingSiloFieldNumber = 1;
  /// <summary>
  /// Field 1; 0 is the default and is indistinguishable on the wire from never having been set,
  /// because WriteTo skips it.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo tradingSilo_ = 0;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo TradingSilo {
    get { return tradingSilo_; }
    set {
      tradingSilo_ = value;
    }
  }

  public const int MarketDataFieldNumber = 2;
  private global::Com.Vellanex.Welsalio.Proto.ConnectionState marketData_ = 0;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.ConnectionState MarketData {
    get { return marketData_; }
    set {
      marketData_ = value;
    }
  }

  public const int PositionKeeperFieldNumber = 3;
  private global::Com.Vellanex.Welsalio.Proto.ConnectionState positionKeeper_ = 0;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.ConnectionState PositionKeeper {
    get { return positionKeeper_; }
    set {
      positionKeeper_ = value;
    }
  }

  public const int ValuationEngineFieldNumber = 4;
  private global::Com.Vellanex.Welsalio.Proto.ConnectionState valuationEngine_ = 0;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.ConnectionState ValuationEngine {
    get { return valuationEngine_; }
    set {
      valuationEngine_ = value;
    }
  }

  public const int ExecutionStateFieldNumber = 5;
  /// <summary>
  /// Field 5 has explicit presence: null means absent, unlike the enum fields, where absence and 0
  /// look the same.
  /// </summary>
  private global::Com.Vellanex.Welsalio.Proto.TradingSystemExecutionState executionState_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.TradingSystemExecutionState ExecutionState {
    get { return executionState_; }
    set {
      executionState_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    // The as cast yields null for any other type, so comparing with an object of another class
    // returns false rather than throwing.
    return Equals(other as TradingSystemConnectionStatus);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(TradingSystemConnectionStatus other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Enums are compared by value in field order, stopping at the first difference; ExecutionState
    // goes through object.Equals, which treats two nulls as equal and otherwise calls the nested
    // message's Equals.
    if (TradingSilo != other.TradingSilo) return false;
    if (MarketData != other.MarketData) return false;
    if (PositionKeeper != other.PositionKeeper) return false;
    if (ValuationEngine != other.ValuationEngine) return false;
    if (!object.Equals(ExecutionState, other.ExecutionState)) return false;
    // Unknown fields take part in equality, so two messages that differ only in unrecognised data
    // compare unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    // Starts at 1 and XORs in only fields that differ from their default, so a field left at 0 or
    // null changes nothing and messages that are equal hash alike.
    int hash = 1;
    if (TradingSilo != 0) hash ^= TradingSilo.GetHashCode();
    if (MarketData != 0) hash ^= MarketData.GetHashCode();
    if (PositionKeeper != 0) hash ^= PositionKeeper.GetHashCode();
    if (ValuationEngine != 0) hash ^= ValuationEngine.GetHashCode();
    if (executionState_ != null) hash ^= ExecutionState.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    // A tag is (field number << 3) | wire type: 8, 16, 24 and 32 are fields 1 to 4 as varints, and
    // 42 is field 5 length-delimited. Example: TradingSilo = 1 and MarketData = 2, with nothing
    // else set, produce the bytes 08 01 10 02.
    if (TradingSilo != 0) {
      output.WriteRawTag(8);
      output.WriteEnum((int) TradingSilo);
    }
    if (MarketData != 0) {
      output.WriteRawTag(16);
      output.WriteEnum((int) MarketData);
    }
    if (PositionKeeper != 0) {
      output.WriteRawTag(24);
      output.WriteEnum((int) PositionKeeper);
    }
    if (ValuationEngine != 0) {
      output.WriteRawTag(32);
      output.WriteEnum((int) ValuationEngine);
    }
    if (executionState_ != null) {
      output.WriteRawTag(42);
      // WriteMessage writes the nested message's length first, taken from its CalculateSize, then
      // its fields.
      output.WriteMessage(ExecutionState);
    }
    if (_unknownFields != null) {
      // Unknown fields go after all known fields, so a parse and re-write keeps data from fields
      // this class does not declare.
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    // Must mirror WriteTo exactly. Each field costs one tag byte, because every field number here
    // is below 16, plus its value; TradingSilo = 1 and MarketData = 2 give 2 + 2 = 4. A negative
    // enum value encodes as a 10-byte varint.
    int size = 0;
    if (TradingSilo != 0) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) TradingSilo);
    }
    if (MarketData != 0) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) MarketData);
    }
    if (PositionKeeper != 0) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) PositionKeeper);
    }
    if (ValuationEngine != 0) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ValuationEngine);
    }
    if (executionState_ != null) {
      // ComputeMessageSize includes the length prefix: an ExecutionState with only IsLoggedIn =
      // true has a body of 2 bytes, so this adds 1 + (1 + 2) = 4, written as 2A 02 08 01.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExecutionState);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(TradingSystemConnectionStatus other) {
    // A null source is ignored. Non-default values in other overwrite this instance's values,
    // while defaults in other leave them untouched, so a merge cannot reset a field to 0.
    if (other == null) {
      return;
    }
    if (other.TradingSilo != 0) {
      TradingSilo = other.TradingSilo;
    }
    if (other.MarketData != 0) {
      MarketData = other.MarketData;
    }
    if (other.PositionKeeper != 0) {
      PositionKeeper = other.PositionKeeper;
    }
    if (other.ValuationEngine != 0) {
      ValuationEngine = other.ValuationEngine;
    }
    // The nested message is merged field by field into the existing one, which is created empty
    // first if absent, rather than being replaced.
    if (other.executionState_ != null) {
      if (executionState_ == null) {
        ExecutionState = new global::Com.Vellanex.Welsalio.Proto.TradingSystemExecutionState();
      }
      ExecutionState.MergeFrom(other.ExecutionState);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current nested-message limit, which ends
    // the loop. A field that appears twice is applied twice, so the last enum value read wins.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not matched below, including a known field number arriving with another wire
            // type, is stored instead of discarded.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // The cast keeps numeric values the enum does not name, so such values survive a read
            // and re-write.
            TradingSilo = (global::Com.Vellanex.Welsalio.Proto.TradingSystemSilo) input.ReadEnum();
            break;
          }
          case 16: {
            MarketData = (global::Com.Vellanex.Welsalio.Proto.ConnectionState) input.ReadEnum();
            break;
          }
          case 24: {
            PositionKeeper = (global::Com.Vellanex.Welsalio.Proto.ConnectionState) input.ReadEnum();
            break;
          }
          case 32: {
            ValuationEngine = (global::Com.Vellanex.Welsalio.Proto.ConnectionState) input.ReadEnum();
            break;
          }
          case 42: {
            // A second occurrence of field 5 merges into the instance built by the first instead
            // of replacing it.
            if (executionState_ == null) {
              ExecutionState = new global::Com.Vellanex.Welsalio.Proto.TradingSystemExecutionState();
            }
            input.ReadMessage(ExecutionState);
            break;
          }
      }
    }
  }

}

/// <summary>
/// Holds a login flag and an optional error text; the error sits in a oneof with a single member,
/// so its presence is read from MaybeErrorMessageCase rather than from a separate flag field.
/// </summary>
public sealed class TradingSystemExecutionState : pb::IMessage<TradingSystemExecutionState> {
  private static readonly pb::MessageParser<TradingSystemExecutionState> _parser = new pb::MessageParser<TradingSystemExecutionState>(() => new TradingSystemExecutionState());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<TradingSystemExecutionState> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 12 is this message's position in the same file descriptor's message list.
    get { return global::Com.Vellanex.Welsalio.Proto.StandardMessagesReflection.Descriptor.MessageTypes[12]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradingSystemExecutionState() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradingSystemExecutionState(TradingSystemExecutionState other) : this() {
    isLoggedIn_ = other.isLoggedIn_;
    // The error is cloned only when the case says it is set; assigning through the ErrorMessage
    // setter also restores the case in the copy.
    if (other.MaybeErrorMessageCase == MaybeErrorMessageOneofCase.ErrorMessage) {
      ErrorMessage = other.ErrorMessage.Clone();
    }
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TradingSystemExecutionState Clone() {
    return new TradingSystemExecutionState(this);
  }

  public const int IsLoggedInFieldNumber = 1;
  private bool isLoggedIn_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool IsLoggedIn {
    get { return isLoggedIn_; }
    set {
      isLoggedIn_ = value;
    }
  }

  public const int ErrorMessageFieldNumber = 2;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Com.Vellanex.Welsalio.Proto.TextMessage ErrorMessage {
    // Returns null whenever the case is not ErrorMessage, regardless of what the backing slot
    // holds.
    get { return maybeErrorMessageCase_ == MaybeErrorMessageOneofCase.ErrorMessage ? (global::Com.Vellanex.Welsalio.Proto.TextMessage) maybeErrorMessage_ : null; }
    set {
      maybeErrorMessage_ = value;
      // Assigning null sets the case to None, so ErrorMessage = null has the same effect as
      // ClearMaybeErrorMessage.
      maybeErrorMessageCase_ = value == null ? MaybeErrorMessageOneofCase.None : MaybeErrorMessageOneofCase.ErrorMessage;
    }
  }

  /// <summary>
  /// Storage for the oneof member; its meaning comes only from maybeErrorMessageCase_, and the two
  /// are always changed together by the setter and ClearMaybeErrorMessage.
  /// </summary>
  private object maybeErrorMessage_;
  /// <summary>
  /// The member's case value equals its field number, 2; None is 0.
  /// </summary>
  public enum MaybeErrorMessageOneofCase {
    None = 0,
    ErrorMessage = 2,
  }
  private MaybeErrorMessageOneofCase maybeErrorMessageCase_ = MaybeErrorMessageOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public MaybeErrorMessageOneofCase MaybeErrorMessageCase {
    get { return maybeErrorMessageCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearMaybeErrorMessage() {
    maybeErrorMessageCase_ = MaybeErrorMessageOneofCase.None;
    maybeErrorMessage_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as TradingSystemExecutionState);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(TradingSystemExecutionState other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (IsLoggedIn != other.IsLoggedIn) return false;
    // The error is compared through object.Equals, which is null-safe because the getter returns
    // null when unset, and then the case values are compared.
    if (!object.Equals(ErrorMessage, other.ErrorMessage)) return false;
    if (MaybeErrorMessageCase != other.MaybeErrorMessageCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    if (IsLoggedIn != false) hash ^= IsLoggedIn.GetHashCode();
    if (maybeErrorMessageCase_ == MaybeErrorMessageOneofCase.ErrorMessage) hash ^= ErrorMessage.GetHashCode();
    // The case number is XORed in even when it is None; as 0 that changes nothing, while a set
    // error adds 2 on top of its own hash.
    hash ^= (int) maybeErrorMessageCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    // Tag 8 is field 1 as a varint and tag 18 is field 2 length-delimited; a false flag and an
    // unset error are omitted.
    if (IsLoggedIn != false) {
      output.WriteRawTag(8);
      output.WriteBool(IsLoggedIn);
    }
    if (maybeErrorMessageCase_ == MaybeErrorMessageOneofCase.ErrorMessage) {
      output.WriteRawTag(18);
      output.WriteMessage(ErrorMessage);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (IsLoggedIn != false) {
      // A bool is a one-byte varint, so tag plus value is 2 bytes.
      size += 1 + 1;
    }
    if (maybeErrorMessageCase_ == MaybeErrorMessageOneofCase.ErrorMessage) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ErrorMessage);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(TradingSystemExecutionState other) {
    if (other == null) {
      return;
    }
    if (other.IsLoggedIn != false) {
      IsLoggedIn = other.IsLoggedIn;
    }
    // Merges into the existing error when present; otherwise a new TextMessage is set first
    // through the setter, which also sets the case.
    if (other.MaybeErrorMessageCase == MaybeErrorMessageOneofCase.ErrorMessage) {
      if (ErrorMessage == null) {
        ErrorMessage = new global::Com.Vellanex.Welsalio.Proto.TextMessage();
      }
      ErrorMessage.MergeFrom(other.ErrorMessage);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // A later occurrence overwrites an earlier one.
            IsLoggedIn = input.ReadBool();
            break;
          }
          case 18: {
            // A fresh builder is seeded with the current error only when that case is active,
            // filled from the input and assigned back through the setter, so repeated field-2
            // occurrences merge and the case stays in step with the slot.
            global::Com.Vellanex.Welsalio.Proto.TextMessage subBuilder = new global::Com.Vellanex.Welsalio.Proto.TextMessage();
            if (maybeErrorMessageCase_ == MaybeErrorMessageOneofCase.ErrorMessage) {
              subBuilder.MergeFrom(ErrorMessage);
            }
            input.ReadMessage(subBuilder);
            ErrorMessage = subBuilder;
            break;
          }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
