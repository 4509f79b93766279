/*
 * Builds, once, the file descriptor for three messages: ProductCurveStripFilter,
 * ProductCurveElement and ProductCurve. The static constructor decodes embedded descriptor bytes
 * and hands them to FromGeneratedCode along with the Common and ReferenceDataDefinitions
 * descriptors it depends on. Reading those two Descriptor properties initialises their holders
 * first. Each type entry pairs a class and its parser with its property names, and
 * ProductCurveElement also declares one oneof, Scope.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>Holder for reflection information generated from product_curve.proto</summary>
  public static class ProductCurveReflection {
    #region Descriptor
    /// <summary>File descriptor for product_curve.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor below.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ProductCurveReflection() {
      // Serialized descriptor bytes, passed on without being read here.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNwcm9kdWN0X2N1cnZlLnByb3RvEhVjb20udGhlaWNlLml0ZHMucHJvdG8a",
            "DGNvbW1vbi5wcm90bxogcmVmZXJlbmNlX2RhdGFfZGVmaW5pdGlvbnMucHJv",
            "dG8ihAEKF1Byb2R1Y3RDdXJ2ZVN0cmlwRmlsdGVyEjMKCXN0cmlwVHlwZRgB",
            "IAEoDjIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5TdHJpcFR5cGUSEgoKZmly",
            "c3RDb3VudBgCIAEoBRIRCglsYXN0Q291bnQYAyABKAUSDQoFbmFtZXMYBCAD",
            "KAkimAIKE1Byb2R1Y3RDdXJ2ZUVsZW1lbnQSOQoNbWFya2V0VHlwZUlkcxgB",
            "IAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5MaXN0SW50MzJIABI9ChFw",
            "cm9kdWN0SHViUGFpcklkcxgCIAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5MaXN0SW50NjRIABI+ChJwcm9kdWN0SHViR3JvdXBJZHMYAyABKAsyIC5j",
            "b20udGhlaWNlLml0ZHMucHJvdG8uTGlzdEludDY0SAASPgoGc3RyaXBzGAog",
            "AygLMi4uY29tLnRoZWljZS5pdGRzLnByb3RvLlByb2R1Y3RDdXJ2ZVN0cmlw",
            "RmlsdGVyQgcKBXNjb3BlIkwKDFByb2R1Y3RDdXJ2ZRI8CghlbGVtZW50cxgB",
            "IAMoCzIqLmNvbS50aGVpY2UuaXRkcy5wcm90by5Qcm9kdWN0Q3VydmVFbGVt",
            "ZW50Qh0KGWNvbS50aGVpY2UuaXRkcy5wcm90by5hcGlQAWIGcHJvdG8z"));
      // Each property-name array must follow the field order in the descriptor data.
      // ProductCurveElement's four names come with the single oneof name "Scope"; the other two
      // entries declare no oneof.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.CommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitionsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductCurveStripFilter), global::Com.Vellanex.Welsalio.Proto.ProductCurveStripFilter.Parser, new[]{ "StripType", "FirstCount", "LastCount", "Names" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductCurveElement), global::Com.Vellanex.Welsalio.Proto.ProductCurveElement.Parser, new[]{ "MarketTypeIds", "ProductHubPairIds", "ProductHubGroupIds", "Strips" }, new[]{ "Scope" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ProductCurve), global::Com.Vellanex.Welsalio.Proto.ProductCurve.Parser, new[]{ "Elements" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
