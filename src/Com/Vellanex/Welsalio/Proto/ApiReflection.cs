/*
 * Builds and exposes the Protobuf file descriptor that describes two envelope messages,
 * ClientMessage and ServerMessage, each holding a MessageId plus one payload chosen through a
 * oneof named Content. The static constructor decodes a Base64 serialized descriptor and links it
 * against the descriptors of seven other message files. It also registers each message's CLR type,
 * parser and property names, so Protobuf reflection can map descriptor fields onto C# properties.
 * Descriptor is read-only from outside and is assigned once, the first time the class is used.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>Holder for reflection information generated from api.proto</summary>
  public static partial class ApiReflection {

    #region Descriptor
    /// <summary>File descriptor for api.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this property first runs the static constructor, so callers get the fully built
      // descriptor; if that constructor threw, the access fails with a TypeInitializationException
      // instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only inside the static constructor and kept private, so no caller can replace the
    /// shared descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this once, before first use, and makes concurrent first accesses wait. Reading
    /// the seven dependency Descriptor properties below runs their static constructors first, so
    /// the imported files are built before this one.
    /// </summary>
    static ApiReflection() {
      // The fragments are joined into one Base64 string and decoded into the serialized descriptor
      // bytes. A malformed string throws FormatException here, and changed bytes would stop
      // matching the dependency list and type info passed below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CglhcGkucHJvdG8SFWNvbS50aGVpY2UuaXRkcy5wcm90bxoXc3RhbmRhcmRf",
            "bWVzc2FnZXMucHJvdG8aHXJlZmVyZW5jZV9kYXRhX21lc3NhZ2VzLnByb3Rv",
            "GhptYXJrZXRfZGF0YV9tZXNzYWdlcy5wcm90bxoedHJhZGVfZXhlY3V0aW9u",
            "X21lc3NhZ2VzLnByb3RvGhx0cmFkZV9zdXBwb3J0X21lc3NhZ2VzLnByb3Rv",
            "GhVtb2JpbGVfbWVzc2FnZXMucHJvdG8aGGljZV9ibG9ja19tZXNzYWdlcy5w",
            "cm90byLkBQoNQ2xpZW50TWVzc2FnZRIRCgltZXNzYWdlSWQYASABKAMSNQoJ",
            "aGVhcnRiZWF0GAIgASgLMiAuY29tLnRoZWljZS5pdGRzLnByb3RvLkhlYXJ0",
            "YmVhdEgAEkwKDXJlZmVyZW5jZURhdGEYECABKAsyMy5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uUmVmZXJlbmNlRGF0YUludGVyZXN0UmVxdWVzdEgAEkYKCm1h",
            "cmtldERhdGEYESABKAsyMC5jb20udGhlaWNlLml0ZHMucHJvdG8uTWFya2V0",
            "RGF0YUludGVyZXN0UmVxdWVzdEgAEjQKBWxvZ2luGBIgASgLMiMuY29tLnRo",
            "ZWljZS5pdGRzLnByb3RvLkxvZ2luUmVxdWVzdEgAEjYKBmxvZ291dBgTIAEo",
            "CzIkLmNvbS50aGVpY2UuaXRkcy5wcm90by5Mb2dvdXRSZXF1ZXN0SAASTgoS",
            "bWFya2V0RGF0YU9uRGVtYW5kGBQgASgLMjAuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLk1hcmtldERhdGFPbkRlbWFuZFJlcXVlc3RIABJCCgx0cmFkZVN1cHBv",
            "cnQYFSABKAsyKi5jb20udGhlaWNlLml0ZHMucHJvdG8uVHJhZGVTdXBwb3J0",
            "UmVxdWVzdEgAEjoKCGljZUJsb2NrGBYgASgLMiYuY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLkljZUJsb2NrUmVxdWVzdEgAEkYKDnRyYWRlRXhlY3V0aW9uGBcg",
            "ASgLMiwuY29tLnRoZWljZS5pdGRzLnByb3RvLlRyYWRlRXhlY3V0aW9uUmVx",
            "dWVzdEgAEmIKHG1vYmlsZURldmljZVZpc2liaWxpdHlDaGFuZ2UYGyABKAsy",
            "Oi5jb20udGhlaWNlLml0ZHMucHJvdG8uTW9iaWxlRGV2aWNlVmlzaWJpbGl0",
            "eUNoYW5nZVJlcXVlc3RIAEIJCgdjb250ZW50ItMGCg1TZXJ2ZXJNZXNzYWdl",
            "EhEKCW1lc3NhZ2VJZBgBIAEoAxJJCg1yZWZlcmVuY2VEYXRhGAIgASgLMjAu",
            "Y29tLnRoZWljZS5pdGRzLnByb3RvLlJlZmVyZW5jZURhdGFOb3RpZmljYXRp",
            "b25IABJDCgptYXJrZXREYXRhGAMgASgLMi0uY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLk1hcmtldERhdGFOb3RpZmljYXRpb25IABI1CgloZWFydGJlYXQYBCAB",
            "KAsyIC5jb20udGhlaWNlLml0ZHMucHJvdG8uSGVhcnRiZWF0SAASOQoLdXNl",
            "ck1lc3NhZ2UYECABKAsyIi5jb20udGhlaWNlLml0ZHMucHJvdG8uVXNlck1l",
            "c3NhZ2VIABI9Cg1sb2dpblJlc3BvbnNlGBEgASgLMiQuY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLkxvZ2luUmVzcG9uc2VIABJBCg9yZXF1ZXN0UmVzcG9uc2UY",
            "EiABKAsyJi5jb20udGhlaWNlLml0ZHMucHJvdG8uUmVxdWVzdFJlc3BvbnNl",
            "SAASSQoQY29ubmVjdGlvblN0YXR1cxgTIAEoCzItLmNvbS50aGVpY2UuaXRk",
            "cy5wcm90by5TZXJ2ZXJDb25uZWN0aW9uU3RhdHVzSAASOQoIc2h1dGRvd24Y",
            "FCABKAsyJS5jb20udGhlaWNlLml0ZHMucHJvdG8uU2VydmVyU2h1dGRvd25I",
            "ABJPChJtYXJrZXREYXRhT25EZW1hbmQYFSABKAsyMS5jb20udGhlaWNlLml0",
            "ZHMucHJvdG8uTWFya2V0RGF0YU9uRGVtYW5kUmVzcG9uc2VIABJDCgx0cmFk",
            "ZVN1cHBvcnQYFiABKAsyKy5jb20udGhlaWNlLml0ZHMucHJvdG8uVHJhZGVT",
            "dXBwb3J0UmVzcG9uc2VIABI7CghpY2VCbG9jaxgXIAEoCzInLmNvbS50aGVp",
            "Y2UuaXRkcy5wcm90by5JY2VCbG9ja1Jlc3BvbnNlSAASRwoOdHJhZGVFeGVj",
            "dXRpb24YGCABKAsyLS5jb20udGhlaWNlLml0ZHMucHJvdG8uVHJhZGVFeGVj",
            "dXRpb25SZXNwb25zZUgAQgkKB2NvbnRlbnRCHQoZY29tLnRoZWljZS5pdGRz",
            "LnByb3RvLmFwaVABYgZwcm90bzM="));
      // The dependency descriptors must match, in order, the imports recorded in the bytes, or the
      // runtime rejects them. Each property-name array is matched by position against its
      // message's fields. ClientMessage lists eleven names, MessageId followed by ten payload
      // cases, and ServerMessage lists thirteen. Each message declares the single oneof Content,
      // whose cases those payload properties belong to. The trailing nulls register no enums,
      // extensions or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.StandardMessagesReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.ReferenceDataMessagesReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MarketDataMessagesReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.TradeExecutionMessagesReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.TradeSupportMessagesReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.MobileMessagesReflection.Descriptor, global::Com.Vellanex.Welsalio.Proto.IceBlockMessagesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ClientMessage), global::Com.Vellanex.Welsalio.Proto.ClientMessage.Parser, new[]{ "MessageId", "Heartbeat", "ReferenceData", "MarketData", "Login", "Logout", "MarketDataOnDemand", "TradeSupport", "IceBlock", "TradeExecution", "MobileDeviceVisibilityChange" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ServerMessage), global::Com.Vellanex.Welsalio.Proto.ServerMessage.Parser, new[]{ "MessageId", "ReferenceData", "MarketData", "Heartbeat", "UserMessage", "LoginResponse", "RequestResponse", "ConnectionStatus", "Shutdown", "MarketDataOnDemand", "TradeSupport", "IceBlock", "TradeExecution" }, new[]{ "Content" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
