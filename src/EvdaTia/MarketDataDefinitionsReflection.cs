#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  /// <summary>Holder for reflection information generated from welsalio/market_data_definitions.proto</summary>
  public static partial class MarketDataDefinitionsReflection {
    #region Descriptor
    /// <summary>File descriptor for welsalio/market_data_definitions.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the cached descriptor without any locking or null check. The CLR guarantees that
      // the static constructor has finished assigning the field before this getter can run, and
      // nothing assigns it again. Every call therefore returns the same FileDescriptor instance,
      // so descriptors read here can be compared by reference. Message types in the namespace can
      // reach their own message descriptors through this object by index. Because of that, the
      // order of the type table registered in the constructor is fixed once the class has loaded.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor below and never reassigned. It acts as a single
    /// shared instance for the whole process. No code outside the constructor ever sees it unset: a
    /// failed constructor makes the whole class unusable instead of leaving a null here. Any change
    /// that assigns it elsewhere, or lazily, would give up the one-time build that the CLR provides
    /// for free.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this constructor at most once, on first use of the class, and makes concurrent
    /// first callers wait, so the descriptor is built once. If any step throws, the runtime wraps
    /// the exception in a TypeInitializationException. Examples are a malformed Base64 string, a
    /// dependency whose own constructor fails, or bytes the library rejects. Every later access to
    /// the class then throws again, so these message types stay unusable for the life of the
    /// process. Work done here should therefore stay deterministic and free of I/O.
    /// </summary>
    static MarketDataDefinitionsReflection() {
      // The string fragments are joined in order and decoded into the bytes of a serialized
      // FileDescriptorProto. Splitting the text into short fragments does not change the result.
      // Editing, reordering or dropping any fragment changes the bytes, so parsing can fail or
      // describe different messages. These bytes are the only source of field names, numbers and
      // types that reflection over these messages uses. They must match the C# classes and
      // property lists registered below, or reflection-based code such as JSON formatting will
      // read fields wrongly.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiJpdGRzL21hcmtldF9kYXRhX2RlZmluaXRpb25zLnByb3RvEhVjb20udGhl",
            "aWNlLml0ZHMucHJvdG8aDGNvbW1vbi5wcm90bxoRaXRkcy9jb21tb24ucHJv",
            "dG8aJWl0ZHMvcmVmZXJlbmNlX2RhdGFfZGVmaW5pdGlvbnMucHJvdG8iwAIK",
            "DFRyYWRpbmdEYXRlcxI6Cg5leHBpcmF0aW9uRGF0ZRgBIAEoCzIiLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5UcmFkaW5nRGF0ZRI6Cg5maXJzdFRyYWRlRGF0",
            "ZRgCIAEoCzIiLmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkaW5nRGF0ZRI7",
            "Cg9maXJzdE5vdGljZURhdGUYAyABKAsyIi5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uVHJhZGluZ0RhdGUSPQoRZmlyc3REZWxpdmVyeURhdGUYBCABKAsyIi5j",
            "b20udGhlaWNlLml0ZHMucHJvdG8uVHJhZGluZ0RhdGUSPAoQbGFzdERlbGl2",
            "ZXJ5RGF0ZRgFIAEoCzIiLmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkaW5n",
            "RGF0ZSJfCgtUcmFkaW5nRGF0ZRIXCg9lcG9jaFRpbWVNaWxsaXMYASABKAMS",
            "GwoTY2FsZW5kYXJEYXlzRnJvbU5vdxgOIAEoBRIaChJ0cmFkaW5nRGF5c0Zy",
            "b21Ob3cYDyABKAUinwEKD01hcmtldFN0cnVjdHVyZRI3CgRsZWdzGAEgAygL",
            "MikuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldFN0cnVjdHVyZUxlZxI7",
            "CgZoZWRnZXMYAiADKAsyKy5jb20udGhlaWNlLml0ZHMucHJvdG8uTWFya2V0",
            "U3RydWN0dXJlSGVkZ2USFgoOc3RyYXRlZ3lUeXBlSWQYAyABKAUigwEKEk1h",
            "cmtldFN0cnVjdHVyZUxlZxIzCgltYXJrZXRLZXkYASABKAsyIC5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uTWFya2V0S2V5EgsKA2J1eRgCIAEoCBIrCgVyYXRp",
            "bxgDIAEoCzIcLmNvbS50aGVpY2UuaXRkcy5wcm90by5SYXRpbyKQAQoUTWFy",
            "a2V0U3RydWN0dXJlSGVkZ2USMwoJbWFya2V0S2V5GAEgASgLMiAuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLk1hcmtldEtleRILCgNidXkYAiABKAgSDQoFZGVs",
            "dGEYAyABKAUSJwoFcHJpY2UYBCABKAsyGC5pY2UuY29tbW9uLkRlY2ltYWxW",
            "YWx1ZSJDChZTdHJhdGVneVR5cGVEZWZpbml0aW9uEgoKAmlkGAEgASgFEgwK",
            "BG5hbWUYAiABKAkSDwoHb3B0aW9ucxgDIAEoCCJAChNUcmFkZVR5cGVEZWZp",
            "bml0aW9uEhQKDGFiYnJldmlhdGlvbhgBIAEoCRITCgtkZXNjcmlwdGlvbhgC",
            "IAEoCSKRAQoKRnV0dXJlSW5mbxIRCglwcm9kdWN0SWQYASABKAUSDQoFaHVi",
            "SWQYAiABKAUSDwoHc3RyaXBJZBgDIAEoBRIZChFwcm9kdWN0SHViR3JvdXBJ",
            "ZBgEIAEoAxI1CgVmbGFncxgFIAEoCzImLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5GdXR1cmVJbmZvRmxhZ3MiTgoPRnV0dXJlSW5mb0ZsYWdzEg0KBWlzT1RD",
            "GAEgASgIEhEKCWlzRnV0dXJlcxgCIAEoCBIZChFpc0FjdExpa2VzRnV0dXJl",
            "cxgDIAEoCCJECgpPcHRpb25JbmZvEigKBnN0cmlrZRgBIAEoCzIYLmljZS5j",
            "b21tb24uRGVjaW1hbFZhbHVlEgwKBGNhbGwYAiABKAgitAMKEE1hcmtldERl",
            "ZmluaXRpb24SMwoJbWFya2V0S2V5GAEgASgLMiAuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLk1hcmtldEtleRI5Cgxjb250cmFjdFR5cGUYAiABKA4yIy5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uQ29udHJhY3RUeXBlEjMKBmZ1dHVyZRgDIAEo",
            "CzIhLmNvbS50aGVpY2UuaXRkcy5wcm90by5GdXR1cmVJbmZvSAASMwoGb3B0",
            "aW9uGAQgASgLMiEuY29tLnRoZWljZS5pdGRzLnByb3RvLk9wdGlvbkluZm9I",
            "ABITCglub0NvbnRlbnQYYyABKAhIABI7CglzdHJ1Y3R1cmUYBSABKAsyJi5j",
            "b20udGhlaWNlLml0ZHMucHJvdG8uTWFya2V0U3RydWN0dXJlSAESPwoNc3Ry",
            "aXBPdmVycmlkZRgGIAEoCzImLmNvbS50aGVpY2UuaXRkcy5wcm90by5TdHJp",
            "cERlZmluaXRpb25IAkIJCgdjb250ZW50QhEKD21heWJlX3N0cnVjdHVyZUIV",
            "ChNtYXliZV9zdHJpcE92ZXJyaWRlIl0KEU1hcmtldERlc2NyaXB0aW9uEjMK",
            "CW1hcmtldEtleRgBIAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5NYXJr",
            "ZXRLZXkSEwoLZGVzY3JpcHRpb24YAiABKAkifwobTWFya2V0U3RydWN0dXJl",
            "QnVpbGRlckZsYWdzEh8KF2Z1dHVyZVZhbGlkRm9yT3B0aW9uTGVnGAEgASgI",
            "Eh8KF2Z1dHVyZVZhbGlkRm9yRnV0dXJlTGVnGAIgASgIEh4KFmZ1dHVyZVZh",
            "bGlkRm9ySGVkZ2VMZWcYAyABKAgimwQKDk1hcmtldE1ldGFkYXRhEjMKCW1h",
            "cmtldEtleRgBIAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXRL",
            "ZXkSOQoMc2NyZWVuQ29uZmlnGAIgASgLMiMuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLlRpY2tldENvbmZpZxIxCgV1bml0cxgEIAEoCzIiLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5NYXJrZXRVbml0cxJLChN0cmFkZVR5cGVDb25maWdMaXN0",
            "GAUgAygLMi4uY29tLnRoZWljZS5pdGRzLnByb3RvLlRpY2tldENvbmZpZ0J5",
            "VHJhZGVUeXBlElEKFXN0cnVjdHVyZUJ1aWxkZXJGbGFncxgGIAEoCzIyLmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXRTdHJ1Y3R1cmVCdWlsZGVyRmxh",
            "Z3MSMgoFZGF0ZXMYDiABKAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8uVHJh",
            "ZGluZ0RhdGVzEj0KBm9wdGlvbhgPIAEoCzIrLmNvbS50aGVpY2UuaXRkcy5w",
            "cm90by5PcHRpb25NYXJrZXRNZXRhZGF0YUgAEj0KDm1hdGNoaW5nRW5naW5l",
            "GAcgASgOMiUuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hdGNoaW5nRW5naW5l",
            "Qg4KDG1heWJlX29wdGlvbkoECAMQBCJNCgtNYXJrZXRVbml0cxIOCgZibG9j",
            "a3MYASABKAUSLgoMdW5pdFF1YW50aXR5GAIgASgLMhguaWNlLmNvbW1vbi5E",
            "ZWNpbWFsVmFsdWUiiAIKFE9wdGlvbk1hcmtldE1ldGFkYXRhEhUKDWhlZGdl",
            "TWFya2V0SWQYASABKAUSFwoPcHJpY2luZ01hcmtldElkGAIgASgFEjkKDHNj",
            "cmVlbkNvbmZpZxgDIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5UaWNr",
            "ZXRDb25maWcSSwoTdHJhZGVUeXBlQ29uZmlnTGlzdBgFIAMoCzIuLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5UaWNrZXRDb25maWdCeVRyYWRlVHlwZRIyCgVk",
            "YXRlcxgPIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkaW5nRGF0",
            "ZXNKBAgEEAUiZwoXVGlja2V0Q29uZmlnQnlUcmFkZVR5cGUSEQoJdHJhZGVU",
            "eXBlGAEgASgJEjkKDHRpY2tldENvbmZpZxgCIAEoCzIjLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5UaWNrZXRDb25maWciuQEKDFRpY2tldENvbmZpZxI5Cgtw",
            "cmljZUNvbmZpZxgBIAEoCzIkLmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNp",
            "bWFsQ29uZmlnEjwKDnF1YW50aXR5Q29uZmlnGAIgASgLMiQuY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLkRlY2ltYWxDb25maWcSMAoOdGlja1ByaWNlVmFsdWUY",
            "BCABKAsyGC5pY2UuY29tbW9uLkRlY2ltYWxWYWx1ZSKAAQoJTWFya2V0S2V5",
            "EgoKAmlkGAEgASgFEhQKDHVuZGVybHlpbmdJZBgCIAEoBRI9CgpjdXN0b21J",
            "bmZvGAMgASgLMicuY29tLnRoZWljZS5pdGRzLnByb3RvLkN1c3RvbU1hcmtl",
            "dERhdGFIAEISChBtYXliZV9jdXN0b21JbmZvIoYBChBDdXN0b21NYXJrZXRE",
            "YXRhEjEKBWRhdGVzGAEgASgLMiIuY29tLnRoZWljZS5pdGRzLnByb3RvLkN1",
            "c3RvbURhdGVzEjEKBm9wdGlvbhgCIAEoCzIhLmNvbS50aGVpY2UuaXRkcy5w",
            "cm90by5PcHRpb25JbmZvEgwKBGZha2UYAyABKAgiNQoLQ3VzdG9tRGF0ZXMS",
            "EwoLYmVnaW5NaWxsaXMYASABKAMSEQoJZW5kTWlsbGlzGAIgASgDIp0DCg1J",
            "bnN0cnVtZW50S2V5EjUKCW1hcmtldEtleRgBIAEoCzIgLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5NYXJrZXRLZXlIABI6CgpmbGV4U3RyaWtlGAIgASgLMiQu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLkZsZXhTdHJpa2VLZXlIABJBCg9tYXJr",
            "ZXRTdHJ1Y3R1cmUYAyABKAsyJi5jb20udGhlaWNlLml0ZHMucHJvdG8uTWFy",
            "a2V0U3RydWN0dXJlSAASSQoTaW5zdHJ1bWVudFN0cnVjdHVyZRgEIAEoCzIq",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5JbnN0cnVtZW50U3RydWN0dXJlSAAS",
            "PwoJZGF0ZVJhbmdlGAUgASgLMiouY29tLnRoZWljZS5pdGRzLnByb3RvLkRh",
            "dGVSYW5nZUluR3JvdXBLZXlIABJBCgptb250aFJhbmdlGAYgASgLMisuY29t",
            "LnRoZWljZS5pdGRzLnByb3RvLk1vbnRoUmFuZ2VJbkdyb3VwS2V5SABCBwoF",
            "dmFsdWUiewoNRmxleFN0cmlrZUtleRI3Cg11bmRlcmx5aW5nS2V5GAEgASgL",
            "MiAuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldEtleRIxCgZvcHRpb24Y",
            "AiABKAsyIS5jb20udGhlaWNlLml0ZHMucHJvdG8uT3B0aW9uSW5mbyKTAQoT",
            "SW5zdHJ1bWVudFN0cnVjdHVyZRI7CgRsZWdzGAEgAygLMi0uY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLkluc3RydW1lbnRTdHJ1Y3R1cmVMZWcSPwoGaGVkZ2Vz",
            "GAIgAygLMi8uY29tLnRoZWljZS5pdGRzLnByb3RvLkluc3RydW1lbnRTdHJ1",
            "Y3R1cmVIZWRnZSKPAQoWSW5zdHJ1bWVudFN0cnVjdHVyZUxlZxI7Cg1pbnN0",
            "cnVtZW50S2V5GAEgASgLMiQuY29tLnRoZWljZS5pdGRzLnByb3RvLkluc3Ry",
            "dW1lbnRLZXkSCwoDYnV5GAIgASgIEisKBXJhdGlvGAMgASgLMhwuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLlJhdGlvIpQBChhJbnN0cnVtZW50U3RydWN0dXJl",
            "SGVkZ2USMwoJbWFya2V0S2V5GAEgASgLMiAuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLk1hcmtldEtleRILCgNidXkYAiABKAgSDQoFZGVsdGEYAyABKAUSJwoF",
            "cHJpY2UYBCABKAsyGC5pY2UuY29tbW9uLkRlY2ltYWxWYWx1ZSJpChVJbnN0",
            "cnVtZW50RGVzY3JpcHRpb24SOwoNaW5zdHJ1bWVudEtleRgBIAEoCzIkLmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5JbnN0cnVtZW50S2V5EhMKC2Rlc2NyaXB0",
            "aW9uGAIgASgJIq8BChNEYXRlUmFuZ2VJbkdyb3VwS2V5EjIKBWJlZ2luGAEg",
            "ASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkNhbGVuZGFyRGF0ZRIwCgNl",
            "bmQYAiABKAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8uQ2FsZW5kYXJEYXRl",
            "EhkKEXByb2R1Y3RIdWJHcm91cElkGAMgASgDEhcKD2N1c3RvbURhaWx5Q29k",
            "ZRgEIAEoBSKZAQoUTW9udGhSYW5nZUluR3JvdXBLZXkSMwoFYmVnaW4YASAB",
            "KAsyJC5jb20udGhlaWNlLml0ZHMucHJvdG8uQ2FsZW5kYXJNb250aBIxCgNl",
            "bmQYAiABKAsyJC5jb20udGhlaWNlLml0ZHMucHJvdG8uQ2FsZW5kYXJNb250",
            "aBIZChFwcm9kdWN0SHViR3JvdXBJZBgDIAEoAypFCg5NYXRjaGluZ0VuZ2lu",
            "ZRIbChdNQVRDSElOR19FTkdJTkVfVU5LTk9XThAAEhYKEk1BVENISU5HX0VO",
            "R0lORV9URRABQjYKJ2NvbS50aGVpY2UuaXRkcy5wcm90by5tYXJrZXQuZGVm",
            "aW5pdGlvblABqgIISWNlLkl0ZHNiBnByb3RvMw=="));
      // FromGeneratedCode parses the bytes and links them to three dependency descriptors. Reading
      // those dependencies' Descriptor properties here forces their static constructors to run
      // first. The array has to match the imports recorded in the bytes, or the build fails. Next
      // comes the file-level info: the enum MatchingEngine, null for extensions, then one entry
      // per message. Entries pair with messages by position, and each property-name array pairs
      // with that message's fields by position. For example, MarketDefinition gives seven property
      // names and three oneof names. TradingDate gives three names and passes null for oneofs,
      // nested enums, extensions and nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Ice.Common.CommonReflection.Descriptor, global::EvdaTia.CommonReflection.Descriptor, global::EvdaTia.ReferenceDataDefinitionsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::EvdaTia.MatchingEngine), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TradingDates), global::EvdaTia.TradingDates.Parser, new[]{ "ExpirationDate", "FirstTradeDate", "FirstNoticeDate", "FirstDeliveryDate", "LastDeliveryDate" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TradingDate), global::EvdaTia.TradingDate.Parser, new[]{ "EpochTimeMillis", "CalendarDaysFromNow", "TradingDaysFromNow" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketStructure), global::EvdaTia.MarketStructure.Parser, new[]{ "Legs", "Hedges", "StrategyTypeId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketStructureLeg), global::EvdaTia.MarketStructureLeg.Parser, new[]{ "MarketKey", "Buy", "Ratio" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketStructureHedge), global::EvdaTia.MarketStructureHedge.Parser, new[]{ "MarketKey", "Buy", "Delta", "Price" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.StrategyTypeDefinition), global::EvdaTia.StrategyTypeDefinition.Parser, new[]{ "Id", "Name", "Options" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TradeTypeDefinition), global::EvdaTia.TradeTypeDefinition.Parser, new[]{ "Abbreviation", "Description" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.FutureInfo), global::EvdaTia.FutureInfo.Parser, new[]{ "ProductId", "HubId", "StripId", "ProductHubGroupId", "Flags" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.FutureInfoFlags), global::EvdaTia.FutureInfoFlags.Parser, new[]{ "IsOTC", "IsFutures", "IsActLikesFutures" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.OptionInfo), global::EvdaTia.OptionInfo.Parser, new[]{ "Strike", "Call" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketDefinition), global::EvdaTia.MarketDefinition.Parser, new[]{ "MarketKey", "ContractType", "Future", "Option", "NoContent", "Structure", "StripOverride" }, new[]{ "Content", "MaybeStructure", "MaybeStripOverride" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketDescription), global::EvdaTia.MarketDescription.Parser, new[]{ "MarketKey", "Description" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketStructureBuilderFlags), global::EvdaTia.MarketStructureBuilderFlags.Parser, new[]{ "FutureValidForOptionLeg", "FutureValidForFutureLeg", "FutureValidForHedgeLeg" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketMetadata), global::EvdaTia.MarketMetadata.Parser, new[]{ "MarketKey", "ScreenConfig", "Units", "TradeTypeConfigList", "StructureBuilderFlags", "Dates", "Option", "MatchingEngine" }, new[]{ "MaybeOption" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketUnits), global::EvdaTia.MarketUnits.Parser, new[]{ "Blocks", "UnitQuantity" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.OptionMarketMetadata), global::EvdaTia.OptionMarketMetadata.Parser, new[]{ "HedgeMarketId", "PricingMarketId", "ScreenConfig", "TradeTypeConfigList", "Dates" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TicketConfigByTradeType), global::EvdaTia.TicketConfigByTradeType.Parser, new[]{ "TradeType", "TicketConfig" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TicketConfig), global::EvdaTia.TicketConfig.Parser, new[]{ "PriceConfig", "QuantityConfig", "TickPriceValue" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MarketKey), global::EvdaTia.MarketKey.Parser, new[]{ "Id", "UnderlyingId", "CustomInfo" }, new[]{ "MaybeCustomInfo" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CustomMarketData), global::EvdaTia.CustomMarketData.Parser, new[]{ "Dates", "Option", "Fake" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CustomDates), global::EvdaTia.CustomDates.Parser, new[]{ "BeginMillis", "EndMillis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.InstrumentKey), global::EvdaTia.InstrumentKey.Parser, new[]{ "MarketKey", "FlexStrike", "MarketStructure", "InstrumentStructure", "DateRange", "MonthRange" }, new[]{ "Value" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.FlexStrikeKey), global::EvdaTia.FlexStrikeKey.Parser, new[]{ "UnderlyingKey", "Option" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.InstrumentStructure), global::EvdaTia.InstrumentStructure.Parser, new[]{ "Legs", "Hedges" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.InstrumentStructureLeg), global::EvdaTia.InstrumentStructureLeg.Parser, new[]{ "InstrumentKey", "Buy", "Ratio" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.InstrumentStructureHedge), global::EvdaTia.InstrumentStructureHedge.Parser, new[]{ "MarketKey", "Buy", "Delta", "Price" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.InstrumentDescription), global::EvdaTia.InstrumentDescription.Parser, new[]{ "InstrumentKey", "Description" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.DateRangeInGroupKey), global::EvdaTia.DateRangeInGroupKey.Parser, new[]{ "Begin", "End", "ProductHubGroupId", "CustomDailyCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.MonthRangeInGroupKey), global::EvdaTia.MonthRangeInGroupKey.Parser, new[]{ "Begin", "End", "ProductHubGroupId" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
