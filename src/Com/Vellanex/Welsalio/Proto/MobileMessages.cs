/*
 * Defines a request message carrying a single State enum, Foregrounded or Backgrounded, and the
 * reflection holder that builds its file descriptor. The static constructor of
 * MobileMessagesReflection turns embedded base64 text into descriptor bytes. It then registers the
 * message class, its parser, its property name and its nested enum through FromGeneratedCode. The
 * message's Descriptor reads entry 0 from that result. The message writes State only when it is
 * not Foregrounded and keeps unrecognised tags for re-serialisation.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>Holder for reflection information generated from mobile_messages.proto</summary>
  public static class MobileMessagesReflection {
    #region Descriptor
    /// <summary>File descriptor for mobile_messages.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once by the static constructor, which the runtime runs before Descriptor is first
    /// read.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static MobileMessagesReflection() {
      // The base64 text is the serialized file descriptor. It is not interpreted here, only
      // decoded and passed to FromGeneratedCode.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChVtb2JpbGVfbWVzc2FnZXMucHJvdG8SFWNvbS50aGVpY2UuaXRkcy5wcm90",
            "byKjAQojTW9iaWxlRGV2aWNlVmlzaWJpbGl0eUNoYW5nZVJlcXVlc3QSTwoF",
            "c3RhdGUYASABKA4yQC5jb20udGhlaWNlLml0ZHMucHJvdG8uTW9iaWxlRGV2",
            "aWNlVmlzaWJpbGl0eUNoYW5nZVJlcXVlc3QuU3RhdGUiKwoFU3RhdGUSEAoM",
            "Rk9SRUdST1VOREVEEAASEAoMQkFDS0dST1VOREVEEAFCHQoZY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLmFwaVABYgZwcm90bzM="));
      // No dependency descriptors are passed. The single type entry lists "State" as the property
      // for its one field and registers the nested State enum, and the names must follow the field
      // order in the descriptor data.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest), global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Parser, new[]{ "State" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Types.State) }, null, null)
          }));
    }
    #endregion

  }
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class MobileDeviceVisibilityChangeRequest : pb::IMessage<MobileDeviceVisibilityChangeRequest> {
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<MobileDeviceVisibilityChangeRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 is this message's position in the file descriptor built above.
      get { return global::Com.Vellanex.Welsalio.Proto.MobileMessagesReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public MobileDeviceVisibilityChangeRequest() {
    }

    /// <summary>
    /// Copy used by Clone: the enum is assigned by value and the unknown fields go through
    /// UnknownFieldSet.Clone.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public MobileDeviceVisibilityChangeRequest(MobileDeviceVisibilityChangeRequest other) : this() {
      state_ = other.state_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public MobileDeviceVisibilityChangeRequest Clone() {
      return new MobileDeviceVisibilityChangeRequest(this);
    }

    /// <summary>Field number for the "state" field.</summary>
    public const int StateFieldNumber = 1;
    /// <summary>
    /// Foregrounded is numeric 0, so it is both the starting value and the value treated as unset
    /// everywhere below.
    /// </summary>
    private global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Types.State state_ = global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Types.State.Foregrounded;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Types.State State {
      get { return state_; }
      set {
        state_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as MobileDeviceVisibilityChangeRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(MobileDeviceVisibilityChangeRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // State is the only known field, so two messages differ here or only in their unknown
      // fields.
      if (State != other.State) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // A Foregrounded message with no unknown fields hashes to 1.
      if (State != global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Types.State.Foregrounded) hash ^= State.GetHashCode();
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
      // Backgrounded writes tag 8 then value 1, the two bytes 0x08 0x01. Foregrounded with no
      // unknown fields serialises to zero bytes.
      if (State != global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Types.State.Foregrounded) {
        output.WriteRawTag(8);
        output.WriteEnum((int) State);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (State != global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Types.State.Foregrounded) {
        // One tag byte plus the varint value, so Backgrounded adds 2, matching WriteTo.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) State);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(MobileDeviceVisibilityChangeRequest other) {
      if (other == null) {
        return;
      }
      // Because Foregrounded is skipped, merging a Foregrounded source into a Backgrounded message
      // leaves it Backgrounded.
      if (other.State != global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Types.State.Foregrounded) {
        State = other.State;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unhandled tags are kept so that WriteTo can emit them again.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            // The cast keeps numbers outside the declared members as plain integers instead of
            // rejecting them.
            State = (global::Com.Vellanex.Welsalio.Proto.MobileDeviceVisibilityChangeRequest.Types.State) input.ReadEnum();
            break;
          }
        }
      }
    }

    /// <summary>
    /// The factory gives each parse a fresh instance starting at Foregrounded.
    /// </summary>
    private static readonly pb::MessageParser<MobileDeviceVisibilityChangeRequest> _parser = new pb::MessageParser<MobileDeviceVisibilityChangeRequest>(() => new MobileDeviceVisibilityChangeRequest());

    #region Nested types
    /// <summary>Container for nested types declared in the MobileDeviceVisibilityChangeRequest message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static class Types {
      /// <summary>
      /// The numbers are the wire values, and Foregrounded has to remain 0 because the code above
      /// treats 0 as unset. OriginalName keeps the upper-case proto names for JSON.
      /// </summary>
      public enum State {
        [pbr::OriginalName("FOREGROUNDED")] Foregrounded = 0,
        [pbr::OriginalName("BACKGROUNDED")] Backgrounded = 1,
      }
    }
    #endregion

  }

  #endregion

}

#endregion Designer generated code
