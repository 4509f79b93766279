/*
 * Holds the file descriptor for a set of session, login, heartbeat, request-status and
 * connection-status message types, built once in the static constructor. The serialized descriptor
 * is embedded as base64 text, decoded to bytes and linked to ApiCommonReflection's descriptor as
 * its single dependency. The constructor also registers the CLR types for two top-level enums and
 * thirteen messages. Message classes fetch their own descriptor by index into the resulting
 * message list, so the order of the registration entries must follow the order of messages in the
 * serialized data.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  /// <summary>Holder for reflection information generated from standard_messages.proto</summary>
  public static class StandardMessagesReflection {

    #region Descriptor
    /// <summary>File descriptor for standard_messages.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this property runs the static constructor on first use, so the descriptor is built
      // by the time any caller sees it.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once by the static constructor and not changed afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once, before the first access to the class. If decoding or descriptor
    /// building throws, type initialization fails, and every later access to Descriptor throws
    /// TypeInitializationException rather than retrying.
    /// </summary>
    static StandardMessagesReflection() {
      // The string pieces are concatenated in order into one base64 text and decoded into the
      // descriptor bytes. Any change to a single character either breaks decoding or yields a
      // descriptor that no longer matches the registered types, so the pieces must be kept exactly
      // as they are.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChdzdGFuZGFyZF9tZXNzYWdlcy5wcm90bxIVY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvGhBhcGlfY29tbW9uLnByb3RvIn4KCUhlYXJ0YmVhdBIyCgRwaW5nGAEg",
            "ASgLMiIuY29tLnRoZWljZS5pdGRzLnByb3RvLlBpbmdNZXNzYWdlSAASMgoE",
            "cG9uZxgCIAEoCzIiLmNvbS50aGVpY2UuaXRkcy5wcm90by5Qb25nTWVzc2Fn",
            "ZUgAQgkKB2NvbnRlbnQiHQoLUGluZ01lc3NhZ2USDgoGcGluZ0lkGAEgASgD",
            "Ij4KC1BvbmdNZXNzYWdlEg4KBnBpbmdJZBgBIAEoAxIfChdyZWNlaXZlZFRp",
            "bWVzdGFtcE1pbGxpcxgCIAEoAyK8AQoLVXNlck1lc3NhZ2USMwoHbWVzc2Fn",
            "ZRgBIAEoCzIiLmNvbS50aGVpY2UuaXRkcy5wcm90by5UZXh0TWVzc2FnZRI9",
            "CghzZXZlcml0eRgCIAEoDjIrLmNvbS50aGVpY2UuaXRkcy5wcm90by5Vc2Vy",
            "TWVzc2FnZS5TZXZlcml0eSI5CghTZXZlcml0eRILCgdVTktOT1dOEAASCAoE",
            "SU5GTxABEgsKB1dBUk5JTkcQAhIJCgVFUlJPUhADItIDCgxMb2dpblJlcXVl",
            "c3QSEQoJaWNlVXNlcklkGAEgASgJEhQKDHByb3RvVmVyc2lvbhgCIAEoCRIV",
            "Cg1jbGllbnRWZXJzaW9uGAMgASgJEkIKB2FwcFR5cGUYBCABKA4yMS5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uTG9naW5SZXF1ZXN0LkNsaWVudEFwcFR5cGUS",
            "SAoKZGV2aWNlVHlwZRgFIAEoDjI0LmNvbS50aGVpY2UuaXRkcy5wcm90by5M",
            "b2dpblJlcXVlc3QuQ2xpZW50RGV2aWNlVHlwZRIaChJ0cmFkaW5nU3lzdGVt",
            "TG9naW4YBiABKAgicgoNQ2xpZW50QXBwVHlwZRIUChBVTktOT1dOX0FQUF9U",
            "WVBFEAASCgoGV0VCSUNFEAESCgoGTU9CSUxFEAISDAoISUNFQkxPQ0sQAxIQ",
            "CgxOWVNFX0NPTk5FQ1QQBBIKCgZJQ0VfWEwQBRIHCgNJT0EQBiJkChBDbGll",
            "bnREZXZpY2VUeXBlEhcKE1VOS05PV05fREVWSUNFX1RZUEUQABIICgRJUEFE",
            "EAESCwoHQU5EUk9JRBACEgsKB0RFU0tUT1AQAxIHCgNXRUIQBBIKCgZJUEhP",
            "TkUQBSKJAwoNTG9naW5SZXNwb25zZRI7CgZzdGF0dXMYASABKA4yKy5jb20u",
            "dGhlaWNlLml0ZHMucHJvdG8uTG9naW5SZXNwb25zZS5TdGF0dXMSFgoOYXZh",
            "aWxhYmxlVXNlcnMYAiADKAkSGAoQbG9nQ29ycmVsYXRpb25JZBgDIAEoCSKI",
            "AgoGU3RhdHVzEhgKFExPR0lOX1NUQVRVU19VTktOT1dOEAASGQoVTE9HSU5f",
            "U1RBVFVTX0FDQ0VQVEVEEAESFwoTTE9HSU5fU1RBVFVTX0RFTklFRBACEiYK",
            "IkxPR0lOX1NUQVRVU19WRVJTSU9OX05PVF9TVVBQT1JURUQQAxIhCh1MT0dJ",
            "Tl9TVEFUVVNfTk9UX1BFUk1JU1NJT05FRBAEEhwKGExPR0lOX1NUQVRVU19T",
            "RUxFQ1RfVVNFUhAFEiEKHUxPR0lOX1NUQVRVU19JTlZBTElEX0FQUF9UWVBF",
            "EAYSJAogTE9HSU5fU1RBVFVTX0lOVkFMSURfREVWSUNFX1RZUEUQByIoCg1M",
            "b2dvdXRSZXF1ZXN0EhcKD3Rlcm1pbmF0aW9uQ29kZRgBIAEoBSLAAQoPUmVx",
            "dWVzdFJlc3BvbnNlEj8KC2NvcnJlbGF0aW9uGAEgASgLMiouY29tLnRoZWlj",
            "ZS5pdGRzLnByb3RvLlJlc3BvbnNlQ29ycmVsYXRpb24SMgoFc3RhdGUYAiAB",
            "KA4yIy5jb20udGhlaWNlLml0ZHMucHJvdG8uUmVxdWVzdFN0YXRlEjgKDGVy",
            "cm9yTWVzc2FnZRgDIAEoCzIiLmNvbS50aGVpY2UuaXRkcy5wcm90by5UZXh0",
            "TWVzc2FnZSL/AQoTUmVzcG9uc2VDb3JyZWxhdGlvbhITCgltZXNzYWdlSWQY",
            "ASABKANIABIhChdyZWZlcmVuY2VEYXRhSW50ZXJlc3RJZBgCIAEoA0gAEh4K",
            "FG1hcmtldERhdGFJbnRlcmVzdElkGAMgASgDSAASJQobbWFya2V0RGF0YU9u",
            "RGVtYW5kUmVxdWVzdElkGAQgASgDSAASIQoXdHJhZGluZ1N1cHBvcnRSZXF1",
            "ZXN0SWQYCCABKANIABIhChd0cmFkZUV4ZWN1dGlvblJlcXVlc3RJZBgJIAEo",
            "A0gAEhsKEWljZUJsb2NrUmVxdWVzdElkGGMgASgDSABCBgoEdHlwZSJUCg5T",
            "ZXJ2ZXJTaHV0ZG93bhIzCgdtZXNzYWdlGAEgASgLMiIuY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLlRleHRNZXNzYWdlEg0KBWVycm9yGAIgASgIImQKFlNlcnZl",
            "ckNvbm5lY3Rpb25TdGF0dXMSSgoMdHJhZGluZ1NpbG9zGAEgAygLMjQuY29t",
            "LnRoZWljZS5pdGRzLnByb3RvLlRyYWRpbmdTeXN0ZW1Db25uZWN0aW9uU3Rh",
            "dHVzIucCCh1UcmFkaW5nU3lzdGVtQ29ubmVjdGlvblN0YXR1cxI9Cgt0cmFk",
            "aW5nU2lsbxgBIAEoDjIoLmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkaW5n",
            "U3lzdGVtU2lsbxI6CgptYXJrZXREYXRhGAIgASgOMiYuY29tLnRoZWljZS5p",
            "dGRzLnByb3RvLkNvbm5lY3Rpb25TdGF0ZRI+Cg5wb3NpdGlvbktlZXBlchgD",
            "IAEoDjImLmNvbS50aGVpY2UuaXRkcy5wcm90by5Db25uZWN0aW9uU3RhdGUS",
            "PwoPdmFsdWF0aW9uRW5naW5lGAQgASgOMiYuY29tLnRoZWljZS5pdGRzLnBy",
            "b3RvLkNvbm5lY3Rpb25TdGF0ZRJKCg5leGVjdXRpb25TdGF0ZRgFIAEoCzIy",
            "LmNvbS50aGVpY2UuaXRkcy5wcm90by5UcmFkaW5nU3lzdGVtRXhlY3V0aW9u",
            "U3RhdGUigwEKG1RyYWRpbmdTeXN0ZW1FeGVjdXRpb25TdGF0ZRISCgppc0xv",
            "Z2dlZEluGAEgASgIEjoKDGVycm9yTWVzc2FnZRgCIAEoCzIiLmNvbS50aGVp",
            "Y2UuaXRkcy5wcm90by5UZXh0TWVzc2FnZUgAQhQKEm1heWJlX2Vycm9yTWVz",
            "c2FnZSp5CgxSZXF1ZXN0U3RhdGUSGQoVUkVRVUVTVF9TVEFURV9VTktOT1dO",
            "EAASFwoTUkVRVUVTVF9TVEFURV9FUlJPUhABEhgKFFJFUVVFU1RfU1RBVEVf",
            "UVVFVUVEEAISGwoXUkVRVUVTVF9TVEFURV9QUk9DRVNTRUQQAyqqAQoPQ29u",
            "bmVjdGlvblN0YXRlEhYKEkNPTk5FQ1RJT05fVU5LTk9XThAAEhUKEUNPTk5F",
            "Q1RJT05fQUNUSVZFEAESFwoTQ09OTkVDVElPTl9JTkFDVElWRRACEhQKEENP",
            "Tk5FQ1RJT05fRVJST1IQAxIdChlDT05ORUNUSU9OX05PX1BFUk1JU1NJT05T",
            "EAQSGgoWQ09OTkVDVElPTl9VTlNVUFBPUlRFRBAFQh0KGWNvbS50aGVpY2Uu",
            "aXRkcy5wcm90by5hcGlQAWIGcHJvdG8z"));
      // The dependency array lists ApiCommonReflection's descriptor, and reading it builds that
      // descriptor first. The outer type info registers RequestState and ConnectionState as
      // top-level enums, with null for extensions. Then one entry follows per message, in
      // descriptor order, each giving the CLR type, its parser, its property names in field order,
      // its oneof names and its nested enums. Heartbeat's Ping and Pong share the oneof Content,
      // and ResponseCorrelation's id fields share Type. Property names must match the C#
      // properties of each message class.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Com.Vellanex.Welsalio.Proto.ApiCommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Com.Vellanex.Welsalio.Proto.RequestState), typeof(global::Com.Vellanex.Welsalio.Proto.ConnectionState), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.Heartbeat), global::Com.Vellanex.Welsalio.Proto.Heartbeat.Parser, new[]{ "Ping", "Pong" }, new[]{ "Content" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PingMessage), global::Com.Vellanex.Welsalio.Proto.PingMessage.Parser, new[]{ "PingId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.PongMessage), global::Com.Vellanex.Welsalio.Proto.PongMessage.Parser, new[]{ "PingId", "ReceivedTimestampMillis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.UserMessage), global::Com.Vellanex.Welsalio.Proto.UserMessage.Parser, new[]{ "Message", "Severity" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.UserMessage.Types.Severity) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.LoginRequest), global::Com.Vellanex.Welsalio.Proto.LoginRequest.Parser, new[]{ "IceUserId", "ProtoVersion", "ClientVersion", "AppType", "DeviceType", "TradingSystemLogin" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.LoginRequest.Types.ClientAppType), typeof(global::Com.Vellanex.Welsalio.Proto.LoginRequest.Types.ClientDeviceType) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.LoginResponse), global::Com.Vellanex.Welsalio.Proto.LoginResponse.Parser, new[]{ "Status", "AvailableUsers", "LogCorrelationId" }, null, new[]{ typeof(global::Com.Vellanex.Welsalio.Proto.LoginResponse.Types.Status) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.LogoutRequest), global::Com.Vellanex.Welsalio.Proto.LogoutRequest.Parser, new[]{ "TerminationCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.RequestResponse), global::Com.Vellanex.Welsalio.Proto.RequestResponse.Parser, new[]{ "Correlation", "State", "ErrorMessage" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ResponseCorrelation), global::Com.Vellanex.Welsalio.Proto.ResponseCorrelation.Parser, new[]{ "MessageId", "ReferenceDataInterestId", "MarketDataInterestId", "MarketDataOnDemandRequestId", "TradingSupportRequestId", "TradeExecutionRequestId", "IceBlockRequestId" }, new[]{ "Type" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ServerShutdown), global::Com.Vellanex.Welsalio.Proto.ServerShutdown.Parser, new[]{ "Message", "Error" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.ServerConnectionStatus), global::Com.Vellanex.Welsalio.Proto.ServerConnectionStatus.Parser, new[]{ "TradingSilos" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TradingSystemConnectionStatus), global::Com.Vellanex.Welsalio.Proto.TradingSystemConnectionStatus.Parser, new[]{ "TradingSilo", "MarketData", "PositionKeeper", "ValuationEngine", "ExecutionState" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Com.Vellanex.Welsalio.Proto.TradingSystemExecutionState), global::Com.Vellanex.Welsalio.Proto.TradingSystemExecutionState.Parser, new[]{ "IsLoggedIn", "ErrorMessage" }, new[]{ "MaybeErrorMessage" }, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
