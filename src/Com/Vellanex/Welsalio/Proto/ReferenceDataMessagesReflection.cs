#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>Holder for reflection information generated from reference_data_messages.proto</summary>
  public static class ReferenceDataMessagesReflection {
    #region Descriptor
    /// <summary>File descriptor for reference_data_messages.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the field with no lock and no null check. Reading any static member first runs the
      // static constructor, so callers never see the field before it is set; if the constructor
      // threw, the access throws instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor and never changed afterwards. Message and field
    /// descriptors for the sixteen bound types are reached through it.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this at most once, before the first access to Descriptor or any other
    /// static member. Any step can throw, such as malformed base64, a dependency whose own
    /// initializer fails, or a descriptor that cannot be linked. The exception is then wrapped in
    /// TypeInitializationException, and every later access to this class fails the same way for the
    /// life of the application domain.
    /// </summary>
    static ReferenceDataMessagesReflection() {
      // The fragments are joined into one base64 string and decoded into the serialized bytes of
      // the file descriptor. The split into fragments only keeps lines short, so their order must
      // be kept exactly. Changing any fragment by hand changes the decoded bytes and can make
      // linking fail or describe different messages.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch1yZWZlcmVuY2VfZGF0YV9tZXNzYWdlcy5wcm90bxIVY29tLnRoZWljZS5p",
            "dGRzLnByb3RvGhBhcGlfY29tbW9uLnByb3RvGgxjb21tb24ucHJvdG8aE3By",
            "b2R1Y3RfY3VydmUucHJvdG8aIHJlZmVyZW5jZV9kYXRhX2RlZmluaXRpb25z",
            "LnByb3RvIoIBChxSZWZlcmVuY2VEYXRhSW50ZXJlc3RSZXF1ZXN0EkYKEHVw",
            "ZGF0ZWRJbnRlcmVzdHMYASADKAsyLC5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "UmVmZXJlbmNlRGF0YUludGVyZXN0EhoKEmRlbGV0ZWRJbnRlcmVzdElkcxgC",
            "IAMoAyL0AQoVUmVmZXJlbmNlRGF0YUludGVyZXN0EhgKEGNsaWVudEludGVy",
            "ZXN0SWQYASABKAMSNwoLcmVxdWVzdE1vZGUYAiABKA4yIi5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uUmVxdWVzdE1vZGUSQAoFbWF0Y2gYAyABKAsyMS5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uUmVmZXJlbmNlRGF0YU1hdGNoQ3JpdGVyaWES",
            "RgoIaW50ZXJlc3QYBCADKAsyNC5jb20udGhlaWNlLml0ZHMucHJvdG8uUmVm",
            "ZXJlbmNlRGF0YUludGVyZXN0Q3JpdGVyaWEi6wMKGlJlZmVyZW5jZURhdGFN",
            "YXRjaENyaXRlcmlhEjoKDWNvbnRyYWN0VHlwZXMYASADKA4yIy5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uQ29udHJhY3RUeXBlEhQKCnVzZXJBY2Nlc3MYAiAB",
            "KAhIABI0CgVjdXJ2ZRgDIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5Q",
            "cm9kdWN0Q3VydmVIABI5Cg1tYXJrZXRUeXBlSWRzGAQgASgLMiAuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLkxpc3RJbnQzMkgAEjYKCnByb2R1Y3RJZHMYBSAB",
            "KAsyIC5jb20udGhlaWNlLml0ZHMucHJvdG8uTGlzdEludDMySAASPQoRcHJv",
            "ZHVjdEh1YlBhaXJJZHMYBiABKAsyIC5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "TGlzdEludDY0SAASPgoScHJvZHVjdEh1Ykdyb3VwSWRzGAcgASgLMiAuY29t",
            "LnRoZWljZS5pdGRzLnByb3RvLkxpc3RJbnQ2NEgAEksKEWFkZGl0aW9uYWxG",
            "aWx0ZXJzGA8gASgLMjAuY29tLnRoZWljZS5pdGRzLnByb3RvLlJlZmVyZW5j",
            "ZURhdGFNYXRjaEZpbHRlcnNCBgoEdHlwZSLBAQoZUmVmZXJlbmNlRGF0YU1h",
            "dGNoRmlsdGVycxIVCg11c2VyQ29tcGFueUlkGAEgASgFEkIKCmNsb2JDb25m",
            "aWcYAiABKA4yLi5jb20udGhlaWNlLml0ZHMucHJvdG8uVHJhZGVDb25maWd1",
            "cmF0aW9uTGV2ZWwSSQoRb2ZmRXhjaGFuZ2VDb25maWcYAyABKA4yLi5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uVHJhZGVDb25maWd1cmF0aW9uTGV2ZWwi7wMK",
            "HVJlZmVyZW5jZURhdGFJbnRlcmVzdENyaXRlcmlhEkwKCm1hcmtldFR5cGUY",
            "ASABKAsyNi5jb20udGhlaWNlLml0ZHMucHJvdG8uUmVmZXJlbmNlRGF0YU1h",
            "cmtldFR5cGVJbnRlcmVzdEgAEkYKB3Byb2R1Y3QYAiABKAsyMy5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uUmVmZXJlbmNlRGF0YVByb2R1Y3RJbnRlcmVzdEgA",
            "Ej4KA2h1YhgDIAEoCzIvLmNvbS50aGVpY2UuaXRkcy5wcm90by5SZWZlcmVu",
            "Y2VEYXRhSHViSW50ZXJlc3RIABJUCg5wcm9kdWN0SHViUGFpchgEIAEoCzI6",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5SZWZlcmVuY2VEYXRhUHJvZHVjdEh1",
            "YlBhaXJJbnRlcmVzdEgAElYKD3Byb2R1Y3RIdWJHcm91cBgFIAEoCzI7LmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5SZWZlcmVuY2VEYXRhUHJvZHVjdEh1Ykdy",
            "b3VwSW50ZXJlc3RIABJCCgVzdHJpcBgGIAEoCzIxLmNvbS50aGVpY2UuaXRk",
            "cy5wcm90by5SZWZlcmVuY2VEYXRhU3RyaXBJbnRlcmVzdEgAQgYKBHR5cGUi",
            "RQofUmVmZXJlbmNlRGF0YU1hcmtldFR5cGVJbnRlcmVzdBISCgpkZWZpbml0",
            "aW9uGAEgASgIEg4KBmlkT25seRgCIAEoCCJUChxSZWZlcmVuY2VEYXRhUHJv",
            "ZHVjdEludGVyZXN0EhIKCmRlZmluaXRpb24YASABKAgSDgoGaWRPbmx5GAIg",
            "ASgIEhAKCG1ldGFkYXRhGAMgASgIIj4KGFJlZmVyZW5jZURhdGFIdWJJbnRl",
            "cmVzdBISCgpkZWZpbml0aW9uGAEgASgIEg4KBmlkT25seRgCIAEoCCJJCiNS",
            "ZWZlcmVuY2VEYXRhUHJvZHVjdEh1YlBhaXJJbnRlcmVzdBISCgpkZWZpbml0",
            "aW9uGAEgASgIEg4KBmlkT25seRgCIAEoCCJcCiRSZWZlcmVuY2VEYXRhUHJv",
            "ZHVjdEh1Ykdyb3VwSW50ZXJlc3QSEgoKZGVmaW5pdGlvbhgBIAEoCBIOCgZp",
            "ZE9ubHkYAiABKAgSEAoIbWV0YWRhdGEYAyABKAgiQAoaUmVmZXJlbmNlRGF0",
            "YVN0cmlwSW50ZXJlc3QSEgoKZGVmaW5pdGlvbhgBIAEoCBIOCgZpZE9ubHkY",
            "AiABKAgilgEKEFJlZmVyZW5jZURhdGFJZHMSFQoNbWFya2V0VHlwZUlkcxgB",
            "IAMoBRISCgpwcm9kdWN0SWRzGAIgAygFEg4KBmh1YklkcxgDIAMoBRIZChFw",
            "cm9kdWN0SHViUGFpcklkcxgEIAMoAxIaChJwcm9kdWN0SHViR3JvdXBJZHMY",
            "BSADKAMSEAoIc3RyaXBJZHMYBiADKAUirAMKGFJlZmVyZW5jZURhdGFEZWZp",
            "bml0aW9ucxJDCg5tYXJrZXRUeXBlRGVmcxgBIAMoCzIrLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5NYXJrZXRUeXBlRGVmaW5pdGlvbhI9Cgtwcm9kdWN0RGVm",
            "cxgCIAMoCzIoLmNvbS50aGVpY2UuaXRkcy5wcm90by5Qcm9kdWN0RGVmaW5p",
            "dGlvbhI1CgdodWJEZWZzGAMgAygLMiQuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "Lkh1YkRlZmluaXRpb24SSwoScHJvZHVjdEh1YlBhaXJEZWZzGAQgAygLMi8u",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLlByb2R1Y3RIdWJQYWlyRGVmaW5pdGlv",
            "bhJNChNwcm9kdWN0SHViR3JvdXBEZWZzGAUgAygLMjAuY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLlByb2R1Y3RIdWJHcm91cERlZmluaXRpb24SOQoJc3RyaXBE",
            "ZWZzGAYgAygLMiYuY29tLnRoZWljZS5pdGRzLnByb3RvLlN0cmlwRGVmaW5p",
            "dGlvbiKkAQoWUmVmZXJlbmNlRGF0YU1ldGFkYXRhcxI8Cgxwcm9kdWN0TWV0",
            "YXMYASADKAsyJi5jb20udGhlaWNlLml0ZHMucHJvdG8uUHJvZHVjdE1ldGFk",
            "YXRhEkwKFHByb2R1Y3RIdWJHcm91cE1ldGFzGAIgAygLMi4uY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLlByb2R1Y3RIdWJHcm91cE1ldGFkYXRhIuEBChJSZWZl",
            "cmVuY2VEYXRhRXZlbnQSGAoQY2xpZW50UmVxdWVzdElkcxgBIAMoAxI0CgNp",
            "ZHMYAiABKAsyJy5jb20udGhlaWNlLml0ZHMucHJvdG8uUmVmZXJlbmNlRGF0",
            "YUlkcxI9CgRkZWZzGAMgASgLMi8uY29tLnRoZWljZS5pdGRzLnByb3RvLlJl",
            "ZmVyZW5jZURhdGFEZWZpbml0aW9ucxI8CgVtZXRhcxgEIAEoCzItLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5SZWZlcmVuY2VEYXRhTWV0YWRhdGFzImgKGVJl",
            "ZmVyZW5jZURhdGFOb3RpZmljYXRpb24SEAoIc25hcHNob3QYASABKAgSOQoG",
            "ZXZlbnRzGAIgAygLMikuY29tLnRoZWljZS5pdGRzLnByb3RvLlJlZmVyZW5j",
            "ZURhdGFFdmVudEIdChljb20udGhlaWNlLml0ZHMucHJvdG8uYXBpUAFiBnBy",
            "b3RvMw=="));
      // FromGeneratedCode parses the bytes, resolves imports against the four dependency
      // descriptors and pairs each message type with a CLR type by position. Reading each
      // dependency's Descriptor runs that class's initializer first, so imported types exist when
      // this file is linked. In the outer type info, the two nulls mean no top-level enums or
      // extensions. Each inner entry gives the class, its parser, property names in field order
      // and oneof names. Entry order must match message order in the descriptor, because swapping
      // two entries would bind a class to the wrong message.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.ApiCommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.CommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.ProductCurveReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitionsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterestRequest), global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterestRequest.Parser, new[]{ "UpdatedInterests", "DeletedInterestIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterest), global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterest.Parser, new[]{ "ClientInterestId", "RequestMode", "Match", "Interest" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataMatchCriteria), global::Com.Vellanex.Welsalio.Proto.ReferenceDataMatchCriteria.Parser, new[]{ "ContractTypes", "UserAccess", "Curve", "MarketTypeIds", "ProductIds", "ProductHubPairIds", "ProductHubGroupIds", "AdditionalFilters" }, new[]{ "Type" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataMatchFilters), global::Com.Vellanex.Welsalio.Proto.ReferenceDataMatchFilters.Parser, new[]{ "UserCompanyId", "ClobConfig", "OffExchangeConfig" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterestCriteria), global::Com.Vellanex.Welsalio.Proto.ReferenceDataInterestCriteria.Parser, new[]{ "MarketType", "Product", "Hub", "ProductHubPair", "ProductHubGroup", "Strip" }, new[]{ "Type" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataMarketTypeInterest), global::Com.Vellanex.Welsalio.Proto.ReferenceDataMarketTypeInterest.Parser, new[]{ "Definition", "IdOnly" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductInterest), global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductInterest.Parser, new[]{ "Definition", "IdOnly", "Metadata" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataHubInterest), global::Com.Vellanex.Welsalio.Proto.ReferenceDataHubInterest.Parser, new[]{ "Definition", "IdOnly" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubPairInterest), global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubPairInterest.Parser, new[]{ "Definition", "IdOnly" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubGroupInterest), global::Com.Vellanex.Welsalio.Proto.ReferenceDataProductHubGroupInterest.Parser, new[]{ "Definition", "IdOnly", "Metadata" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataStripInterest), global::Com.Vellanex.Welsalio.Proto.ReferenceDataStripInterest.Parser, new[]{ "Definition", "IdOnly" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataIds), global::Com.Vellanex.Welsalio.Proto.ReferenceDataIds.Parser, new[]{ "MarketTypeIds", "ProductIds", "HubIds", "ProductHubPairIds", "ProductHubGroupIds", "StripIds" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitions), global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitions.Parser, new[]{ "MarketTypeDefs", "ProductDefs", "HubDefs", "ProductHubPairDefs", "ProductHubGroupDefs", "StripDefs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataMetadatas), global::Com.Vellanex.Welsalio.Proto.ReferenceDataMetadatas.Parser, new[]{ "ProductMetas", "ProductHubGroupMetas" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataEvent), global::Com.Vellanex.Welsalio.Proto.ReferenceDataEvent.Parser, new[]{ "ClientRequestIds", "Ids", "Defs", "Metas" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ReferenceDataNotification), global::Com.Vellanex.Welsalio.Proto.ReferenceDataNotification.Parser, new[]{ "Snapshot", "Events" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
