/*
 * A protocol buffer message with three fields: an int32 system id (field 1), a nested
 * ComplianceProfile message (field 2) and a bool (field 3). Any fields it does not recognise are
 * also kept. Parsing runs from Parser or MergeFrom(CodedInputStream) into InternalMergeFrom, and
 * writing runs from WriteTo into InternalWriteTo. CalculateSize follows the same field-by-field
 * rules as the write path. Fields at their default value (0, null or false) are skipped when
 * writing, hashing and merging. Equals compares every field, including the unknown ones.
 */
using Google.Protobuf;

namespace EvdaTia
{
    public sealed class OboAccountProfile : IMessage<OboAccountProfile>, IBufferMessage
    {
        /// <summary>
        /// Each wire tag is the field number shifted left three bits, combined with the wire type:
        /// 1&lt;&lt;3|0 = 8, 2&lt;&lt;3|2 = 18 and 3&lt;&lt;3|0 = 24, which are the tags used in
        /// the read and write switches.
        /// </summary>
        public const int SystemIdFieldNumber = 1;
        public const int ComplianceProfileFieldNumber = 2;
        public const int IsRequiredFieldNumber = 3;

        /// <summary>
        /// Holds tags that InternalMergeFrom did not recognise, so they are written back out
        /// unchanged. It stays null until the first unknown field arrives.
        /// </summary>
        private UnknownFieldSet _unknownFields;

        /// <summary>
        /// The shared parser builds a fresh empty instance for each parse, so parsed messages never
        /// share state.
        /// </summary>
        private static readonly MessageParser<OboAccountProfile> _parser = new MessageParser<OboAccountProfile>(() =>
        {
            return new OboAccountProfile();
        });

        private int systemId_;
        private ComplianceProfile complianceProfile_;
        private bool isRequired_;

        public OboAccountProfile()
        {
        }

        public OboAccountProfile(OboAccountProfile other) : this()
        {
            SystemId = other.systemId_;
            // Cloning the nested profile keeps a copy from sharing a mutable ComplianceProfile
            // with the original.
            ComplianceProfile = other.complianceProfile_ != null ? other.complianceProfile_.Clone() : null;
            IsRequired = other.isRequired_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        public static MessageParser<OboAccountProfile> Parser
        {
            get
            {
                return _parser;
            }
        }

        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            get
            {
                // Relies on this message being at index 6 in the message types of
                // IceBlockDefinitionsReflection's descriptor.
                return IceBlockDefinitionsReflection.Descriptor.MessageTypes[6];
            }
        }

        Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor
        {
            get
            {
                return Descriptor;
            }
        }

        public OboAccountProfile Clone()
        {
            return new OboAccountProfile(this);
        }

        public int SystemId
        {
            get
            {
                return systemId_;
            }
            set
            {
                systemId_ = value;
            }
        }

        public ComplianceProfile ComplianceProfile
        {
            get
            {
                return complianceProfile_;
            }
            set
            {
                complianceProfile_ = value;
            }
        }

        public bool IsRequired
        {
            get
            {
                return isRequired_;
            }
            set
            {
                isRequired_ = value;
            }
        }

        public override bool Equals(object other)
        {
            return Equals(other as OboAccountProfile);
        }

        public bool Equals(OboAccountProfile other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (SystemId != other.SystemId)
            {
                return false;
            }

            if (!object.Equals(ComplianceProfile, other.ComplianceProfile))
            {
                return false;
            }

            if (IsRequired != other.IsRequired)
            {
                return false;
            }

            // Unknown fields count toward equality, so two messages with the same known fields but
            // different unknown data are not equal.
            return object.Equals(_unknownFields, other._unknownFields);
        }

        public override int GetHashCode()
        {
            // Only non-default fields are mixed in, so a message with every field at its default
            // hashes to 1.
            int output = 1;
            if (SystemId != 0)
            {
                output ^= SystemId.GetHashCode();
            }

            if (complianceProfile_ != null)
            {
                output ^= ComplianceProfile.GetHashCode();
            }

            if (IsRequired != false)
            {
                output ^= IsRequired.GetHashCode();
            }

            if (_unknownFields != null)
            {
                output ^= _unknownFields.GetHashCode();
            }

            return output;
        }

        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            // Tag and value are written only for non-default values. A SystemId of 0 therefore
            // produces no bytes at all.
            if (SystemId != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(SystemId);
            }

            if (complianceProfile_ != null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(ComplianceProfile);
            }

            if (IsRequired != false)
            {
                output.WriteRawTag(24);
                output.WriteBool(IsRequired);
            }

            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        public int CalculateSize()
        {
            int output = 0;
            if (SystemId != 0)
            {
                // All three tags are below 128, so each takes one varint byte. For example,
                // SystemId 300 needs a two-byte varint, so the field totals 3 bytes. Negative
                // values take ten bytes.
                output += 1 + CodedOutputStream.ComputeInt32Size(SystemId);
            }

            if (complianceProfile_ != null)
            {
                output += 1 + CodedOutputStream.ComputeMessageSize(ComplianceProfile);
            }

            if (IsRequired != false)
            {
                // One tag byte plus one byte for the bool value, which is always written as 1
                // here.
                output += 1 + 1;
            }

            if (_unknownFields != null)
            {
                output += _unknownFields.CalculateSize();
            }

            return output;
        }

        /// <summary>
        /// Scalars are overwritten only when the incoming value is non-default, so merging a
        /// message whose IsRequired is false cannot clear a true value already set here.
        /// </summary>
        public void MergeFrom(OboAccountProfile other)
        {
            if (other == null)
            {
                return;
            }

            if (other.SystemId != 0)
            {
                SystemId = other.SystemId;
            }

            if (other.complianceProfile_ != null)
            {
                if (complianceProfile_ == null)
                {
                    // An empty target is created first so the nested merge combines fields into it
                    // instead of replacing the whole profile.
                    ComplianceProfile = new ComplianceProfile();
                }

                ComplianceProfile.MergeFrom(other.ComplianceProfile);
            }

            if (other.IsRequired != false)
            {
                IsRequired = other.IsRequired;
            }

            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        // A known field number arriving with an unexpected wire type, such as tag
                        // 9 for field 1, also lands here and is kept as unknown.
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8:
                        {
                            // If field 1 appears more than once, the last value read wins.
                            SystemId = input.ReadInt32();
                            break;
                        }
                    case 18:
                        {
                            // Repeated occurrences of field 2 are merged into the existing nested
                            // message rather than replacing it.
                            if (complianceProfile_ == null)
                            {
                                ComplianceProfile = new ComplianceProfile();
                            }

                            input.ReadMessage(ComplianceProfile);
                            break;
                        }
                    case 24:
                        {
                            IsRequired = input.ReadBool();
                            break;
                        }
                }
            }
        }
    }
}
