/*
 * Defines a text message made of a code, a list of string arguments and a display string, plus a
 * list message that holds any number of them. Both classes take their descriptors from positions 0
 * and 1 of ApiCommonReflection.Descriptor, so that descriptor's message order must stay in step
 * with these indexes. Strings default to empty and reject null. Empty strings count as unset: they
 * are left out of the encoding, the hash and merges. Repeated fields append on merge, and tags
 * that no parse switch lists are kept and written back after the known fields.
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
/// Service error message defined by a code and arguments for i18n.
/// </summary>
public sealed class TextMessage : pb::IMessage<TextMessage> {
  /// <summary>
  /// The factory supplies an empty instance for the parser to fill through MergeFrom.
  /// </summary>
  private static readonly pb::MessageParser<TextMessage> _parser = new pb::MessageParser<TextMessage>(() => new TextMessage());
  /// <summary>
  /// Null until an unrecognized tag is read or merged; every use checks for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<TextMessage> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 of the shared descriptor; TextMessageList uses index 1.
    get { return global::Com.Vellanex.Welsalio.Proto.ApiCommonReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TextMessage() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TextMessage(TextMessage other) : this() {
    // Strings are immutable and so are assigned directly, while the argument list is cloned so the
    // two lists can change independently.
    messageCode_ = other.messageCode_;
    messageArgs_ = other.messageArgs_.Clone();
    userPresentableMessage_ = other.userPresentableMessage_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TextMessage Clone() {
    return new TextMessage(this);
  }

  /// <summary>Field number for the "message_code" field.</summary>
  public const int MessageCodeFieldNumber = 1;
  /// <summary>
  /// Starts as empty and the setter rejects null, so the Length checks below can rely on a non-null
  /// value.
  /// </summary>
  private string messageCode_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string MessageCode {
    get { return messageCode_; }
    set {
      // CheckNotNull throws ArgumentNullException for null; to clear the field, assign an empty
      // string.
      messageCode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "message_args" field.</summary>
  public const int MessageArgsFieldNumber = 2;
  /// <summary>
  /// Tag 18 is (2 &lt;&lt; 3) | 2; each argument is written as its own tagged, length-prefixed
  /// string.
  /// </summary>
  private static readonly pb::FieldCodec<string> _repeated_messageArgs_codec
      = pb::FieldCodec.ForString(18);
  private readonly pbc::RepeatedField<string> messageArgs_ = new pbc::RepeatedField<string>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<string> MessageArgs {
    get { return messageArgs_; }
  }

  /// <summary>Field number for the "user_presentable_message" field.</summary>
  public const int UserPresentableMessageFieldNumber = 3;
  /// <summary>
  /// Empty by default and treated as unset in encoding, hashing and merging.
  /// </summary>
  private string userPresentableMessage_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string UserPresentableMessage {
    get { return userPresentableMessage_; }
    set {
      userPresentableMessage_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as TextMessage);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(TextMessage other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // String == is an ordinal comparison, so a difference in case makes the messages unequal.
    if (MessageCode != other.MessageCode) return false;
    if(!messageArgs_.Equals(other.messageArgs_)) return false;
    if (UserPresentableMessage != other.UserPresentableMessage) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // Empty strings are skipped, so an all-default message hashes to 1 XOR the empty list's hash.
    if (MessageCode.Length != 0) hash ^= MessageCode.GetHashCode();
    hash ^= messageArgs_.GetHashCode();
    if (UserPresentableMessage.Length != 0) hash ^= UserPresentableMessage.GetHashCode();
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
    // Tag 10 is (1 << 3) | 2.
    if (MessageCode.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(MessageCode);
    }
    // Written between fields 1 and 3, so the output stays in ascending field order.
    messageArgs_.WriteTo(output, _repeated_messageArgs_codec);
    if (UserPresentableMessage.Length != 0) {
      // Tag 26 is (3 << 3) | 2.
      output.WriteRawTag(26);
      output.WriteString(UserPresentableMessage);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (MessageCode.Length != 0) {
      // ComputeStringSize counts the length prefix plus the UTF-8 bytes; a two-ASCII-character
      // code gives 1 tag + 1 length + 2 = 4.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(MessageCode);
    }
    size += messageArgs_.CalculateSize(_repeated_messageArgs_codec);
    if (UserPresentableMessage.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(UserPresentableMessage);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(TextMessage other) {
    if (other == null) {
      return;
    }
    // Only a non-empty code in other overwrites; an empty one leaves the current value.
    if (other.MessageCode.Length != 0) {
      MessageCode = other.MessageCode;
    }
    // The arguments from other are appended after the existing ones.
    messageArgs_.Add(other.messageArgs_);
    if (other.UserPresentableMessage.Length != 0) {
      UserPresentableMessage = other.UserPresentableMessage;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // The loop runs until ReadTag returns 0 at the end of the input.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // If field 1 appears more than once, the last value read wins.
          MessageCode = input.ReadString();
          break;
        }
        case 18: {
          // Each tag 18 adds one string to the arguments in read order.
          messageArgs_.AddEntriesFrom(input, _repeated_messageArgs_codec);
          break;
        }
        case 26: {
          // Because of the setter, a later occurrence replaces an earlier one, just as for the
          // code.
          UserPresentableMessage = input.ReadString();
          break;
        }
      }
    }
  }

}

/// <summary>
/// Holds list of text messages returned from an operation that results in multiple errors or warnings.
/// </summary>
public sealed class TextMessageList : pb::IMessage<TextMessageList> {
  /// <summary>
  /// The parser builds an empty list and then merges the incoming bytes into it.
  /// </summary>
  private static readonly pb::MessageParser<TextMessageList> _parser = new pb::MessageParser<TextMessageList>(() => new TextMessageList());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<TextMessageList> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Vellanex.Welsalio.Proto.ApiCommonReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TextMessageList() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TextMessageList(TextMessageList other) : this() {
    // The list is cloned, so entries added to the copy do not appear in the source.
    message_ = other.message_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public TextMessageList Clone() {
    return new TextMessageList(this);
  }

  /// <summary>Field number for the "message" field.</summary>
  public const int MessageFieldNumber = 1;
  /// <summary>
  /// Tag 10 is (1 &lt;&lt; 3) | 2; each TextMessage is written length-prefixed.
  /// </summary>
  private static readonly pb::FieldCodec<global::Com.Vellanex.Welsalio.Proto.TextMessage> _repeated_message_codec
      = pb::FieldCodec.ForMessage(10, global::Com.Vellanex.Welsalio.Proto.TextMessage.Parser);
  private readonly pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.TextMessage> message_ = new pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.TextMessage>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<global::Com.Vellanex.Welsalio.Proto.TextMessage> Message {
    get { return message_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as TextMessageList);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(TextMessageList other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Entries are compared pairwise in order, using TextMessage.Equals.
    if(!message_.Equals(other.message_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    hash ^= message_.GetHashCode();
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
    // The messages are written first and unknown fields follow.
    message_.WriteTo(output, _repeated_message_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    // This must equal the number of bytes WriteTo produces.
    size += message_.CalculateSize(_repeated_message_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(TextMessageList other) {
    if (other == null) {
      return;
    }
    // Appends the other list's messages after the existing ones.
    message_.Add(other.message_);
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
        case 10: {
          // Each occurrence of tag 10 parses one TextMessage and appends it.
          message_.AddEntriesFrom(input, _repeated_message_codec);
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
