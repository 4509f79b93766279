/*
 * Builds and caches the Protocol Buffers file descriptor covering thirty-three message types and
 * four top-level enums, and exposes it through a read-only property. The static constructor
 * decodes an embedded base64 text into bytes. It hands those bytes to the library together with
 * five imported descriptors and a table that binds each described type to its CLR class and
 * parser. Reading each import's Descriptor property runs that class's static constructor first, so
 * imports are built before this descriptor. The shared static field is written only by that
 * constructor, so callers need no particular call order.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>Holder for reflection information generated from market_data_private.proto</summary>
  public static class MarketDataPrivateReflection {
    #region Descriptor
    /// <summary>File descriptor for market_data_private.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the value cached by the static constructor. C# runs that constructor before the
      // first access to any static member, so the first read triggers the whole decode-and-link
      // step and later reads get the same instance. If the constructor throws, each later access
      // to this class, this getter included, throws TypeInitializationException rather than
      // returning a value.
      get { return descriptor; }
    }
    /// <summary>
    /// Only the static constructor assigns this field, once, and nothing in this class writes it
    /// again, so every reader through the property sees the same descriptor object.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this constructor at most once, on first use of the class, and makes other
    /// threads wait until it finishes. The work has two steps: turn the embedded text into bytes,
    /// then give the library those bytes plus the imported descriptors and CLR types it needs to
    /// resolve the names the bytes refer to.
    /// </summary>
    static MarketDataPrivateReflection() {
      // The chunks are concatenated into one string and decoded in a single call. FromBase64String
      // throws FormatException if the joined text is not valid base64, and inside a static
      // constructor that surfaces as a type-initialisation failure. The decoded bytes are a
      // serialized descriptor, and any change to them must keep the message, field and oneof order
      // in step with the type table passed below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChltYXJrZXRfZGF0YV9wcml2YXRlLnByb3RvEhVjb20udGhlaWNlLml0ZHMu",
            "cHJvdG8aEGFwaV9jb21tb24ucHJvdG8aDGNvbW1vbi5wcm90bxodbWFya2V0",
            "X2RhdGFfZGVmaW5pdGlvbnMucHJvdG8aGG1hcmtldF9kYXRhX3B1YmxpYy5w",
            "cm90bxofdHJhZGVfc3VwcG9ydF9kZWZpbml0aW9ucy5wcm90byI0CghVc2Vy",
            "SW5mbxIRCgljb21wYW55SWQYASABKAUSFQoNbnVtZXJpY1VzZXJJZBgCIAEo",
            "BSKiAQoKR2l2ZVVwSW5mbxI0CgR0eXBlGAEgASgOMiYuY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLkdpdmVVcEluZm8uVHlwZRIbChNjbGVhcmluZ0Rlc3RpbmF0",
            "aW9uGAIgASgJEhUKDWdpdmVVcEFjY291bnQYAyABKAkiKgoEVHlwZRIICgRO",
            "T05FEAASCwoHR0lWRV9VUBABEgsKB0FWRVJBR0UQAiLCAQoMQ2xlYXJpbmdJ",
            "bmZvEjUKA3NtYRgBIAEoCzImLmNvbS50aGVpY2UuaXRkcy5wcm90by5TbWFD",
            "bGVhcmluZ0luZm9IABI1CgNsbWEYAiABKAsyJi5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uTG1hQ2xlYXJpbmdJbmZvSAASOQoJYmlsYXRlcmFsGAMgASgLMiQu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLkJpbGF0ZXJhbEluZm9IAEIJCgdjb250",
            "ZW50IjcKD1NtYUNsZWFyaW5nSW5mbxIQCghzeXN0ZW1JZBgBIAEoBRISCgph",
            "Y2NvdW50UmVmGAIgASgJImAKD0xtYUNsZWFyaW5nSW5mbxISCgphY2NvdW50",
            "UmVmGAEgASgJEhMKC2FjY291bnRDb2RlGAIgASgJEhMKC2hvdXNlTnVtYmVy",
            "GAMgASgJEg8KB2N0aUNvZGUYBCABKAUiDwoNQmlsYXRlcmFsSW5mbyKGAQoo",
            "UHJpdmF0ZU9yZGVyQW5kRGVhbENvbW1vbkludGVyZXN0T3B0aW9ucxIcChRh",
            "bGxvd1BhcnRpYWxQYXlsb2FkcxgBIAEoCBIkChxwYXJ0aWFsUGF5bG9hZFRo",
            "cmVzaG9sZENvdW50GAIgASgDEhYKDmluY2x1ZGVDb21wYW55GAMgASgIInsK",
            "D1ByaXZhdGVPcmRlcktleRIzCgltYXJrZXRLZXkYASABKAsyIC5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uTWFya2V0S2V5EhUKDWNsaWVudE9yZGVySWQYAiAB",
            "KAMSHAoUcGFydGljaXBhbnRDb21wYW55SWQYAyABKAUi1gEKE1ByaXZhdGVP",
            "cmRlclN1bW1hcnkSPwoPcHJpdmF0ZU9yZGVyS2V5GAEgASgLMiYuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLlByaXZhdGVPcmRlcktleRILCgNiaWQYAiABKAgS",
            "PQoOcHVibGljQm9va1NpZGUYAyABKAsyJS5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uUHVibGljQm9va1NpZGUSMgoGc3RhdHVzGAQgASgOMiIuY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLk9yZGVyU3RhdHVzIokBCgxQcml2YXRlT3JkZXISOwoH",
            "c3VtbWFyeRgBIAEoCzIqLmNvbS50aGVpY2UuaXRkcy5wcm90by5Qcml2YXRl",
            "T3JkZXJTdW1tYXJ5EjwKC3ByaXZhdGVJbmZvGAIgASgLMicuY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLlByaXZhdGVPcmRlckluZm8isAgKD05ld09yZGVyUmVx",
            "dWVzdBIzCgltYXJrZXRLZXkYASABKAsyIC5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uTWFya2V0S2V5EgsKA2JpZBgCIAEoCBIRCgljb21wYW55SWQYAyABKAUS",
            "NwoLdGltZUluRm9yY2UYBCABKAsyIi5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "VGltZUluRm9yY2USMwoJb3JkZXJUeXBlGAUgASgOMiAuY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLk9yZGVyVHlwZRI1CghxdWFudGl0eRgGIAEoCzIjLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5EZWNpbWFsVmFsdWUSOQoMY2xlYXJpbmdJbmZv",
            "GAcgASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkNsZWFyaW5nSW5mbxI0",
            "CgVwcmljZRgIIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNpbWFs",
            "VmFsdWVIABI4CglzdG9wUHJpY2UYCSABKAsyIy5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uRGVjaW1hbFZhbHVlSAESPgoPbWF4U2hvd1F1YW50aXR5GAogASgL",
            "MiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkRlY2ltYWxWYWx1ZUgCEg4KBG1l",
            "bW8YCyABKAlIAxIbCg1jb21wbGlhbmNlS2V5GAwgASgDQgIwAUgEEhAKBnN0",
            "cGZJZBgNIAEoA0gFEkEKD3N0cGZJbnN0cnVjdGlvbhgOIAEoDjImLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5TdHBmSW5zdHJ1Y3Rpb25IBhIxCgZicm9rZXIY",
            "DyABKAsyHy5jb20udGhlaWNlLml0ZHMucHJvdG8uVXNlckluZm9IBxIYCg5y",
            "YXRlSWRlbnRpZmllchgQIAEoCUgIEjcKCmdpdmVVcEluZm8YESABKAsyIS5j",
            "b20udGhlaWNlLml0ZHMucHJvdG8uR2l2ZVVwSW5mb0gJEk8KFnRvT3BlblRv",
            "Q2xvc2VJbmRpY2F0b3IYEiABKA4yLS5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "VG9PcGVuVG9DbG9zZUluZGljYXRvckgKQg0KC21heWJlX3ByaWNlQhEKD21h",
            "eWJlX3N0b3BQcmljZUIXChVtYXliZV9tYXhTaG93UXVhbnRpdHlCDAoKbWF5",
            "YmVfbWVtb0IVChNtYXliZV9jb21wbGlhbmNlS2V5Qg4KDG1heWJlX3N0cGZJ",
            "ZEIXChVtYXliZV9zdHBmSW5zdHJ1Y3Rpb25CDgoMbWF5YmVfYnJva2VyQhYK",
            "FG1heWJlX3JhdGVJZGVudGlmaWVyQg4KDG1heWJlX2dpdmVVcEIeChxtYXli",
            "ZV90b09wZW5Ub0Nsb3NlSW5kaWNhdG9yItECChZQcml2YXRlT3JkZXJDaGFu",
            "Z2VJdGVtEkcKCWludDY0SXRlbRgBIAEoCzIyLmNvbS50aGVpY2UuaXRkcy5w",
            "cm90by5Qcml2YXRlT3JkZXJDaGFuZ2VJbnQ2NEl0ZW1IABJLCgtkZWNpbWFs",
            "SXRlbRgCIAEoCzI0LmNvbS50aGVpY2UuaXRkcy5wcm90by5Qcml2YXRlT3Jk",
            "ZXJDaGFuZ2VEZWNpbWFsSXRlbUgAEkkKCnN0cmluZ0l0ZW0YAyABKAsyMy5j",
            "b20udGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0ZU9yZGVyQ2hhbmdlU3RyaW5n",
            "SXRlbUgAEksKC21lc3NhZ2VJdGVtGAQgASgLMjQuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLlByaXZhdGVPcmRlckNoYW5nZU1lc3NhZ2VJdGVtSABCCQoHY29u",
            "dGVudCKhAQobUHJpdmF0ZU9yZGVyQ2hhbmdlSW50NjRJdGVtEkUKBHR5cGUY",
            "ASABKA4yNy5jb20udGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0ZU9yZGVyQ2hh",
            "bmdlSW50NjRJdGVtLlR5cGUSEQoFdmFsdWUYAiABKANCAjABIigKBFR5cGUS",
            "CAoETk9ORRAAEhYKEkNPTVBMSUFOQ0VfUFJPRklMRRABIuUBCh1Qcml2YXRl",
            "T3JkZXJDaGFuZ2VEZWNpbWFsSXRlbRJHCgR0eXBlGAEgASgOMjkuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLlByaXZhdGVPcmRlckNoYW5nZURlY2ltYWxJdGVt",
            "LlR5cGUSMgoFdmFsdWUYAiABKAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "RGVjaW1hbFZhbHVlIkcKBFR5cGUSCAoETk9ORRAAEgwKCFFVQU5USVRZEAES",
            "DAoITUFYX1NIT1cQAhIOCgpTVE9QX1BSSUNFEAMSCQoFUFJJQ0UQBCKRAQoc",
            "UHJpdmF0ZU9yZGVyQ2hhbmdlU3RyaW5nSXRlbRJGCgR0eXBlGAEgASgOMjgu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLlByaXZhdGVPcmRlckNoYW5nZVN0cmlu",
            "Z0l0ZW0uVHlwZRINCgV2YWx1ZRgCIAEoCSIaCgRUeXBlEggKBE5PTkUQABII",
            "CgRNRU1PEAEi4AEKHVByaXZhdGVPcmRlckNoYW5nZU1lc3NhZ2VJdGVtEkcK",
            "BHR5cGUYASABKA4yOS5jb20udGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0ZU9y",
            "ZGVyQ2hhbmdlTWVzc2FnZUl0ZW0uVHlwZRJBCg9zbWFDbGVhcmluZ0luZm8Y",
            "AiABKAsyJi5jb20udGhlaWNlLml0ZHMucHJvdG8uU21hQ2xlYXJpbmdJbmZv",
            "SAAiKgoEVHlwZRIICgROT05FEAASGAoUU01BX0NMRUFSSU5HX0FDQ09VTlQQ",
            "AUIHCgV2YWx1ZSLIBAoLVGltZUluRm9yY2USMQoDZGF5GAEgASgLMiIuY29t",
            "LnRoZWljZS5pdGRzLnByb3RvLkdvb2RUaWxsRGF5SAASPwoLZ3RDYW5jZWxs",
            "ZWQYAiABKAsyKC5jb20udGhlaWNlLml0ZHMucHJvdG8uR29vZFRpbGxDYW5j",
            "ZWxsZWRIABI1CgZndERhdGUYAyABKAsyIy5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uR29vZFRpbGxEYXRlSAASPQoKZ3REYXRlVGltZRgEIAEoCzInLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5Hb29kVGlsbERhdGVUaW1lSAASOgoGbWFya2V0",
            "GAUgASgLMiguY29tLnRoZWljZS5pdGRzLnByb3RvLlRpbWVJbkZvcmNlTWFy",
            "a2V0SAASRAoLZmlsbEFuZEtpbGwYBiABKAsyLS5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uVGltZUluRm9yY2VGaWxsQW5kS2lsbEgAEkIKCmZpbGxPcktpbGwY",
            "ByABKAsyLC5jb20udGhlaWNlLml0ZHMucHJvdG8uVGltZUluRm9yY2VGaWxs",
            "T3JLaWxsSAASPgoKdHRsTWludXRlcxgIIAEoCzIoLmNvbS50aGVpY2UuaXRk",
            "cy5wcm90by5UaW1lVG9MaXZlTWludXRlc0gAEj4KCnR0bFNlY29uZHMYCSAB",
            "KAsyKC5jb20udGhlaWNlLml0ZHMucHJvdG8uVGltZVRvTGl2ZVNlY29uZHNI",
            "AEIJCgdjb250ZW50Ig0KC0dvb2RUaWxsRGF5IhMKEUdvb2RUaWxsQ2FuY2Vs",
            "bGVkIkEKDEdvb2RUaWxsRGF0ZRIxCgRkYXRlGAcgASgLMiMuY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLkNhbGVuZGFyRGF0ZSInChBHb29kVGlsbERhdGVUaW1l",
            "EhMKC2Vwb2NoTWlsbGlzGAEgASgDIhMKEVRpbWVJbkZvcmNlTWFya2V0IhcK",
            "FVRpbWVJbkZvcmNlRmlsbE9yS2lsbCIYChZUaW1lSW5Gb3JjZUZpbGxBbmRL",
            "aWxsIiQKEVRpbWVUb0xpdmVNaW51dGVzEg8KB21pbnV0ZXMYASABKAUiJAoR",
            "VGltZVRvTGl2ZVNlY29uZHMSDwoHc2Vjb25kcxgBIAEoBSKfBwoQUHJpdmF0",
            "ZU9yZGVySW5mbxI4Cg9wYXJ0aWNpcGFudEluZm8YASABKAsyHy5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uVXNlckluZm8SMwoKYnJva2VySW5mbxgCIAEoCzIf",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5Vc2VySW5mbxI5CgxjbGVhcmluZ0lu",
            "Zm8YAyABKAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8uQ2xlYXJpbmdJbmZv",
            "EjMKCW9yZGVyVHlwZRgEIAEoDjIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5P",
            "cmRlclR5cGUSOQoMb3JkZXJBcHBUeXBlGAUgASgOMiMuY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLk9yZGVyQXBwVHlwZRI9Cgt0cmFkaW5nU2lsbxgGIAEoDjIo",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkaW5nU3lzdGVtU2lsbxI3Cgt0",
            "aW1lSW5Gb3JjZRgHIAEoCzIiLmNvbS50aGVpY2UuaXRkcy5wcm90by5UaW1l",
            "SW5Gb3JjZRIUCgxjcmVhdGlvbkRhdGUYCCABKAMSRQoYY3VtdWxhdGl2ZUZp",
            "bGxlZFF1YW50aXR5GAkgASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkRl",
            "Y2ltYWxWYWx1ZRIQCgh0cmFkZXJJZBgKIAEoCRI4CglzdG9wUHJpY2UYCyAB",
            "KAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8uRGVjaW1hbFZhbHVlSAASPgoP",
            "bWF4U2hvd1F1YW50aXR5GA0gASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "LkRlY2ltYWxWYWx1ZUgBEg4KBG1lbW8YDiABKAlIAhIbCg1jb21wbGlhbmNl",
            "S2V5GA8gASgDQgIwAUgDEhAKBnN0cGZJZBgQIAEoA0gEEkEKD3N0cGZJbnN0",
            "cnVjdGlvbhgRIAEoDjImLmNvbS50aGVpY2UuaXRkcy5wcm90by5TdHBmSW5z",
            "dHJ1Y3Rpb25IBRIUCgxpc1NtYXJ0T3JkZXIYEiABKAhCEQoPbWF5YmVfU3Rv",
            "cFByaWNlQhcKFW1heWJlX21heFNob3dRdWFudGl0eUIMCgptYXliZV9NZW1v",
            "QhUKE21heWJlX2NvbXBsaWFuY2VLZXlCDgoMbWF5YmVfc3RwZklkQhcKFW1h",
            "eWJlX3N0cGZJbnN0cnVjdGlvbiJ1Cg5Qcml2YXRlRGVhbEtleRIzCgltYXJr",
            "ZXRLZXkYASABKAsyIC5jb20udGhlaWNlLml0ZHMucHJvdG8uTWFya2V0S2V5",
            "EhAKCHN5c3RlbUlkGAIgASgDEhwKFHBhcnRpY2lwYW50Q29tcGFueUlkGAMg",
            "ASgFIr0CChJQcml2YXRlRGVhbFN1bW1hcnkSPQoOcHJpdmF0ZURlYWxLZXkY",
            "ASABKAsyJS5jb20udGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0ZURlYWxLZXkS",
            "FQoNY2xpZW50T3JkZXJJZBgCIAEoAxILCgNiaWQYBCABKAgSPwoUYnV5ZXJQ",
            "YXJ0aWNpcGFudEluZm8YBSABKAsyHy5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "VXNlckluZm9IABJAChVzZWxsZXJQYXJ0aWNpcGFudEluZm8YBiABKAsyHy5j",
            "b20udGhlaWNlLml0ZHMucHJvdG8uVXNlckluZm9IAUIcChptYXliZV9idXll",
            "clBhcnRpY2lwYW50SW5mb0IdChttYXliZV9zZWxsZXJQYXJ0aWNpcGFudElu",
            "Zm9KBAgDEAQi3gIKC1ByaXZhdGVEZWFsEkUKEnByaXZhdGVEZWFsU3VtbWFy",
            "eRgBIAEoCzIpLmNvbS50aGVpY2UuaXRkcy5wcm90by5Qcml2YXRlRGVhbFN1",
            "bW1hcnkSOQoKcHVibGljSW5mbxgCIAEoCzIlLmNvbS50aGVpY2UuaXRkcy5w",
            "cm90by5QdWJsaWNEZWFsSW5mbxI5CglidXllclNpZGUYAyABKAsyJi5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0ZURlYWxTaWRlEjoKCnNlbGxlclNp",
            "ZGUYBCABKAsyJi5jb20udGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0ZURlYWxT",
            "aWRlEkEKC29mZkV4Y2hhbmdlGAUgASgLMiouY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLk9mZkV4Y2hhbmdlRGVhbEluZm9IAEITChFtYXliZV9vZmZFeGNoYW5n",
            "ZSK7AQoPUHJpdmF0ZURlYWxTaWRlEjgKD3BhcnRpY2lwYW50SW5mbxgBIAEo",
            "CzIfLmNvbS50aGVpY2UuaXRkcy5wcm90by5Vc2VySW5mbxIzCgpicm9rZXJJ",
            "bmZvGAIgASgLMh8uY29tLnRoZWljZS5pdGRzLnByb3RvLlVzZXJJbmZvEjkK",
            "DGNsZWFyaW5nSW5mbxgDIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5D",
            "bGVhcmluZ0luZm8igAEKE09mZkV4Y2hhbmdlRGVhbEluZm8SPAoIZ3JvdXBp",
            "bmcYASABKAsyKi5jb20udGhlaWNlLml0ZHMucHJvdG8uT2ZmRXhjaGFuZ2VH",
            "cm91cGluZxIPCgdjb250YWN0GAIgASgJEhoKEnRyYW5zYWN0aW9uRGV0YWls",
            "cxgDIAEoCSJMChNPZmZFeGNoYW5nZUdyb3VwaW5nEgoKAmlkGAEgASgJEg0K",
            "BWluZGV4GAIgASgFEg0KBWNvdW50GAMgASgFEgsKA2J1eRgEIAEoCCqOAQoW",
            "VG9PcGVuVG9DbG9zZUluZGljYXRvchIjCh9UT19PUEVOX1RPX0NMT1NFX0lO",
            "RElDQVRPUl9OT05FEAASJgoiVE9fT1BFTl9UT19DTE9TRV9JTkRJQ0FUT1Jf",
            "VE9fT1BFThABEicKI1RPX09QRU5fVE9fQ0xPU0VfSU5ESUNBVE9SX1RPX0NM",
            "T1NFEAIqyAEKCU9yZGVyVHlwZRIWChJPUkRFUl9UWVBFX1VOS05PV04QABIV",
            "ChFPUkRFUl9UWVBFX01BUktFVBABEhQKEE9SREVSX1RZUEVfTElNSVQQAhIT",
            "Cg9PUkRFUl9UWVBFX1NUT1AQAxIZChVPUkRFUl9UWVBFX1NUT1BfTElNSVQQ",
            "BBIVChFPUkRFUl9UWVBFX0JVU1RFRBAFEhcKE09SREVSX1RZUEVfQkxPQ0tJ",
            "TkcQBhIWChJPUkRFUl9UWVBFX0NBQklORVQQByqWAQoLT3JkZXJTdGF0dXMS",
            "GAoUT1JERVJfU1RBVFVTX1VOS05PV04QABIVChFPUkRFUl9TVEFUVVNfT1BF",
            "ThABEiEKHU9SREVSX1NUQVRVU19QQVJUSUFMTFlfRklMTEVEEAISFwoTT1JE",
            "RVJfU1RBVFVTX0ZJTExFRBADEhoKFk9SREVSX1NUQVRVU19DQU5DRUxMRUQQ",
            "BCp9CgxPcmRlckFwcFR5cGUSGgoWT1JERVJfQVBQX1RZUEVfVU5LTk9XThAA",
            "EhkKFU9SREVSX0FQUF9UWVBFX1dFQklDRRABEhkKFU9SREVSX0FQUF9UWVBF",
            "X01PQklMRRACEhsKF09SREVSX0FQUF9UWVBFX0lDRUJMT0NLEANCJQohY29t",
            "LnRoZWljZS5pdGRzLnByb3RvLm1hcmtldC5kYXRhUAFiBnByb3RvMw=="));
      // The first array lists the five descriptors this one imports, and the library resolves
      // references to types defined elsewhere against them. The GeneratedClrTypeInfo table then
      // names the four top-level enums and gives one entry per message in descriptor order. Each
      // entry holds the CLR type, the parser, property names in field order, oneof names and
      // nested enums. For example, NewOrderRequest supplies 18 property names and 11 oneof names
      // such as MaybePrice, while GiveUpInfo supplies three properties and its nested Type enum.
      // Entries with null lists, like BilateralInfo, register no properties.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.ApiCommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.CommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.TradeSupportDefinitionsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Com.Vellanex.Welsalio.Proto.ToOpenToCloseIndicator), typeof(global::Com.Vellanex.Welsalio.Proto.OrderType), typeof(global::Com.Vellanex.Welsalio.Proto.OrderStatus), typeof(global::Com.Vellanex.Welsalio.Proto.OrderAppType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.UserInfo), global::Com.Vellanex.Welsalio.Proto.UserInfo.Parser, new[]{ "CompanyId", "NumericUserId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.GiveUpInfo), global::Com.Vellanex.Welsalio.Proto.GiveUpInfo.Parser, new[]{ "Type", "ClearingDestination", "GiveUpAccount" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.GiveUpInfo.Types.Type) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ClearingInfo), global::Com.Vellanex.Welsalio.Proto.ClearingInfo.Parser, new[]{ "Sma", "Lma", "Bilateral" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.SmaClearingInfo), global::Com.Vellanex.Welsalio.Proto.SmaClearingInfo.Parser, new[]{ "SystemId", "AccountRef" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.LmaClearingInfo), global::Com.Vellanex.Welsalio.Proto.LmaClearingInfo.Parser, new[]{ "AccountRef", "AccountCode", "HouseNumber", "CtiCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.BilateralInfo), global::Com.Vellanex.Welsalio.Proto.BilateralInfo.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderAndDealCommonInterestOptions), global::Com.Vellanex.Welsalio.Proto.PrivateOrderAndDealCommonInterestOptions.Parser, new[]{ "AllowPartialPayloads", "PartialPayloadThresholdCount", "IncludeCompany" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey), global::Com.Vellanex.Welsalio.Proto.PrivateOrderKey.Parser, new[]{ "MarketKey", "ClientOrderId", "ParticipantCompanyId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderSummary), global::Com.Vellanex.Welsalio.Proto.PrivateOrderSummary.Parser, new[]{ "PrivateOrderKey", "Bid", "PublicBookSide", "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrder), global::Com.Vellanex.Welsalio.Proto.PrivateOrder.Parser, new[]{ "Summary", "PrivateInfo" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.NewOrderRequest), global::Com.Vellanex.Welsalio.Proto.NewOrderRequest.Parser, new[]{ "MarketKey", "Bid", "CompanyId", "TimeInForce", "OrderType", "Quantity", "ClearingInfo", "Price", "StopPrice", "MaxShowQuantity", "Memo", "ComplianceKey", "StpfId", "StpfInstruction", "Broker", "RateIdentifier", "GiveUpInfo", "ToOpenToCloseIndicator" }, new[]{ "MaybePrice", "MaybeStopPrice", "MaybeMaxShowQuantity", "MaybeMemo", "MaybeComplianceKey", "MaybeStpfId", "MaybeStpfInstruction", "MaybeBroker", "MaybeRateIdentifier", "MaybeGiveUp", "MaybeToOpenToCloseIndicator" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeItem), global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeItem.Parser, new[]{ "Int64Item", "DecimalItem", "StringItem", "MessageItem" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeInt64Item), global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeInt64Item.Parser, new[]{ "Type", "Value" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeInt64Item.Types.Type) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeDecimalItem), global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeDecimalItem.Parser, new[]{ "Type", "Value" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeDecimalItem.Types.Type) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeStringItem), global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeStringItem.Parser, new[]{ "Type", "Value" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeStringItem.Types.Type) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeMessageItem), global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeMessageItem.Parser, new[]{ "Type", "SmaClearingInfo" }, new[]{ "Value" }, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderChangeMessageItem.Types.Type) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TimeInForce), global::Com.Vellanex.Welsalio.Proto.TimeInForce.Parser, new[]{ "Day", "GtCancelled", "GtDate", "GtDateTime", "Market", "FillAndKill", "FillOrKill", "TtlMinutes", "TtlSeconds" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.GoodTillDay), global::Com.Vellanex.Welsalio.Proto.GoodTillDay.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.GoodTillCancelled), global::Com.Vellanex.Welsalio.Proto.GoodTillCancelled.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.GoodTillDate), global::Com.Vellanex.Welsalio.Proto.GoodTillDate.Parser, new[]{ "Date" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.GoodTillDateTime), global::Com.Vellanex.Welsalio.Proto.GoodTillDateTime.Parser, new[]{ "EpochMillis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TimeInForceMarket), global::Com.Vellanex.Welsalio.Proto.TimeInForceMarket.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TimeInForceFillOrKill), global::Com.Vellanex.Welsalio.Proto.TimeInForceFillOrKill.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TimeInForceFillAndKill), global::Com.Vellanex.Welsalio.Proto.TimeInForceFillAndKill.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TimeToLiveMinutes), global::Com.Vellanex.Welsalio.Proto.TimeToLiveMinutes.Parser, new[]{ "Minutes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TimeToLiveSeconds), global::Com.Vellanex.Welsalio.Proto.TimeToLiveSeconds.Parser, new[]{ "Seconds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateOrderInfo), global::Com.Vellanex.Welsalio.Proto.PrivateOrderInfo.Parser, new[]{ "ParticipantInfo", "BrokerInfo", "ClearingInfo", "OrderType", "OrderAppType", "TradingSilo", "TimeInForce", "CreationDate", "CumulativeFilledQuantity", "TraderId", "StopPrice", "MaxShowQuantity", "Memo", "ComplianceKey", "StpfId", "StpfInstruction", "IsSmartOrder" }, new[]{ "MaybeStopPrice", "MaybeMaxShowQuantity", "MaybeMemo", "MaybeComplianceKey", "MaybeStpfId", "MaybeStpfInstruction" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateDealKey), global::Com.Vellanex.Welsalio.Proto.PrivateDealKey.Parser, new[]{ "MarketKey", "SystemId", "ParticipantCompanyId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateDealSummary), global::Com.Vellanex.Welsalio.Proto.PrivateDealSummary.Parser, new[]{ "PrivateDealKey", "ClientOrderId", "Bid", "BuyerParticipantInfo", "SellerParticipantInfo" }, new[]{ "MaybeBuyerParticipantInfo", "MaybeSellerParticipantInfo" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateDeal), global::Com.Vellanex.Welsalio.Proto.PrivateDeal.Parser, new[]{ "PrivateDealSummary", "PublicInfo", "BuyerSide", "SellerSide", "OffExchange" }, new[]{ "MaybeOffExchange" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PrivateDealSide), global::Com.Vellanex.Welsalio.Proto.PrivateDealSide.Parser, new[]{ "ParticipantInfo", "BrokerInfo", "ClearingInfo" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.OffExchangeDealInfo), global::Com.Vellanex.Welsalio.Proto.OffExchangeDealInfo.Parser, new[]{ "Grouping", "Contact", "TransactionDetails" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.OffExchangeGrouping), global::Com.Vellanex.Welsalio.Proto.OffExchangeGrouping.Parser, new[]{ "Id", "Index", "Count", "Buy" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
