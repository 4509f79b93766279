/*
 * Defines Protocol Buffers message classes on Google.Protobuf for an order's time-in-force.
 * TimeInForce holds at most one of nine sub-messages in a oneof named Content, and GoodTillDay is
 * one of those sub-messages, with no fields of its own. Each class pairs a public surface (Parser,
 * Descriptor, Clone, Equals, MergeFrom, WriteTo) with the IBufferMessage hooks InternalWriteTo and
 * InternalMergeFrom. The library's WriteRawMessage and ReadRawMessage call those hooks to do the
 * actual encoding and decoding. In TimeInForce, the private pair content_ and contentCase_ is the
 * shared state that every accessor, comparison, size, write and merge path reads, so the two must
 * always change together; fields not recognised while parsing are kept in _unknownFields and
 * written back out.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {
    /// <summary>
    /// Time-in-force choice stored as a oneof: setting any of the nine case properties replaces
    /// whatever case was set before, and reading a case that is not the active one yields null. All
    /// nine cases are message types, so each is written as a length-delimited field.
    /// </summary>
    public sealed class TimeInForce : pb::IMessage<TimeInForce>, pb::IBufferMessage {
        /// <summary>
        /// Shared static parser; its factory builds a fresh empty TimeInForce for each parse, which
        /// InternalMergeFrom then fills from the input.
        /// </summary>
        private static readonly pb::MessageParser<TimeInForce> _parser = new pb::MessageParser<TimeInForce>(() => new TimeInForce());
        /// <summary>
        /// Holds fields read from the wire whose tags this class does not handle; stays null until
        /// the first such field arrives, which is why every use checks for null or goes through
        /// UnknownFieldSet helpers that accept null.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<TimeInForce> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
            // Looks up this message's descriptor by its position in the file descriptor's message
            // list, so the index depends on the declaration order of messages in the schema and
            // must be kept in step with it.
            get { return global::EvdaTia.TradeSupportDefinitionsReflection.Descriptor.MessageTypes[14]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public TimeInForce() {
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public TimeInForce(TimeInForce other) : this() {
            // Deep copy: only the active case is cloned, so the copy gets its own sub-message and
            // later changes to either instance do not reach the other; with ContentCase None
            // nothing is copied and the new instance stays empty.
            switch (other.ContentCase) {
                case ContentOneofCase.Day:
                    Day = other.Day.Clone();
                    break;
                case ContentOneofCase.GtCancelled:
                    GtCancelled = other.GtCancelled.Clone();
                    break;
                case ContentOneofCase.GtDate:
                    GtDate = other.GtDate.Clone();
                    break;
                case ContentOneofCase.GtDateTime:
                    GtDateTime = other.GtDateTime.Clone();
                    break;
                case ContentOneofCase.Market:
                    Market = other.Market.Clone();
                    break;
                case ContentOneofCase.FillAndKill:
                    FillAndKill = other.FillAndKill.Clone();
                    break;
                case ContentOneofCase.FillOrKill:
                    FillOrKill = other.FillOrKill.Clone();
                    break;
                case ContentOneofCase.TtlMinutes:
                    TtlMinutes = other.TtlMinutes.Clone();
                    break;
                case ContentOneofCase.TtlSeconds:
                    TtlSeconds = other.TtlSeconds.Clone();
                    break;
            }

            // Unknown fields are cloned too, so the copy keeps the unrecognised data that the
            // original would write out.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public TimeInForce Clone() {
            // Same deep copy as the copy constructor; the result compares equal to this instance
            // but shares no sub-message object with it.
            return new TimeInForce(this);
        }

        /// <summary>Field number for the "day" field.</summary>
        public const int DayFieldNumber = 1;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::EvdaTia.GoodTillDay Day {
            // Every case getter follows this pattern: the cast runs only when contentCase_ names
            // this case, so content_ is never cast to the wrong type, and any other case,
            // including None, gives null.
            get { return contentCase_ == ContentOneofCase.Day ? (global::EvdaTia.GoodTillDay) content_ : null; }
            set {
                content_ = value;
                // Assigning null clears the whole oneof to None, even if a different case was
                // active; assigning a value makes Day the sole case and drops the previous
                // content, since content_ is shared by all nine properties. Example: with GtDate
                // set, Day = new GoodTillDay() leaves GtDate reading null.
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Day;
            }
        }

        /// <summary>Field number for the "gt_cancelled" field.</summary>
        public const int GtCancelledFieldNumber = 2;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::EvdaTia.GoodTillCancelled GtCancelled {
            get { return contentCase_ == ContentOneofCase.GtCancelled ? (global::EvdaTia.GoodTillCancelled) content_ : null; }
            set {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.GtCancelled;
            }
        }

        /// <summary>Field number for the "gt_date" field.</summary>
        public const int GtDateFieldNumber = 3;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::EvdaTia.GoodTillDate GtDate {
            get { return contentCase_ == ContentOneofCase.GtDate ? (global::EvdaTia.GoodTillDate) content_ : null; }
            set {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.GtDate;
            }
        }

        /// <summary>Field number for the "gt_date_time" field.</summary>
        public const int GtDateTimeFieldNumber = 4;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::EvdaTia.GoodTillDateTime GtDateTime {
            get { return contentCase_ == ContentOneofCase.GtDateTime ? (global::EvdaTia.GoodTillDateTime) content_ : null; }
            set {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.GtDateTime;
            }
        }

        /// <summary>Field number for the "market" field.</summary>
        public const int MarketFieldNumber = 5;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::EvdaTia.TimeInForceMarket Market {
            get { return contentCase_ == ContentOneofCase.Market ? (global::EvdaTia.TimeInForceMarket) content_ : null; }
            set {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Market;
            }
        }

        /// <summary>Field number for the "fill_and_kill" field.</summary>
        public const int FillAndKillFieldNumber = 6;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::EvdaTia.TimeInForceFillAndKill FillAndKill {
            get { return contentCase_ == ContentOneofCase.FillAndKill ? (global::EvdaTia.TimeInForceFillAndKill) content_ : null; }
            set {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.FillAndKill;
            }
        }

        /// <summary>Field number for the "fill_or_kill" field.</summary>
        public const int FillOrKillFieldNumber = 7;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::EvdaTia.TimeInForceFillOrKill FillOrKill {
            get { return contentCase_ == ContentOneofCase.FillOrKill ? (global::EvdaTia.TimeInForceFillOrKill) content_ : null; }
            set {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.FillOrKill;
            }
        }

        /// <summary>Field number for the "ttl_minutes" field.</summary>
        public const int TtlMinutesFieldNumber = 8;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::EvdaTia.TimeToLiveMinutes TtlMinutes {
            get { return contentCase_ == ContentOneofCase.TtlMinutes ? (global::EvdaTia.TimeToLiveMinutes) content_ : null; }
            set {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TtlMinutes;
            }
        }

        /// <summary>Field number for the "ttl_seconds" field.</summary>
        public const int TtlSecondsFieldNumber = 9;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::EvdaTia.TimeToLiveSeconds TtlSeconds {
            // Last of the nine cases; a new case needs a matching property, enum member, and
            // branch in the copy constructor, Equals, GetHashCode, InternalWriteTo, CalculateSize
            // and both merge paths.
            get { return contentCase_ == ContentOneofCase.TtlSeconds ? (global::EvdaTia.TimeToLiveSeconds) content_ : null; }
            set {
                content_ = value;
                contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TtlSeconds;
            }
        }

        /// <summary>
        /// Single storage slot for whichever case is active; its runtime type matches contentCase_
        /// because only the case setters and ClearContent write it.
        /// </summary>
        private object content_;
        /// <summary>Enum of possible cases for the "Content" oneof.</summary>
        public enum ContentOneofCase {
            /// <summary>
            /// None marks an empty oneof; each other member's value equals the field number of its
            /// case, so ContentCase also names the wire field.
            /// </summary>
            None = 0,
            Day = 1,
            GtCancelled = 2,
            GtDate = 3,
            GtDateTime = 4,
            Market = 5,
            FillAndKill = 6,
            FillOrKill = 7,
            TtlMinutes = 8,
            TtlSeconds = 9,
        }
        /// <summary>
        /// A new instance starts with no case set, so every case getter returns null until one is
        /// assigned or parsed.
        /// </summary>
        private ContentOneofCase contentCase_ = ContentOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ContentOneofCase ContentCase {
            get { return contentCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearContent() {
            // Resets both parts of the oneof together; afterwards ContentCase is None and
            // serialising writes no content field.
            contentCase_ = ContentOneofCase.None;
            content_ = null;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
            // The as cast turns any object that is not a TimeInForce into null, which the typed
            // overload reports as unequal.
            return Equals(other as TimeInForce);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(TimeInForce other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Each getter returns null unless its case is active, so these nine checks pass only
            // when both sides hold the same case with equal sub-messages, or neither holds one;
            // object.Equals defers to the sub-message's own Equals.
            if (!object.Equals(Day, other.Day)) return false;
            if (!object.Equals(GtCancelled, other.GtCancelled)) return false;
            if (!object.Equals(GtDate, other.GtDate)) return false;
            if (!object.Equals(GtDateTime, other.GtDateTime)) return false;
            if (!object.Equals(Market, other.Market)) return false;
            if (!object.Equals(FillAndKill, other.FillAndKill)) return false;
            if (!object.Equals(FillOrKill, other.FillOrKill)) return false;
            if (!object.Equals(TtlMinutes, other.TtlMinutes)) return false;
            if (!object.Equals(TtlSeconds, other.TtlSeconds)) return false;
            if (ContentCase != other.ContentCase) return false;
            // Unknown fields also take part, so two messages with the same content but different
            // unrecognised fields are not equal.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
            // Starts from 1 and XORs in the active case's hash, the case number and the unknown
            // fields, so equal messages get equal hashes; with nothing set and no unknown fields
            // the result is 1 ^ 0 = 1.
            int hash = 1;
            if (contentCase_ == ContentOneofCase.Day) hash ^= Day.GetHashCode();
            if (contentCase_ == ContentOneofCase.GtCancelled) hash ^= GtCancelled.GetHashCode();
            if (contentCase_ == ContentOneofCase.GtDate) hash ^= GtDate.GetHashCode();
            if (contentCase_ == ContentOneofCase.GtDateTime) hash ^= GtDateTime.GetHashCode();
            if (contentCase_ == ContentOneofCase.Market) hash ^= Market.GetHashCode();
            if (contentCase_ == ContentOneofCase.FillAndKill) hash ^= FillAndKill.GetHashCode();
            if (contentCase_ == ContentOneofCase.FillOrKill) hash ^= FillOrKill.GetHashCode();
            if (contentCase_ == ContentOneofCase.TtlMinutes) hash ^= TtlMinutes.GetHashCode();
            if (contentCase_ == ContentOneofCase.TtlSeconds) hash ^= TtlSeconds.GetHashCode();
            hash ^= (int) contentCase_;
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
            // Renders the message as JSON text for logs and debugging, through Google.Protobuf's
            // diagnostic formatter.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
            // Hands the stream to the library, which calls InternalWriteTo below through the
            // IBufferMessage interface; the message's own bytes are written without a length
            // prefix of their own.
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
            // Each tag is (field number << 3) | 2, wire type 2 meaning length-delimited: Day is 1
            // << 3 | 2 = 10, GtCancelled 18, and so on in steps of 8 up to TtlSeconds at 9 << 3 |
            // 2 = 74. At most one branch runs, since contentCase_ holds a single case;
            // WriteMessage writes the sub-message's length before its bytes.
            if (contentCase_ == ContentOneofCase.Day) {
                output.WriteRawTag(10);
                output.WriteMessage(Day);
            }
            if (contentCase_ == ContentOneofCase.GtCancelled) {
                output.WriteRawTag(18);
                output.WriteMessage(GtCancelled);
            }
            if (contentCase_ == ContentOneofCase.GtDate) {
                output.WriteRawTag(26);
                output.WriteMessage(GtDate);
            }
            if (contentCase_ == ContentOneofCase.GtDateTime) {
                output.WriteRawTag(34);
                output.WriteMessage(GtDateTime);
            }
            if (contentCase_ == ContentOneofCase.Market) {
                output.WriteRawTag(42);
                output.WriteMessage(Market);
            }
            if (contentCase_ == ContentOneofCase.FillAndKill) {
                output.WriteRawTag(50);
                output.WriteMessage(FillAndKill);
            }
            if (contentCase_ == ContentOneofCase.FillOrKill) {
                output.WriteRawTag(58);
                output.WriteMessage(FillOrKill);
            }
            if (contentCase_ == ContentOneofCase.TtlMinutes) {
                output.WriteRawTag(66);
                output.WriteMessage(TtlMinutes);
            }
            if (contentCase_ == ContentOneofCase.TtlSeconds) {
                output.WriteRawTag(74);
                output.WriteMessage(TtlSeconds);
            }
            // Unknown fields go last, after the known content, so fields preserved from parsing
            // are emitted again.
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
            // Must agree byte for byte with InternalWriteTo, since callers size buffers and length
            // prefixes from it; an empty message with no unknown fields has size 0.
            int size = 0;
            if (contentCase_ == ContentOneofCase.Day) {
                // The 1 is the tag byte: every field number here is at most 15, so each tag (10
                // through 74, all below 128) fits in one varint byte. ComputeMessageSize adds the
                // length prefix to the sub-message's size; an empty GoodTillDay gives 1 + 1 + 0 =
                // 2 bytes.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Day);
            }
            if (contentCase_ == ContentOneofCase.GtCancelled) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(GtCancelled);
            }
            if (contentCase_ == ContentOneofCase.GtDate) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(GtDate);
            }
            if (contentCase_ == ContentOneofCase.GtDateTime) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(GtDateTime);
            }
            if (contentCase_ == ContentOneofCase.Market) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(Market);
            }
            if (contentCase_ == ContentOneofCase.FillAndKill) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(FillAndKill);
            }
            if (contentCase_ == ContentOneofCase.FillOrKill) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(FillOrKill);
            }
            if (contentCase_ == ContentOneofCase.TtlMinutes) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(TtlMinutes);
            }
            if (contentCase_ == ContentOneofCase.TtlSeconds) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(TtlSeconds);
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(TimeInForce other) {
            // Merging from null is a no-op rather than an error.
            if (other == null) {
                return;
            }
            // If other has no case set, this instance's content is left as it is; otherwise
            // other's case wins.
            switch (other.ContentCase) {
                case ContentOneofCase.Day:
                    // The getter also returns null when a different case is active, so merging
                    // then switches this instance to other's case with a fresh sub-message and
                    // drops the old case's content; only when both share the case do the two
                    // sub-messages get combined.
                    if (Day == null) {
                        Day = new global::EvdaTia.GoodTillDay();
                    }
                    // Merges into this instance's own sub-message rather than taking other.Day, so
                    // the two messages do not share an object afterwards.
                    Day.MergeFrom(other.Day);
                    break;
                case ContentOneofCase.GtCancelled:
                    if (GtCancelled == null) {
                        GtCancelled = new global::EvdaTia.GoodTillCancelled();
                    }
                    GtCancelled.MergeFrom(other.GtCancelled);
                    break;
                case ContentOneofCase.GtDate:
                    if (GtDate == null) {
                        GtDate = new global::EvdaTia.GoodTillDate();
                    }
                    GtDate.MergeFrom(other.GtDate);
                    break;
                case ContentOneofCase.GtDateTime:
                    if (GtDateTime == null) {
                        GtDateTime = new global::EvdaTia.GoodTillDateTime();
                    }
                    GtDateTime.MergeFrom(other.GtDateTime);
                    break;
                case ContentOneofCase.Market:
                    if (Market == null) {
                        Market = new global::EvdaTia.TimeInForceMarket();
                    }
                    Market.MergeFrom(other.Market);
                    break;
                case ContentOneofCase.FillAndKill:
                    if (FillAndKill == null) {
                        FillAndKill = new global::EvdaTia.TimeInForceFillAndKill();
                    }
                    FillAndKill.MergeFrom(other.FillAndKill);
                    break;
                case ContentOneofCase.FillOrKill:
                    if (FillOrKill == null) {
                        FillOrKill = new global::EvdaTia.TimeInForceFillOrKill();
                    }
                    FillOrKill.MergeFrom(other.FillOrKill);
                    break;
                case ContentOneofCase.TtlMinutes:
                    if (TtlMinutes == null) {
                        TtlMinutes = new global::EvdaTia.TimeToLiveMinutes();
                    }
                    TtlMinutes.MergeFrom(other.TtlMinutes);
                    break;
                case ContentOneofCase.TtlSeconds:
                    if (TtlSeconds == null) {
                        TtlSeconds = new global::EvdaTia.TimeToLiveSeconds();
                    }
                    TtlSeconds.MergeFrom(other.TtlSeconds);
                    break;
            }

            // Unknown fields from other are combined with this instance's; the helper handles
            // either side being null.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
            // Parses from the stream and merges into this instance; the library calls
            // InternalMergeFrom below, so fields already set stay unless the input overrides them.
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
            uint tag;
            // Reads tags until ReadTag returns 0, which marks the end of this message's input,
            // whether end of stream or end of the enclosing length-delimited block.
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                    default:
                        // Any tag not listed below, including a listed field number with a
                        // different wire type, is stored in _unknownFields rather than dropped or
                        // rejected.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    // Tag 10 is field 1 (Day) with wire type 2; the other cases follow the same
                    // pattern for tags 18 to 74.
                    case 10: {
                        global::EvdaTia.GoodTillDay subBuilder = new global::EvdaTia.GoodTillDay();
                        // If Day is already the active case, its contents seed the new builder so
                        // a repeated Day field in the input merges with the earlier one; another
                        // active case is not copied and is replaced when Day is assigned below, so
                        // the last case seen in the input wins.
                        if (contentCase_ == ContentOneofCase.Day) {
                            subBuilder.MergeFrom(Day);
                        }
                        input.ReadMessage(subBuilder);
                        // Assigning through the setter updates contentCase_ along with content_,
                        // keeping the pair consistent.
                        Day = subBuilder;
                        break;
                    }
                    case 18: {
                        global::EvdaTia.GoodTillCancelled subBuilder = new global::EvdaTia.GoodTillCancelled();
                        if (contentCase_ == ContentOneofCase.GtCancelled) {
                            subBuilder.MergeFrom(GtCancelled);
                        }
                        input.ReadMessage(subBuilder);
                        GtCancelled = subBuilder;
                        break;
                    }
                    case 26: {
                        global::EvdaTia.GoodTillDate subBuilder = new global::EvdaTia.GoodTillDate();
                        if (contentCase_ == ContentOneofCase.GtDate) {
                            subBuilder.MergeFrom(GtDate);
                        }
                        input.ReadMessage(subBuilder);
                        GtDate = subBuilder;
                        break;
                    }
                    case 34: {
                        global::EvdaTia.GoodTillDateTime subBuilder = new global::EvdaTia.GoodTillDateTime();
                        if (contentCase_ == ContentOneofCase.GtDateTime) {
                            subBuilder.MergeFrom(GtDateTime);
                        }
                        input.ReadMessage(subBuilder);
                        GtDateTime = subBuilder;
                        break;
                    }
                    case 42: {
                        global::EvdaTia.TimeInForceMarket subBuilder = new global::EvdaTia.TimeInForceMarket();
                        if (contentCase_ == ContentOneofCase.Market) {
                            subBuilder.MergeFrom(Market);
                        }
                        input.ReadMessage(subBuilder);
                        Market = subBuilder;
                        break;
                    }
                    case 50: {
                        global::EvdaTia.TimeInForceFillAndKill subBuilder = new global::EvdaTia.TimeInForceFillAndKill();
                        if (contentCase_ == ContentOneofCase.FillAndKill) {
                            subBuilder.MergeFrom(FillAndKill);
                        }
                        input.ReadMessage(subBuilder);
                        FillAndKill = subBuilder;
                        break;
                    }
                    case 58: {
                        global::EvdaTia.TimeInForceFillOrKill subBuilder = new global::EvdaTia.TimeInForceFillOrKill();
                        if (contentCase_ == ContentOneofCase.FillOrKill) {
                            subBuilder.MergeFrom(FillOrKill);
                        }
                        input.ReadMessage(subBuilder);
                        FillOrKill = subBuilder;
                        break;
                    }
                    case 66: {
                        global::EvdaTia.TimeToLiveMinutes subBuilder = new global::EvdaTia.TimeToLiveMinutes();
                        if (contentCase_ == ContentOneofCase.TtlMinutes) {
                            subBuilder.MergeFrom(TtlMinutes);
                        }
                        input.ReadMessage(subBuilder);
                        TtlMinutes = subBuilder;
                        break;
                    }
                    // Last handled tag, field 9 (TtlSeconds); a new case needs its own tag branch
                    // here, or its field falls through to _unknownFields.
                    case 74: {
                        global::EvdaTia.TimeToLiveSeconds subBuilder = new global::EvdaTia.TimeToLiveSeconds();
                        if (contentCase_ == ContentOneofCase.TtlSeconds) {
                            subBuilder.MergeFrom(TtlSeconds);
                        }
                        input.ReadMessage(subBuilder);
                        TtlSeconds = subBuilder;
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// An order must be closed sometime during the day on which it is transmitted
    /// </summary>
    public sealed class GoodTillDay : pb::IMessage<GoodTillDay>, pb::IBufferMessage {
        /// <summary>
        /// Parser for GoodTillDay; since the message declares no fields, anything it reads ends up
        /// in _unknownFields.
        /// </summary>
        private static readonly pb::MessageParser<GoodTillDay> _parser = new pb::MessageParser<GoodTillDay>(() => new GoodTillDay());
        /// <summary>
        /// The only state this class has; null means no unknown fields were seen.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<GoodTillDay> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
            // Position 15 in the file's message list, directly after TimeInForce at 14; this index
            // must follow the schema's declaration order.
            get { return global::EvdaTia.TradeSupportDefinitionsReflection.Descriptor.MessageTypes[15]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public GoodTillDay() {
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public GoodTillDay(GoodTillDay other) : this() {
            // With no declared fields, copying means cloning the unknown fields alone.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public GoodTillDay Clone() {
            return new GoodTillDay(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
            return Equals(other as GoodTillDay);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(GoodTillDay other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // With no declared fields, equality rests only on unknown fields: two freshly built
            // instances are equal, since object.Equals(null, null) is true.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
            // Hash is 1 when no unknown fields are held, matching Equals, which treats all such
            // instances as equal.
            int hash = 1;
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
            // An instance with no unknown fields writes zero bytes, so as a TimeInForce case it
            // encodes as just tag 10 and a length of 0.
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
            // Mirrors InternalWriteTo: 0 unless unknown fields were kept.
            int size = 0;
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(GoodTillDay other) {
            // Null is ignored; otherwise only unknown fields can be merged.
            if (other == null) {
                return;
            }
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
            // Delegates to the library, which calls InternalMergeFrom below.
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                    default:
                        // Every tag is unrecognised by this message, so each field read is kept in
                        // _unknownFields, and parsing ends when ReadTag returns 0.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }

    }

}

#endregion Designer generated code
