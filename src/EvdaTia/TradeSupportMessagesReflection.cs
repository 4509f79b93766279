#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  /// <summary>Holder for reflection information generated from welsalio/trade_support_messages.proto</summary>
  public static class TradeSupportMessagesReflection {
    #region Descriptor
    /// <summary>File descriptor for welsalio/trade_support_messages.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this property is a static member access, so the C# runtime runs the static
      // constructor before the getter executes. The returned value is therefore the fully linked
      // descriptor rather than null. If the constructor throws (bad base64, a dependency that
      // fails to initialise, or a descriptor the library rejects), every later read of this
      // property throws TypeInitializationException instead of returning a value.
      get { return descriptor; }
    }
    /// <summary>
    /// The only write to this field in the shown code is the single assignment at the end of the
    /// static constructor. After type initialisation finishes it is effectively immutable and can
    /// be shared across threads without further locking.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    /// <summary>
    /// The runtime runs this static constructor at most once and blocks other threads until it
    /// finishes. Inside it, each dependency's Descriptor property is read, which runs that
    /// dependency class's own static initialisation first. Construction therefore has a fixed
    /// order: the referenced descriptor classes are built before this one. A cycle among them would
    /// leave one of them unfinished when it is read.
    /// </summary>
    static TradeSupportMessagesReflection() {
      // The encoded descriptor is split into many short literals and joined with string.Concat
      // before decoding. Only the joined text has to be valid base64; a single piece on its own
      // does not. Convert.FromBase64String throws FormatException on any illegal character or bad
      // padding, and that exception aborts type initialisation. The decoded bytes are the
      // serialized file descriptor that FromGeneratedCode parses. They must describe the same
      // messages, in the same order, as the type table passed alongside them below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiFpdGRzL3RyYWRlX3N1cHBvcnRfbWVzc2FnZXMucHJvdG8SFWNvbS50aGVp",
            "Y2UuaXRkcy5wcm90bxoRaXRkcy9jb21tb24ucHJvdG8aIml0ZHMvbWFya2V0",
            "X2RhdGFfZGVmaW5pdGlvbnMucHJvdG8aH2l0ZHMvbWFya2V0X2RhdGFfbWVz",
            "c2FnZXMucHJvdG8aJGl0ZHMvdHJhZGVfc3VwcG9ydF9kZWZpbml0aW9ucy5w",
            "cm90byKTBgoTVHJhZGVTdXBwb3J0UmVxdWVzdBIXCg9jbGllbnRSZXF1ZXN0",
            "SWQYDyABKAMSQAoEZGF0YRgBIAEoCzIwLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5UcmFkaW5nU3VwcG9ydERhdGFSZXF1ZXN0SAASWAoXY2xlYXJpbmdBY2Nv",
            "dW50T25EZW1hbmQYAiABKAsyNS5jb20udGhlaWNlLml0ZHMucHJvdG8uQ2xl",
            "YXJpbmdBY2NvdW50T25EZW1hbmRSZXF1ZXN0SAASVAoVdHJhZGVyQ29tcGFu",
            "eU9uRGVtYW5kGAMgASgLMjMuY29tLnRoZWljZS5pdGRzLnByb3RvLlRyYWRl",
            "ckNvbXBhbnlPbkRlbWFuZFJlcXVlc3RIABJJCghvZUNvbmZpZxgEIAEoCzI1",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5PcmRlckVudHJ5Q29uZmlndXJhdGlv",
            "blJlcXVlc3RIABJaChhsb2FkUG9ydGZvbGlvSWRlbnRpZmllcnMYBSABKAsy",
            "Ni5jb20udGhlaWNlLml0ZHMucHJvdG8uTG9hZFBvcnRmb2xpb0lkZW50aWZp",
            "ZXJzUmVxdWVzdEgAEkYKDmxvYWRQb3J0Zm9saW9zGAYgASgLMiwuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLkxvYWRQb3J0Zm9saW9zUmVxdWVzdEgAEkYKDnNh",
            "dmVQb3J0Zm9saW9zGAcgASgLMiwuY29tLnRoZWljZS5pdGRzLnByb3RvLlNh",
            "dmVQb3J0Zm9saW9zUmVxdWVzdEgAElwKGWNvbXBsaWFuY2VQcm9maWxlT25E",
            "ZW1hbmQYCCABKAsyNy5jb20udGhlaWNlLml0ZHMucHJvdG8uQ29tcGxpYW5j",
            "ZVByb2ZpbGVPbkRlbWFuZFJlcXVlc3RIABJRChdtYXJrZXRUeXBlQWNjZXNz",
            "UmVxdWVzdBgJIAEoCzIuLmNvbS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXRU",
            "eXBlQWNjZXNzUmVxdWVzdEgAQgkKB2NvbnRlbnQi1AUKFFRyYWRlU3VwcG9y",
            "dFJlc3BvbnNlEhcKD2NsaWVudFJlcXVlc3RJZBgPIAEoAxJBCgRkYXRhGAEg",
            "ASgLMjEuY29tLnRoZWljZS5pdGRzLnByb3RvLlRyYWRpbmdTdXBwb3J0RGF0",
            "YVJlc3BvbnNlSAASWQoXY2xlYXJpbmdBY2NvdW50T25EZW1hbmQYAiABKAsy",
            "Ni5jb20udGhlaWNlLml0ZHMucHJvdG8uQ2xlYXJpbmdBY2NvdW50T25EZW1h",
            "bmRSZXNwb25zZUgAElUKFXRyYWRlckNvbXBhbnlPbkRlbWFuZBgDIAEoCzI0",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkZXJDb21wYW55T25EZW1hbmRS",
            "ZXNwb25zZUgAEkoKCG9lQ29uZmlnGAQgASgLMjYuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLk9yZGVyRW50cnlDb25maWd1cmF0aW9uUmVzcG9uc2VIABJbChhs",
            "b2FkUG9ydGZvbGlvSWRlbnRpZmllcnMYBSABKAsyNy5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uTG9hZFBvcnRmb2xpb0lkZW50aWZpZXJzUmVzcG9uc2VIABJG",
            "Cg5sb2FkUG9ydGZvbGlvcxgGIAEoCzIsLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5Mb2FkUG9ydGZvbGlvUmVzcG9uc2VIABJdChljb21wbGlhbmNlUHJvZmls",
            "ZU9uRGVtYW5kGAggASgLMjguY29tLnRoZWljZS5pdGRzLnByb3RvLkNvbXBs",
            "aWFuY2VQcm9maWxlT25EZW1hbmRSZXNwb25zZUgAElMKGG1hcmtldFR5cGVB",
            "Y2Nlc3NSZXNwb25zZRgJIAEoCzIvLmNvbS50aGVpY2UuaXRkcy5wcm90by5N",
            "YXJrZXRUeXBlQWNjZXNzUmVzcG9uc2VIAEIJCgdjb250ZW50Il8KH0xvYWRQ",
            "b3J0Zm9saW9JZGVudGlmaWVyc1JlcXVlc3QSPAoOcG9ydGZvbGlvVHlwZXMY",
            "ASADKA4yJC5jb20udGhlaWNlLml0ZHMucHJvdG8uUG9ydGZvbGlvVHlwZSJ+",
            "ChNQb3J0Zm9saW9JZGVudGlmaWVyEgoKAmlkGAEgASgFEgwKBG5hbWUYAiAB",
            "KAkSMgoEdHlwZRgDIAEoDjIkLmNvbS50aGVpY2UuaXRkcy5wcm90by5Qb3J0",
            "Zm9saW9UeXBlEhkKEWlzU3lzdGVtUG9ydGZvbGlvGAQgASgIIvMBChFQb3J0",
            "Zm9saW9JbnRlcmVzdBIXCg9tYXhNYXJrZXRzQ291bnQYASABKAUSRwoTcG9y",
            "dGZvbGlvSWRlbnRpZmllchgCIAEoCzIqLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5Qb3J0Zm9saW9JZGVudGlmaWVyEjwKC3NvcnRPcHRpb25zGAMgAygLMicu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldFNvcnRPcHRpb24SPgoPbGl2",
            "ZU9ubHlPcHRpb25zGAQgAygLMiUuY29tLnRoZWljZS5pdGRzLnByb3RvLkxp",
            "dmVPbmx5T3B0aW9uIl0KFUxvYWRQb3J0Zm9saW9zUmVxdWVzdBJEChJwb3J0",
            "Zm9saW9JbnRlcmVzdHMYASADKAsyKC5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "UG9ydGZvbGlvSW50ZXJlc3QiFwoVU2F2ZVBvcnRmb2xpb3NSZXF1ZXN0ImwK",
            "IExvYWRQb3J0Zm9saW9JZGVudGlmaWVyc1Jlc3BvbnNlEkgKFHBvcnRmb2xp",
            "b0lkZW50aWZpZXJzGAEgAygLMiouY29tLnRoZWljZS5pdGRzLnByb3RvLlBv",
            "cnRmb2xpb0lkZW50aWZpZXIihQEKEFBvcnRmb2xpb0FjY291bnQSTgoZZGVm",
            "YXVsdENsZWFyaW5nQWNjb3VudEtleRgBIAEoCzIpLmNvbS50aGVpY2UuaXRk",
            "cy5wcm90by5DbGVhcmluZ0FjY291bnRLZXlIAEIhCh9tYXliZV9kZWZhdWx0",
            "Q2xlYXJpbmdBY2NvdW50S2V5Iq0BChNQb3J0Zm9saW9EYXRhQ29tbW9uEhMK",
            "CWNvbXBhbnlJZBgBIAEoBUgAEjgKB2FjY291bnQYAiABKAsyJy5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uUG9ydGZvbGlvQWNjb3VudBIcCg5taWZpZFByb2Zp",
            "bGVJZBgDIAEoA0ICMAFIAUIRCg9tYXliZV9jb21wYW55SWRCFgoUbWF5YmVf",
            "bWlmaWRQcm9maWxlSWQilgIKCVBvcnRmb2xpbxI+CgppZGVudGlmaWVyGAEg",
            "ASgLMiouY29tLnRoZWljZS5pdGRzLnByb3RvLlBvcnRmb2xpb0lkZW50aWZp",
            "ZXISPgoKY29tbW9uRGF0YRgCIAEoCzIqLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5Qb3J0Zm9saW9EYXRhQ29tbW9uEjsKBGxpc3QYAyABKAsyKy5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uTGlzdFBvcnRmb2xpb0NvbnRlbnRIABJBCgdjYWxS",
            "b2NrGAQgASgLMi4uY29tLnRoZWljZS5pdGRzLnByb3RvLkNhbFJvY2tQb3J0",
            "Zm9saW9Db250ZW50SABCCQoHY29udGVudCJLChRMaXN0UG9ydGZvbGlvQ29u",
            "dGVudBIzCgltYXJrZXRJZHMYASABKAsyIC5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uTGlzdEludDMyImAKG0NhbFJvY2tQb3J0Zm9saW9NYXJrZXRHcm91cBIM",
            "CgRuYW1lGAEgASgJEjMKCW1hcmtldElkcxgCIAEoCzIgLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5MaXN0SW50MzIiXQoXQ2FsUm9ja1BvcnRmb2xpb0NvbnRl",
            "bnQSQgoGZ3JvdXBzGAEgAygLMjIuY29tLnRoZWljZS5pdGRzLnByb3RvLkNh",
            "bFJvY2tQb3J0Zm9saW9NYXJrZXRHcm91cCJNChVMb2FkUG9ydGZvbGlvUmVz",
            "cG9uc2USNAoKcG9ydGZvbGlvcxgBIAMoCzIgLmNvbS50aGVpY2UuaXRkcy5w",
            "cm90by5Qb3J0Zm9saW8izwEKGVRyYWRpbmdTdXBwb3J0RGF0YVJlcXVlc3QS",
            "RAoFdHlwZXMYAiADKA4yNS5jb20udGhlaWNlLml0ZHMucHJvdG8uVHJhZGlu",
            "Z1N1cHBvcnREYXRhUmVxdWVzdC5UeXBlImYKBFR5cGUSDwoLVU5TUEVDSUZJ",
            "RUQQABIXChNDT01QTElBTkNFX1BST0ZJTEVTEAESDAoIU1RQRl9JRFMQAhIV",
            "ChFDTEVBUklOR19BQ0NPVU5UUxADEg8KC0NPTVBBTllfSURTEARKBAgBEAIi",
            "rAIKGlRyYWRpbmdTdXBwb3J0RGF0YVJlc3BvbnNlEkcKEmNvbXBsaWFuY2VQ",
            "cm9maWxlcxgCIAEoCzIpLmNvbS50aGVpY2UuaXRkcy5wcm90by5Db21wbGlh",
            "bmNlUHJvZmlsZXNIABI5CgtzdHBmSWRzTGlzdBgDIAEoCzIiLmNvbS50aGVp",
            "Y2UuaXRkcy5wcm90by5TdHBmSWRzTGlzdEgAEkMKEGNsZWFyaW5nQWNjb3Vu",
            "dHMYBCABKAsyJy5jb20udGhlaWNlLml0ZHMucHJvdG8uQ2xlYXJpbmdBY2Nv",
            "dW50c0gAEjYKCmNvbXBhbnlJZHMYBSABKAsyIC5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uTGlzdEludDMySABCBwoFdmFsdWVKBAgBEAIiWwoeQ2xlYXJpbmdB",
            "Y2NvdW50T25EZW1hbmRSZXF1ZXN0EjMKCXN5c3RlbUlkcxgCIAEoCzIgLmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5MaXN0SW50MzJKBAgBEAIiaQofQ2xlYXJp",
            "bmdBY2NvdW50T25EZW1hbmRSZXNwb25zZRJAChBjbGVhcmluZ0FjY291bnRz",
            "GAIgAygLMiYuY29tLnRoZWljZS5pdGRzLnByb3RvLkNsZWFyaW5nQWNjb3Vu",
            "dEoECAEQAiJmCiBDb21wbGlhbmNlUHJvZmlsZU9uRGVtYW5kUmVxdWVzdBI8",
            "Cg5jb21wbGlhbmNlS2V5cxgCIAMoCzIkLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5Db21wbGlhbmNlS2V5SgQIARACImUKIUNvbXBsaWFuY2VQcm9maWxlT25E",
            "ZW1hbmRSZXNwb25zZRI6Cghwcm9maWxlcxgCIAMoCzIoLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5Db21wbGlhbmNlUHJvZmlsZUoECAEQAiJPChdNYXJrZXRU",
            "eXBlQWNjZXNzUmVxdWVzdBI0Cgpjb21wYW55SWRzGAEgASgLMiAuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLkxpc3RJbnQzMiJcChhNYXJrZXRUeXBlQWNjZXNz",
            "UmVzcG9uc2USQAoIZWxlbWVudHMYASADKAsyLi5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uTWFya2V0VHlwZUFjY2Vzc0VsZW1lbnQifwoXTWFya2V0VHlwZUFj",
            "Y2Vzc0VsZW1lbnQSEQoJY29tcGFueUlkGAEgASgFEhQKDG1hcmtldFR5cGVJ",
            "ZBgCIAEoBRI7CgVmbGFncxgDIAEoCzIsLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5NYXJrZXRUeXBlQWNjZXNzRmxhZ3Mi2QEKFU1hcmtldFR5cGVBY2Nlc3NG",
            "bGFncxIQCghjYW5UcmFkZRgBIAEoCBIPCgdjYW5WaWV3GAIgASgIEhAKCGFs",
            "bG93T2JvGAMgASgIEh8KF2NhblNlZUZ1dHVyZXNQdWJsaWNEYXRhGAQgASgI",
            "EiIKGmNhblNlZU5vbkZ1dHVyZXNQdWJsaWNEYXRhGAUgASgIEhEKCXJlc2Vy",
            "dmVkMRgGIAEoCBIWCg5hbGxvd1NlbGZCbG9jaxgHIAEoCBIbChNjYW5UcmFk",
            "ZU9mZkV4Y2hhbmdlGAggASgIIlsKHk9yZGVyRW50cnlDb25maWd1cmF0aW9u",
            "UmVxdWVzdBIzCgltYXJrZXRLZXkYAiABKAsyIC5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uTWFya2V0S2V5SgQIARACIsgBChFPcmRlclR5cGVzU3VwcG9ydBIZ",
            "ChFzdXBwb3J0U3RvcE9yZGVycxgBIAEoCBIhChlzdXBwb3J0VHJhaWxpbmdT",
            "dG9wT3JkZXJzGAIgASgIEiAKGHN1cHBvcnRDb250aW5nZW5jeU9yZGVycxgD",
            "IAEoCBIbChNzdXBwb3J0U2NhbGVkT3JkZXJzGAQgASgIEhwKFHN1cHBvcnRC",
            "cmFja2V0T3JkZXJzGAUgASgIEhgKEHN1cHBvcnRPQ09PcmRlcnMYBiABKAgi",
            "8QUKH09yZGVyRW50cnlDb25maWd1cmF0aW9uUmVzcG9uc2USQwoMY2xlYXJp",
            "bmdNb2RlGAIgASgOMi0uY29tLnRoZWljZS5pdGRzLnByb3RvLk9yZGVyRW50",
            "cnlDbGVhcmluZ01vZGUSPgoLdGltZUluRm9yY2UYAyABKAsyKS5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uVGltZUluRm9yY2VTdXBwb3J0EkIKGGNsZWFyaW5n",
            "QWNjb3VudFN5c3RlbUlkcxgEIAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5MaXN0SW50MzISWQoMbW5lbW9uaWNUeXBlGAUgASgOMkMuY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLk9yZGVyRW50cnlDb25maWd1cmF0aW9uUmVzcG9uc2Uu",
            "TW5lbW9uaWNUeXBlEjEKB2dpdmVVcHMYBiABKAsyHi5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uR2l2ZVVwc0gAEkEKD3JhdGVJZGVudGlmaWVycxgHIAEoCzIm",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5SYXRlSWRlbnRpZmllcnNIARIlCh1z",
            "dXBwb3J0VG9PcGVuVG9DbG9zZUluZGljYXRvchgIIAEoCBIfChdzdXBwb3J0",
            "c1Jlc2VydmVRdWFudGl0eRgJIAEoCBJBChByZnFDb25maWd1cmF0aW9uGAog",
            "ASgLMicuY29tLnRoZWljZS5pdGRzLnByb3RvLlJGUUNvbmZpZ3VyYXRpb24S",
            "QwoRb3JkZXJUeXBlc1N1cHBvcnQYCyABKAsyKC5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uT3JkZXJUeXBlc1N1cHBvcnQiNAoMTW5lbW9uaWNUeXBlEg8KC1VO",
            "U1VQUE9SVEVEEAASCQoFU0hPUlQQARIICgRMT05HEAJCDwoNbWF5YmVfZ2l2",
            "ZVVwc0IXChVtYXliZV9yYXRlSWRlbnRpZmllcnNKBAgBEAIiWgocVHJhZGVy",
            "Q29tcGFueU9uRGVtYW5kUmVxdWVzdBI0Cgpjb21wYW55SWRzGAIgASgLMiAu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLkxpc3RJbnQzMkoECAEQAiJoCh1UcmFk",
            "ZXJDb21wYW55T25EZW1hbmRSZXNwb25zZRJBCg90cmFkZXJDb21wYW5pZXMY",
            "AiADKAsyKC5jb20udGhlaWNlLml0ZHMucHJvdG8uQ29tcGFueURlZmluaXRp",
            "b25KBAgBEAIitgIKF1RyYWRlU3VwcG9ydFVwZGF0ZUV2ZW50EkcKD3RyYWRl",
            "ckNvbXBhbmllcxgBIAEoCzIsLmNvbS50aGVpY2UuaXRkcy5wcm90by5Db21w",
            "YW55RGVmaW5pdGlvbkxpc3RIABJHChJjb21wbGlhbmNlUHJvZmlsZXMYAiAB",
            "KAsyKS5jb20udGhlaWNlLml0ZHMucHJvdG8uQ29tcGxpYW5jZVByb2ZpbGVz",
            "SAASOQoLc3RwZklkc0xpc3QYAyABKAsyIi5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uU3RwZklkc0xpc3RIABJDChBjbGVhcmluZ0FjY291bnRzGAQgASgLMicu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLkNsZWFyaW5nQWNjb3VudHNIAEIJCgdj",
            "b250ZW50KuMBCg1Qb3J0Zm9saW9UeXBlEhcKE1BPUlRGT0xJT19UWVBFX05P",
            "TkUQABIbChdQT1JURk9MSU9fVFlQRV9TVEFOREFSRBABEiIKHlBPUlRGT0xJ",
            "T19UWVBFX1BMQVRUU19TVEFOREFSRBACEh0KGVBPUlRGT0xJT19UWVBFX1BM",
            "QVRUU19QVk8QAxIbChdQT1JURk9MSU9fVFlQRV9BUkJfR1JJRBAEEiAKHFBP",
            "UlRGT0xJT19UWVBFX1NQUkVBRF9NQVRSSVgQBRIaChZQT1JURk9MSU9fVFlQ",
            "RV9DQUxST0NLEAZCKAoZY29tLnRoZWljZS5pdGRzLnByb3RvLmFwaVABqgII",
            "SWNlLkl0ZHNiBnByb3RvMw=="));
      // FromGeneratedCode takes three things: the descriptor bytes, the imported file descriptors,
      // and a GeneratedClrTypeInfo tree. The tree's first level lists top-level enums (only
      // PortfolioType), with null meaning the file has no extensions. It then has one entry per
      // top-level message, 31 in all, and the library pairs these entries with the messages in the
      // bytes by position. Within each entry, the property names follow field order, and the next
      // array names the oneofs. For example, TradeSupportRequest maps ten fields plus the oneof
      // Content, while TradeSupportResponse maps nine because it has no SavePortfolios
      // counterpart. SavePortfoliosRequest passes null because it has no fields.
      // TradingSupportDataRequest exposes its field as Types_ so it does not clash with the nested
      // Types class that holds its Type enum. If any entry is reordered, added or dropped without
      // the same change in the bytes, descriptors become bound to the wrong CLR types or
      // properties.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::EvdaTia.CommonReflection.Descriptor, global::EvdaTia.MarketDataDefinitionsReflection.Descriptor, global::EvdaTia.MarketDataMessagesReflection.Descriptor, global::EvdaTia.TradeSupportDefinitionsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::EvdaTia.PortfolioType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TradeSupportRequest), global::EvdaTia.TradeSupportRequest.Parser, new[]{ "ClientRequestId", "Data", "ClearingAccountOnDemand", "TraderCompanyOnDemand", "OeConfig", "LoadPortfolioIdentifiers", "LoadPortfolios", "SavePortfolios", "ComplianceProfileOnDemand", "MarketTypeAccessRequest" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TradeSupportResponse), global::EvdaTia.TradeSupportResponse.Parser, new[]{ "ClientRequestId", "Data", "ClearingAccountOnDemand", "TraderCompanyOnDemand", "OeConfig", "LoadPortfolioIdentifiers", "LoadPortfolios", "ComplianceProfileOnDemand", "MarketTypeAccessResponse" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.LoadPortfolioIdentifiersRequest), global::EvdaTia.LoadPortfolioIdentifiersRequest.Parser, new[]{ "PortfolioTypes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PortfolioIdentifier), global::EvdaTia.PortfolioIdentifier.Parser, new[]{ "Id", "Name", "Type", "IsSystemPortfolio" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PortfolioInterest), global::EvdaTia.PortfolioInterest.Parser, new[]{ "MaxMarketsCount", "PortfolioIdentifier", "SortOptions", "LiveOnlyOptions" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.LoadPortfoliosRequest), global::EvdaTia.LoadPortfoliosRequest.Parser, new[]{ "PortfolioInterests" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.SavePortfoliosRequest), global::EvdaTia.SavePortfoliosRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.LoadPortfolioIdentifiersResponse), global::EvdaTia.LoadPortfolioIdentifiersResponse.Parser, new[]{ "PortfolioIdentifiers" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PortfolioAccount), global::EvdaTia.PortfolioAccount.Parser, new[]{ "DefaultClearingAccountKey" }, new[]{ "MaybeDefaultClearingAccountKey" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PortfolioDataCommon), global::EvdaTia.PortfolioDataCommon.Parser, new[]{ "CompanyId", "Account", "MifidProfileId" }, new[]{ "MaybeCompanyId", "MaybeMifidProfileId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.Portfolio), global::EvdaTia.Portfolio.Parser, new[]{ "Identifier", "CommonData", "List", "CalRock" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ListPortfolioContent), global::EvdaTia.ListPortfolioContent.Parser, new[]{ "MarketIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CalRockPortfolioMarketGroup), global::EvdaTia.CalRockPortfolioMarketGroup.Parser, new[]{ "Name", "MarketIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CalRockPortfolioContent), global::EvdaTia.CalRockPortfolioContent.Parser, new[]{ "Groups" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.LoadPortfolioResponse), global::EvdaTia.LoadPortfolioResponse.Parser, new[]{ "Portfolios" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TradingSupportDataRequest), global::EvdaTia.TradingSupportDataRequest.Parser, new[]{ "Types_" }, null, new[]{ typeof(global::EvdaTia.TradingSupportDataRequest.Types.Type) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TradingSupportDataResponse), global::EvdaTia.TradingSupportDataResponse.Parser, new[]{ "ComplianceProfiles", "StpfIdsList", "ClearingAccounts", "CompanyIds" }, new[]{ "Value" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ClearingAccountOnDemandRequest), global::EvdaTia.ClearingAccountOnDemandRequest.Parser, new[]{ "SystemIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ClearingAccountOnDemandResponse), global::EvdaTia.ClearingAccountOnDemandResponse.Parser, new[]{ "ClearingAccounts" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ComplianceProfileOnDemandRequest), global::EvdaTia.ComplianceProfileOnDemandRequest.Parser, new[]{ "ComplianceKeys" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ComplianceProfileOnDemandResponse), global::EvdaTia.ComplianceProfileOnDemandResponse.Parser, new[]{ "Profiles" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketTypeAccessRequest), global::EvdaTia.MarketTypeAccessRequest.Parser, new[]{ "CompanyIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketTypeAccessResponse), global::EvdaTia.MarketTypeAccessResponse.Parser, new[]{ "Elements" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketTypeAccessElement), global::EvdaTia.MarketTypeAccessElement.Parser, new[]{ "CompanyId", "MarketTypeId", "Flags" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketTypeAccessFlags), global::EvdaTia.MarketTypeAccessFlags.Parser, new[]{ "CanTrade", "CanView", "AllowObo", "CanSeeFuturesPublicData", "CanSeeNonFuturesPublicData", "Reserved1", "AllowSelfBlock", "CanTradeOffExchange" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.OrderEntryConfigurationRequest), global::EvdaTia.OrderEntryConfigurationRequest.Parser, new[]{ "MarketKey" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.OrderTypesSupport), global::EvdaTia.OrderTypesSupport.Parser, new[]{ "SupportStopOrders", "SupportTrailingStopOrders", "SupportContingencyOrders", "SupportScaledOrders", "SupportBracketOrders", "SupportOCOOrders" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.OrderEntryConfigurationResponse), global::EvdaTia.OrderEntryConfigurationResponse.Parser, new[]{ "ClearingMode", "TimeInForce", "ClearingAccountSystemIds", "MnemonicType", "GiveUps", "RateIdentifiers", "SupportToOpenToCloseIndicator", "SupportsReserveQuantity", "RfqConfiguration", "OrderTypesSupport" }, new[]{ "MaybeGiveUps", "MaybeRateIdentifiers" }, new[]{ typeof(global::EvdaTia.OrderEntryConfigurationResponse.Types.MnemonicType) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TraderCompanyOnDemandRequest), global::EvdaTia.TraderCompanyOnDemandRequest.Parser, new[]{ "CompanyIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TraderCompanyOnDemandResponse), global::EvdaTia.TraderCompanyOnDemandResponse.Parser, new[]{ "TraderCompanies" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TradeSupportUpdateEvent), global::EvdaTia.TradeSupportUpdateEvent.Parser, new[]{ "TraderCompanies", "ComplianceProfiles", "StpfIdsList", "ClearingAccounts" }, new[]{ "Content" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
