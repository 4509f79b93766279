/*
 * Builds a protobuf file descriptor once, when the class is first used, from serialized descriptor
 * bytes embedded as base64 text, and exposes it through a read-only static property. The static
 * constructor decodes the bytes, links them to four dependency descriptors from other reflection
 * classes, and registers type information tying sixteen generated message classes to their parsers
 * and property names. Reading the dependencies' Descriptor properties runs their own static
 * initializers first, so they are built before this one. Callers only read the property. The
 * runtime guarantees the constructor has finished before that read returns.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  /// <summary>Holder for reflection information generated from welsalio/reference_data_messages.proto</summary>
  public static class ReferenceDataMessagesReflection {
    #region Descriptor
    /// <summary>File descriptor for welsalio/reference_data_messages.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the field filled by the static constructor. Because C# runs the static constructor
      // before the first static member access, a caller reading this property gets the fully built
      // descriptor, not null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned exactly once, at the end of the static constructor, and never written elsewhere
    /// here. It holds the shared descriptor for every message class registered below.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once per application domain, and other threads wait until it finishes.
    /// If any step throws, such as malformed base64 or a dependency descriptor that cannot be
    /// resolved, the runtime records the failure. Every later access to Descriptor then throws
    /// TypeInitializationException instead of retrying.
    /// </summary>
    static ReferenceDataMessagesReflection() {
      // string.Concat joins the pieces into one base64 text before decoding, so the way the
      // literal is split has no effect on the resulting bytes. Convert.FromBase64String throws
      // FormatException if a piece is altered so that the joined text is no longer valid base64.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiJpdGRzL3JlZmVyZW5jZV9kYXRhX21lc3NhZ2VzLnByb3RvEhVjb20udGhl",
            "aWNlLml0ZHMucHJvdG8aFWl0ZHMvYXBpX2NvbW1vbi5wcm90bxoRaXRkcy9j",
            "b21tb24ucHJvdG8aGGl0ZHMvcHJvZHVjdF9jdXJ2ZS5wcm90bxolaXRkcy9y",
            "ZWZlcmVuY2VfZGF0YV9kZWZpbml0aW9ucy5wcm90byKCAQocUmVmZXJlbmNl",
            "RGF0YUludGVyZXN0UmVxdWVzdBJGChB1cGRhdGVkSW50ZXJlc3RzGAEgAygL",
            "MiwuY29tLnRoZWljZS5pdGRzLnByb3RvLlJlZmVyZW5jZURhdGFJbnRlcmVz",
            "dBIaChJkZWxldGVkSW50ZXJlc3RJZHMYAiADKAMi9AEKFVJlZmVyZW5jZURh",
            "dGFJbnRlcmVzdBIYChBjbGllbnRJbnRlcmVzdElkGAEgASgDEjcKC3JlcXVl",
            "c3RNb2RlGAIgASgOMiIuY29tLnRoZWljZS5pdGRzLnByb3RvLlJlcXVlc3RN",
            "b2RlEkAKBW1hdGNoGAMgASgLMjEuY29tLnRoZWljZS5pdGRzLnByb3RvLlJl",
            "ZmVyZW5jZURhdGFNYXRjaENyaXRlcmlhEkYKCGludGVyZXN0GAQgAygLMjQu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLlJlZmVyZW5jZURhdGFJbnRlcmVzdENy",
            "aXRlcmlhIqgEChpSZWZlcmVuY2VEYXRhTWF0Y2hDcml0ZXJpYRI6Cg1jb250",
            "cmFjdFR5cGVzGAEgAygOMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkNvbnRy",
            "YWN0VHlwZRIUCgp1c2VyQWNjZXNzGAIgASgISAASNAoFY3VydmUYAyABKAsy",
            "Iy5jb20udGhlaWNlLml0ZHMucHJvdG8uUHJvZHVjdEN1cnZlSAASOQoNbWFy",
            "a2V0VHlwZUlkcxgEIAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5MaXN0",
            "SW50MzJIABI2Cgpwcm9kdWN0SWRzGAUgASgLMiAuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLkxpc3RJbnQzMkgAEj0KEXByb2R1Y3RIdWJQYWlySWRzGAYgASgL",
            "MiAuY29tLnRoZWljZS5pdGRzLnByb3RvLkxpc3RJbnQ2NEgAEj4KEnByb2R1",
            "Y3RIdWJHcm91cElkcxgHIAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5M",
            "aXN0SW50NjRIABI7Cg9mdXR1cmVNYXJrZXRJZHMYCCABKAsyIC5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uTGlzdEludDMySAASSwoRYWRkaXRpb25hbEZpbHRl",
            "cnMYDyABKAsyMC5jb20udGhlaWNlLml0ZHMucHJvdG8uUmVmZXJlbmNlRGF0",
            "YU1hdGNoRmlsdGVyc0IGCgR0eXBlIsEBChlSZWZlcmVuY2VEYXRhTWF0Y2hG",
            "aWx0ZXJzEhUKDXVzZXJDb21wYW55SWQYASABKAUSQgoKY2xvYkNvbmZpZxgC",
            "IAEoDjIuLmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkZUNvbmZpZ3VyYXRp",
            "b25MZXZlbBJJChFvZmZFeGNoYW5nZUNvbmZpZxgDIAEoDjIuLmNvbS50aGVp",
            "Y2UuaXRkcy5wcm90by5UcmFkZUNvbmZpZ3VyYXRpb25MZXZlbCLvAwodUmVm",
            "ZXJlbmNlRGF0YUludGVyZXN0Q3JpdGVyaWESTAoKbWFya2V0VHlwZRgBIAEo",
            "CzI2LmNvbS50aGVpY2UuaXRkcy5wcm90by5SZWZlcmVuY2VEYXRhTWFya2V0",
            "VHlwZUludGVyZXN0SAASRgoHcHJvZHVjdBgCIAEoCzIzLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5SZWZlcmVuY2VEYXRhUHJvZHVjdEludGVyZXN0SAASPgoD",
            "aHViGAMgASgLMi8uY29tLnRoZWljZS5pdGRzLnByb3RvLlJlZmVyZW5jZURh",
            "dGFIdWJJbnRlcmVzdEgAElQKDnByb2R1Y3RIdWJQYWlyGAQgASgLMjouY29t",
            "LnRoZWljZS5pdGRzLnByb3RvLlJlZmVyZW5jZURhdGFQcm9kdWN0SHViUGFp",
            "ckludGVyZXN0SAASVgoPcHJvZHVjdEh1Ykdyb3VwGAUgASgLMjsuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLlJlZmVyZW5jZURhdGFQcm9kdWN0SHViR3JvdXBJ",
            "bnRlcmVzdEgAEkIKBXN0cmlwGAYgASgLMjEuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLlJlZmVyZW5jZURhdGFTdHJpcEludGVyZXN0SABCBgoEdHlwZSJFCh9S",
            "ZWZlcmVuY2VEYXRhTWFya2V0VHlwZUludGVyZXN0EhIKCmRlZmluaXRpb24Y",
            "ASABKAgSDgoGaWRPbmx5GAIgASgIIlQKHFJlZmVyZW5jZURhdGFQcm9kdWN0",
            "SW50ZXJlc3QSEgoKZGVmaW5pdGlvbhgBIAEoCBIOCgZpZE9ubHkYAiABKAgS",
            "EAoIbWV0YWRhdGEYAyABKAgiPgoYUmVmZXJlbmNlRGF0YUh1YkludGVyZXN0",
            "EhIKCmRlZmluaXRpb24YASABKAgSDgoGaWRPbmx5GAIgASgIIkkKI1JlZmVy",
            "ZW5jZURhdGFQcm9kdWN0SHViUGFpckludGVyZXN0EhIKCmRlZmluaXRpb24Y",
            "ASABKAgSDgoGaWRPbmx5GAIgASgIIlwKJFJlZmVyZW5jZURhdGFQcm9kdWN0",
            "SHViR3JvdXBJbnRlcmVzdBISCgpkZWZpbml0aW9uGAEgASgIEg4KBmlkT25s",
            "eRgCIAEoCBIQCghtZXRhZGF0YRgDIAEoCCJAChpSZWZlcmVuY2VEYXRhU3Ry",
            "aXBJbnRlcmVzdBISCgpkZWZpbml0aW9uGAEgASgIEg4KBmlkT25seRgCIAEo",
            "CCKWAQoQUmVmZXJlbmNlRGF0YUlkcxIVCg1tYXJrZXRUeXBlSWRzGAEgAygF",
            "EhIKCnByb2R1Y3RJZHMYAiADKAUSDgoGaHViSWRzGAMgAygFEhkKEXByb2R1",
            "Y3RIdWJQYWlySWRzGAQgAygDEhoKEnByb2R1Y3RIdWJHcm91cElkcxgFIAMo",
            "AxIQCghzdHJpcElkcxgGIAMoBSKsAwoYUmVmZXJlbmNlRGF0YURlZmluaXRp",
            "b25zEkMKDm1hcmtldFR5cGVEZWZzGAEgAygLMisuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLk1hcmtldFR5cGVEZWZpbml0aW9uEj0KC3Byb2R1Y3REZWZzGAIg",
            "AygLMiguY29tLnRoZWljZS5pdGRzLnByb3RvLlByb2R1Y3REZWZpbml0aW9u",
            "EjUKB2h1YkRlZnMYAyADKAsyJC5jb20udGhlaWNlLml0ZHMucHJvdG8uSHVi",
            "RGVmaW5pdGlvbhJLChJwcm9kdWN0SHViUGFpckRlZnMYBCADKAsyLy5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uUHJvZHVjdEh1YlBhaXJEZWZpbml0aW9uEk0K",
            "E3Byb2R1Y3RIdWJHcm91cERlZnMYBSADKAsyMC5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uUHJvZHVjdEh1Ykdyb3VwRGVmaW5pdGlvbhI5CglzdHJpcERlZnMY",
            "BiADKAsyJi5jb20udGhlaWNlLml0ZHMucHJvdG8uU3RyaXBEZWZpbml0aW9u",
            "IqQBChZSZWZlcmVuY2VEYXRhTWV0YWRhdGFzEjwKDHByb2R1Y3RNZXRhcxgB",
            "IAMoCzImLmNvbS50aGVpY2UuaXRkcy5wcm90by5Qcm9kdWN0TWV0YWRhdGES",
            "TAoUcHJvZHVjdEh1Ykdyb3VwTWV0YXMYAiADKAsyLi5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uUHJvZHVjdEh1Ykdyb3VwTWV0YWRhdGEi4QEKElJlZmVyZW5j",
            "ZURhdGFFdmVudBIYChBjbGllbnRSZXF1ZXN0SWRzGAEgAygDEjQKA2lkcxgC",
            "IAEoCzInLmNvbS50aGVpY2UuaXRkcy5wcm90by5SZWZlcmVuY2VEYXRhSWRz",
            "Ej0KBGRlZnMYAyABKAsyLy5jb20udGhlaWNlLml0ZHMucHJvdG8uUmVmZXJl",
            "bmNlRGF0YURlZmluaXRpb25zEjwKBW1ldGFzGAQgASgLMi0uY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLlJlZmVyZW5jZURhdGFNZXRhZGF0YXMiaAoZUmVmZXJl",
            "bmNlRGF0YU5vdGlmaWNhdGlvbhIQCghzbmFwc2hvdBgBIAEoCBI5CgZldmVu",
            "dHMYAiADKAsyKS5jb20udGhlaWNlLml0ZHMucHJvdG8uUmVmZXJlbmNlRGF0",
            "YUV2ZW50QigKGWNvbS50aGVpY2UuaXRkcy5wcm90by5hcGlQAaoCCEljZS5J",
            "dGRzYgZwcm90bzM="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::EvdaTia.ApiCommonReflection.Descriptor, global::EvdaTia.CommonReflection.Descriptor, global::EvdaTia.ProductCurveReflection.Descriptor, global::EvdaTia.ReferenceDataDefinitionsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataInterestRequest), global::EvdaTia.ReferenceDataInterestRequest.Parser, new[]{ "UpdatedInterests", "DeletedInterestIds" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataInterest), global::EvdaTia.ReferenceDataInterest.Parser, new[]{ "ClientInterestId", "RequestMode", "Match", "Interest" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataMatchCriteria), global::EvdaTia.ReferenceDataMatchCriteria.Parser, new[]{ "ContractTypes", "UserAccess", "Curve", "MarketTypeIds", "ProductIds", "ProductHubPairIds", "ProductHubGroupIds", "FutureMarketIds", "AdditionalFilters" }, new[]{ "Type" }, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataMatchFilters), global::EvdaTia.ReferenceDataMatchFilters.Parser, new[]{ "UserCompanyId", "ClobConfig", "OffExchangeConfig" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataInterestCriteria), global::EvdaTia.ReferenceDataInterestCriteria.Parser, new[]{ "MarketType", "Product", "Hub", "ProductHubPair", "ProductHubGroup", "Strip" }, new[]{ "Type" }, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataMarketTypeInterest), global::EvdaTia.ReferenceDataMarketTypeInterest.Parser, new[]{ "Definition", "IdOnly" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataProductInterest), global::EvdaTia.ReferenceDataProductInterest.Parser, new[]{ "Definition", "IdOnly", "Metadata" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataHubInterest), global::EvdaTia.ReferenceDataHubInterest.Parser, new[]{ "Definition", "IdOnly" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataProductHubPairInterest), global::EvdaTia.ReferenceDataProductHubPairInterest.Parser, new[]{ "Definition", "IdOnly" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataProductHubGroupInterest), global::EvdaTia.ReferenceDataProductHubGroupInterest.Parser, new[]{ "Definition", "IdOnly", "Metadata" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataStripInterest), global::EvdaTia.ReferenceDataStripInterest.Parser, new[]{ "Definition", "IdOnly" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataIds), global::EvdaTia.ReferenceDataIds.Parser, new[]{ "MarketTypeIds", "ProductIds", "HubIds", "ProductHubPairIds", "ProductHubGroupIds", "StripIds" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataDefinitions), global::EvdaTia.ReferenceDataDefinitions.Parser, new[]{ "MarketTypeDefs", "ProductDefs", "HubDefs", "ProductHubPairDefs", "ProductHubGroupDefs", "StripDefs" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataMetadatas), global::EvdaTia.ReferenceDataMetadatas.Parser, new[]{ "ProductMetas", "ProductHubGroupMetas" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataEvent), global::EvdaTia.ReferenceDataEvent.Parser, new[]{ "ClientRequestIds", "Ids", "Defs", "Metas" }, null, null, null)
            , new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ReferenceDataNotification), global::EvdaTia.ReferenceDataNotification.Parser, new[]{ "Snapshot", "Events" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
