#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>Holder for reflection information generated from reference_data_definitions.proto</summary>
  public static class ReferenceDataDefinitionsReflection {
    #region Descriptor
    /// <summary>File descriptor for reference_data_definitions.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the instance built by the static constructor. The CLR finishes that constructor
      // before the first member access, so a caller never sees null. If construction threw, every
      // access raises TypeInitializationException instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Written once, in the static constructor, and never reassigned afterwards. The CLR's
    /// type-initialization guarantee makes that single write visible to every thread without any
    /// locking here.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs at most once per application domain, triggered by the first use of the class. An
    /// exception thrown while decoding or building the descriptor is not retried. The type then
    /// stays unusable for the rest of the process, so a bad payload shows up as a
    /// TypeInitializationException wherever Descriptor is first read.
    /// </summary>
    static ReferenceDataDefinitionsReflection() {
      // The pieces are joined and then Base64-decoded into the serialized descriptor bytes.
      // Because they are concatenated first, the chunk boundaries do not matter. The order and
      // content of the chunks do matter: any change yields invalid Base64, which makes
      // FromBase64String throw FormatException, or yields bytes that fail to parse as a
      // descriptor.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiByZWZlcmVuY2VfZGF0YV9kZWZpbml0aW9ucy5wcm90bxIVY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvGgxjb21tb24ucHJvdG8iMAoUTWFya2V0VHlwZURlZmlu",
            "aXRpb24SCgoCaWQYASABKAUSDAoEbmFtZRgCIAEoCSL9AQoRUHJvZHVjdERl",
            "ZmluaXRpb24SCgoCaWQYASABKAUSDAoEbmFtZRgCIAEoCRIUCgxtYXJrZXRU",
            "eXBlSWQYAyABKAUSPAoFZmxhZ3MYBCABKAsyLS5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uUHJvZHVjdERlZmluaXRpb25GbGFncxI8CgpmdXR1cmVJbmZvGAUg",
            "ASgLMiguY29tLnRoZWljZS5pdGRzLnByb3RvLlByb2R1Y3RGdXR1cmVJbmZv",
            "EjwKCm9wdGlvbkluZm8YBiABKAsyKC5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "UHJvZHVjdE9wdGlvbkluZm8iKAoWUHJvZHVjdERlZmluaXRpb25GbGFncxIO",
            "CgZwbGF0dHMYASABKAgidgoRUHJvZHVjdEZ1dHVyZUluZm8SFQoNb3JkZXJE",
            "ZWNpbWFscxgBIAEoBRIUCgxkZWFsRGVjaW1hbHMYAiABKAUSGgoSc2V0dGxl",
            "bWVudERlY2ltYWxzGAMgASgFEhgKEHF1YW50aXR5RGVjaW1hbHMYBCABKAUi",
            "ygEKEVByb2R1Y3RPcHRpb25JbmZvEhUKDW9yZGVyRGVjaW1hbHMYASABKAUS",
            "FAoMZGVhbERlY2ltYWxzGAIgASgFEhoKEnNldHRsZW1lbnREZWNpbWFscxgD",
            "IAEoBRIWCg5zdHJpa2VEZWNpbWFscxgEIAEoBRI6CgxzdHJpa2VDb25maWcY",
            "BSABKAsyJC5jb20udGhlaWNlLml0ZHMucHJvdG8uRGVjaW1hbENvbmZpZxIY",
            "ChBxdWFudGl0eURlY2ltYWxzGAYgASgFIoIDCg9Qcm9kdWN0TWV0YWRhdGES",
            "EQoJcHJvZHVjdElkGAEgASgFEhIKCnRyYWRlVHlwZXMYAiADKAkSPQoOc2V0",
            "dGxlbWVudFR5cGUYAyABKA4yJS5jb20udGhlaWNlLml0ZHMucHJvdG8uU2V0",
            "dGxlbWVudFR5cGUSNwoLb3B0aW9uU3R5bGUYBCABKA4yIi5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uT3B0aW9uU3R5bGUSMgoFdW5pdHMYBSABKAsyIy5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uUHJvZHVjdFVuaXRzEjIKBWZsYWdzGAYgASgL",
            "MiMuY29tLnRoZWljZS5pdGRzLnByb3RvLlByb2R1Y3RGbGFncxIyCgVob3Vy",
            "cxgHIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkaW5nSG91cnMS",
            "GgoScHJvZHVjdERlc2NyaXB0aW9uGAggASgJEhgKEGlkc0Rlc2t0b3BTeW1i",
            "b2wYCSABKAkiPgoMVHJhZGluZ0hvdXJzEhcKD3N0YXJ0VGltZU1pbGxpcxgB",
            "IAEoAxIVCg1lbmRUaW1lTWlsbGlzGAIgASgDIk0KDFByb2R1Y3RGbGFncxI9",
            "ChBtaWZpZEVuZm9yY2VtZW50GAEgASgOMiMuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLkZpZWxkTWFuZGF0ZSJ+CgxQcm9kdWN0VW5pdHMSEQoJcHJpY2VVbml0",
            "GAEgASgJEhAKCGN1cnJlbmN5GAIgASgJEhQKDHF1YW50aXR5VW5pdBgDIAEo",
            "CRIZChF0b3RhbFF1YW50aXR5VW5pdBgEIAEoCRIYChBxdWFudGl0eVVuaXRS",
            "YXRlGAUgASgJImgKDUh1YkRlZmluaXRpb24SCgoCaWQYASABKAUSDAoEbmFt",
            "ZRgCIAEoCRILCgNtaWMYAyABKAkSCwoDcGNjGAQgASgJEgsKA2xjYxgFIAEo",
            "CRIWCg5jb250cmFjdFN5bWJvbBgGIAEoCSKWAQoPU3RyaXBEZWZpbml0aW9u",
            "EgoKAmlkGAEgASgFEgwKBG5hbWUYAiABKAkSEQoJc2hvcnROYW1lGAMgASgJ",
            "EhMKC2JlZ2luTWlsbGlzGAQgASgDEhEKCWVuZE1pbGxpcxgFIAEoAxIuCgR0",
            "eXBlGAYgASgOMiAuY29tLnRoZWljZS5pdGRzLnByb3RvLlN0cmlwVHlwZSI/",
            "Cg5Qcm9kdWN0SHViTmFtZRITCgtwcmltYXJ5VGV4dBgBIAEoCRIYChBzdXBw",
            "bGVtZW50YWxUZXh0GAIgASgJIn0KGFByb2R1Y3RIdWJQYWlyRGVmaW5pdGlv",
            "bhIKCgJpZBgBIAEoAxIzCgRuYW1lGAIgASgLMiUuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLlByb2R1Y3RIdWJOYW1lEhEKCXByb2R1Y3RJZBgDIAEoBRINCgVo",
            "dWJJZBgEIAEoBSLRAQoZUHJvZHVjdEh1Ykdyb3VwRGVmaW5pdGlvbhIKCgJp",
            "ZBgBIAEoAxIzCgRuYW1lGAIgASgLMiUuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "LlByb2R1Y3RIdWJOYW1lEg8KB3BhaXJJZHMYAyADKAMSFgoOcGVyc2lzdGVu",
            "Y2VLZXkYBiABKAkSPgoHc3ltYm9scxgHIAEoCzItLmNvbS50aGVpY2UuaXRk",
            "cy5wcm90by5Qcm9kdWN0SHViR3JvdXBTeW1ib2xzSgQIBBAFSgQIBRAGIlgK",
            "FlByb2R1Y3RIdWJHcm91cFN5bWJvbHMSCwoDbWljGAEgASgJEgwKBHBjY3MY",
            "AiADKAkSDAoEbGNjcxgDIAMoCRIVCg1jb250cmFjdFJvb3RzGAQgAygJIu8B",
            "ChdQcm9kdWN0SHViR3JvdXBNZXRhZGF0YRIKCgJpZBgBIAEoAxI6Cg1jb250",
            "cmFjdFR5cGVzGAIgAygOMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkNvbnRy",
            "YWN0VHlwZRI+Cg9zZXR0bGVtZW50VHlwZXMYAyADKA4yJS5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uU2V0dGxlbWVudFR5cGUSOAoMb3B0aW9uU3R5bGVzGAQg",
            "AygOMiIuY29tLnRoZWljZS5pdGRzLnByb3RvLk9wdGlvblN0eWxlEhIKCnRy",
            "YWRlVHlwZXMYBSADKAkqdwoMQ29udHJhY3RUeXBlEhQKEENPTlRSQUNUX1VO",
            "S05PV04QABITCg9DT05UUkFDVF9GVVRVUkUQARITCg9DT05UUkFDVF9PUFRJ",
            "T04QAhITCg9DT05UUkFDVF9FUVVJVFkQAxISCg5DT05UUkFDVF9JTkRFWBAE",
            "Kn8KF1RyYWRlQ29uZmlndXJhdGlvbkxldmVsEhoKFlRSQURFX0NPTkZJR19M",
            "RVZFTF9BTlkQABIkCiBUUkFERV9DT05GSUdfTEVWRUxfQ09ORklHVVJBVElP",
            "ThABEiIKHlRSQURFX0NPTkZJR19MRVZFTF9QRVJNSVNTSU9OUxACKlsKDlNl",
            "dHRsZW1lbnRUeXBlEhYKElNFVFRMRU1FTlRfVU5LTk9XThAAEhgKFFNFVFRM",
            "RU1FTlRfRklOQU5DSUFMEAESFwoTU0VUVExFTUVOVF9QSFlTSUNBTBACKpAB",
            "CgtPcHRpb25TdHlsZRIYChRPUFRJT05fU1RZTEVfVU5LTk9XThAAEhkKFU9Q",
            "VElPTl9TVFlMRV9PTkVfVElNRRABEhkKFU9QVElPTl9TVFlMRV9BTUVSSUNB",
            "ThACEhkKFU9QVElPTl9TVFlMRV9FVVJPUEVBThADEhYKEk9QVElPTl9TVFlM",
            "RV9BU0lBThAEKpECCglTdHJpcFR5cGUSEQoNU1RSSVBfVU5LTk9XThAAEg0K",
            "CVNUUklQX0FOWRABEg4KClNUUklQX0hPVVIQAhINCglTVFJJUF9EQVkQAxIO",
            "CgpTVFJJUF9XRUVLEAQSDwoLU1RSSVBfTU9OVEgQBRIRCg1TVFJJUF9RVUFS",
            "VEVSEAYSDgoKU1RSSVBfWUVBUhAHEhAKDFNUUklQX1BFUklPRBAIEhAKDFNU",
            "UklQX0NVU1RPTRAJEhEKDVNUUklQX1JPTExJTkcQChISCg5TVFJJUF9CQUxf",
            "V0VFSxALEhMKD1NUUklQX0JBTF9NT05USBAMEg4KClNUUklQX1NQT1QQDRIP",
            "CgtTVFJJUF9PVEhFUhAOQisKJ2NvbS50aGVpY2UuaXRkcy5wcm90by5tYXJr",
            "ZXQuZGVmaW5pdGlvblABYgZwcm90bzM="));
      // Parses the bytes and cross-links the result. Reading CommonReflection.Descriptor in the
      // dependency array runs that class's own initialization first, so types this file references
      // from it can resolve. The enum array lists five CLR enum types and the message array lists
      // sixteen entries. The library pairs each with the serialized definitions by position, so
      // both lists must keep the descriptor's declaration order. Each message entry also gives its
      // property names in field order. The four trailing nulls mean no oneofs, nested enums,
      // extensions or nested messages, and the middle null means no file-level extensions.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Com.Vellanex.Welsalio.Proto.ContractType), typeof(global::Com.Vellanex.Welsalio.Proto.TradeConfigurationLevel), typeof(global::Com.Vellanex.Welsalio.Proto.SettlementType), typeof(global::Com.Vellanex.Welsalio.Proto.OptionStyle), typeof(global::Com.Vellanex.Welsalio.Proto.StripType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketTypeDefinition), global::Com.Vellanex.Welsalio.Proto.MarketTypeDefinition.Parser, new[]{ "Id", "Name" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductDefinition), global::Com.Vellanex.Welsalio.Proto.ProductDefinition.Parser, new[]{ "Id", "Name", "MarketTypeId", "Flags", "FutureInfo", "OptionInfo" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductDefinitionFlags), global::Com.Vellanex.Welsalio.Proto.ProductDefinitionFlags.Parser, new[]{ "Platts" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductFutureInfo), global::Com.Vellanex.Welsalio.Proto.ProductFutureInfo.Parser, new[]{ "OrderDecimals", "DealDecimals", "SettlementDecimals", "QuantityDecimals" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductOptionInfo), global::Com.Vellanex.Welsalio.Proto.ProductOptionInfo.Parser, new[]{ "OrderDecimals", "DealDecimals", "SettlementDecimals", "StrikeDecimals", "StrikeConfig", "QuantityDecimals" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductMetadata), global::Com.Vellanex.Welsalio.Proto.ProductMetadata.Parser, new[]{ "ProductId", "TradeTypes", "SettlementType", "OptionStyle", "Units", "Flags", "Hours", "ProductDescription", "IdsDesktopSymbol" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TradingHours), global::Com.Vellanex.Welsalio.Proto.TradingHours.Parser, new[]{ "StartTimeMillis", "EndTimeMillis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductFlags), global::Com.Vellanex.Welsalio.Proto.ProductFlags.Parser, new[]{ "MifidEnforcement" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductUnits), global::Com.Vellanex.Welsalio.Proto.ProductUnits.Parser, new[]{ "PriceUnit", "Currency", "QuantityUnit", "TotalQuantityUnit", "QuantityUnitRate" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.HubDefinition), global::Com.Vellanex.Welsalio.Proto.HubDefinition.Parser, new[]{ "Id", "Name", "Mic", "Pcc", "Lcc", "ContractSymbol" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.StripDefinition), global::Com.Vellanex.Welsalio.Proto.StripDefinition.Parser, new[]{ "Id", "Name", "ShortName", "BeginMillis", "EndMillis", "Type" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductHubName), global::Com.Vellanex.Welsalio.Proto.ProductHubName.Parser, new[]{ "PrimaryText", "SupplementalText" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductHubPairDefinition), global::Com.Vellanex.Welsalio.Proto.ProductHubPairDefinition.Parser, new[]{ "Id", "Name", "ProductId", "HubId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductHubGroupDefinition), global::Com.Vellanex.Welsalio.Proto.ProductHubGroupDefinition.Parser, new[]{ "Id", "Name", "PairIds", "PersistenceKey", "Symbols" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductHubGroupSymbols), global::Com.Vellanex.Welsalio.Proto.ProductHubGroupSymbols.Parser, new[]{ "Mic", "Pccs", "Lccs", "ContractRoots" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductHubGroupMetadata), global::Com.Vellanex.Welsalio.Proto.ProductHubGroupMetadata.Parser, new[]{ "Id", "ContractTypes", "SettlementTypes", "OptionStyles", "TradeTypes" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
