#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  /// <summary>Holder for reflection information generated from tds/trade_support_definitions.proto</summary>
  public static class TradeSupportDefinitionsReflection {
    #region Descriptor
    /// <summary>File descriptor for tds/trade_support_definitions.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the cached descriptor without any locking. Thread safety comes from the CLR rule
      // that a static constructor runs once and finishes before other threads can see the type's
      // static members. If that constructor threw, every read here raises a
      // TypeInitializationException instead of returning null, and the class stays unusable for
      // the rest of the application domain's life.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only in the static constructor, so after a successful type initialisation it is
    /// non-null and every caller of Descriptor gets the same FileDescriptor instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs on first access to any static member of this class. The steps must happen in this
    /// order: first decode the bytes, then build the descriptor. The dependency array reads
    /// CommonReflection.Descriptor, which forces that class to initialise first, so types this file
    /// refers to from the common definitions can be resolved. Any exception here, from decoding or
    /// from building, leaves descriptor unassigned for good.
    /// </summary>
    static TradeSupportDefinitionsReflection() {
      // The serialized descriptor is stored as Base64 text, split into many short literals that
      // string.Concat joins back together. The split is only layout: the joined text must be valid
      // Base64, or Convert.FromBase64String throws a FormatException, which callers see as a
      // TypeInitializationException on first use. The bytes and the type table below describe the
      // same declarations, so they must be replaced together as a unit and never edited
      // separately.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiRpdGRzL3RyYWRlX3N1cHBvcnRfZGVmaW5pdGlvbnMucHJvdG8SFWNvbS50",
            "aGVpY2UuaXRkcy5wcm90bxoRaXRkcy9jb21tb24ucHJvdG8i6gMKCk1pZmlk",
            "MkRhdGESHgoWZGlyZWN0RWxlY3Ryb25pY0FjY2VzcxgBIAEoCBJKCg90cmFk",
            "aW5nQ2FwYWNpdHkYAiABKA4yMS5jb20udGhlaWNlLml0ZHMucHJvdG8uTWlm",
            "aWQyRGF0YS5UcmFkaW5nQ2FwYWNpdHkSJQodbGlxdWlkaXR5UHJvdmlzaW9u",
            "aW5nQWN0aXZpdHkYAyABKAgSJAocY29tbW9kaXR5RGVyaXZhdGl2ZUluZGlj",
            "YXRvchgEIAEoCBIbChNleGVjdXRpb25XaXRoaW5GaXJtGAUgASgDEiQKHGlu",
            "dmVzdG1lbnREZWNpc2lvbldpdGhpbkZpcm0YBiABKAMSIAoYY2xpZW50SWRl",
            "bnRpZmljYXRpb25Db2RlGAcgASgDIr0BCg9UcmFkaW5nQ2FwYWNpdHkSGQoV",
            "VFJBRElOR19DQVBBQ0lUWV9OT05FEAASGQoVVFJBRElOR19DQVBBQ0lUWV9E",
            "RUFMEAESGQoVVFJBRElOR19DQVBBQ0lUWV9BT1RDEAISGQoVVFJBRElOR19D",
            "QVBBQ0lUWV9NVENIEAMSHgoaVFJBRElOR19DQVBBQ0lUWV9SRVNFUlZFRDEQ",
            "BBIeChpUUkFESU5HX0NBUEFDSVRZX1JFU0VSVkVEMhAFIsEBChFDb21wbGlh",
            "bmNlUHJvZmlsZRIZCg1jb21wbGlhbmNlS2V5GAEgASgDQgIwARIPCgVsYWJl",
            "bBgCIAEoCUgAEhEKCXByb2ZpbGVJZBgDIAEoAxIRCgljb21wYW55SWQYBCAB",
            "KAUSNwoKbWlmaWQyRGF0YRgFIAEoCzIhLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5NaWZpZDJEYXRhSAFCDQoLbWF5YmVfbGFiZWxCEgoQbWF5YmVfbWlmaWQy",
            "RGF0YSJaChJDb21wbGlhbmNlUHJvZmlsZXMSRAoSY29tcGxpYW5jZVByb2Zp",
            "bGVzGAEgAygLMiguY29tLnRoZWljZS5pdGRzLnByb3RvLkNvbXBsaWFuY2VQ",
            "cm9maWxlIhQKBlN0cGZJZBIKCgJpZBgBIAEoAyL0AQoHU3RwZklkcxIqCgNp",
            "ZHMYASADKAsyHS5jb20udGhlaWNlLml0ZHMucHJvdG8uU3RwZklkEkIKEmRl",
            "ZmF1bHRJbnN0cnVjdGlvbhgCIAEoDjImLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5TdHBmSW5zdHJ1Y3Rpb24SEQoJY29tcGFueUlkGAMgASgFEjQKDWRlZmF1",
            "bHRTdHBmSWQYBCABKAsyHS5jb20udGhlaWNlLml0ZHMucHJvdG8uU3RwZklk",
            "EhcKD2lzU3RwZk1hbmRhdG9yeRgFIAEoCBIXCg9zaG93U3RwZkRldGFpbHMY",
            "BiABKAgiPgoLU3RwZklkc0xpc3QSLwoHc3RwZmlkcxgBIAMoCzIeLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5TdHBmSWRzImwKEkNsZWFyaW5nQWNjb3VudEtl",
            "eRIQCghzeXN0ZW1JZBgBIAEoBRIWCg5jbGVhcmluZ0Zpcm1JZBgCIAEoBRIV",
            "Cg1wYXJ0aWNpcGFudElkGAMgASgFEhUKDWFjY291bnROdW1iZXIYBCABKAki",
            "nQIKD0NsZWFyaW5nQWNjb3VudBI2CgNrZXkYASABKAsyKS5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uQ2xlYXJpbmdBY2NvdW50S2V5EhgKEGNsZWFyaW5nRmly",
            "bU5hbWUYAiABKAkSFwoPcGFydGljaXBhbnROYW1lGAMgASgJEhgKEGVuYWJs",
            "ZWRGb3JNb2JpbGUYBCABKAgSRQoRY29tcGxpYW5jZVByb2ZpbGUYBSABKAsy",
            "KC5jb20udGhlaWNlLml0ZHMucHJvdG8uQ29tcGxpYW5jZVByb2ZpbGVIABIj",
            "Chtjb21wbGlhbmNlUHJvZmlsZUlzUmVxdWlyZWQYBiABKAhCGQoXbWF5YmVf",
            "Y29tcGxpYW5jZVByb2ZpbGUiVAoQQ2xlYXJpbmdBY2NvdW50cxJAChBjbGVh",
            "cmluZ0FjY291bnRzGAEgAygLMiYuY29tLnRoZWljZS5pdGRzLnByb3RvLkNs",
            "ZWFyaW5nQWNjb3VudCJUChVDb21wYW55RGVmaW5pdGlvbkxpc3QSOwoJY29t",
            "cGFuaWVzGAEgAygLMiguY29tLnRoZWljZS5pdGRzLnByb3RvLkNvbXBhbnlE",
            "ZWZpbml0aW9uIiAKDUNvbXBsaWFuY2VLZXkSDwoDa2V5GAEgASgDQgIwASK9",
            "AQoRQ29tcGFueURlZmluaXRpb24SCgoCaWQYASABKAUSDAoEbmFtZRgCIAEo",
            "CRI7CgR0eXBlGAMgASgOMi0uY29tLnRoZWljZS5pdGRzLnByb3RvLkNvbXBh",
            "bnlEZWZpbml0aW9uLlR5cGUiUQoEVHlwZRILCgdVTktOT1dOEAASDwoLUEFS",
            "VElDSVBBTlQQARIKCgZCUk9LRVIQAhIKCgZFRElUT1IQAxITCg9JTlRFUk5B",
            "TF9CUk9LRVIQBCKFAgoSVGltZUluRm9yY2VTdXBwb3J0EgsKA2RheRgBIAEo",
            "CBITCgtndENhbmNlbGxlZBgCIAEoCBIOCgZndERhdGUYAyABKAgSEgoKZ3RE",
            "YXRlVGltZRgEIAEoCBIOCgZtYXJrZXQYBSABKAgSEwoLZmlsbEFuZEtpbGwY",
            "BiABKAgSEgoKZmlsbE9yS2lsbBgHIAEoCBISCgp0dGxNaW51dGVzGAggASgI",
            "EhIKCnR0bFNlY29uZHMYCSABKAgSSAoSYWxsb3dlZFRyYW5zaXRpb25zGBAg",
            "AygLMiwuY29tLnRoZWljZS5pdGRzLnByb3RvLlRpbWVJbkZvcmNlVHJhbnNp",
            "dGlvbiJ5ChVUaW1lSW5Gb3JjZVRyYW5zaXRpb24SMAoEZnJvbRgBIAEoCzIi",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5UaW1lSW5Gb3JjZRIuCgJ0bxgCIAEo",
            "CzIiLmNvbS50aGVpY2UuaXRkcy5wcm90by5UaW1lSW5Gb3JjZSLIBAoLVGlt",
            "ZUluRm9yY2USMQoDZGF5GAEgASgLMiIuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "Lkdvb2RUaWxsRGF5SAASPwoLZ3RDYW5jZWxsZWQYAiABKAsyKC5jb20udGhl",
            "aWNlLml0ZHMucHJvdG8uR29vZFRpbGxDYW5jZWxsZWRIABI1CgZndERhdGUY",
            "AyABKAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8uR29vZFRpbGxEYXRlSAAS",
            "PQoKZ3REYXRlVGltZRgEIAEoCzInLmNvbS50aGVpY2UuaXRkcy5wcm90by5H",
            "b29kVGlsbERhdGVUaW1lSAASOgoGbWFya2V0GAUgASgLMiguY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLlRpbWVJbkZvcmNlTWFya2V0SAASRAoLZmlsbEFuZEtp",
            "bGwYBiABKAsyLS5jb20udGhlaWNlLml0ZHMucHJvdG8uVGltZUluRm9yY2VG",
            "aWxsQW5kS2lsbEgAEkIKCmZpbGxPcktpbGwYByABKAsyLC5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uVGltZUluRm9yY2VGaWxsT3JLaWxsSAASPgoKdHRsTWlu",
            "dXRlcxgIIAEoCzIoLmNvbS50aGVpY2UuaXRkcy5wcm90by5UaW1lVG9MaXZl",
            "TWludXRlc0gAEj4KCnR0bFNlY29uZHMYCSABKAsyKC5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uVGltZVRvTGl2ZVNlY29uZHNIAEIJCgdjb250ZW50Ig0KC0dv",
            "b2RUaWxsRGF5IhMKEUdvb2RUaWxsQ2FuY2VsbGVkIkEKDEdvb2RUaWxsRGF0",
            "ZRIxCgRkYXRlGAcgASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkNhbGVu",
            "ZGFyRGF0ZSInChBHb29kVGlsbERhdGVUaW1lEhMKC2Vwb2NoTWlsbGlzGAEg",
            "ASgDIhMKEVRpbWVJbkZvcmNlTWFya2V0IhcKFVRpbWVJbkZvcmNlRmlsbE9y",
            "S2lsbCIYChZUaW1lSW5Gb3JjZUZpbGxBbmRLaWxsIugBChFUaW1lVG9MaXZl",
            "TWludXRlcxIPCgdtaW51dGVzGAEgASgFEjUKCWhvbGRPcmRlchgCIAEoCzIg",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5Ib2xkT3JkZXJIABI1CglraWxsT3Jk",
            "ZXIYAyABKAsyIC5jb20udGhlaWNlLml0ZHMucHJvdG8uS2lsbE9yZGVySAAS",
            "RQoRaWdub3JlT3JkZXJBY3Rpb24YBCABKAsyKC5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uSWdub3JlT3JkZXJBY3Rpb25IAEINCgtvcmRlckFjdGlvbiLoAQoR",
            "VGltZVRvTGl2ZVNlY29uZHMSDwoHc2Vjb25kcxgBIAEoBRI1Cglob2xkT3Jk",
            "ZXIYAiABKAsyIC5jb20udGhlaWNlLml0ZHMucHJvdG8uSG9sZE9yZGVySAAS",
            "NQoJa2lsbE9yZGVyGAMgASgLMiAuY29tLnRoZWljZS5pdGRzLnByb3RvLktp",
            "bGxPcmRlckgAEkUKEWlnbm9yZU9yZGVyQWN0aW9uGAQgASgLMiguY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLklnbm9yZU9yZGVyQWN0aW9uSABCDQoLb3JkZXJB",
            "Y3Rpb24iDwoNQWN0aXZhdGVPcmRlciILCglIb2xkT3JkZXIiCwoJS2lsbE9y",
            "ZGVyIhMKEUlnbm9yZU9yZGVyQWN0aW9uIj8KB0dpdmVVcHMSNAoHZ2l2ZVVw",
            "cxgBIAMoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5HaXZlVXBPcHRpb24i",
            "eQoMR2l2ZVVwT3B0aW9uEi8KBHR5cGUYASABKA4yIS5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uR2l2ZVVwVHlwZRIcChRjbGVhcmluZ0Rlc3RpbmF0aW9ucxgC",
            "IAMoCRIaChJhY2NvdW50RW50cnlMZW5ndGgYAyABKAUiVgoPUmF0ZUlkZW50",
            "aWZpZXJzEkMKDnJhdGVJZGVudGlmaWVyGAEgAygLMisuY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLlJhdGVJZGVudGlmaWVyT3B0aW9uIjkKFFJhdGVJZGVudGlm",
            "aWVyT3B0aW9uEgwKBGNvZGUYASABKAkSEwoLZGVzY3JpcHRpb24YAiABKAki",
            "TAoQUkZRQ29uZmlndXJhdGlvbhIZChFhbGxvd0J1eU9yU2VsbFJGURgBIAEo",
            "CBIdChVpc1ByaW1hcnlDdXN0b21NYXJrZXQYAiABKAgqqgEKD1N0cGZJbnN0",
            "cnVjdGlvbhIZChVTVFBGX0lOU1RSVUNUSU9OX05PTkUQABIoCiRTVFBGX0lO",
            "U1RSVUNUSU9OX1JFSkVDVF9UQUtJTkdfT1JERVIQARIpCiVTVFBGX0lOU1RS",
            "VUNUSU9OX1JFSkVDVF9SRVNUSU5HX09SREVSEAISJwojU1RQRl9JTlNUUlVD",
            "VElPTl9SRUpFQ1RfQk9USF9PUkRFUlMQAypXCgpHaXZlVXBUeXBlEhUKEUdJ",
            "VkVfVVBfVFlQRV9OT05FEAASGAoUR0lWRV9VUF9UWVBFX0dJVkVfVVAQARIY",
            "ChRHSVZFX1VQX1RZUEVfQVZFUkFHRRACKk0KEVBvc2l0aW9uSW5kaWNhdG9y",
            "EhEKDVBPU0lUSU9OX05PTkUQABIRCg1QT1NJVElPTl9PUEVOEAESEgoOUE9T",
            "SVRJT05fQ0xPU0UQAip7ChZPcmRlckVudHJ5Q2xlYXJpbmdNb2RlEhcKE09F",
            "X0NMRUFSSU5HX1VOS05PV04QABIXChNPRV9DTEVBUklOR19DTEVBUkVEEAES",
            "GQoVT0VfQ0xFQVJJTkdfQklMQVRFUkFMEAISFAoQT0VfQ0xFQVJJTkdfQk9U",
            "SBADQjIKI2NvbS50aGVpY2UuaXRkcy5wcm90by50cmFkZS5zdXBwb3J0UAGq",
            "AghJY2UuSXRkc2IGcHJvdG8z"));
      // Joins the decoded bytes, the dependency list and a table for the CLR side. The outer entry
      // lists the four top-level enums, no extensions, then one entry per message. The library
      // pairs these with the descriptor's declarations by position, so reordering or dropping one
      // breaks the mapping. Each message entry gives its type, its static Parser, its property
      // names in field order, its oneof names and its nested enums. For example, ComplianceProfile
      // names five properties plus the oneofs MaybeLabel and MaybeMifid2Data. Fieldless markers
      // such as GoodTillDay pass null names. ComplianceProfiles_, ClearingAccounts_ and GiveUps_
      // end in an underscore because C# forbids a member named like its enclosing type.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::EvdaTia.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::EvdaTia.StpfInstruction), typeof(global::EvdaTia.GiveUpType), typeof(global::EvdaTia.PositionIndicator), typeof(global::EvdaTia.OrderEntryClearingMode), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.Mifid2Data), global::EvdaTia.Mifid2Data.Parser, new[]{ "DirectElectronicAccess", "TradingCapacity", "LiquidityProvisioningActivity", "CommodityDerivativeIndicator", "ExecutionWithinFirm", "InvestmentDecisionWithinFirm", "ClientIdentificationCode" }, null, new[]{ typeof(global::EvdaTia.Mifid2Data.Types.TradingCapacity) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ComplianceProfile), global::EvdaTia.ComplianceProfile.Parser, new[]{ "ComplianceKey", "Label", "ProfileId", "CompanyId", "Mifid2Data" }, new[]{ "MaybeLabel", "MaybeMifid2Data" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ComplianceProfiles), global::EvdaTia.ComplianceProfiles.Parser, new[]{ "ComplianceProfiles_" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.StpfId), global::EvdaTia.StpfId.Parser, new[]{ "Id" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.StpfIds), global::EvdaTia.StpfIds.Parser, new[]{ "Ids", "DefaultInstruction", "CompanyId", "DefaultStpfId", "IsStpfMandatory", "ShowStpfDetails" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.StpfIdsList), global::EvdaTia.StpfIdsList.Parser, new[]{ "Stpfids" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ClearingAccountKey), global::EvdaTia.ClearingAccountKey.Parser, new[]{ "SystemId", "ClearingFirmId", "ParticipantId", "AccountNumber" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ClearingAccount), global::EvdaTia.ClearingAccount.Parser, new[]{ "Key", "ClearingFirmName", "ParticipantName", "EnabledForMobile", "ComplianceProfile", "ComplianceProfileIsRequired" }, new[]{ "MaybeComplianceProfile" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ClearingAccounts), global::EvdaTia.ClearingAccounts.Parser, new[]{ "ClearingAccounts_" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CompanyDefinitionList), global::EvdaTia.CompanyDefinitionList.Parser, new[]{ "Companies" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ComplianceKey), global::EvdaTia.ComplianceKey.Parser, new[]{ "Key" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CompanyDefinition), global::EvdaTia.CompanyDefinition.Parser, new[]{ "Id", "Name", "Type" }, null, new[]{ typeof(global::EvdaTia.CompanyDefinition.Types.Type) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TimeInForceSupport), global::EvdaTia.TimeInForceSupport.Parser, new[]{ "Day", "GtCancelled", "GtDate", "GtDateTime", "Market", "FillAndKill", "FillOrKill", "TtlMinutes", "TtlSeconds", "AllowedTransitions" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TimeInForceTransition), global::EvdaTia.TimeInForceTransition.Parser, new[]{ "From", "To" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TimeInForce), global::EvdaTia.TimeInForce.Parser, new[]{ "Day", "GtCancelled", "GtDate", "GtDateTime", "Market", "FillAndKill", "FillOrKill", "TtlMinutes", "TtlSeconds" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.GoodTillDay), global::EvdaTia.GoodTillDay.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.GoodTillCancelled), global::EvdaTia.GoodTillCancelled.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.GoodTillDate), global::EvdaTia.GoodTillDate.Parser, new[]{ "Date" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.GoodTillDateTime), global::EvdaTia.GoodTillDateTime.Parser, new[]{ "EpochMillis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TimeInForceMarket), global::EvdaTia.TimeInForceMarket.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TimeInForceFillOrKill), global::EvdaTia.TimeInForceFillOrKill.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TimeInForceFillAndKill), global::EvdaTia.TimeInForceFillAndKill.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TimeToLiveMinutes), global::EvdaTia.TimeToLiveMinutes.Parser, new[]{ "Minutes", "HoldOrder", "KillOrder", "IgnoreOrderAction" }, new[]{ "OrderAction" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TimeToLiveSeconds), global::EvdaTia.TimeToLiveSeconds.Parser, new[]{ "Seconds", "HoldOrder", "KillOrder", "IgnoreOrderAction" }, new[]{ "OrderAction" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ActivateOrder), global::EvdaTia.ActivateOrder.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.HoldOrder), global::EvdaTia.HoldOrder.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.KillOrder), global::EvdaTia.KillOrder.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.IgnoreOrderAction), global::EvdaTia.IgnoreOrderAction.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.GiveUps), global::EvdaTia.GiveUps.Parser, new[]{ "GiveUps_" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.GiveUpOption), global::EvdaTia.GiveUpOption.Parser, new[]{ "Type", "ClearingDestinations", "AccountEntryLength" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.RateIdentifiers), global::EvdaTia.RateIdentifiers.Parser, new[]{ "RateIdentifier" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.RateIdentifierOption), global::EvdaTia.RateIdentifierOption.Parser, new[]{ "Code", "Description" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.RFQConfiguration), global::EvdaTia.RFQConfiguration.Parser, new[]{ "AllowBuyOrSellRFQ", "IsPrimaryCustomMarket" }, null, null, null, null)
          }));
    }
    #endregion
  }

}

#endregion Designer generated code
