#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {
/// <summary>Holder for reflection information generated from welsalio/market_data_analytics.proto</summary>
public static class MarketDataAnalyticsReflection {

    #region Descriptor
    /// <summary>
    /// Assigned exactly once, inside the static constructor, and never reassigned afterwards. Every
    /// message type listed below resolves its own descriptor through this single shared instance,
    /// so all of them see the same field, oneof and enum metadata.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The C# runtime runs the static constructor before the first access to any static member of
    /// the class. A read here therefore always sees a fully built descriptor, or none at all. If
    /// the static constructor throws, for example on malformed Base64 or a descriptor that fails to
    /// link, this access and every later one raises TypeInitializationException. A null is never
    /// returned after a failed build.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      // Plain getter with no locking. Static-constructor semantics already make the single
      // assignment visible to every thread before any of them can call this.
      get { return descriptor; }
    }
    /// <summary>
    /// The order of steps matters. The bytes must be decoded first because they are the input to
    /// the build. The dependency descriptors are read while building the argument array, which
    /// triggers their own static constructors first, so they are complete before this file's
    /// descriptor is linked against them. A circular dependency between these holder classes would
    /// surface here during type initialization.
    /// </summary>
    static MarketDataAnalyticsReflection() {
      // The serialized descriptor is stored as many short string pieces. string.Concat joins them
      // into one Base64 text before decoding, so the split points have no meaning and pieces can
      // only be changed as a whole. Convert.FromBase64String throws FormatException if the joined
      // text is not valid Base64, for example if its length is not a multiple of four or it
      // contains a character outside the alphabet. That exception propagates out of the static
      // constructor.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiBpdGRzL21hcmtldF9kYXRhX2FuYWx5dGljcy5wcm90bxIVY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvGgxjb21tb24ucHJvdG8aIml0ZHMvbWFya2V0X2RhdGFf",
            "ZGVmaW5pdGlvbnMucHJvdG8i0wIKC1ByaWNpbmdEYXRhEjMKCW1hcmtldEtl",
            "eRgBIAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXRLZXkSFwoP",
            "dGltZXN0YW1wTWlsbGlzGAIgASgDEjQKBnN0YXR1cxgDIAEoDjIkLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5QcmljaW5nU3RhdHVzEhIKCnN0YXR1c0NvZGUY",
            "BCABKAUSDgoEbm9uZRgNIAEoCEgAEkUKD3ZhbHVhdGlvbkVuZ2luZRgOIAEo",
            "CzIqLmNvbS50aGVpY2UuaXRkcy5wcm90by5WYWx1YXRpb25FbmdpbmVEYXRh",
            "SAASSwoSaWNlRXZhbHVhdGVkUHJpY2VzGA8gASgLMi0uY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLkljZUV2YWx1YXRlZFByaWNlc0RhdGFIAEIICgZzb3VyY2Ui",
            "vQEKE1ZhbHVhdGlvbkVuZ2luZURhdGESKAoEdGhlbxgBIAEoCzIYLmljZS5j",
            "b21tb24uRGVjaW1hbFZhbHVlSAASMQoPdW5kZXJseWluZ1ByaWNlGAIgASgL",
            "MhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWUSPAoGZ3JlZWtzGAMgASgLMiwu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLlZhbHVhdGlvbkVuZ2luZUdyZWVrc0IL",
            "CgltYXliZVRoZW8i1gQKFVZhbHVhdGlvbkVuZ2luZUdyZWVrcxIpCgVkZWx0",
            "YRgBIAEoCzIYLmljZS5jb21tb24uRGVjaW1hbFZhbHVlSAASKQoFZ2FtbWEY",
            "AiABKAsyGC5pY2UuY29tbW9uLkRlY2ltYWxWYWx1ZUgBEikKBXRoZXRhGAMg",
            "ASgLMhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWVIAhIoCgR2ZWdhGAQgASgL",
            "MhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWVIAxIuCgp2b2xhdGlsaXR5GAUg",
            "ASgLMhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWVIBBI4ChRvcHRpb25FcXVp",
            "dmFsZW50VmVnYRgGIAEoCzIYLmljZS5jb21tb24uRGVjaW1hbFZhbHVlSAUS",
            "JwoDcmhvGAcgASgLMhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWVIBhIrCgdl",
            "cHNpbG9uGAggASgLMhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWVIBxI1ChFk",
            "ZWx0YURpZmZlcmVudGlhbBgJIAEoCzIYLmljZS5jb21tb24uRGVjaW1hbFZh",
            "bHVlSAhCDAoKbWF5YmVEZWx0YUIMCgptYXliZUdhbW1hQgwKCm1heWJlVGhl",
            "dGFCCwoJbWF5YmVWZWdhQhEKD21heWJlVm9sYXRpbGl0eUIbChltYXliZU9w",
            "dGlvbkVxdWl2YWxlbnRWZWdhQgoKCG1heWJlUmhvQg4KDG1heWJlRXBzaWxv",
            "bkIYChZtYXliZURlbHRhRGlmZmVyZW50aWFsIkAKFkljZUV2YWx1YXRlZFBy",
            "aWNlc0RhdGESJgoEdGhlbxgBIAEoCzIYLmljZS5jb21tb24uRGVjaW1hbFZh",
            "bHVlIp8BChZQbmxWYWx1YXRpb25HcmVla0ZsYWdzEgwKBHRoZW8YASABKAgS",
            "DQoFZGVsdGEYAiABKAgSDQoFZ2FtbWEYAyABKAgSDQoFdGhldGEYBCABKAgS",
            "DAoEdmVnYRgFIAEoCBIRCglzdHJpa2VWb2wYBiABKAgSHAoUb3B0aW9uRXF1",
            "aXZhbGVudFZlZ2EYByABKAgSCwoDcmhvGAggASgIIv8DChdQbmxWYWx1YXRp",
            "b25HcmVla1ZhbHVlcxIoCgR0aGVvGAEgASgLMhguaWNlLmNvbW1vbi5EZWNp",
            "bWFsVmFsdWVIABIpCgVkZWx0YRgCIAEoCzIYLmljZS5jb21tb24uRGVjaW1h",
            "bFZhbHVlSAESKQoFZ2FtbWEYAyABKAsyGC5pY2UuY29tbW9uLkRlY2ltYWxW",
            "YWx1ZUgCEikKBXRoZXRhGAQgASgLMhguaWNlLmNvbW1vbi5EZWNpbWFsVmFs",
            "dWVIAxIoCgR2ZWdhGAUgASgLMhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWVI",
            "BBItCglzdHJpa2VWb2wYBiABKAsyGC5pY2UuY29tbW9uLkRlY2ltYWxWYWx1",
            "ZUgFEjgKFG9wdGlvbkVxdWl2YWxlbnRWZWdhGAcgASgLMhguaWNlLmNvbW1v",
            "bi5EZWNpbWFsVmFsdWVIBhInCgNyaG8YCCABKAsyGC5pY2UuY29tbW9uLkRl",
            "Y2ltYWxWYWx1ZUgHQgsKCW1heWJlVGhlb0IMCgptYXliZURlbHRhQgwKCm1h",
            "eWJlR2FtbWFCDAoKbWF5YmVUaGV0YUILCgltYXliZVZlZ2FCEAoObWF5YmVT",
            "dHJpa2VWb2xCGwoZbWF5YmVPcHRpb25FcXVpdmFsZW50VmVnYUIKCghtYXli",
            "ZVJobyKNAwoTUG5sVmFsdWF0aW9uUmVxdWVzdBI4CgppbnN0cnVtZW50GAIg",
            "ASgLMiQuY29tLnRoZWljZS5pdGRzLnByb3RvLkluc3RydW1lbnRLZXkSQQoK",
            "Z3JlZWtGbGFncxgDIAEoCzItLmNvbS50aGVpY2UuaXRkcy5wcm90by5QbmxW",
            "YWx1YXRpb25HcmVla0ZsYWdzEkQKDXBvc2l0aW9uRmxhZ3MYBCABKAsyLS5j",
            "b20udGhlaWNlLml0ZHMucHJvdG8uUG5sVmFsdWF0aW9uR3JlZWtGbGFncxJE",
            "ChBtYXRyaXhQYXJhbWV0ZXJzGAUgASgLMiouY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLlBubE1hdHJpeFBhcmFtZXRlcnMSSAoPcmVmZXJlbmNlVmFsdWVzGAYg",
            "AygLMi8uY29tLnRoZWljZS5pdGRzLnByb3RvLlBubEZ1dHVyZVJlZmVyZW5j",
            "ZVZhbHVlcxIjCht2YWx1YXRpb25EYXRlc0luRXBvY2hNaWxsaXMYByADKAMi",
            "hgEKGFBubEZ1dHVyZVJlZmVyZW5jZVZhbHVlcxIWCg5mdXR1cmVNYXJrZXRJ",
            "ZBgBIAEoBRInCgVwcmljZRgCIAEoCzIYLmljZS5jb21tb24uRGVjaW1hbFZh",
            "bHVlEikKB3ZvbEJ1bXAYAyABKAsyGC5pY2UuY29tbW9uLkRlY2ltYWxWYWx1",
            "ZSLkAQoTUG5sTWF0cml4UGFyYW1ldGVycxJACgxmdXR1cmVQYXJhbXMYASAB",
            "KAsyKi5jb20udGhlaWNlLml0ZHMucHJvdG8uUG5sRnV0dXJlUGFyYW1ldGVy",
            "cxJBCgl2b2xQYXJhbXMYAiABKAsyLi5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "UG5sVm9sYXRpbGl0eVBhcmFtZXRlcnMSJwofaW5jbHVkZVRlcm1pbmFsUGF5",
            "b2ZmUGFyYW1ldGVycxgDIAEoCBIfChdpbmNsdWRlU3RyaWtlVmFsdWF0aW9u",
            "cxgEIAEoCCK7AQoTUG5sRnV0dXJlUGFyYW1ldGVycxJECg1pbmNyZW1lbnRU",
            "eXBlGAEgASgOMi0uY29tLnRoZWljZS5pdGRzLnByb3RvLlBubEZ1dHVyZUlu",
            "Y3JlbWVudFR5cGUSKwoJaW5jcmVtZW50GAMgASgLMhguaWNlLmNvbW1vbi5E",
            "ZWNpbWFsVmFsdWUSGAoQaW5jcmVtZW50c0JlZm9yZRgEIAEoBRIXCg9pbmNy",
            "ZW1lbnRzQWZ0ZXIYBSABKAUiwwEKF1BubFZvbGF0aWxpdHlQYXJhbWV0ZXJz",
            "EkgKDWluY3JlbWVudFR5cGUYASABKA4yMS5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uUG5sVm9sYXRpbGl0eUluY3JlbWVudFR5cGUSKwoJaW5jcmVtZW50GAMg",
            "ASgLMhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWUSGAoQaW5jcmVtZW50c0Jl",
            "Zm9yZRgEIAEoBRIXCg9pbmNyZW1lbnRzQWZ0ZXIYBSABKAUixgEKFFBubFZh",
            "bHVhdGlvblJlc3BvbnNlEhgKEGZ1dHVyZVByaWNlQ291bnQYASABKAUSFQoN",
            "cGFyYW1Wb2xDb3VudBgCIAEoBRI7CghtYXRyaWNlcxgDIAMoCzIpLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5QbmxWYWx1YXRpb25NYXRyaXgSQAoHaGVhZGVy",
            "cxgEIAEoCzIvLmNvbS50aGVpY2UuaXRkcy5wcm90by5QbmxWYWx1YXRpb25N",
            "YXRyaXhIZWFkZXIi3QIKElBubFZhbHVhdGlvbk1hdHJpeBIiChp2YWx1YXRp",
            "b25EYXRlSW5FcG9jaE1pbGxpcxgBIAEoAxI8CgVjZWxscxgCIAMoCzItLmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5QbmxWYWx1YXRpb25NYXRyaXhDZWxsEkgK",
            "EGluc3RydW1lbnRWYWx1ZXMYAyABKAsyLi5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uUG5sRnV0dXJlVmFsdWF0ZWRWYWx1ZXMSSAoQdW5kZXJseWluZ1ZhbHVl",
            "cxgEIAMoCzIuLmNvbS50aGVpY2UuaXRkcy5wcm90by5QbmxGdXR1cmVWYWx1",
            "YXRlZFZhbHVlcxJRChh0ZXJtaW5hbFBheW9mZlBhcmFtZXRlcnMYBSABKAsy",
            "Ly5jb20udGhlaWNlLml0ZHMucHJvdG8uVGVybWluYWxQYXlvZmZQYXJhbWV0",
            "ZXJzIogBChdQbmxGdXR1cmVWYWx1YXRlZFZhbHVlcxIWCg5mdXR1cmVNYXJr",
            "ZXRJZBgBIAEoBRInCgVwcmljZRgCIAEoCzIYLmljZS5jb21tb24uRGVjaW1h",
            "bFZhbHVlEiwKCnZvbGF0aWxpdHkYAyABKAsyGC5pY2UuY29tbW9uLkRlY2lt",
            "YWxWYWx1ZSKDAQoYUG5sVmFsdWF0aW9uTWF0cml4SGVhZGVyEjQKEmZ1dHVy",
            "ZVByaWNlSGVhZGVycxgBIAMoCzIYLmljZS5jb21tb24uRGVjaW1hbFZhbHVl",
            "EjEKD3BhcmFtVm9sSGVhZGVycxgCIAMoCzIYLmljZS5jb21tb24uRGVjaW1h",
            "bFZhbHVlIrYCChZQbmxWYWx1YXRpb25NYXRyaXhDZWxsEhgKEGZ1dHVyZVBy",
            "aWNlSW5kZXgYASABKAUSFQoNcGFyYW1Wb2xJbmRleBgCIAEoBRJFCgtncmVl",
            "a1ZhbHVlcxgDIAEoCzIuLmNvbS50aGVpY2UuaXRkcy5wcm90by5QbmxWYWx1",
            "YXRpb25HcmVla1ZhbHVlc0gAEkgKDnBvc2l0aW9uVmFsdWVzGAQgASgLMi4u",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLlBubFZhbHVhdGlvbkdyZWVrVmFsdWVz",
            "SAESLQoLZnV0dXJlUHJpY2UYBSABKAsyGC5pY2UuY29tbW9uLkRlY2ltYWxW",
            "YWx1ZUITChFtYXliZV9ncmVla1ZhbHVlc0IWChRtYXliZV9wb3NpdGlvblZh",
            "bHVlcyKyAgoQQ29zdEJhc2lzUmVxdWVzdBI4CgppbnN0cnVtZW50GAEgASgL",
            "MiQuY29tLnRoZWljZS5pdGRzLnByb3RvLkluc3RydW1lbnRLZXkSMwoPaW5z",
            "dHJ1bWVudFByaWNlGAIgASgLMhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWVI",
            "ABJACglsZWdQcmljZXMYAyABKAsyKy5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "Q29zdEJhc2lzTGVnVmFsdWVTZXRIABJGCg50ZXJtaW5hbFBheW9mZhgEIAEo",
            "CzIsLmNvbS50aGVpY2UuaXRkcy5wcm90by5UZXJtaW5hbFBheW9mZlJlcXVl",
            "c3RIAUINCgtwcmljZVNvdXJjZUIWChRtYXliZV90ZXJtaW5hbFBheW9mZiJM",
            "ChRDb3N0QmFzaXNMZWdWYWx1ZVNldBI0CgViYXNpcxgBIAMoCzIlLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5Db3N0QmFzaXNWYWx1ZSJzCg5Db3N0QmFzaXNW",
            "YWx1ZRI4CgppbnN0cnVtZW50GAEgASgLMiQuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLkluc3RydW1lbnRLZXkSJwoFcHJpY2UYAiABKAsyGC5pY2UuY29tbW9u",
            "LkRlY2ltYWxWYWx1ZSKQAQoRQ29zdEJhc2lzUmVzcG9uc2USNAoSaW5zdHJ1",
            "bWVudFBvc2l0aW9uGAEgASgLMhguaWNlLmNvbW1vbi5EZWNpbWFsVmFsdWUS",
            "RQoOdGVybWluYWxQYXlvZmYYAiABKAsyLS5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uVGVybWluYWxQYXlvZmZSZXNwb25zZSKCAQoVVGVybWluYWxQYXlvZmZS",
            "ZXF1ZXN0Ej8KBnBhcmFtcxgBIAEoCzIvLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5UZXJtaW5hbFBheW9mZlBhcmFtZXRlcnMSFQoNcG9zaXRpb25TY2FsZRgC",
            "IAEoCBIRCgl0aGVvU2NhbGUYAyABKAgi6AEKGFRlcm1pbmFsUGF5b2ZmUGFy",
            "YW1ldGVycxJDCgpmdXR1cmVJbmZvGAEgAygLMi8uY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLlRlcm1pbmFsUGF5b2ZmRnV0dXJlSW5mbxITCgtjZW50ZXJJbmRl",
            "eBgCIAEoBRIpCgVkZWx0YRgDIAEoCzIYLmljZS5jb21tb24uRGVjaW1hbFZh",
            "bHVlSAASKQoFZ2FtbWEYBCABKAsyGC5pY2UuY29tbW9uLkRlY2ltYWxWYWx1",
            "ZUgBQg0KC21heWJlX2RlbHRhQg0KC21heWJlX2dhbW1hImEKGFRlcm1pbmFs",
            "UGF5b2ZmRnV0dXJlSW5mbxIWCg5mdXR1cmVNYXJrZXRJZBgBIAEoBRItCgtm",
            "dXR1cmVQcmljZRgCIAMoCzIYLmljZS5jb21tb24uRGVjaW1hbFZhbHVlIrsB",
            "ChZUZXJtaW5hbFBheW9mZlJlc3BvbnNlEi8KDXBvc2l0aW9uU2NhbGUYASAD",
            "KAsyGC5pY2UuY29tbW9uLkRlY2ltYWxWYWx1ZRIrCgl0aGVvU2NhbGUYAiAD",
            "KAsyGC5pY2UuY29tbW9uLkRlY2ltYWxWYWx1ZRJDCgpmdXR1cmVJbmZvGAMg",
            "AygLMi8uY29tLnRoZWljZS5pdGRzLnByb3RvLlRlcm1pbmFsUGF5b2ZmRnV0",
            "dXJlSW5mbyrMAQoNUHJpY2luZ1N0YXR1cxIaChZQUklDSU5HX1NUQVRVU19V",
            "TktOT1dOEAASGwoXUFJJQ0lOR19TVEFUVVNfUkVDRUlWRUQQARIZChVQUklD",
            "SU5HX1NUQVRVU19GQUlMRUQQAhIgChxQUklDSU5HX1NUQVRVU19OT1RfQVZB",
            "SUxBQkxFEAMSIAocUFJJQ0lOR19TVEFUVVNfTk9UX1NVUFBPUlRFRBAEEiMK",
            "H1BSSUNJTkdfU1RBVFVTX05PVF9QRVJNSVNTSU9ORUQQBSp7ChZQbmxGdXR1",
            "cmVJbmNyZW1lbnRUeXBlEhcKE1BOTF9GVVRfSU5DX1VOS05PV04QABIYChRQ",
            "TkxfRlVUX0lOQ19BQlNPTFVURRABEhUKEVBOTF9GVVRfSU5DX1RJQ0tTEAIS",
            "FwoTUE5MX0ZVVF9JTkNfUEVSQ0VOVBADKk8KGlBubFZvbGF0aWxpdHlJbmNy",
            "ZW1lbnRUeXBlEhcKE1BOTF9WT0xfSU5DX1VOS05PV04QABIYChRQTkxfVk9M",
            "X0lOQ19BQlNPTFVURRABQjAKIWNvbS50aGVpY2UuaXRkcy5wcm90by5tYXJr",
            "ZXQuZGF0YVABqgIISWNlLkl0ZHNiBnByb3RvMw=="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Ice.Common.CommonReflection.Descriptor, global::EvdaTia.MarketDataDefinitionsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::EvdaTia.PricingStatus), typeof(global::EvdaTia.PnlFutureIncrementType), typeof(global::EvdaTia.PnlVolatilityIncrementType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PricingData), global::EvdaTia.PricingData.Parser, new[]{ "MarketKey", "TimestampMillis", "Status", "StatusCode", "None", "ValuationEngine", "IceEvaluatedPrices" }, new[]{ "Source" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ValuationEngineData), global::EvdaTia.ValuationEngineData.Parser, new[]{ "Theo", "UnderlyingPrice", "Greeks" }, new[]{ "MaybeTheo" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.ValuationEngineGreeks), global::EvdaTia.ValuationEngineGreeks.Parser, new[]{ "Delta", "Gamma", "Theta", "Vega", "Volatility", "OptionEquivalentVega", "Rho", "Epsilon", "DeltaDifferential" }, new[]{ "MaybeDelta", "MaybeGamma", "MaybeTheta", "MaybeVega", "MaybeVolatility", "MaybeOptionEquivalentVega", "MaybeRho", "MaybeEpsilon", "MaybeDeltaDifferential" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.IceEvaluatedPricesData), global::EvdaTia.IceEvaluatedPricesData.Parser, new[]{ "Theo" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlValuationGreekFlags), global::EvdaTia.PnlValuationGreekFlags.Parser, new[]{ "Theo", "Delta", "Gamma", "Theta", "Vega", "StrikeVol", "OptionEquivalentVega", "Rho" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlValuationGreekValues), global::EvdaTia.PnlValuationGreekValues.Parser, new[]{ "Theo", "Delta", "Gamma", "Theta", "Vega", "StrikeVol", "OptionEquivalentVega", "Rho" }, new[]{ "MaybeTheo", "MaybeDelta", "MaybeGamma", "MaybeTheta", "MaybeVega", "MaybeStrikeVol", "MaybeOptionEquivalentVega", "MaybeRho" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlValuationRequest), global::EvdaTia.PnlValuationRequest.Parser, new[]{ "Instrument", "GreekFlags", "PositionFlags", "MatrixParameters", "ReferenceValues", "ValuationDatesInEpochMillis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlFutureReferenceValues), global::EvdaTia.PnlFutureReferenceValues.Parser, new[]{ "FutureMarketId", "Price", "VolBump" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlMatrixParameters), global::EvdaTia.PnlMatrixParameters.Parser, new[]{ "FutureParams", "VolParams", "IncludeTerminalPayoffParameters", "IncludeStrikeValuations" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlFutureParameters), global::EvdaTia.PnlFutureParameters.Parser, new[]{ "IncrementType", "Increment", "IncrementsBefore", "IncrementsAfter" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlVolatilityParameters), global::EvdaTia.PnlVolatilityParameters.Parser, new[]{ "IncrementType", "Increment", "IncrementsBefore", "IncrementsAfter" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlValuationResponse), global::EvdaTia.PnlValuationResponse.Parser, new[]{ "FuturePriceCount", "ParamVolCount", "Matrices", "Headers" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlValuationMatrix), global::EvdaTia.PnlValuationMatrix.Parser, new[]{ "ValuationDateInEpochMillis", "Cells", "InstrumentValues", "UnderlyingValues", "TerminalPayoffParameters" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlFutureValuatedValues), global::EvdaTia.PnlFutureValuatedValues.Parser, new[]{ "FutureMarketId", "Price", "Volatility" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlValuationMatrixHeader), global::EvdaTia.PnlValuationMatrixHeader.Parser, new[]{ "FuturePriceHeaders", "ParamVolHeaders" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.PnlValuationMatrixCell), global::EvdaTia.PnlValuationMatrixCell.Parser, new[]{ "FuturePriceIndex", "ParamVolIndex", "GreekValues", "PositionValues", "FuturePrice" }, new[]{ "MaybeGreekValues", "MaybePositionValues" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CostBasisRequest), global::EvdaTia.CostBasisRequest.Parser, new[]{ "Instrument", "InstrumentPrice", "LegPrices", "TerminalPayoff" }, new[]{ "PriceSource", "MaybeTerminalPayoff" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CostBasisLegValueSet), global::EvdaTia.CostBasisLegValueSet.Parser, new[]{ "Basis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CostBasisValue), global::EvdaTia.CostBasisValue.Parser, new[]{ "Instrument", "Price" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.CostBasisResponse), global::EvdaTia.CostBasisResponse.Parser, new[]{ "InstrumentPosition", "TerminalPayoff" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TerminalPayoffRequest), global::EvdaTia.TerminalPayoffRequest.Parser, new[]{ "Params", "PositionScale", "TheoScale" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TerminalPayoffParameters), global::EvdaTia.TerminalPayoffParameters.Parser, new[]{ "FutureInfo", "CenterIndex", "Delta", "Gamma" }, new[]{ "MaybeDelta", "MaybeGamma" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TerminalPayoffFutureInfo), global::EvdaTia.TerminalPayoffFutureInfo.Parser, new[]{ "FutureMarketId", "FuturePrice" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::EvdaTia.TerminalPayoffResponse), global::EvdaTia.TerminalPayoffResponse.Parser, new[]{ "PositionScale", "TheoScale", "FutureInfo" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
