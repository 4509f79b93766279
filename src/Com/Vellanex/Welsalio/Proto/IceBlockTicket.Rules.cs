#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

    /// <summary>
    /// IceBlockSettingsRules class describes different field mandates enablement logic for
    /// block transaction details areas.
    /// </summary>
    public sealed class IceBlockSettingsRules : pb::IMessage<IceBlockSettingsRules>
    {
        /// <summary>
        /// One parser is shared by every caller; its factory lambda gives each parse a new empty
        /// instance, which MergeFrom(CodedInputStream) then fills, so no state carries over between
        /// parses.
        /// </summary>
        private static readonly pb::MessageParser<IceBlockSettingsRules> _parser = new pb::MessageParser<IceBlockSettingsRules>(() => new IceBlockSettingsRules());
        /// <summary>
        /// Gets the descriptor for this message.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Returns the entry at index 14 of the file descriptor's message list, so this lookup
            // depends on the order of that list; the other types here use indexes 15 to 18 in the
            // same way.
            get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[14]; }
        }

        /// <summary>
        /// Field number for the "TransactionDetailsMandate" field.
        /// </summary>
        public const int TransactionDetailsMandateFieldNumber = 1;
        /// <summary>
        /// UndefindedMandate is the value every method in this type treats as unset: WriteTo,
        /// CalculateSize, GetHashCode and MergeFrom(other) all skip a field that holds it.
        /// </summary>
        private global::Com.Vellanex.Welsalio.Proto.FieldMandate transactionDetailsMandate_ = global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate;

        /// <summary>
        /// Field number for the "CommentMandate" field.
        /// </summary>
        public const int CommentMandateFieldNumber = 2;
        /// <summary>
        /// Follows the same default-as-unset rule as transactionDetailsMandate_ and travels under
        /// field number 2.
        /// </summary>
        private global::Com.Vellanex.Welsalio.Proto.FieldMandate commentMandate_ = global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate;

        /// <summary>
        /// Field number for the "ReasonMandate" field.
        /// </summary>
        public const int ReasonMandateFieldNumber = 3;
        /// <summary>
        /// Follows the same default-as-unset rule and travels under field number 3.
        /// </summary>
        private global::Com.Vellanex.Welsalio.Proto.FieldMandate reasonMandate_ = global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate;

        /// <summary>
        /// Collects input fields whose tag this type does not match; it stays null until the first
        /// such field is read, and WriteTo emits it after the known fields.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        /// <summary>
        /// Decoding entry point, for example Parser.ParseFrom(bytes), which builds a fresh instance
        /// through the factory above and merges the input into it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<IceBlockSettingsRules> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            // This explicit interface member lets code that holds only an IMessage reach the same
            // static descriptor.
            get { return Descriptor; }
        }

        /// <summary>
        /// Parameterless constructor needed for deserialization.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockSettingsRules() {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockSettingsRules(IceBlockSettingsRules other) : this() {
            // The enum fields are value types, so assignment copies them completely; the
            // unknown-field set is cloned rather than shared, so later changes to either message's
            // unknown data stay separate.
            transactionDetailsMandate_ = other.transactionDetailsMandate_;
            commentMandate_ = other.commentMandate_;
            reasonMandate_ = other.reasonMandate_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Clone method.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockSettingsRules Clone() {
            // Delegates to the copy constructor, so setting fields on the clone leaves this
            // instance unchanged.
            return new IceBlockSettingsRules(this);
        }

        /// <summary>
        /// Specify how TransactionDetails field should be handled.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Com.Vellanex.Welsalio.Proto.FieldMandate TransactionDetailsMandate {
            get { return transactionDetailsMandate_; }
            // The setter does no validation; any FieldMandate value, including an integer with no
            // declared name, is stored as given.
            set {
                transactionDetailsMandate_ = value;
            }
        }

        /// <summary>
        /// Specify how TransactionDetails.Comment field should be handled.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Com.Vellanex.Welsalio.Proto.FieldMandate CommentMandate {
            get { return commentMandate_; }
            set {
                commentMandate_ = value;
            }
        }

        /// <summary>
        /// Specify how TransactionDetails.Reason field should be handled.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Com.Vellanex.Welsalio.Proto.FieldMandate ReasonMandate {
            get { return reasonMandate_; }
            set {
                reasonMandate_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            // The 'as' cast turns an argument of any other type into null, and the typed overload
            // reports null as unequal.
            return Equals(other as IceBlockSettingsRules);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(IceBlockSettingsRules other) {
            // ReferenceEquals is used instead of == so the null check cannot route back into an
            // Equals method.
            if (ReferenceEquals(other, null)) {
                return false;
            }
            // Returns early for the same instance, which skips the field-by-field comparison.
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // The fields are compared in field-number order, and the first mismatch returns false.
            if (TransactionDetailsMandate != other.TransactionDetailsMandate) return false;
            if (CommentMandate != other.CommentMandate) return false;
            if (ReasonMandate != other.ReasonMandate) return false;
            // The unknown-field sets take part in equality, so two messages with the same three
            // mandates but different unrecognised wire data are not equal.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            // The hash starts at 1 and XORs in each non-default field; skipping defaults keeps it
            // consistent with Equals. Example: all three mandates at UndefindedMandate with no
            // unknown fields gives 1.
            int hash = 1;
            if (TransactionDetailsMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) hash ^= TransactionDetailsMandate.GetHashCode();
            if (CommentMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) hash ^= CommentMandate.GetHashCode();
            if (ReasonMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) hash ^= ReasonMandate.GetHashCode();
            // Unknown fields feed the hash as well, which matches their part in Equals.
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            // Renders the message as JSON text through the library's diagnostic formatter, which
            // is convenient for logs and the debugger.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            // Each tag byte is (field number << 3) | wire type, so 8 means field 1 as a varint. A
            // field holding UndefindedMandate is left out entirely, and a reader therefore sees it
            // as absent.
            if (TransactionDetailsMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) {
                output.WriteRawTag(8);
                output.WriteEnum((int) TransactionDetailsMandate);
            }
            if (CommentMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) {
                // 16 is field 2 as a varint, and 24 below is field 3; fields are written in
                // field-number order.
                output.WriteRawTag(16);
                output.WriteEnum((int) CommentMandate);
            }
            if (ReasonMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) {
                output.WriteRawTag(24);
                output.WriteEnum((int) ReasonMandate);
            }
            // Unknown fields are written after every known field, which keeps data this type
            // cannot interpret in the output.
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            // Each field present costs one tag byte plus the varint length of its value. Example:
            // CommentMandate holding enum value 2 adds 1 + 1 = 2 bytes, while a negative enum
            // value is sign-extended to 10 bytes and adds 11.
            int size = 0;
            if (TransactionDetailsMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) {
                size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) TransactionDetailsMandate);
            }
            if (CommentMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) {
                size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) CommentMandate);
            }
            if (ReasonMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) {
                size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ReasonMandate);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(IceBlockSettingsRules other) {
            // A null source is treated as nothing to merge rather than as an error.
            if (other == null) {
                return;
            }
            // Only non-default source values overwrite this instance, so a merge cannot reset a
            // field. Example: if this.ReasonMandate is set and other.ReasonMandate is
            // UndefindedMandate, this keeps its value.
            if (other.TransactionDetailsMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) {
                TransactionDetailsMandate = other.TransactionDetailsMandate;
            }
            if (other.CommentMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) {
                CommentMandate = other.CommentMandate;
            }
            if (other.ReasonMandate != global::Com.Vellanex.Welsalio.Proto.FieldMandate.UndefindedMandate) {
                ReasonMandate = other.ReasonMandate;
            }
            // Unknown fields from both sides are combined; the static helper returns the set to
            // keep, so its result must be assigned back.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // ReadTag returns 0 at the end of input, which ends the loop. If a field appears more
            // than once, its last value wins.
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                    default:
                        // Any tag not matched below goes to _unknownFields instead of being
                        // dropped, including a known field number that arrives with a different
                        // wire type.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        // The int from ReadEnum is cast without a range check, so numbers not
                        // declared in FieldMandate are stored as they are.
                        TransactionDetailsMandate = (global::Com.Vellanex.Welsalio.Proto.FieldMandate) input.ReadEnum();
                        break;
                    }
                    case 16: {
                        // Tag 16 carries field 2, and the value is cast and stored under the same
                        // rules as field 1.
                        CommentMandate = (global::Com.Vellanex.Welsalio.Proto.FieldMandate) input.ReadEnum();
                        break;
                    }
                    case 24: {
                        // Tag 24 carries field 3 the same way.
                        ReasonMandate = (global::Com.Vellanex.Welsalio.Proto.FieldMandate) input.ReadEnum();
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// IceBlockMinimumQuantityRules class allows to specify minimum transaction quantity rules
    /// relevant for Pnc, Lis and delay transactions.
    /// </summary>
    public sealed class IceBlockMinimumQuantityRules : pb::IMessage<IceBlockMinimumQuantityRules>
    {
        /// <summary>
        /// A shared parser whose factory yields an instance with all four nested rule fields null.
        /// </summary>
        private static readonly pb::MessageParser<IceBlockMinimumQuantityRules> _parser = new pb::MessageParser<IceBlockMinimumQuantityRules>(() => new IceBlockMinimumQuantityRules());
        /// <summary>
        /// Gets the descriptor for this message.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 15 of the same descriptor list, so it relies on the same ordering as the other
            // types here.
            get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[15]; }
        }

        /// <summary>
        /// Field number for the "Pnc" field.
        /// </summary>
        public const int PncFieldNumber = 1;
        /// <summary>
        /// Presence of a nested message is tracked by null rather than by a default value, so null
        /// means the Pnc rules are absent and any non-null instance is written, even an empty one.
        /// </summary>
        private global::Com.Vellanex.Welsalio.Proto.IceBlockPncRules pnc_;

        /// <summary>
        /// Field number for the "Delay" field.
        /// </summary>
        public const int DelayFieldNumber = 2;
        /// <summary>
        /// Null means the Delay rules are absent; when present they travel under field number 2.
        /// </summary>
        private global::Com.Vellanex.Welsalio.Proto.IceBlockDelayRules delay_;

        /// <summary>
        /// Field number for the "Lis" field.
        /// </summary>
        public const int LisFieldNumber = 3;
        /// <summary>
        /// Null means the Lis rules are absent; when present they travel under field number 3.
        /// </summary>
        private global::Com.Vellanex.Welsalio.Proto.IceBlockLisRules lis_;

        /// <summary>
        /// Field number for the "Base" field.
        /// </summary>
        public const int BaseFieldNumber = 4;
        /// <summary>
        /// Null means the Base rules are absent; when present they travel under field number 4.
        /// </summary>
        private global::Com.Vellanex.Welsalio.Proto.IceBlockBaseRules base_;

        /// <summary>
        /// Holds unmatched input fields, with the same null-until-needed behaviour as the other
        /// types.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<IceBlockMinimumQuantityRules> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        /// <summary>
        /// Parameterless constructor needed for deserialization.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockMinimumQuantityRules() {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockMinimumQuantityRules(IceBlockMinimumQuantityRules other) : this() {
            // Each nested message is deep-copied through its own Clone and a null stays null, so
            // the copy never shares a nested instance with other.
            pnc_ = other.pnc_ != null ? other.pnc_.Clone() : null;
            delay_ = other.delay_ != null ? other.delay_.Clone() : null;
            lis_ = other.lis_ != null ? other.lis_.Clone() : null;
            base_ = other.base_ != null ? other.base_.Clone() : null;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Clone method.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockMinimumQuantityRules Clone() {
            // Because the copy constructor clones the nested messages, editing the result's nested
            // rules does not affect this instance.
            return new IceBlockMinimumQuantityRules(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Com.Vellanex.Welsalio.Proto.IceBlockPncRules Pnc {
            get { return pnc_; }
            // The setter stores the given reference without copying, so later changes to that
            // object show through this message; assigning null clears the field.
            set {
                pnc_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Com.Vellanex.Welsalio.Proto.IceBlockDelayRules Delay {
            get { return delay_; }
            // Stores the reference as given, exactly like the Pnc setter.
            set {
                delay_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Com.Vellanex.Welsalio.Proto.IceBlockLisRules Lis {
            get { return lis_; }
            // Stores the reference as given; null removes the Lis rules from the output.
            set {
                lis_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Com.Vellanex.Welsalio.Proto.IceBlockBaseRules Base {
            get { return base_; }
            // Stores the reference as given; null removes the Base rules from the output.
            set {
                base_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as IceBlockMinimumQuantityRules);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(IceBlockMinimumQuantityRules other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // object.Equals treats two nulls as equal and a null against a non-null as unequal;
            // otherwise it calls the nested type's Equals, which compares values rather than
            // references.
            if (!object.Equals(Pnc, other.Pnc)) return false;
            if (!object.Equals(Delay, other.Delay)) return false;
            if (!object.Equals(Lis, other.Lis)) return false;
            if (!object.Equals(Base, other.Base)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            // The null test uses the backing field, then the nested message's own hash is XORed
            // in; an absent field leaves the hash untouched.
            if (pnc_ != null) hash ^= Pnc.GetHashCode();
            if (delay_ != null) hash ^= Delay.GetHashCode();
            if (lis_ != null) hash ^= Lis.GetHashCode();
            if (base_ != null) hash ^= Base.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            // Tag 10 is field 1 with wire type 2 (length-delimited), and WriteMessage writes the
            // nested size as a varint before its bytes. Tags 18, 26 and 34 below are fields 2, 3
            // and 4 in the same form.
            if (pnc_ != null) {
                output.WriteRawTag(10);
                output.WriteMessage(Pnc);
            }
            if (delay_ != null) {
                output.WriteRawTag(18);
                output.WriteMessage(Delay);
            }
            if (lis_ != null) {
                output.WriteRawTag(26);
                output.WriteMessage(Lis);
            }
            if (base_ != null) {
                output.WriteRawTag(34);
                output.WriteMessage(Base);
            }
            // Unknown fields are written after the four nested messages.
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            // Each present nested message adds one tag byte plus ComputeMessageSize, which already
            // includes the length prefix. Example: a Base with MinimumQuantity 5 is 2 bytes
            // inside, so it adds 1 + 1 + 2 = 4.
            int size = 0;
            if (pnc_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Pnc);
            }
            if (delay_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Delay);
            }
            if (lis_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Lis);
            }
            if (base_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Base);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(IceBlockMinimumQuantityRules other) {
            // A null source is treated as nothing to merge.
            if (other == null) {
                return;
            }
            // Nested messages merge recursively instead of being replaced. A missing target is
            // created empty first, then the source's non-default values are folded into it, so
            // values set only on this side survive.
            if (other.pnc_ != null) {
                if (pnc_ == null) {
                    // A new instance is created instead of storing other.Pnc, which keeps this
                    // message from sharing the source's nested object.
                    Pnc = new global::Com.Vellanex.Welsalio.Proto.IceBlockPncRules();
                }
                Pnc.MergeFrom(other.Pnc);
            }
            if (other.delay_ != null) {
                if (delay_ == null) {
                    Delay = new global::Com.Vellanex.Welsalio.Proto.IceBlockDelayRules();
                }
                Delay.MergeFrom(other.Delay);
            }
            if (other.lis_ != null) {
                if (lis_ == null) {
                    Lis = new global::Com.Vellanex.Welsalio.Proto.IceBlockLisRules();
                }
                Lis.MergeFrom(other.Lis);
            }
            if (other.base_ != null) {
                if (base_ == null) {
                    Base = new global::Com.Vellanex.Welsalio.Proto.IceBlockBaseRules();
                }
                Base.MergeFrom(other.Base);
            }
            // Unknown fields are combined last, and the helper's result is assigned back.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // The loop reads until ReadTag reports end of input with 0.
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                    default:
                        // A tag that matches none of the four nested fields is preserved here
                        // instead of failing the parse.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 10: {
                        // A repeated tag 10 merges into the existing Pnc rather than replacing it,
                        // which matches how MergeFrom(other) combines nested messages.
                        if (pnc_ == null) {
                            Pnc = new global::Com.Vellanex.Welsalio.Proto.IceBlockPncRules();
                        }
                        // ReadMessage reads the length prefix and limits the nested parse to that
                        // many bytes, then merges them into the target.
                        input.ReadMessage(Pnc);
                        break;
                    }
                    case 18: {
                        if (delay_ == null) {
                            Delay = new global::Com.Vellanex.Welsalio.Proto.IceBlockDelayRules();
                        }
                        // Delay is created on first sight, then each later occurrence merges into
                        // it.
                        input.ReadMessage(Delay);
                        break;
                    }
                    case 26: {
                        if (lis_ == null) {
                            Lis = new global::Com.Vellanex.Welsalio.Proto.IceBlockLisRules();
                        }
                        // Lis follows the same create-then-merge sequence.
                        input.ReadMessage(Lis);
                        break;
                    }
                    case 34: {
                        if (base_ == null) {
                            Base = new global::Com.Vellanex.Welsalio.Proto.IceBlockBaseRules();
                        }
                        // Base follows the same create-then-merge sequence.
                        input.ReadMessage(Base);
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// IceBlockBaseRules class describes minimum transaction quantity logic for base transactions
    /// </summary>
    public sealed class IceBlockBaseRules : pb::IMessage<IceBlockBaseRules>
    {
        /// <summary>
        /// A shared parser whose factory yields an instance with MinimumQuantity 0.
        /// </summary>
        private static readonly pb::MessageParser<IceBlockBaseRules> _parser = new pb::MessageParser<IceBlockBaseRules>(() => new IceBlockBaseRules());
        /// <summary>
        /// Gets the descriptor for this message.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 16 of the reflection descriptor's message list.
            get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[16]; }
        }

        /// <summary>
        /// Field number for the "MinimumQuantity" field.
        /// </summary>
        public const int MinimumQuantityFieldNumber = 1;
        /// <summary>
        /// Zero is the default and is treated as unset throughout, so once serialised, a minimum of
        /// zero cannot be told apart from no value.
        /// </summary>
        private long minimumQuantity_;

        /// <summary>
        /// Holds unmatched input fields for round-tripping.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<IceBlockBaseRules> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        /// <summary>
        /// Parameterless constructor needed for deserialization.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockBaseRules() {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockBaseRules(IceBlockBaseRules other) : this() {
            // Both members are copied; the long by value and the unknown-field set by clone.
            minimumQuantity_ = other.minimumQuantity_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Clone method.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockBaseRules Clone() {
            return new IceBlockBaseRules(this);
        }

        /// <summary>
        /// Minimum quantity of base transaction
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long MinimumQuantity {
            get { return minimumQuantity_; }
            // Accepts any long, including negative values, without a range check.
            set {
                minimumQuantity_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as IceBlockBaseRules);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(IceBlockBaseRules other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Compares the single known field and then the unknown-field sets.
            if (MinimumQuantity != other.MinimumQuantity) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            // Example: MinimumQuantity 0 with no unknown fields leaves the hash at 1.
            if (MinimumQuantity != 0L) hash ^= MinimumQuantity.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            // Tag 8 is field 1 as a varint; WriteInt64 sign-extends negative values, so they take
            // ten bytes.
            if (MinimumQuantity != 0L) {
                output.WriteRawTag(8);
                output.WriteInt64(MinimumQuantity);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (MinimumQuantity != 0L) {
                // Example: MinimumQuantity 300 needs a 2-byte varint, so this adds 3; the value -1
                // needs 10 bytes, so it adds 11.
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(MinimumQuantity);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(IceBlockBaseRules other) {
            if (other == null) {
                return;
            }
            // A source value of 0 never overwrites: merging a source holding 0 into an instance
            // holding 5 keeps 5.
            if (other.MinimumQuantity != 0L) {
                MinimumQuantity = other.MinimumQuantity;
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                    default:
                        // Any tag other than 8 is kept as an unknown field.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        // A repeated tag 8 overwrites the earlier value, so the last occurrence
                        // wins.
                        MinimumQuantity = input.ReadInt64();
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// IceBlockPncRules class describes minimum transaction quantity logic for PNC transactions
    /// </summary>
    public sealed class IceBlockPncRules : pb::IMessage<IceBlockPncRules>
    {
        /// <summary>
        /// A shared parser whose factory yields an instance with quantity 0 and IsEnabled false.
        /// </summary>
        private static readonly pb::MessageParser<IceBlockPncRules> _parser = new pb::MessageParser<IceBlockPncRules>(() => new IceBlockPncRules());
        /// <summary>
        /// Gets the descriptor for this message.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 17 of the reflection descriptor's message list.
            get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[17]; }
        }

        /// <summary>
        /// Field number for the "MinimumQuantity" field.
        /// </summary>
        public const int MinimumQuantityFieldNumber = 1;
        /// <summary>
        /// Zero is treated as unset, as in IceBlockBaseRules.
        /// </summary>
        private long minimumQuantity_;

        /// <summary>
        /// Field number for the "IsEnabled" field.
        /// </summary>
        public const int IsEnabledFieldNumber = 2;
        /// <summary>
        /// false is the default, so a disabled flag is omitted on the wire and ignored by
        /// MergeFrom(other).
        /// </summary>
        private bool isEnabled_;

        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<IceBlockPncRules> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        /// <summary>
        /// Parameterless constructor needed for deserialization.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockPncRules() {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockPncRules(IceBlockPncRules other) : this() {
            // Both scalars are value copies; only the unknown-field set is cloned.
            minimumQuantity_ = other.minimumQuantity_;
            isEnabled_ = other.isEnabled_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Clone method.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockPncRules Clone() {
            return new IceBlockPncRules(this);
        }

        /// <summary>
        /// PNC transaction minimum quantity for a block
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long MinimumQuantity {
            get { return minimumQuantity_; }
            // The value is stored as given; no check ties it to IsEnabled.
            set {
                minimumQuantity_ = value;
            }
        }

        /// <summary>
        /// Specifies if pnc minimum transaction quantity is enabled
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsEnabled {
            get { return isEnabled_; }
            // Set independently of MinimumQuantity; neither property changes the other.
            set {
                isEnabled_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as IceBlockPncRules);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(IceBlockPncRules other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Both scalars must match before the unknown-field sets are compared.
            if (MinimumQuantity != other.MinimumQuantity) return false;
            if (IsEnabled != other.IsEnabled) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            if (MinimumQuantity != 0L) hash ^= MinimumQuantity.GetHashCode();
            // bool.GetHashCode returns 1 for true. Example: MinimumQuantity 0 and IsEnabled true
            // gives 1 ^ 1 = 0.
            if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            // Tag 8 is field 1 as a varint, written only when the quantity is non-zero.
            if (MinimumQuantity != 0L) {
                output.WriteRawTag(8);
                output.WriteInt64(MinimumQuantity);
            }
            // Tag 16 is field 2 as a varint; a true bool is the single byte 1.
            if (IsEnabled != false) {
                output.WriteRawTag(16);
                output.WriteBool(IsEnabled);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (MinimumQuantity != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(MinimumQuantity);
            }
            if (IsEnabled != false) {
                // A true bool always takes one tag byte and one value byte, so its size is fixed
                // at 2 with no helper call.
                size += 1 + 1;
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(IceBlockPncRules other) {
            if (other == null) {
                return;
            }
            // A zero source quantity leaves the current value in place.
            if (other.MinimumQuantity != 0L) {
                MinimumQuantity = other.MinimumQuantity;
            }
            // A merge can set IsEnabled to true but never back to false, because false cannot be
            // told apart from unset.
            if (other.IsEnabled != false) {
                IsEnabled = other.IsEnabled;
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                    default:
                        // Tags other than 8 and 16 are preserved as unknown fields.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        // Later occurrences of tag 8 overwrite earlier ones.
                        MinimumQuantity = input.ReadInt64();
                        break;
                    }
                    case 16: {
                        // ReadBool treats any non-zero varint as true.
                        IsEnabled = input.ReadBool();
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// IceBlockDelayRules class describes minimum transaction quantity rules for DELAY transactions
    /// </summary>
    public sealed class IceBlockDelayRules : pb::IMessage<IceBlockDelayRules>
    {
        /// <summary>
        /// A shared parser whose factory yields an instance with quantity 0 and both flags false.
        /// </summary>
        private static readonly pb::MessageParser<IceBlockDelayRules> _parser = new pb::MessageParser<IceBlockDelayRules>(() => new IceBlockDelayRules());
        /// <summary>
        /// Gets the descriptor for this message.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 18 of the reflection descriptor's message list.
            get { return global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor.MessageTypes[18]; }
        }

        /// <summary>
        /// Field number for the "MinimumQuantity" field.
        /// </summary>
        public const int MinimumQuantityFieldNumber = 1;
        /// <summary>
        /// Zero is treated as unset, as in the other quantity rules.
        /// </summary>
        private long minimumQuantity_;

        /// <summary>
        /// Field number for the "IsEnabled" field.
        /// </summary>
        public const int IsEnabledFieldNumber = 2;
        /// <summary>
        /// false is treated as unset, so only true is written or merged.
        /// </summary>
        private bool isEnabled_;

        /// <summary>
        /// Field number for the "IsOptional" field.
        /// </summary>
        public const int IsOptionalFieldNumber = 3;
        /// <summary>
        /// Also false by default and handled apart from IsEnabled; the code does not link the two
        /// flags.
        /// </summary>
        private bool isOptional_;

        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<IceBlockDelayRules> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        /// <summary>
        /// Parameterless constructor needed for deserialization.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockDelayRules() {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockDelayRules(IceBlockDelayRules other) : this() {
            // Three value copies plus a cloned unknown-field set, so the copy is independent of
            // other.
            minimumQuantity_ = other.minimumQuantity_;
            isEnabled_ = other.isEnabled_;
            isOptional_ = other.isOptional_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Clone method.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public IceBlockDelayRules Clone() {
            return new IceBlockDelayRules(this);
        }

        /// <summary>
        /// Minimum transaction quantity for a block
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long MinimumQuantity {
            get { return minimumQuantity_; }
            set {
                minimumQuantity_ = value;
            }
        }

        /// <summary>
        /// Specifies if delay minimum transaction quantity is enabled
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsEnabled {
            get { return isEnabled_; }
            set {
                isEnabled_ = value;
            }
        }

        /// <summary>
        /// Specifies if delay type is optional or obligatory
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsOptional {
            get { return isOptional_; }
            set {
                // Stored as given, whatever IsEnabled holds.
                isOptional_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as IceBlockDelayRules);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(IceBlockDelayRules other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (MinimumQuantity != other.MinimumQuantity) return false;
            if (IsEnabled != other.IsEnabled) return false;
            // All three scalars must match before the unknown-field sets are compared.
            if (IsOptional != other.IsOptional) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            if (MinimumQuantity != 0L) hash ^= MinimumQuantity.GetHashCode();
            if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
            // Example: quantity 0 with both flags true gives 1 ^ 1 ^ 1 = 1, the same hash as an
            // empty message, but Equals still separates the two.
            if (IsOptional != false) hash ^= IsOptional.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            if (MinimumQuantity != 0L) {
                output.WriteRawTag(8);
                output.WriteInt64(MinimumQuantity);
            }
            if (IsEnabled != false) {
                output.WriteRawTag(16);
                output.WriteBool(IsEnabled);
            }
            // Tag 24 is field 3 as a varint.
            if (IsOptional != false) {
                output.WriteRawTag(24);
                output.WriteBool(IsOptional);
            }
            if (_unknownFields != null) {
                _unknownFields.WriteTo(output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            // Example: MinimumQuantity 10, IsEnabled true and IsOptional false give (1 + 1) + (1 +
            // 1) = 4 bytes.
            int size = 0;
            if (MinimumQuantity != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(MinimumQuantity);
            }
            if (IsEnabled != false) {
                size += 1 + 1;
            }
            if (IsOptional != false) {
                size += 1 + 1;
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(IceBlockDelayRules other) {
            if (other == null) {
                return;
            }
            // A zero source quantity never replaces the current one.
            if (other.MinimumQuantity != 0L) {
                MinimumQuantity = other.MinimumQuantity;
            }
            if (other.IsEnabled != false) {
                IsEnabled = other.IsEnabled;
            }
            // Like IsEnabled, IsOptional can only be switched on by a merge, never off.
            if (other.IsOptional != false) {
                IsOptional = other.IsOptional;
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                    default:
                        // Tags other than 8, 16 and 24 are kept as unknown fields.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                    case 8: {
                        MinimumQuantity = input.ReadInt64();
                        break;
                    }
                    case 16: {
                        // ReadBool treats any non-zero varint as true, and the last occurrence
                        // wins.
                        IsEnabled = input.ReadBool();
                        break;
                    }
                    case 24: {
                        // Field 3 is decoded the same way as field 2.
                        IsOptional = input.ReadBool();
                        break;
                    }
                }
            }
        }

    }

}

#endregion Designer generated code
