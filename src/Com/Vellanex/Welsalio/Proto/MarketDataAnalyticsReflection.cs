#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>Holder for reflection information generated from market_data_analytics.proto</summary>
  public static partial class MarketDataAnalyticsReflection {
    #region Descriptor
    /// <summary>File descriptor for market_data_analytics.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the cached field. Because the static constructor has run before this getter can
      // execute, callers never see the field in its unassigned state. If the constructor threw,
      // every later access to this class throws TypeInitializationException instead of returning a
      // value.
      get { return descriptor; }
    }
    /// <summary>
    /// Written once, by the static constructor, and only read after that through the Descriptor
    /// property.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this constructor at most once, before the first use of any static member of
    /// the class. Decoding and building the descriptor is therefore paid once per application
    /// domain, and every caller of Descriptor then shares the same FileDescriptor instance.
    /// </summary>
    static MarketDataAnalyticsReflection() {
      // The serialized descriptor is stored as Base64 text split into many string literals and
      // joined with string.Concat before decoding, so the bytes can live in source code.
      // Convert.FromBase64String throws FormatException if the joined text is not valid Base64.
      // Such an exception would escape the static constructor and leave the class unusable, as
      // described for the Descriptor property.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChttYXJrZXRfZGF0YV9hbmFseXRpY3MucHJvdG8SFWNvbS50aGVpY2UuaXRk",
            "cy5wcm90bxoMY29tbW9uLnByb3RvGh1tYXJrZXRfZGF0YV9kZWZpbml0aW9u",
            "cy5wcm90byLDAgoLUHJpY2luZ0RhdGESMwoJbWFya2V0S2V5GAEgASgLMiAu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldEtleRIXCg90aW1lc3RhbXBN",
            "aWxsaXMYAiABKAMSNAoGc3RhdHVzGAMgASgOMiQuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLlByaWNpbmdTdGF0dXMSEgoKc3RhdHVzQ29kZRgEIAEoBRJFCg92",
            "YWx1YXRpb25FbmdpbmUYDiABKAsyKi5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "VmFsdWF0aW9uRW5naW5lRGF0YUgAEksKEmljZUV2YWx1YXRlZFByaWNlcxgP",
            "IAEoCzItLmNvbS50aGVpY2UuaXRkcy5wcm90by5JY2VFdmFsdWF0ZWRQcmlj",
            "ZXNEYXRhSABCCAoGc291cmNlItMBChNWYWx1YXRpb25FbmdpbmVEYXRhEjMK",
            "BHRoZW8YASABKAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8uRGVjaW1hbFZh",
            "bHVlSAASPAoPdW5kZXJseWluZ1ByaWNlGAIgASgLMiMuY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLkRlY2ltYWxWYWx1ZRI8CgZncmVla3MYAyABKAsyLC5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uVmFsdWF0aW9uRW5naW5lR3JlZWtzQgsKCW1h",
            "eWJlVGhlbyK5BQoVVmFsdWF0aW9uRW5naW5lR3JlZWtzEjQKBWRlbHRhGAEg",
            "ASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkRlY2ltYWxWYWx1ZUgAEjQK",
            "BWdhbW1hGAIgASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkRlY2ltYWxW",
            "YWx1ZUgBEjQKBXRoZXRhGAMgASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "LkRlY2ltYWxWYWx1ZUgCEjMKBHZlZ2EYBCABKAsyIy5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uRGVjaW1hbFZhbHVlSAMSOQoKdm9sYXRpbGl0eRgFIAEoCzIj",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNpbWFsVmFsdWVIBBJDChRvcHRp",
            "b25FcXVpdmFsZW50VmVnYRgGIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5EZWNpbWFsVmFsdWVIBRIyCgNyaG8YByABKAsyIy5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uRGVjaW1hbFZhbHVlSAYSNgoHZXBzaWxvbhgIIAEoCzIjLmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5EZWNpbWFsVmFsdWVIBxJAChFkZWx0YURp",
            "ZmZlcmVudGlhbBgJIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNp",
            "bWFsVmFsdWVICEIMCgptYXliZURlbHRhQgwKCm1heWJlR2FtbWFCDAoKbWF5",
            "YmVUaGV0YUILCgltYXliZVZlZ2FCEQoPbWF5YmVWb2xhdGlsaXR5QhsKGW1h",
            "eWJlT3B0aW9uRXF1aXZhbGVudFZlZ2FCCgoIbWF5YmVSaG9CDgoMbWF5YmVF",
            "cHNpbG9uQhgKFm1heWJlRGVsdGFEaWZmZXJlbnRpYWwiSwoWSWNlRXZhbHVh",
            "dGVkUHJpY2VzRGF0YRIxCgR0aGVvGAEgASgLMiMuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLkRlY2ltYWxWYWx1ZSKfAQoWUG5sVmFsdWF0aW9uR3JlZWtGbGFn",
            "cxIMCgR0aGVvGAEgASgIEg0KBWRlbHRhGAIgASgIEg0KBWdhbW1hGAMgASgI",
            "Eg0KBXRoZXRhGAQgASgIEgwKBHZlZ2EYBSABKAgSEQoJc3RyaWtlVm9sGAYg",
            "ASgIEhwKFG9wdGlvbkVxdWl2YWxlbnRWZWdhGAcgASgIEgsKA3JobxgIIAEo",
            "CCLXBAoXUG5sVmFsdWF0aW9uR3JlZWtWYWx1ZXMSMwoEdGhlbxgBIAEoCzIj",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNpbWFsVmFsdWVIABI0CgVkZWx0",
            "YRgCIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNpbWFsVmFsdWVI",
            "ARI0CgVnYW1tYRgDIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNp",
            "bWFsVmFsdWVIAhI0CgV0aGV0YRgEIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5w",
            "cm90by5EZWNpbWFsVmFsdWVIAxIzCgR2ZWdhGAUgASgLMiMuY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLkRlY2ltYWxWYWx1ZUgEEjgKCXN0cmlrZVZvbBgGIAEo",
            "CzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNpbWFsVmFsdWVIBRJDChRv",
            "cHRpb25FcXVpdmFsZW50VmVnYRgHIAEoCzIjLmNvbS50aGVpY2UuaXRkcy5w",
            "cm90by5EZWNpbWFsVmFsdWVIBhIyCgNyaG8YCCABKAsyIy5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uRGVjaW1hbFZhbHVlSAdCCwoJbWF5YmVUaGVvQgwKCm1h",
            "eWJlRGVsdGFCDAoKbWF5YmVHYW1tYUIMCgptYXliZVRoZXRhQgsKCW1heWJl",
            "VmVnYUIQCg5tYXliZVN0cmlrZVZvbEIbChltYXliZU9wdGlvbkVxdWl2YWxl",
            "bnRWZWdhQgoKCG1heWJlUmhvIo0DChNQbmxWYWx1YXRpb25SZXF1ZXN0EjgK",
            "Cmluc3RydW1lbnQYAiABKAsyJC5jb20udGhlaWNlLml0ZHMucHJvdG8uSW5z",
            "dHJ1bWVudEtleRJBCgpncmVla0ZsYWdzGAMgASgLMi0uY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLlBubFZhbHVhdGlvbkdyZWVrRmxhZ3MSRAoNcG9zaXRpb25G",
            "bGFncxgEIAEoCzItLmNvbS50aGVpY2UuaXRkcy5wcm90by5QbmxWYWx1YXRp",
            "b25HcmVla0ZsYWdzEkQKEG1hdHJpeFBhcmFtZXRlcnMYBSABKAsyKi5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uUG5sTWF0cml4UGFyYW1ldGVycxJICg9yZWZl",
            "cmVuY2VWYWx1ZXMYBiADKAsyLy5jb20udGhlaWNlLml0ZHMucHJvdG8uUG5s",
            "RnV0dXJlUmVmZXJlbmNlVmFsdWVzEiMKG3ZhbHVhdGlvbkRhdGVzSW5FcG9j",
            "aE1pbGxpcxgHIAMoAyKcAQoYUG5sRnV0dXJlUmVmZXJlbmNlVmFsdWVzEhYK",
            "DmZ1dHVyZU1hcmtldElkGAEgASgFEjIKBXByaWNlGAIgASgLMiMuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLkRlY2ltYWxWYWx1ZRI0Cgd2b2xCdW1wGAMgASgL",
            "MiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkRlY2ltYWxWYWx1ZSLDAQoTUG5s",
            "TWF0cml4UGFyYW1ldGVycxJACgxmdXR1cmVQYXJhbXMYASABKAsyKi5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uUG5sRnV0dXJlUGFyYW1ldGVycxJBCgl2b2xQ",
            "YXJhbXMYAiABKAsyLi5jb20udGhlaWNlLml0ZHMucHJvdG8uUG5sVm9sYXRp",
            "bGl0eVBhcmFtZXRlcnMSJwofaW5jbHVkZVRlcm1pbmFsUGF5b2ZmUGFyYW1l",
            "dGVycxgDIAEoCCLGAQoTUG5sRnV0dXJlUGFyYW1ldGVycxJECg1pbmNyZW1l",
            "bnRUeXBlGAEgASgOMi0uY29tLnRoZWljZS5pdGRzLnByb3RvLlBubEZ1dHVy",
            "ZUluY3JlbWVudFR5cGUSNgoJaW5jcmVtZW50GAMgASgLMiMuY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLkRlY2ltYWxWYWx1ZRIYChBpbmNyZW1lbnRzQmVmb3Jl",
            "GAQgASgFEhcKD2luY3JlbWVudHNBZnRlchgFIAEoBSLOAQoXUG5sVm9sYXRp",
            "bGl0eVBhcmFtZXRlcnMSSAoNaW5jcmVtZW50VHlwZRgBIAEoDjIxLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5QbmxWb2xhdGlsaXR5SW5jcmVtZW50VHlwZRI2",
            "CglpbmNyZW1lbnQYAyABKAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8uRGVj",
            "aW1hbFZhbHVlEhgKEGluY3JlbWVudHNCZWZvcmUYBCABKAUSFwoPaW5jcmVt",
            "ZW50c0FmdGVyGAUgASgFIsYBChRQbmxWYWx1YXRpb25SZXNwb25zZRIYChBm",
            "dXR1cmVQcmljZUNvdW50GAEgASgFEhUKDXBhcmFtVm9sQ291bnQYAiABKAUS",
            "OwoIbWF0cmljZXMYAyADKAsyKS5jb20udGhlaWNlLml0ZHMucHJvdG8uUG5s",
            "VmFsdWF0aW9uTWF0cml4EkAKB2hlYWRlcnMYBCABKAsyLy5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uUG5sVmFsdWF0aW9uTWF0cml4SGVhZGVyIt0CChJQbmxW",
            "YWx1YXRpb25NYXRyaXgSIgoadmFsdWF0aW9uRGF0ZUluRXBvY2hNaWxsaXMY",
            "ASABKAMSPAoFY2VsbHMYAiADKAsyLS5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "UG5sVmFsdWF0aW9uTWF0cml4Q2VsbBJIChBpbnN0cnVtZW50VmFsdWVzGAMg",
            "ASgLMi4uY29tLnRoZWljZS5pdGRzLnByb3RvLlBubEZ1dHVyZVZhbHVhdGVk",
            "VmFsdWVzEkgKEHVuZGVybHlpbmdWYWx1ZXMYBCADKAsyLi5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uUG5sRnV0dXJlVmFsdWF0ZWRWYWx1ZXMSUQoYdGVybWlu",
            "YWxQYXlvZmZQYXJhbWV0ZXJzGAUgASgLMi8uY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLlRlcm1pbmFsUGF5b2ZmUGFyYW1ldGVycyKeAQoXUG5sRnV0dXJlVmFs",
            "dWF0ZWRWYWx1ZXMSFgoOZnV0dXJlTWFya2V0SWQYASABKAUSMgoFcHJpY2UY",
            "AiABKAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8uRGVjaW1hbFZhbHVlEjcK",
            "CnZvbGF0aWxpdHkYAyABKAsyIy5jb20udGhlaWNlLml0ZHMucHJvdG8uRGVj",
            "aW1hbFZhbHVlIpkBChhQbmxWYWx1YXRpb25NYXRyaXhIZWFkZXISPwoSZnV0",
            "dXJlUHJpY2VIZWFkZXJzGAEgAygLMiMuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "LkRlY2ltYWxWYWx1ZRI8Cg9wYXJhbVZvbEhlYWRlcnMYAiADKAsyIy5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uRGVjaW1hbFZhbHVlIpACChZQbmxWYWx1YXRp",
            "b25NYXRyaXhDZWxsEhgKEGZ1dHVyZVByaWNlSW5kZXgYASABKAUSFQoNcGFy",
            "YW1Wb2xJbmRleBgCIAEoBRJDCgtncmVla1ZhbHVlcxgDIAEoCzIuLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5QbmxWYWx1YXRpb25HcmVla1ZhbHVlcxJGCg5w",
            "b3NpdGlvblZhbHVlcxgEIAEoCzIuLmNvbS50aGVpY2UuaXRkcy5wcm90by5Q",
            "bmxWYWx1YXRpb25HcmVla1ZhbHVlcxI4CgtmdXR1cmVQcmljZRgFIAEoCzIj",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNpbWFsVmFsdWUiowIKEENvc3RC",
            "YXNpc1JlcXVlc3QSOAoKaW5zdHJ1bWVudBgBIAEoCzIkLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5JbnN0cnVtZW50S2V5Ej4KD2luc3RydW1lbnRQcmljZRgC",
            "IAEoCzIjLmNvbS50aGVpY2UuaXRkcy5wcm90by5EZWNpbWFsVmFsdWVIABJA",
            "CglsZWdQcmljZXMYAyABKAsyKy5jb20udGhlaWNlLml0ZHMucHJvdG8uQ29z",
            "dEJhc2lzTGVnVmFsdWVTZXRIABJECg50ZXJtaW5hbFBheW9mZhgEIAEoCzIs",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5UZXJtaW5hbFBheW9mZlJlcXVlc3RC",
            "DQoLcHJpY2VTb3VyY2UiTAoUQ29zdEJhc2lzTGVnVmFsdWVTZXQSNAoFYmFz",
            "aXMYASADKAsyJS5jb20udGhlaWNlLml0ZHMucHJvdG8uQ29zdEJhc2lzVmFs",
            "dWUifgoOQ29zdEJhc2lzVmFsdWUSOAoKaW5zdHJ1bWVudBgBIAEoCzIkLmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5JbnN0cnVtZW50S2V5EjIKBXByaWNlGAIg",
            "ASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkRlY2ltYWxWYWx1ZSKbAQoR",
            "Q29zdEJhc2lzUmVzcG9uc2USPwoSaW5zdHJ1bWVudFBvc2l0aW9uGAEgASgL",
            "MiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkRlY2ltYWxWYWx1ZRJFCg50ZXJt",
            "aW5hbFBheW9mZhgCIAEoCzItLmNvbS50aGVpY2UuaXRkcy5wcm90by5UZXJt",
            "aW5hbFBheW9mZlJlc3BvbnNlIoIBChVUZXJtaW5hbFBheW9mZlJlcXVlc3QS",
            "PwoGcGFyYW1zGAEgASgLMi8uY29tLnRoZWljZS5pdGRzLnByb3RvLlRlcm1p",
            "bmFsUGF5b2ZmUGFyYW1ldGVycxIVCg1wb3NpdGlvblNjYWxlGAIgASgIEhEK",
            "CXRoZW9TY2FsZRgDIAEoCCL+AQoYVGVybWluYWxQYXlvZmZQYXJhbWV0ZXJz",
            "EkMKCmZ1dHVyZUluZm8YASADKAsyLy5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "VGVybWluYWxQYXlvZmZGdXR1cmVJbmZvEhMKC2NlbnRlckluZGV4GAIgASgF",
            "EjQKBWRlbHRhGAMgASgLMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkRlY2lt",
            "YWxWYWx1ZUgAEjQKBWdhbW1hGAQgASgLMiMuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLkRlY2ltYWxWYWx1ZUgBQg0KC21heWJlX2RlbHRhQg0KC21heWJlX2dh",
            "bW1hImwKGFRlcm1pbmFsUGF5b2ZmRnV0dXJlSW5mbxIWCg5mdXR1cmVNYXJr",
            "ZXRJZBgBIAEoBRI4CgtmdXR1cmVQcmljZRgCIAMoCzIjLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5EZWNpbWFsVmFsdWUijAEKFlRlcm1pbmFsUGF5b2ZmUmVz",
            "cG9uc2USOgoNcG9zaXRpb25TY2FsZRgBIAMoCzIjLmNvbS50aGVpY2UuaXRk",
            "cy5wcm90by5EZWNpbWFsVmFsdWUSNgoJdGhlb1NjYWxlGAIgAygLMiMuY29t",
            "LnRoZWljZS5pdGRzLnByb3RvLkRlY2ltYWxWYWx1ZSrMAQoNUHJpY2luZ1N0",
            "YXR1cxIaChZQUklDSU5HX1NUQVRVU19VTktOT1dOEAASGwoXUFJJQ0lOR19T",
            "VEFUVVNfUkVDRUlWRUQQARIZChVQUklDSU5HX1NUQVRVU19GQUlMRUQQAhIg",
            "ChxQUklDSU5HX1NUQVRVU19OT1RfQVZBSUxBQkxFEAMSIAocUFJJQ0lOR19T",
            "VEFUVVNfTk9UX1NVUFBPUlRFRBAEEiMKH1BSSUNJTkdfU1RBVFVTX05PVF9Q",
            "RVJNSVNTSU9ORUQQBSp7ChZQbmxGdXR1cmVJbmNyZW1lbnRUeXBlEhcKE1BO",
            "TF9GVVRfSU5DX1VOS05PV04QABIYChRQTkxfRlVUX0lOQ19BQlNPTFVURRAB",
            "EhUKEVBOTF9GVVRfSU5DX1RJQ0tTEAISFwoTUE5MX0ZVVF9JTkNfUEVSQ0VO",
            "VBADKk8KGlBubFZvbGF0aWxpdHlJbmNyZW1lbnRUeXBlEhcKE1BOTF9WT0xf",
            "SU5DX1VOS05PV04QABIYChRQTkxfVk9MX0lOQ19BQlNPTFVURRABQiUKIWNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5tYXJrZXQuZGF0YVABYgZwcm90bzM="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.CommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Com.Vellanex.Welsalio.Proto.PricingStatus), typeof(global::Com.Vellanex.Welsalio.Proto.PnlFutureIncrementType), typeof(global::Com.Vellanex.Welsalio.Proto.PnlVolatilityIncrementType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PricingData), global::Com.Vellanex.Welsalio.Proto.PricingData.Parser, new[]{ "MarketKey", "TimestampMillis", "Status", "StatusCode", "ValuationEngine", "IceEvaluatedPrices" }, new[]{ "Source" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ValuationEngineData), global::Com.Vellanex.Welsalio.Proto.ValuationEngineData.Parser, new[]{ "Theo", "UnderlyingPrice", "Greeks" }, new[]{ "MaybeTheo" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ValuationEngineGreeks), global::Com.Vellanex.Welsalio.Proto.ValuationEngineGreeks.Parser, new[]{ "Delta", "Gamma", "Theta", "Vega", "Volatility", "OptionEquivalentVega", "Rho", "Epsilon", "DeltaDifferential" }, new[]{ "MaybeDelta", "MaybeGamma", "MaybeTheta", "MaybeVega", "MaybeVolatility", "MaybeOptionEquivalentVega", "MaybeRho", "MaybeEpsilon", "MaybeDeltaDifferential" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.IceEvaluatedPricesData), global::Com.Vellanex.Welsalio.Proto.IceEvaluatedPricesData.Parser, new[]{ "Theo" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlValuationGreekFlags), global::Com.Vellanex.Welsalio.Proto.PnlValuationGreekFlags.Parser, new[]{ "Theo", "Delta", "Gamma", "Theta", "Vega", "StrikeVol", "OptionEquivalentVega", "Rho" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlValuationGreekValues), global::Com.Vellanex.Welsalio.Proto.PnlValuationGreekValues.Parser, new[]{ "Theo", "Delta", "Gamma", "Theta", "Vega", "StrikeVol", "OptionEquivalentVega", "Rho" }, new[]{ "MaybeTheo", "MaybeDelta", "MaybeGamma", "MaybeTheta", "MaybeVega", "MaybeStrikeVol", "MaybeOptionEquivalentVega", "MaybeRho" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlValuationRequest), global::Com.Vellanex.Welsalio.Proto.PnlValuationRequest.Parser, new[]{ "Instrument", "GreekFlags", "PositionFlags", "MatrixParameters", "ReferenceValues", "ValuationDatesInEpochMillis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlFutureReferenceValues), global::Com.Vellanex.Welsalio.Proto.PnlFutureReferenceValues.Parser, new[]{ "FutureMarketId", "Price", "VolBump" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlMatrixParameters), global::Com.Vellanex.Welsalio.Proto.PnlMatrixParameters.Parser, new[]{ "FutureParams", "VolParams", "IncludeTerminalPayoffParameters" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlFutureParameters), global::Com.Vellanex.Welsalio.Proto.PnlFutureParameters.Parser, new[]{ "IncrementType", "Increment", "IncrementsBefore", "IncrementsAfter" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlVolatilityParameters), global::Com.Vellanex.Welsalio.Proto.PnlVolatilityParameters.Parser, new[]{ "IncrementType", "Increment", "IncrementsBefore", "IncrementsAfter" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlValuationResponse), global::Com.Vellanex.Welsalio.Proto.PnlValuationResponse.Parser, new[]{ "FuturePriceCount", "ParamVolCount", "Matrices", "Headers" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrix), global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrix.Parser, new[]{ "ValuationDateInEpochMillis", "Cells", "InstrumentValues", "UnderlyingValues", "TerminalPayoffParameters" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues), global::Com.Vellanex.Welsalio.Proto.PnlFutureValuatedValues.Parser, new[]{ "FutureMarketId", "Price", "Volatility" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrixHeader), global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrixHeader.Parser, new[]{ "FuturePriceHeaders", "ParamVolHeaders" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrixCell), global::Com.Vellanex.Welsalio.Proto.PnlValuationMatrixCell.Parser, new[]{ "FuturePriceIndex", "ParamVolIndex", "GreekValues", "PositionValues", "FuturePrice" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.CostBasisRequest), global::Com.Vellanex.Welsalio.Proto.CostBasisRequest.Parser, new[]{ "Instrument", "InstrumentPrice", "LegPrices", "TerminalPayoff" }, new[]{ "PriceSource" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.CostBasisLegValueSet), global::Com.Vellanex.Welsalio.Proto.CostBasisLegValueSet.Parser, new[]{ "Basis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.CostBasisValue), global::Com.Vellanex.Welsalio.Proto.CostBasisValue.Parser, new[]{ "Instrument", "Price" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.CostBasisResponse), global::Com.Vellanex.Welsalio.Proto.CostBasisResponse.Parser, new[]{ "InstrumentPosition", "TerminalPayoff" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TerminalPayoffRequest), global::Com.Vellanex.Welsalio.Proto.TerminalPayoffRequest.Parser, new[]{ "Params", "PositionScale", "TheoScale" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TerminalPayoffParameters), global::Com.Vellanex.Welsalio.Proto.TerminalPayoffParameters.Parser, new[]{ "FutureInfo", "CenterIndex", "Delta", "Gamma" }, new[]{ "MaybeDelta", "MaybeGamma" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TerminalPayoffFutureInfo), global::Com.Vellanex.Welsalio.Proto.TerminalPayoffFutureInfo.Parser, new[]{ "FutureMarketId", "FuturePrice" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TerminalPayoffResponse), global::Com.Vellanex.Welsalio.Proto.TerminalPayoffResponse.Parser, new[]{ "PositionScale", "TheoScale" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
