#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>
  /// Static holder with no instances. Its only state is the descriptor built in the static
  /// constructor, so the message classes it names and any code that looks up these types by
  /// reflection share the same descriptor object.
  /// </summary>
  public static class MarketDataMessagesReflection {

    #region Descriptor
    /// <summary>
    /// Message classes and reflection-based tools reach the schema through this property. Reading
    /// it forces the static constructor to run first, so it returns the fully linked descriptor and
    /// never a half-built one. If the constructor throws, for example on bad Base64 or a failing
    /// dependency, this read throws TypeInitializationException. Every later read throws the same
    /// exception, because the runtime does not retry a failed type initializer.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the cached instance without building it again, so repeated reads are cheap and
      // always yield the same reference.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor and private to this class, so no other code can
    /// replace it after initialization.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this static constructor at most once per application domain and blocks other
    /// threads until it finishes, so concurrent first reads of Descriptor cannot build two
    /// descriptors. Each dependency's Descriptor property read below triggers that class's own
    /// static constructor first, so imported files are fully built before this file is linked
    /// against them. The steps must stay in this order: decode the bytes, then resolve the
    /// dependencies, then build.
    /// </summary>
    static MarketDataMessagesReflection() {
      // The joined chunks form one Base64 text, and decoding it yields the serialized descriptor
      // bytes. string.Concat only removes the chunk boundaries, so splitting the text at other
      // points has no effect, but changing, dropping or reordering any character changes the
      // decoded schema. Convert.FromBase64String throws FormatException if the joined text is not
      // valid Base64, and the static constructor then fails as described for the Descriptor
      // property. The bytes must agree with the CLR types and property names registered below, or
      // FromGeneratedCode rejects them.
      byte[] rawDescriptor = global::System.Convert.FromBase64String(
          string.Concat(
            "ChptYXJrZXRfZGF0YV9tZXNzYWdlcy5wcm90bxIVY29tLnRoZWljZS5pdGRz",
            "LnByb3RvGhBhcGlfY29tbW9uLnByb3RvGgxjb21tb24ucHJvdG8aE3Byb2R1",
            "Y3RfY3VydmUucHJvdG8aHW1hcmtldF9kYXRhX2RlZmluaXRpb25zLnByb3Rv",
            "GhhtYXJrZXRfZGF0YV9wdWJsaWMucHJvdG8aGW1hcmtldF9kYXRhX3ByaXZh",
            "dGUucHJvdG8aG21hcmtldF9kYXRhX2FuYWx5dGljcy5wcm90bxogcmVmZXJl",
            "bmNlX2RhdGFfZGVmaW5pdGlvbnMucHJvdG8aFmljZV9ibG9ja190aWNrZXQu",
            "cHJvdG8ifAoZTWFya2V0RGF0YUludGVyZXN0UmVxdWVzdBJDChB1cGRhdGVk",
            "SW50ZXJlc3RzGAEgAygLMikuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtl",
            "dERhdGFJbnRlcmVzdBIaChJkZWxldGVkSW50ZXJlc3RJZHMYAiADKAMi6wEK",
            "Ek1hcmtldERhdGFJbnRlcmVzdBIYChBjbGllbnRJbnRlcmVzdElkGAEgASgD",
            "EjcKC3JlcXVlc3RNb2RlGAIgASgOMiIuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "LlJlcXVlc3RNb2RlEj0KBW1hdGNoGAMgASgLMi4uY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLk1hcmtldERhdGFNYXRjaENyaXRlcmlhEkMKCGludGVyZXN0GAQg",
            "AygLMjEuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldERhdGFJbnRlcmVz",
            "dENyaXRlcmlhIrsDChdNYXJrZXREYXRhTWF0Y2hDcml0ZXJpYRI6Cg1jb250",
            "cmFjdFR5cGVzGAEgAygOMiMuY29tLnRoZWljZS5pdGRzLnByb3RvLkNvbnRy",
            "YWN0VHlwZRI0CgRrZXlzGAIgASgLMiQuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "Lk1hcmtldEtleUxpc3RIABI0CgVjdXJ2ZRgDIAEoCzIjLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5Qcm9kdWN0Q3VydmVIABI2Cgpwcm9kdWN0SWRzGAQgASgL",
            "MiAuY29tLnRoZWljZS5pdGRzLnByb3RvLkxpc3RJbnQzMkgAEj0KEXByb2R1",
            "Y3RIdWJQYWlySWRzGAUgASgLMiAuY29tLnRoZWljZS5pdGRzLnByb3RvLkxp",
            "c3RJbnQ2NEgAEj4KEnByb2R1Y3RIdWJHcm91cElkcxgGIAEoCzIgLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5MaXN0SW50NjRIABI5Cg11bmRlcmx5aW5nSWRz",
            "GAcgASgLMiAuY29tLnRoZWljZS5pdGRzLnByb3RvLkxpc3RJbnQzMkgAQgYK",
            "BHR5cGUigQUKGk1hcmtldERhdGFJbnRlcmVzdENyaXRlcmlhEkUKCmRlZmlu",
            "aXRpb24YASABKAsyLy5jb20udGhlaWNlLml0ZHMucHJvdG8uTWFya2V0RGF0",
            "YU1hcmtldEludGVyZXN0SAASSwoLcHVibGljT3JkZXIYAiABKAsyNC5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uTWFya2V0RGF0YVB1YmxpY09yZGVySW50ZXJl",
            "c3RIABJJCgpwdWJsaWNEZWFsGAMgASgLMjMuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLk1hcmtldERhdGFQdWJsaWNEZWFsSW50ZXJlc3RIABJKCgVzdGF0cxgE",
            "IAEoCzI5LmNvbS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXREYXRhUHVibGlj",
            "U3RhdGlzdGljc0ludGVyZXN0SAASTgoMcHJpdmF0ZU9yZGVyGAUgASgLMjYu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldERhdGFQcml2YXRlT3JkZXJz",
            "SW50ZXJlc3RIABJMCgtwcml2YXRlRGVhbBgGIAEoCzI1LmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5NYXJrZXREYXRhUHJpdmF0ZURlYWxzSW50ZXJlc3RIABJH",
            "CgdwcmljaW5nGAcgASgLMjQuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtl",
            "dERhdGFQcmljaW5nRGF0YUludGVyZXN0SAASSQoKaGFsZlRyYWRlcxgIIAEo",
            "CzIzLmNvbS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXREYXRhSGFsZlRyYWRl",
            "c0ludGVyZXN0SABCBgoEdHlwZSKEAQoOTWFya2V0RGF0YUtleXMSNAoKbWFy",
            "a2V0S2V5cxgBIAMoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXRL",
            "ZXkSPAoOaW5zdHJ1bWVudEtleXMYAiADKAsyJC5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uSW5zdHJ1bWVudEtleSJFCg1NYXJrZXRLZXlMaXN0EjQKCm1hcmtl",
            "dEtleXMYASADKAsyIC5jb20udGhlaWNlLml0ZHMucHJvdG8uTWFya2V0S2V5",
            "IlAKGE1hcmtldERhdGFNYXJrZXRJbnRlcmVzdBISCgpkZWZpbml0aW9uGAEg",
            "ASgIEg4KBmlkT25seRgCIAEoCBIQCghtZXRhZGF0YRgDIAEoCCJCCh1NYXJr",
            "ZXREYXRhUHVibGljT3JkZXJJbnRlcmVzdBINCgVkZXB0aBgBIAEoBRISCgph",
            "Z2dyZWdhdGVkGAIgASgIIpIBChxNYXJrZXREYXRhUHVibGljRGVhbEludGVy",
            "ZXN0EhYKDm1heFNjcmVlbkNvdW50GAEgASgFEhUKDW1heEJsb2NrQ291bnQY",
            "AiABKAUSIQoZaW5jbHVkZVN5c3RlbVByaWNlZFNjcmVlbhgOIAEoCBIgChhp",
            "bmNsdWRlU3lzdGVtUHJpY2VkQmxvY2sYDyABKAgiiAEKIk1hcmtldERhdGFQ",
            "dWJsaWNTdGF0aXN0aWNzSW50ZXJlc3QSDQoFcHJpY2UYASABKAgSDgoGdm9s",
            "dW1lGAIgASgIEhQKDG9wZW5JbnRlcmVzdBgDIAEoCBISCgpzZXR0bGVtZW50",
            "GAQgASgIEhkKEWFnZ3JlZ2F0ZWRPcHRpb25zGA8gASgIInMKH01hcmtldERh",
            "dGFQcml2YXRlT3JkZXJzSW50ZXJlc3QSUAoHb3B0aW9ucxgBIAEoCzI/LmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5Qcml2YXRlT3JkZXJBbmREZWFsQ29tbW9u",
            "SW50ZXJlc3RPcHRpb25zInIKHk1hcmtldERhdGFQcml2YXRlRGVhbHNJbnRl",
            "cmVzdBJQCgdvcHRpb25zGAEgASgLMj8uY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "LlByaXZhdGVPcmRlckFuZERlYWxDb21tb25JbnRlcmVzdE9wdGlvbnMiHwod",
            "TWFya2V0RGF0YVByaWNpbmdEYXRhSW50ZXJlc3QiHgocTWFya2V0RGF0YUhh",
            "bGZUcmFkZXNJbnRlcmVzdCKWAgoQTWFya2V0RGF0YU9yZGVycxI2CgtwdWJs",
            "aWNCb29rcxgBIAMoCzIhLmNvbS50aGVpY2UuaXRkcy5wcm90by5QdWJsaWNC",
            "b29rEjoKDXByaXZhdGVPcmRlcnMYAiADKAsyIy5jb20udGhlaWNlLml0ZHMu",
            "cHJvdG8uUHJpdmF0ZU9yZGVyEkMKE3ByaXZhdGVPcmRlckRlbGV0ZXMYAyAD",
            "KAsyJi5jb20udGhlaWNlLml0ZHMucHJvdG8uUHJpdmF0ZU9yZGVyS2V5EkkK",
            "FXByaXZhdGVPcmRlclN1bW1hcmllcxgEIAMoCzIqLmNvbS50aGVpY2UuaXRk",
            "cy5wcm90by5Qcml2YXRlT3JkZXJTdW1tYXJ5IogDCg9NYXJrZXREYXRhRGVh",
            "bHMSPAoLbWFya2V0U3RhdHMYASADKAsyJy5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uTWFya2V0U3RhdGlzdGljcxI2CgtwdWJsaWNEZWFscxgCIAMoCzIhLmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5QdWJsaWNEZWFsEjwKEXB1YmxpY0RlYWxD",
            "aGFuZ2VzGAMgAygLMiEuY29tLnRoZWljZS5pdGRzLnByb3RvLlB1YmxpY0Rl",
            "YWwSOAoMcHJpdmF0ZURlYWxzGAQgAygLMiIuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLlByaXZhdGVEZWFsEj4KEnByaXZhdGVEZWFsQ2hhbmdlcxgFIAMoCzIi",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5Qcml2YXRlRGVhbBJHChRwcml2YXRl",
            "RGVhbFN1bW1hcmllcxgGIAMoCzIpLmNvbS50aGVpY2UuaXRkcy5wcm90by5Q",
            "cml2YXRlRGVhbFN1bW1hcnkiVAoUTWFya2V0RGF0YUhhbGZUcmFkZXMSPAoK",
            "aGFsZlRyYWRlcxgBIAMoCzIoLmNvbS50aGVpY2UuaXRkcy5wcm90by5JY2VC",
            "bG9ja0hhbGZUcmFkZSLDAwoPTWFya2V0RGF0YUV2ZW50EhgKEGNsaWVudFJl",
            "cXVlc3RJZHMYASADKAMSOwoKbWFya2V0RGVmcxgCIAMoCzInLmNvbS50aGVp",
            "Y2UuaXRkcy5wcm90by5NYXJrZXREZWZpbml0aW9uEjcKBm9yZGVycxgDIAEo",
            "CzInLmNvbS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXREYXRhT3JkZXJzEjUK",
            "BWRlYWxzGAQgASgLMiYuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldERh",
            "dGFEZWFscxI3CgtwcmljaW5nRGF0YRgFIAMoCzIiLmNvbS50aGVpY2UuaXRk",
            "cy5wcm90by5QcmljaW5nRGF0YRI6CgttYXJrZXRNZXRhcxgGIAMoCzIlLmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXRNZXRhZGF0YRIzCgltYXJrZXRJ",
            "ZHMYByABKAsyIC5jb20udGhlaWNlLml0ZHMucHJvdG8uTGlzdEludDMyEj8K",
            "CmhhbGZUcmFkZXMYCCABKAsyKy5jb20udGhlaWNlLml0ZHMucHJvdG8uTWFy",
            "a2V0RGF0YUhhbGZUcmFkZXMiYgoWTWFya2V0RGF0YU5vdGlmaWNhdGlvbhIQ",
            "CghzbmFwc2hvdBgBIAEoCBI2CgZldmVudHMYAiADKAsyJi5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uTWFya2V0RGF0YUV2ZW50IoMEChlNYXJrZXREYXRhT25E",
            "ZW1hbmRSZXF1ZXN0EhcKD2NsaWVudFJlcXVlc3RJZBgBIAEoAxJHCgxkZXNj",
            "cmlwdGlvbnMYAiABKAsyLy5jb20udGhlaWNlLml0ZHMucHJvdG8uTWFya2V0",
            "RGVzY3JpcHRpb25SZXF1ZXN0SAASVwoXaW5zdHJ1bWVudFJlZ2lzdHJhdGlv",
            "bnMYAyABKAsyNC5jb20udGhlaWNlLml0ZHMucHJvdG8uSW5zdHJ1bWVudFJl",
            "Z2lzdHJhdGlvblJlcXVlc3RIABJCCgxwbmxWYWx1YXRpb24YBCABKAsyKi5j",
            "b20udGhlaWNlLml0ZHMucHJvdG8uUG5sVmFsdWF0aW9uUmVxdWVzdEgAEjwK",
            "CWNvc3RCYXNpcxgFIAEoCzInLmNvbS50aGVpY2UuaXRkcy5wcm90by5Db3N0",
            "QmFzaXNSZXF1ZXN0SAASRAoNbWFya2V0U3ltYm9scxgGIAEoCzIrLmNvbS50",
            "aGVpY2UuaXRkcy5wcm90by5NYXJrZXRTeW1ib2xzUmVxdWVzdEgAElgKF2Z1",
            "bGxQcml2YXRlT3JkZXJBbmREZWFsGAcgASgLMjUuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLkZ1bGxQcml2YXRlT3JkZXJBbmREZWFsUmVxdWVzdEgAQgkKB2Nv",
            "bnRlbnQirwMKGk1hcmtldERhdGFPbkRlbWFuZFJlc3BvbnNlEhcKD2NsaWVu",
            "dFJlcXVlc3RJZBgBIAEoAxJICgxkZXNjcmlwdGlvbnMYAiABKAsyMC5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uTWFya2V0RGVzY3JpcHRpb25SZXNwb25zZUgA",
            "ElgKF2luc3RydW1lbnRSZWdpc3RyYXRpb25zGAMgASgLMjUuY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLkluc3RydW1lbnRSZWdpc3RyYXRpb25SZXNwb25zZUgA",
            "EkMKDHBubFZhbHVhdGlvbhgEIAEoCzIrLmNvbS50aGVpY2UuaXRkcy5wcm90",
            "by5QbmxWYWx1YXRpb25SZXNwb25zZUgAEj0KCWNvc3RCYXNpcxgFIAEoCzIo",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5Db3N0QmFzaXNSZXNwb25zZUgAEkUK",
            "DW1hcmtldFN5bWJvbHMYBiABKAsyLC5jb20udGhlaWNlLml0ZHMucHJvdG8u",
            "TWFya2V0U3ltYm9sc1Jlc3BvbnNlSABCCQoHY29udGVudCKiAQoYTWFya2V0",
            "RGVzY3JpcHRpb25SZXF1ZXN0EjMKBGtleXMYASABKAsyJS5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uTWFya2V0RGF0YUtleXMSFwoPbG9uZ0Rlc2NyaXB0aW9u",
            "GAIgASgIEh8KF3BhcmVudGhlc2lzRm9yTmVnYXRpdmVzGAMgASgIEhcKD3No",
            "b3J0U3RyaXBOYW1lcxgEIAEoCCKZAQoZTWFya2V0RGVzY3JpcHRpb25SZXNw",
            "b25zZRI5CgdtYXJrZXRzGAEgAygLMiguY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "Lk1hcmtldERlc2NyaXB0aW9uEkEKC2luc3RydW1lbnRzGAIgAygLMiwuY29t",
            "LnRoZWljZS5pdGRzLnByb3RvLkluc3RydW1lbnREZXNjcmlwdGlvbiJuCh1J",
            "bnN0cnVtZW50UmVnaXN0cmF0aW9uUmVxdWVzdBJNCghlbGVtZW50cxgBIAMo",
            "CzI7LmNvbS50aGVpY2UuaXRkcy5wcm90by5JbnN0cnVtZW50UmVnaXN0cmF0",
            "aW9uUmVxdWVzdEVsZW1lbnQicAoeSW5zdHJ1bWVudFJlZ2lzdHJhdGlvblJl",
            "c3BvbnNlEk4KCGVsZW1lbnRzGAEgAygLMjwuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLkluc3RydW1lbnRSZWdpc3RyYXRpb25SZXNwb25zZUVsZW1lbnQiwAEK",
            "JEluc3RydW1lbnRSZWdpc3RyYXRpb25SZXF1ZXN0RWxlbWVudBIRCgllbGVt",
            "ZW50SWQYASABKAUSOwoNaW5zdHJ1bWVudEtleRgCIAEoCzIkLmNvbS50aGVp",
            "Y2UuaXRkcy5wcm90by5JbnN0cnVtZW50S2V5EkgKBWZsYWdzGAMgASgLMjku",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLkluc3RydW1lbnRSZWdpc3RyYXRpb25S",
            "ZXF1ZXN0RmxhZ3MihwEKIkluc3RydW1lbnRSZWdpc3RyYXRpb25SZXF1ZXN0",
            "RmxhZ3MSDgoGY3JlYXRlGAEgASgIEh0KFWFsbG93T3Bwb3NpdGVTdHJhdGVn",
            "eRgCIAEoCBIXCg9ub3JtYWxpemVSYXRpb3MYAyABKAgSGQoRYnlwYXNzVmFs",
            "aWRhdGlvbnMYBCABKAgiugEKJUluc3RydW1lbnRSZWdpc3RyYXRpb25SZXNw",
            "b25zZUVsZW1lbnQSEQoJZWxlbWVudElkGAEgASgFEjMKCW1hcmtldEtleRgC",
            "IAEoCzIgLmNvbS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXRLZXkSSQoFZmxh",
            "Z3MYAyABKAsyOi5jb20udGhlaWNlLml0ZHMucHJvdG8uSW5zdHJ1bWVudFJl",
            "Z2lzdHJhdGlvblJlc3BvbnNlRmxhZ3MiWQojSW5zdHJ1bWVudFJlZ2lzdHJh",
            "dGlvblJlc3BvbnNlRmxhZ3MSGAoQb3Bwb3NpdGVTdHJhdGVneRgBIAEoCBIY",
            "ChBub3JtYWxpemVkUmF0aW9zGAIgASgIIlwKFE1hcmtldFN5bWJvbHNSZXF1",
            "ZXN0EkQKCGVsZW1lbnRzGAEgAygLMjIuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "Lk1hcmtldFN5bWJvbHNSZXF1ZXN0RWxlbWVudCLVAQobTWFya2V0U3ltYm9s",
            "c1JlcXVlc3RFbGVtZW50EhEKCWVsZW1lbnRJZBgBIAEoBRJLCgpmcm9tTWFy",
            "a2V0GAIgASgLMjUuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldFN5bWJv",
            "bHNGcm9tTWFya2V0UmVxdWVzdEgAEksKCmZyb21TeW1ib2wYAyABKAsyNS5j",
            "b20udGhlaWNlLml0ZHMucHJvdG8uTWFya2V0U3ltYm9sc0Zyb21TeW1ib2xS",
            "ZXF1ZXN0SABCCQoHY29udGVudCKaAQoeTWFya2V0U3ltYm9sc0Zyb21NYXJr",
            "ZXRSZXF1ZXN0EjsKDWluc3RydW1lbnRLZXkYASABKAsyJC5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uSW5zdHJ1bWVudEtleRI7CgpzeW1ib2xUeXBlGAIgASgO",
            "MicuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtldFN5bWJvbFR5cGUibQoe",
            "TWFya2V0U3ltYm9sc0Zyb21TeW1ib2xSZXF1ZXN0Eg4KBnN5bWJvbBgBIAEo",
            "CRI7CgpzeW1ib2xUeXBlGAIgASgOMicuY29tLnRoZWljZS5pdGRzLnByb3Rv",
            "Lk1hcmtldFN5bWJvbFR5cGUiXgoVTWFya2V0U3ltYm9sc1Jlc3BvbnNlEkUK",
            "CGVsZW1lbnRzGAEgAygLMjMuY29tLnRoZWljZS5pdGRzLnByb3RvLk1hcmtl",
            "dFN5bWJvbHNSZXNwb25zZUVsZW1lbnQioAIKHE1hcmtldFN5bWJvbHNSZXNw",
            "b25zZUVsZW1lbnQSEQoJZWxlbWVudElkGAEgASgFEkwKCmZyb21NYXJrZXQY",
            "AiABKAsyNi5jb20udGhlaWNlLml0ZHMucHJvdG8uTWFya2V0U3ltYm9sc0Zy",
            "b21NYXJrZXRSZXNwb25zZUgAEkwKCmZyb21TeW1ib2wYAyABKAsyNi5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uTWFya2V0U3ltYm9sc0Zyb21TeW1ib2xSZXNw",
            "b25zZUgAEkYKB2ZhaWx1cmUYBCABKAsyMy5jb20udGhlaWNlLml0ZHMucHJv",
            "dG8uTWFya2V0U3ltYm9sc1Jlc3BvbnNlRmFpbHVyZUgAQgkKB2NvbnRlbnQi",
            "bgofTWFya2V0U3ltYm9sc0Zyb21NYXJrZXRSZXNwb25zZRIOCgZzeW1ib2wY",
            "ASABKAkSOwoKc3ltYm9sVHlwZRgCIAEoDjInLmNvbS50aGVpY2UuaXRkcy5w",
            "cm90by5NYXJrZXRTeW1ib2xUeXBlIqYBCh9NYXJrZXRTeW1ib2xzRnJvbVN5",
            "bWJvbFJlc3BvbnNlEjMKCW1hcmtldEtleRgBIAEoCzIgLmNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5NYXJrZXRLZXkSOwoKc3ltYm9sVHlwZRgCIAEoDjInLmNv",
            "bS50aGVpY2UuaXRkcy5wcm90by5NYXJrZXRTeW1ib2xUeXBlEhEKCWFtYmln",
            "dW91cxgDIAEoCCJYChxNYXJrZXRTeW1ib2xzUmVzcG9uc2VGYWlsdXJlEjgK",
            "DGVycm9yTWVzc2FnZRgBIAEoCzIiLmNvbS50aGVpY2UuaXRkcy5wcm90by5U",
            "ZXh0TWVzc2FnZSKaAQoeRnVsbFByaXZhdGVPcmRlckFuZERlYWxSZXF1ZXN0",
            "EjkKCW9yZGVyS2V5cxgCIAMoCzImLmNvbS50aGVpY2UuaXRkcy5wcm90by5Q",
            "cml2YXRlT3JkZXJLZXkSNwoIZGVhbEtleXMYAyADKAsyJS5jb20udGhlaWNl",
            "Lml0ZHMucHJvdG8uUHJpdmF0ZURlYWxLZXlKBAgBEAIqUAoQTWFya2V0U3lt",
            "Ym9sVHlwZRISCg5TWU1CT0xfVU5LTk9XThAAEhMKD1NZTUJPTF9DT05UUkFD",
            "VBABEhMKD1NZTUJPTF9BQlNUUkFDVBACQh0KGWNvbS50aGVpY2UuaXRkcy5w",
            "cm90by5hcGlQAWIGcHJvdG8z"));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(rawDescriptor,
          new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.ApiCommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.CommonReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.ProductCurveReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataDefinitionsReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataPublicReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataAnalyticsReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.ReferenceDataDefinitionsReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.IceBlockTicketReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolType), }, null, new pbr::GeneratedClrTypeInfo[] {
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataInterestRequest), global::Com.Vellanex.Welsalio.Proto.MarketDataInterestRequest.Parser, new[]{ "UpdatedInterests", "DeletedInterestIds" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataInterest), global::Com.Vellanex.Welsalio.Proto.MarketDataInterest.Parser, new[]{ "ClientInterestId", "RequestMode", "Match", "Interest" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataMatchCriteria), global::Com.Vellanex.Welsalio.Proto.MarketDataMatchCriteria.Parser, new[]{ "ContractTypes", "Keys", "Curve", "ProductIds", "ProductHubPairIds", "ProductHubGroupIds", "UnderlyingIds" }, new[]{ "Type" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataInterestCriteria), global::Com.Vellanex.Welsalio.Proto.MarketDataInterestCriteria.Parser, new[]{ "Definition", "PublicOrder", "PublicDeal", "Stats", "PrivateOrder", "PrivateDeal", "Pricing", "HalfTrades" }, new[]{ "Type" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataKeys), global::Com.Vellanex.Welsalio.Proto.MarketDataKeys.Parser, new[]{ "MarketKeys", "InstrumentKeys" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketKeyList), global::Com.Vellanex.Welsalio.Proto.MarketKeyList.Parser, new[]{ "MarketKeys" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataMarketInterest), global::Com.Vellanex.Welsalio.Proto.MarketDataMarketInterest.Parser, new[]{ "Definition", "IdOnly", "Metadata" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataPublicOrderInterest), global::Com.Vellanex.Welsalio.Proto.MarketDataPublicOrderInterest.Parser, new[]{ "Depth", "Aggregated" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataPublicDealInterest), global::Com.Vellanex.Welsalio.Proto.MarketDataPublicDealInterest.Parser, new[]{ "MaxScreenCount", "MaxBlockCount", "IncludeSystemPricedScreen", "IncludeSystemPricedBlock" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataPublicStatisticsInterest), global::Com.Vellanex.Welsalio.Proto.MarketDataPublicStatisticsInterest.Parser, new[]{ "Price", "Volume", "OpenInterest", "Settlement", "AggregatedOptions" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateOrdersInterest), global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateOrdersInterest.Parser, new[]{ "Options" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateDealsInterest), global::Com.Vellanex.Welsalio.Proto.MarketDataPrivateDealsInterest.Parser, new[]{ "Options" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataPricingDataInterest), global::Com.Vellanex.Welsalio.Proto.MarketDataPricingDataInterest.Parser, null, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataHalfTradesInterest), global::Com.Vellanex.Welsalio.Proto.MarketDataHalfTradesInterest.Parser, null, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataOrders), global::Com.Vellanex.Welsalio.Proto.MarketDataOrders.Parser, new[]{ "PublicBooks", "PrivateOrders", "PrivateOrderDeletes", "PrivateOrderSummaries" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataDeals), global::Com.Vellanex.Welsalio.Proto.MarketDataDeals.Parser, new[]{ "MarketStats", "PublicDeals", "PublicDealChanges", "PrivateDeals", "PrivateDealChanges", "PrivateDealSummaries" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataHalfTrades), global::Com.Vellanex.Welsalio.Proto.MarketDataHalfTrades.Parser, new[]{ "HalfTrades" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataEvent), global::Com.Vellanex.Welsalio.Proto.MarketDataEvent.Parser, new[]{ "ClientRequestIds", "MarketDefs", "Orders", "Deals", "PricingData", "MarketMetas", "MarketIds", "HalfTrades" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataNotification), global::Com.Vellanex.Welsalio.Proto.MarketDataNotification.Parser, new[]{ "Snapshot", "Events" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataOnDemandRequest), global::Com.Vellanex.Welsalio.Proto.MarketDataOnDemandRequest.Parser, new[]{ "ClientRequestId", "Descriptions", "InstrumentRegistrations", "PnlValuation", "CostBasis", "MarketSymbols", "FullPrivateOrderAndDeal" }, new[]{ "Content" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDataOnDemandResponse), global::Com.Vellanex.Welsalio.Proto.MarketDataOnDemandResponse.Parser, new[]{ "ClientRequestId", "Descriptions", "InstrumentRegistrations", "PnlValuation", "CostBasis", "MarketSymbols" }, new[]{ "Content" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDescriptionRequest), global::Com.Vellanex.Welsalio.Proto.MarketDescriptionRequest.Parser, new[]{ "Keys", "LongDescription", "ParenthesisForNegatives", "ShortStripNames" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketDescriptionResponse), global::Com.Vellanex.Welsalio.Proto.MarketDescriptionResponse.Parser, new[]{ "Markets", "Instruments" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequest), global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequest.Parser, new[]{ "Elements" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationResponse), global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationResponse.Parser, new[]{ "Elements" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequestElement), global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequestElement.Parser, new[]{ "ElementId", "InstrumentKey", "Flags" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequestFlags), global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationRequestFlags.Parser, new[]{ "Create", "AllowOppositeStrategy", "NormalizeRatios", "BypassValidations" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationResponseElement), global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationResponseElement.Parser, new[]{ "ElementId", "MarketKey", "Flags" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationResponseFlags), global::Com.Vellanex.Welsalio.Proto.InstrumentRegistrationResponseFlags.Parser, new[]{ "OppositeStrategy", "NormalizedRatios" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolsRequest), global::Com.Vellanex.Welsalio.Proto.MarketSymbolsRequest.Parser, new[]{ "Elements" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolsRequestElement), global::Com.Vellanex.Welsalio.Proto.MarketSymbolsRequestElement.Parser, new[]{ "ElementId", "FromMarket", "FromSymbol" }, new[]{ "Content" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolsFromMarketRequest), global::Com.Vellanex.Welsalio.Proto.MarketSymbolsFromMarketRequest.Parser, new[]{ "InstrumentKey", "SymbolType" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolsFromSymbolRequest), global::Com.Vellanex.Welsalio.Proto.MarketSymbolsFromSymbolRequest.Parser, new[]{ "Symbol", "SymbolType" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolsResponse), global::Com.Vellanex.Welsalio.Proto.MarketSymbolsResponse.Parser, new[]{ "Elements" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolsResponseElement), global::Com.Vellanex.Welsalio.Proto.MarketSymbolsResponseElement.Parser, new[]{ "ElementId", "FromMarket", "FromSymbol", "Failure" }, new[]{ "Content" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolsFromMarketResponse), global::Com.Vellanex.Welsalio.Proto.MarketSymbolsFromMarketResponse.Parser, new[]{ "Symbol", "SymbolType" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolsFromSymbolResponse), global::Com.Vellanex.Welsalio.Proto.MarketSymbolsFromSymbolResponse.Parser, new[]{ "MarketKey", "SymbolType", "Ambiguous" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.MarketSymbolsResponseFailure), global::Com.Vellanex.Welsalio.Proto.MarketSymbolsResponseFailure.Parser, new[]{ "ErrorMessage" }, null, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.FullPrivateOrderAndDealRequest), global::Com.Vellanex.Welsalio.Proto.FullPrivateOrderAndDealRequest.Parser, new[]{ "OrderKeys", "DealKeys" }, null, null, null, null)
            }));
    }
    #endregion
  }
}

#endregion Designer generated code
