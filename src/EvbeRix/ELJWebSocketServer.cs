/*
 * Runs two local WebSocket servers, each on a port taken from its own range. The main server
 * answers a small JSON request protocol. The proxy server checks that each message is a JSON
 * object with a type and hands the raw text to the proxy client registered for that socket. Each
 * start call stops the previous server, picks the lowest free port in the range, and runs the
 * listen loop on a thread-pool task. On the main server a socket must log in before it may send
 * connection info or ask for the IP. Connection info is passed to the IP provider and recorded per
 * socket in the sender map, which an IP request then advances. The remote identity captured at
 * login lives in instance fields shared by all sockets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using static CU.Core.Branding;
using CU.ShMem;
using System.Security.Principal;
using ServerInfoConfigurations;
using System.Net.NetworkInformation;
using Ninja.WebSockets;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Threading;
using System.Text;

namespace EvbeRix
{
  public class ELJWebSocketServer
  {

    WSWebServer myWebServer;
    WSProxyWebServer myProxyWebServer;
    /// <summary>
    /// loginrequest sets these, and a later connectioninfo reads them. They are shared across all
    /// sockets, so the most recent login on any socket wins.
    /// </summary>
    string myRemoteEnvironment;
    string myRemoteSSOGlobalId;
    string myRemoteSSOEnvironment;
    LocalIPProvider myIPProvider;
    int myProxyPortFrom;
    int myProxyPortTo;
    /// <summary>
    /// Holds -1 while a port is being chosen or when none was free, and the chosen port otherwise.
    /// The matching properties expose these values.
    /// </summary>
    int myCurrentProxyPort;
    int myPortFrom;
    int myPortTo;
    int myCurrentPort;
    string[] mySubprotocols;

    /// <summary>
    /// Subscribes to the provider's disconnect event so authenticated clients can be told when the
    /// connection drops.
    /// </summary>
    public ELJWebSocketServer(LocalIPProvider ipProvider, int portFrom = 57300, int portTo = 57400, string[] subprotocols = null)
    {
      myIPProvider = ipProvider;
      myIPProvider.OnDisconnected += OnIPProviderDisconnected;
      myPortFrom = portFrom;
      myPortTo = portTo;
      // With no subprotocols given, a one-element list holding the literal string "null" is used.
      mySubprotocols = subprotocols ?? new string[] { "null" };
      if(myWebServer != null)
      {
        StartWebServer();
      }
    }

    /// <summary>
    /// Sets up only the proxy side. No IP provider is stored, and the proxy server is later built
    /// without one.
    /// </summary>
    public ELJWebSocketServer(int proxyPortFrom = 57200, int proxyPortTo = 57204, string[] subprotocols = null)
    {
      myProxyPortFrom = proxyPortFrom;
      myProxyPortTo = proxyPortTo;
      mySubprotocols = subprotocols ?? new string[] { "null" };
      if(myProxyWebServer != null)
      {
        StartProxyWebServer();
      }
    }

    /// <summary>
    /// Restarts the proxy on the new range only when a proxy server exists. Otherwise the range is
    /// just kept for the next StartProxyWebServer.
    /// </summary>
    public void SetProxyPorts(int proxyPortFrom, int proxyPortTo)
    {
      myProxyPortFrom = proxyPortFrom;
      myProxyPortTo = proxyPortTo;
      if(myProxyWebServer != null)
      {
        StartProxyWebServer();
      }
    }

    public bool IsWebServerRunning { get => myWebServer != null && myWebServer.IsRunning; }

    public bool IsProxyWebServerRunning { get => myProxyWebServer != null && myProxyWebServer.IsRunning; }

    /// <summary>
    /// The notification is moved onto a thread-pool task so the provider's callback returns at
    /// once.
    /// </summary>
    private void OnIPProviderDisconnected(string message)
    {
      Task.Run(() => { NotifyClientsDisconnected(message); });
    }

    /// <summary>
    /// Only sockets marked authenticated that also have a stored cancellation token get the
    /// DISCONNECT notification. A failure on one client is swallowed so the loop goes on to the
    /// others.
    /// </summary>
    private async void NotifyClientsDisconnected(string message)
    {
      if(myWebServer != null)
      {
        foreach(System.Net.WebSockets.WebSocket client in myWebServer.AuthenticatedClients.Keys)
        {
          try
          {
            if(myWebServer.AuthenticatedClients[client] && myWebServer.TokensBySocket.ContainsKey(client))
            {
              await SendMessageAsync(client, myWebServer.TokensBySocket[client], new JSONMessage("Notification", "OK", new JSONNotificationPayload() { type = "DISCONNECT", notification = message }));
            }
          }
          catch
          {
          }
        }
      }
    }

    public void StopWebServer()
    {
      if(myWebServer != null)
      {
        myWebServer.Dispose();
        myWebServer = null;
      }
    }

    public void StopProxyWebServer()
    {
      if(myProxyWebServer != null)
      {
        myProxyWebServer.Dispose();
        myProxyWebServer = null;
      }
    }

    /// <summary>
    /// Collects the in-range ports held by active TCP connections, TCP listeners and UDP listeners,
    /// then returns the lowest port not among them. It returns 0 when every port is taken. Example:
    /// with range 57200–57204 and 57200 and 57201 in use, it returns 57202.
    /// </summary>
    public static int GetAvailableListeningPort(int startingPort, int endingPort)
    {
      var portArray = new List<int>();
      IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
      var connections = properties.GetActiveTcpConnections();
      portArray.AddRange(from n in connections where n.LocalEndPoint.Port >= startingPort && n.LocalEndPoint.Port <= endingPort select n.LocalEndPoint.Port);
      var endPoints = properties.GetActiveTcpListeners();
      portArray.AddRange(from n in endPoints where n.Port >= startingPort && n.Port <= endingPort select n.Port);
      endPoints = properties.GetActiveUdpListeners();
      portArray.AddRange(from n in endPoints where n.Port >= startingPort && n.Port <= endingPort select n.Port);
      portArray.Sort();
      for(var i = startingPort; i <= endingPort; i++)
      {
        if(!portArray.Contains(i))
        {
          return i;
        }
      }
      return 0;
    }

    public void StartProxyWebServer()
    {
      StopProxyWebServer();
      // The port is reset before the search so a failed start leaves -1 rather than the old port.
      myCurrentProxyPort = -1;
      int port = GetAvailableListeningPort(myProxyPortFrom, myProxyPortTo);
      if(port == 0)
      {
        WSProxyWebServer.logger.error("Cannot find free proxy port in range " + myProxyPortFrom + "-" + myProxyPortTo, null);
        return;
      }
      myCurrentProxyPort = port;
      // Fire-and-forget: ListeningProxyPort already reports the chosen port before the listener is
      // actually bound.
      Task.Run(() => { return StartProxyWebServerTask(myCurrentProxyPort); });
    }

    public void StartWebServer()
    {
      StopWebServer();
      myCurrentPort = -1;
      int port = GetAvailableListeningPort(myPortFrom, myPortTo);
      if(port == 0)
      {
        WSWebServer.logger.error("Cannot find free port in range " + myPortFrom + "-" + myPortTo, null);
        return;
      }
      myCurrentPort = port;
      Task.Run(() => { return StartWebServerTask(myCurrentPort); });
    }

    public int ListeningPort { get => myCurrentPort; }

    public int ListeningProxyPort { get => myCurrentProxyPort; }

    /// <summary>
    /// Builds the main server with processMessage as its message handler and awaits Listen until
    /// the server stops. ObjectDisposedException is swallowed without logging, and every other
    /// exception is logged.
    /// </summary>
    private async Task StartWebServerTask(int port)
    {
      try
      {
        IList<string> subProtocols = mySubprotocols;
        myWebServer = new WSWebServer(new WebSocketServerFactory(), processMessage, myIPProvider, subProtocols);
        await myWebServer.Listen(port);
        WSWebServer.logger.info("WebServer stopped.");
      }
      catch (ObjectDisposedException)
      {
        
      }
      catch(Exception ex)
      {
        WSWebServer.logger.error(ex.ToString(), null);
      }
    }

    /// <summary>
    /// Same lifecycle as the main server, but it uses processProxyMessage and no IP provider, and
    /// it logs through the main server's logger.
    /// </summary>
    private async Task StartProxyWebServerTask(int port)
    {
      try
      {
        IList<string> subProtocols = mySubprotocols;
        myProxyWebServer = new WSProxyWebServer(new WebSocketServerFactory(), processProxyMessage, null, subProtocols);
        await myProxyWebServer.Listen(port);
        WSWebServer.logger.info("ProxyWebServer stopped.");
      }
      catch (ObjectDisposedException)
      {

      }
      catch (Exception ex)
      {
        WSWebServer.logger.error(ex.ToString(), null);
      }
    }

    /// <summary>
    /// Serializes the message with fastJSON and sends the UTF-8 bytes as one complete text frame,
    /// marked with endOfMessage true.
    /// </summary>
    private async Task SendMessageAsync(WebSocket wsocket, CancellationToken token, JSONMessage jmsg)
    {
      string smsg = fastJSON.JSON.Instance.ToJSON(jmsg, false);
      ArraySegment<byte> outgoingMessage = new ArraySegment<byte>(Encoding.UTF8.GetBytes(smsg));
      await wsocket.SendAsync(outgoingMessage, WebSocketMessageType.Text, true, token);
    }

    /// <summary>
    /// Validates the message, then dispatches on its type. Each validation failure sends an error
    /// reply and ends handling. Send failures are swallowed everywhere, so a broken socket never
    /// escapes this handler. The auth and sender dictionaries come from the server and are keyed by
    /// socket.
    /// </summary>
    private async Task processMessage(WebSocket wsocket, CancellationToken token, string message, Dictionary<WebSocket, bool> authClients, Dictionary<WebSocket, int> samlSenders, Dictionary<WebSocket, WSProxyClient> clients)
    {
      object oIncomingMessage = null;
      try
      {
        oIncomingMessage = fastJSON.JSON.Instance.Parse(message);
      }
      catch
      {
        try
        {
          await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = "Bad request json format" }));
        }
        catch
        {

        }
        return;
      }
      var jIncomingMessage = oIncomingMessage as Dictionary<string, object>;
      if(jIncomingMessage == null)
      {
        try
        {
          await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = "Bad request" }));
        }
        catch
        {

        }
        return;
      }

      if (!jIncomingMessage.ContainsKey("type"))
      {
        try
        {
          await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = "Missing request type" }));
        }
        catch
        {

        }
        return;
      }
      // Types match regardless of case: "LoginRequest" becomes "loginrequest".
      string type = jIncomingMessage["type"].ToString().ToLowerInvariant();
      // The payload is null when it is missing or is not a JSON object. Each case checks for that
      // before use.
      Dictionary<string, object> payload = (jIncomingMessage.ContainsKey("payload") ? jIncomingMessage["payload"] : null) as Dictionary<string, object>;
      switch (type)
      {
        case "localconnectioncheck":
          if (payload == null)
          {
            try
            {
              await SendMessageAsync(wsocket, token, new JSONMessage("LocalConnectionCheckResponse", "ERROR", new JSONErrorPayload() { error = "Missing payload" }));
            }
            catch
            {

            }
            break;
          }
          if(!payload.ContainsKey("app"))
          {
            try
            {
              await SendMessageAsync(wsocket, token, new JSONMessage("LocalConnectionCheckResponse", "ERROR", new JSONErrorPayload() { error = "Missing app name" }));
            }
            catch
            {

            }
            break;
          }
          // The app name is compared without regard to case.
          if (string.Compare(payload["app"].ToString(), "dordazo", true) != 0)
          {
            try
            {
              await SendMessageAsync(wsocket, token, new JSONMessage("LocalConnectionCheckResponse", "ERROR", new JSONErrorPayload() { error = "Unknown app name" }));
            }
            catch
            {

            }
            break;
          }
          try
          {
            // A successful check reports the operating-system user name of the process.
            await SendMessageAsync(wsocket, token, new JSONMessage("LocalConnectionCheckResponse", "OK", new JSONConnectionCheckResponsePayload() { app = "DORDAZO", username = Environment.UserName }));
          }
          catch
          {

          }
          break;
        case "loginrequest":
          if (payload == null)
          {
            try
            {
              await SendMessageAsync(wsocket, token, new JSONMessage("LoginResponse", "ERROR", new JSONErrorPayload() { error = "Missing payload" }));
            }
            catch
            {

            }
            break;
          }
          if (!payload.ContainsKey("app"))
          {
            try
            {
              await SendMessageAsync(wsocket, token, new JSONMessage("LoginResponse", "ERROR", new JSONErrorPayload() { error = "Missing app name" }));
            }
            catch
            {

            }
            break;
          }
          if (string.Compare(payload["app"].ToString(), "Connect", true) != 0)
          {
            try
            {
              await SendMessageAsync(wsocket, token, new JSONMessage("LoginResponse", "ERROR", new JSONErrorPayload() { error = "Unknown app name" }));
            }
            catch
            {

            }
            break;
          }
          // A login that carries ssoGlobalId takes the SSO path. Otherwise the older
          // user/webServer path below runs.
          if (payload.ContainsKey("ssoGlobalId"))
          {
            string currentSSOGlobalId = myIPProvider.GetSSOGlobalId();
            string currentSSOEndpoint = myIPProvider.GetSSOEndpoint();
            string currentSSOAppKey = myIPProvider.GetZephyrSSOAppKey();
            string currentSSOEnvironment = myIPProvider.GetLocalEnvironment();
            string ssoGlobalId = payload["ssoGlobalId"].ToString();
	          string ssoEndpoint = null;
	          string ssoAppKey = null;
	          string remoteUserEnvironment = null;
            if (payload.ContainsKey("ssoEnvironment"))
            {
	            // The endpoint is formed by putting an https scheme before the environment host
	            // the client sent.
	            ssoEndpoint = "https://" + payload["ssoEnvironment"].ToString();
            }
	          if (payload.ContainsKey("ssoAppKey"))
	          {
                ssoAppKey = payload["ssoAppKey"].ToString();
	          }
            if (payload.ContainsKey("environment"))
            {
                remoteUserEnvironment = payload["environment"].ToString();
            }
            // Missing or empty endpoint, app key and environment values fall back to fixed
            // defaults before any comparison.
            if (string.IsNullOrEmpty(ssoEndpoint))
            {
	            ssoEndpoint = "https://sso.vendor.example";
            }
	          if (string.IsNullOrEmpty(ssoAppKey))
	          {
                ssoAppKey = "YOUR_SSO_APP_KEY";
	          }
            if (string.IsNullOrEmpty(remoteUserEnvironment))
            {
                remoteUserEnvironment = "Default";
            }
            myRemoteSSOGlobalId = ssoGlobalId;
            myRemoteSSOEnvironment = null;
            // The first configured SSO environment whose URL matches the endpoint, ignoring case,
            // is used. With no match, "Default" is used and a warning is logged.
            foreach (string env in ServerInfoConfigurationManager.GetEnvironmentsForConnection("SSO"))
            {
              if (string.Compare(ServerInfoConfigurationManager.GetServerInfo("SSO", env).Url, ssoEndpoint, true) == 0)
              {
                myRemoteSSOEnvironment = env;
                break;
              }
            }
            if (myRemoteSSOEnvironment == null)
            {
              WSWebServer.logger.warn("Remote SSO environment not recognized");
              myRemoteSSOEnvironment = "Default";
            }
            // The environment the client sent is honored only for the UAT2 SSO environment. Any
            // other SSO environment name becomes the remote environment itself.
            if (myRemoteSSOEnvironment == "UAT2")
            {
                myRemoteEnvironment = remoteUserEnvironment;
            }
            else
            {
              myRemoteEnvironment = myRemoteSSOEnvironment;
            }
            WSWebServer.logger.info("Got remote SSO Environment " + myRemoteSSOEnvironment + ", remote Environment = " + myRemoteEnvironment);
            // The socket is marked authenticated before the reply, whether or not credentials turn
            // out to be needed.
            authClients[wsocket] = true;
            // Credentials are requested unless SSO is overridden or the local session already
            // matches. A match needs SSO connected, no alternate login, and the same global id
            // (ignoring case), endpoint, app key and environment. Example: with everything equal
            // except the case of the global id, the result is false.
            bool needConnectionInfo = !myIPProvider.OverrideSSO && ssoGlobalId != null && ssoEndpoint != null && ssoAppKey != null && (!myIPProvider.IsSSOConnected() || myIPProvider.IsAlternateLogin() || string.Compare(currentSSOGlobalId, ssoGlobalId, true) != 0 || currentSSOEndpoint != ssoEndpoint || currentSSOAppKey != ssoAppKey || currentSSOEnvironment != remoteUserEnvironment);
            try
            {
                    await SendMessageAsync(wsocket, token, new JSONMessage("LoginResponse", "OK", new JSONLoginResponsePayload() { app = "DORDAZO", needConnectionInfo = needConnectionInfo, acceptSSO = true, appVersion = Product.Version.MajorMinorRevision }));
            }
            catch
            {
            }
            break;
          }
          string currentUser = myIPProvider.GetUserName();
          string currentEnvironment = myIPProvider.GetSAMLEnvironment();
          string user = payload.ContainsKey("user") ? payload["user"].ToString() : null;
          string webServer = payload.ContainsKey("webServer") ? payload["webServer"].ToString() : null;
          // On this path the remote environment is the client's webServer value, which can be
          // null.
          myRemoteEnvironment = webServer;
          authClients[wsocket] = true;
          // SAML data is requested only when SSO is not overridden, both fields are present, and
          // the provider is disconnected or holds a different user or environment.
          bool doSAML = !myIPProvider.OverrideSSO && user != null && webServer != null && (!myIPProvider.IsConnected() || (currentUser != user || currentEnvironment != webServer));
          WSWebServer.logger.info("CW Login request, need connection info = " + doSAML);
          try
          {
            await SendMessageAsync(wsocket, token, new JSONMessage("LoginResponse", "OK", new JSONLoginResponsePayload() { app = "DORDAZO", user = currentUser, needConnectionInfo = doSAML, appVersion = Product.Version.MajorMinorRevision }));
          }
          catch
          {
          }
          break;
        case "connectioninfo":
          WSWebServer.logger.info("CW ConnectionInfo received");
          // connectioninfo from a socket that has not logged in is dropped without any reply.
          if (!authClients.ContainsKey(wsocket) || !authClients[wsocket])
          {
            WSWebServer.logger.info("Ignoring CW ConnectionInfo, not logged in");
            break;
          }
          if (payload == null)
          {
            try
            {
              await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = "Missing payload" }));
            }
            catch
            {

            }
            break;
          }
          // Either key is accepted. When both are present, ssoCredentials is used.
          if ((!payload.ContainsKey("ConnectionInfo")) && (!payload.ContainsKey("ssoCredentials")))
          {
            try
            {
              await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = "Missing ConnectionInfo" }));
            }
            catch
            {

            }
            break;
          }
          if (payload.ContainsKey("ssoCredentials"))
          {
            if(String.IsNullOrEmpty(payload["ssoCredentials"].ToString()))
            {
              string errorDesc = "Got empty credentials";
              WSWebServer.logger.warn("CW ConnectionInfo error: " + errorDesc);
              try
              {
                await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = errorDesc }));
              }
              catch
              {

              }
              break;
            }
            // The SSO id and environments recorded by the most recent login are sent along with
            // the credentials.
            myIPProvider.SetSSOConnectionInfo(myRemoteSSOGlobalId, myRemoteSSOEnvironment, payload["ssoCredentials"].ToString(), myRemoteEnvironment);
            // State 1 marks that this socket delivered connection info. An IP request later moves
            // it to 2.
            samlSenders[wsocket] = 1;
            WSWebServer.logger.info("CF ssoInfo processed");
            break;
          }
          string error = "ConnectionInfo is of wrong type";
          var connectionInfo = payload["ConnectionInfo"] as Dictionary<string, object>;
          if (connectionInfo != null)
          {
            // Only an exact, case-sensitive string "true" in success counts as success.
            if (connectionInfo.ContainsKey("success") && connectionInfo["success"].ToString() == "true")
            {
              if(myRemoteEnvironment != null)
              {
                // The environment from the login replaces any environment the client put in the
                // connection info.
                connectionInfo["environment"] = myRemoteEnvironment;
              }
              myIPProvider.SetSAMLConnectionInfo(connectionInfo);
              samlSenders[wsocket] = 1;
              WSWebServer.logger.info("CW ConnectionInfo processed");
              break;
            }
            else
            {
              error = "ConnectionInfo success != true";
            }
          }
          WSWebServer.logger.warn("CW ConnectionInfo error: " + error);
          try
          {
            await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = error }));
          }
          catch
          {

          }
          break;
        case "iprequest":
          if (!authClients.ContainsKey(wsocket) || !authClients[wsocket])
          {
            try
            {
              await SendMessageAsync(wsocket, token, new JSONMessage("IPResponse", "ERROR", new JSONErrorPayload() { error = "Not logged in" }));
            }
            catch
            {

            }
            break;
          }
          WSWebServer.logger.info("CW IP Request received, processing");
          string sLocalIP = myIPProvider.GetLocalIP();
          WSWebServer.logger.info("CW IP Request, returning " + sLocalIP);
          // Only state 1 moves to 2. Sockets that never sent connection info stay out of the map.
          if (samlSenders.ContainsKey(wsocket) && samlSenders[wsocket] == 1)
          {
            samlSenders[wsocket] = 2;
          }
          try
          {
            // A null local IP is sent as an empty string.
            await SendMessageAsync(wsocket, token, new JSONMessage("IPResponse", "OK", new JSONIPResponsePayload() { ip = sLocalIP == null ? "" : sLocalIP }));
          }
          catch
          {

          }
          break;
        // Unknown types are logged as errors and answered with an error reply.
        default:
          WSWebServer.logger.error("CW unknown request: " + type, null);
          try
          {
            await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = "Unknown request type" }));
          }
          catch
          {

          }
          break;
      }
    }

    /// <summary>
    /// Runs the same JSON and type checks as processMessage but does not look at the type's value.
    /// The original message text is forwarded unchanged to the proxy client registered for this
    /// socket. If the socket has no client, the message is dropped without a reply.
    /// </summary>
    private async Task processProxyMessage(WebSocket wsocket, CancellationToken token, string message, Dictionary<WebSocket, bool> authClients, Dictionary<WebSocket, int> samlSenders, Dictionary<WebSocket, WSProxyClient> clients)
    {
      object oIncomingMessage = null;
      try
      {
        oIncomingMessage = fastJSON.JSON.Instance.Parse(message);
      }
      catch
      {
        try
        {
          await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = "Bad request json format" }));
        }
        catch
        {

        }
        return;
      }
      var jIncomingMessage = oIncomingMessage as Dictionary<string, object>;
      if (jIncomingMessage == null)
      {
        try
        {
          await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = "Bad request" }));
        }
        catch
        {

        }
        return;
      }

      if (!jIncomingMessage.ContainsKey("type"))
      {
        try
        {
          await SendMessageAsync(wsocket, token, new JSONMessage("Error", "ERROR", new JSONErrorPayload() { error = "Missing request type" }));
        }
        catch
        {

        }
        return;
      }
      WSProxyClient proxyClient = clients.ContainsKey(wsocket) ? clients[wsocket] : null;
      if (proxyClient == null)
      {
        return;
      }
      proxyClient.SendMessage(message);
    }
  }
}
