/*
 * Keeps one WebSocket session to a market data server and exchanges Protobuf ClientMessage and
 * ServerMessage frames over it. Connect runs ConnectInternal on the thread pool, which opens the
 * socket with an SSO cookie, sends a login and waits up to 5 seconds for the login response. Once
 * the login is accepted, a receiver task reads frames and processMessage turns them into public
 * events, while the ConnectInternal task itself becomes the sender loop that drains mySendQueue.
 * The public Send methods only build and enqueue requests, so they do nothing on the wire until a
 * sender loop runs. Status changes are marshalled to the MessageQueuePoster thread, and
 * reconnection is driven by a 5 second one-shot timer and a 5 minute delayed-connect timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Collections.Generic;
using RenviRio;
using System.Net.WebSockets;
using System.IO;
using System.Timers;
using Google.Protobuf;
using System.Linq;
using EvdaTia;
using static CU.Core.Branding;
using DalleZo.Utility;
using CommonUtility;
using Timer = System.Timers.Timer;

namespace DORLABEX.WELSALIO.Data
{
  public class WELSALIOConnection : IConnectionStatus
  {
    /// <summary>
    /// Prepended to the enum name in ConnectionStatusString, so a Connected status reads "IT:
    /// Connected".
    /// </summary>
    public const String WELSALIO_CONNECTION_STATUS_PREFIX = "IT: ";
    public event ConnectionStatusChangedEvent ConnectionStatusChanged;
    /// <summary>
    /// Cookie name sent in the upgrade request as name=token, with the token taken from mySSOToken.
    /// </summary>
    private static String SSO_TOKEN_COOKIE_NAME = "iceSsoCookie";
    /// <summary>
    /// Chunk size in bytes of the buffer handleMessages allocates for each receive; longer messages
    /// are assembled from several chunks of this size.
    /// </summary>
    private static int BUFFER_SIZE = 10 * 1024;
    /// <summary>
    /// Copied into the public deal criteria of every market data interest that is built, together
    /// with myIncludeSystemPricedScreen.
    /// </summary>
    private bool myIncludeSystemPricedBlock;
    /// <summary>
    /// ConnectInternal increments myNumOfReconnections on entry and refuses to connect once it
    /// exceeds this value. Connect and StartReconnectTimer both reset the counter to 0.
    /// </summary>
    private const int MAX_NUM_OF_RECONNECTION = 5;
    private int myNumOfReconnections = 0;
    private Timer myReconnectTimer;
    private Timer myDelayedConnectTimer;
    /// <summary>
    /// Status and its text are written only by setConnectionStatus, which runs on the posting
    /// thread.
    /// </summary>
    private EConnectionStatus myConnectionStatus = EConnectionStatus.NotConnected;
    private String myConnectionStatusDescription = "Not Connected";
    private String myAddress;
    private String mySSOToken;
    private bool myIncludeSystemPricedScreen = true;
    /// <summary>
    /// Last market data state reported for each trading silo. The receiver thread writes it and the
    /// delayed-connect timer thread reads it, so every access locks the dictionary itself. It is
    /// cleared at each connect attempt.
    /// </summary>
    private Dictionary<TradingSystemSilo, ConnectionState> mySiloConnectionStates = new Dictionary<TradingSystemSilo, ConnectionState>();
    /// <summary>
    /// Outgoing messages in FIFO order. Any thread can add to it through sendMessage, and only the
    /// sender loop removes messages. Nothing clears it between sessions, so messages queued while
    /// disconnected go out after the next successful login.
    /// </summary>
    private ConcurrentQueue<ClientMessage> mySendQueue = new ConcurrentQueue<ClientMessage>();
   
    private static Logger logger = LoggerFactory.GetLogger(typeof(WELSALIOConnection));
    /// <summary>
    /// True from Connect until Disconnect or a non-transient login rejection. Reconnect timers are
    /// started only while it is true.
    /// </summary>
    private bool myShouldConnect = false;
    /// <summary>
    /// Set by Disconnect to end the sender loop, the receiver loop and the HandleMessages read
    /// loop. Connect clears it again.
    /// </summary>
    private bool myStopRunning = false;
    private ClientWebSocket myWebSocket;
    /// <summary>
    /// Token for the current session's sends and receives, created after each accepted login. When
    /// Disconnect cancels it, the receiver task can tell a deliberate stop from a dropped
    /// connection.
    /// </summary>
    private CancellationTokenSource myCancellationTokenSource;
    /// <summary>
    /// Volatile so that Disconnect, polling from another thread, sees each loop clear its flag on
    /// exit.
    /// </summary>
    private volatile bool mySenderRunning;
    private volatile bool myReceiverRunning;
    /// <summary>
    /// mySenderTask holds the ConnectInternal task. After login that task is the sender loop, so it
    /// completes only when the session ends.
    /// </summary>
    private Task myReceiverTask, mySenderTask;
    
    /// <summary>
    /// Both counters start at 1 and are advanced by getNextMessageID and getNextPingID when a
    /// message is built, not when it is sent.
    /// </summary>
    private int myNextMessageID = 1;
    private int myNextPingID = 1;

    /// <summary>
    /// Only stores the settings. No network activity happens until Connect.
    /// </summary>
    public WELSALIOConnection(String address, String ssoToken, Boolean includeSystemPrices, Boolean includeBlockSystemPrices)
    {
      myAddress = address;
      mySSOToken = ssoToken;
      myIncludeSystemPricedScreen = includeSystemPrices;
      myIncludeSystemPricedBlock = includeBlockSystemPrices;
    }

    /// <summary>
    /// Returns at once and does the connecting on a pool thread. If the connection is already up,
    /// it first calls Disconnect, which blocks for at least one second.
    /// </summary>
    public void Connect()
    {
      if (ConnectionStatus == EConnectionStatus.Connected)
      {
        logger.warn("Connect while already connected");
        Disconnect();
      }

      myShouldConnect = true;
      myNumOfReconnections = 0;
      myStopRunning = false;
      mySenderTask = Task.Run(() => ConnectInternal());
    }

    /// <summary>
    /// Returns false when an attempt is refused, the socket or login fails, or the login is
    /// rejected. Otherwise it serves as the sender loop for the whole session and returns true when
    /// that loop ends. Failures that are worth retrying schedule StartReconnectTimer instead of
    /// looping here.
    /// </summary>
    private async Task<bool> ConnectInternal()
    {
      try
      {
        logger.debug("Connect internal");

        // Example: after Connect resets the counter to 0, the first attempt makes it 1 and passes.
        // A sixth call without a reset makes it 6 and returns false.
        myNumOfReconnections++;

        if (myNumOfReconnections > MAX_NUM_OF_RECONNECTION)
          return false;

        if (!myShouldConnect)
          return false;

        setConnectionStatus(EConnectionStatus.Connecting, "Connecting");

        logger.info("Connecting to " + (myAddress ?? "<null>"));

        // The socket and messageBuffer are local until the login is accepted, so a failed attempt
        // disposes only its own socket and never touches myWebSocket.
        var ws = new ClientWebSocket();
        ArraySegment<Byte> messageBuffer = WebSocket.CreateClientBuffer(10240, 10240);

        ws.Options.SetRequestHeader("Cookie", SSO_TOKEN_COOKIE_NAME + '=' + mySSOToken);

        // A single 5000 ms budget covers the TCP and WebSocket handshake, the login send and the
        // wait for the response together.
        CancellationTokenSource loginTokenSource = new CancellationTokenSource();
        loginTokenSource.CancelAfter(5000);
        ClientWebSocket thisWebSocket = null;
        ServerMessage smlogin;

        mySenderRunning = false;
        myReceiverRunning = false;

        // Clearing the states makes the first ConnectionStatus message of the new session treat
        // every silo as new, which is the path in processMessage that reports Connected.
        lock (mySiloConnectionStates)
        {
          mySiloConnectionStates.Clear();
        }

        try
        {
          await ws.ConnectAsync(new Uri(myAddress), loginTokenSource.Token);

          await ws.SendAsync(new ArraySegment<Byte>(createLoginMessage().ToByteArray()), WebSocketMessageType.Binary, true, loginTokenSource.Token);
          // The first binary message after login must be the login response. If the budget runs
          // out or the server closes the socket, an empty array comes back; that is a transport
          // failure, handled below.
          var ldata = await HandleMessages(ws, messageBuffer, loginTokenSource.Token);
          if (ldata.Length == 0)
            throw new WebSocketException("No login response");

          // A malformed payload throws here and falls into the catch below, which schedules a
          // reconnect just like a transport error.
          smlogin = ServerMessage.Parser.ParseFrom(ldata);
        }
        catch (Exception e)
        {
          // Only WebSocketException gets its error codes logged. Any other exception goes straight
          // to the status update and the retry.
          if (e is WebSocketException wsException)
          {
            logger.error("Unable to connect to " + (myAddress ?? "<null>") + ": [" + wsException.ErrorCode + ", " + wsException.WebSocketErrorCode + "] " + wsException.Message);
            if (wsException.InnerException != null)
              logger.error("Inner exception: " + wsException.InnerException.Message);
          }

          setConnectionStatus(EConnectionStatus.NotConnected, "Error in establishing connection");
          if (myShouldConnect)
            StartReconnectTimer();

          ws.Dispose();
          return false;
        }
        finally
        {
          loginTokenSource.Dispose();
        }

        // A wrong first message type sets NotConnected but starts no timer and leaves
        // myShouldConnect true, so nothing retries until Connect is called again.
        if (smlogin.ContentCase != ServerMessage.ContentOneofCase.LoginResponse)
        {
          logger.error("Received message of type " + smlogin.ContentCase + " instead of LoginResponse");
          setConnectionStatus(EConnectionStatus.NotConnected, "Received wrong message type " + smlogin.ContentCase.ToString());
          ws.Dispose();
          return false;
        }

        if (smlogin.LoginResponse.Status != LoginResponse.Types.Status.LoginStatusAccepted)
        {
          logger.warn("Received login response " + smlogin.LoginResponse.Status.ToString());
          setConnectionStatus(EConnectionStatus.NotConnected, "Error in login response: " + smlogin.LoginResponse.Status.ToString());

          // Only a transient rejection is retried. Any other status clears myShouldConnect, which
          // also stops later timers from reconnecting.
          if (smlogin.LoginResponse.Status == LoginResponse.Types.Status.LoginStatusFailedTransient)
            StartReconnectTimer();
          else
            myShouldConnect = false;

          ws.Dispose();
          return false;
        }

        logger.info("Received Log correlation ID " + smlogin.LoginResponse.LogCorrelationId);
        // The receiver lambda and the sender loop both use the local thisWebSocket, so they keep
        // working on this session's socket even after Disconnect sets myWebSocket to null.
        thisWebSocket = ws;
        myWebSocket = ws;
        myCancellationTokenSource = new CancellationTokenSource();

        // The receiver loop handles one whole message per iteration until the socket leaves the
        // Open state or myStopRunning is set. It then reports NotConnected and schedules a
        // reconnect only if the stop was not requested through the cancellation token.
        myReceiverTask = Task.Factory.StartNew(() =>
        {
          myReceiverRunning = true;

          while (thisWebSocket.State == WebSocketState.Open && !myStopRunning)
          {
            try
            {
              // handleMessages blocks on Task.Result, so receive failures arrive wrapped in
              // AggregateException. Catching it ends the loop instead of letting the task fault.
              handleMessages(thisWebSocket);
            }
            catch (AggregateException ae)
            {
              logger.info("Exception in receiver task: " + ae.Message);
              break;
            }
          }

          setConnectionStatus(EConnectionStatus.NotConnected, "Disconnected");

          // Disconnect clears myShouldConnect and cancels the token, so either check is enough to
          // suppress a reconnect after a deliberate disconnect.
          if (myShouldConnect && !myCancellationTokenSource.IsCancellationRequested)
          {
            logger.warn("Disconnected, attempting to reconnect in 5 seconds");
            StartReconnectTimer();
          }

          logger.info("Exiting receiver task");

          myReceiverRunning = false;
        });

        mySenderRunning = true;

        try
        {
          ClientMessage msg;
          // The queue is polled every 10 ms. Each send is awaited with Wait before the next
          // message is taken, so frames go out in queue order with at most one send outstanding on
          // the socket.
          while (thisWebSocket.State == WebSocketState.Open && !myStopRunning)
          {
            while (mySendQueue.TryDequeue(out msg) && !myStopRunning)
            {
              logger.trace("Sending " + msg.ToString());
              thisWebSocket.SendAsync(new ArraySegment<Byte>(msg.ToByteArray()), WebSocketMessageType.Binary, true, myCancellationTokenSource.Token).Wait();
            }
            System.Threading.Thread.Sleep(10);
          }
        }
        catch (Exception e)
        {
          // A cancelled or failed send ends the loop, for example after Disconnect cancels the
          // token mid-send. Any messages still queued stay in mySendQueue.
          logger.warn("Exception in sender task: " + e.ToString());
        }
        finally
        {
          mySenderRunning = false;
          logger.info("Exiting sender task");
        }
      }
      catch (Exception e)
      {
        // Catches failures outside the login block, such as a failure to start the receiver task,
        // so the pool task never ends faulted.
        logger.error("Unexpected exception in ConnectInternal: " + e.ToString());
        return false;
      }
      return true;
    }

    /// <summary>
    /// Runs each time the status becomes Connected, either right away or through the delayed timer.
    /// It queues the block type-definitions request and then the market type access request.
    /// </summary>
    private void requestAfterConnecting()
    {
      SendIceBlockMessage();
      SendMarketTypeAccessRequestMessage();
    }

    /// <summary>
    /// Only enqueues the message. Its MessageId was already fixed when the builder ran, so IDs
    /// follow build order.
    /// </summary>
    private void sendMessage(ClientMessage msg)
    {
      mySendQueue.Enqueue(msg);
    }

    /// <summary>
    /// Requests a snapshot followed by live updates for the given markets under interestId.
    /// </summary>
    public void SendSubscribeMessage(IEnumerable<Int32> marketIds, Int64 interestId)
    {
      sendMessage(createMarketDataRealtimeRequestMessage(marketIds, interestId));
    }

    /// <summary>
    /// Same interest criteria as a subscribe, but in SubscriptionOnly mode, so the server is asked
    /// for updates without a fresh snapshot.
    /// </summary>
    public void SendModifySubscriptionMessage(IEnumerable<Int32> marketIds, Int64 interestId)
    {
      sendMessage(createMarketDataRealtimeOnlyRequestMessage(marketIds, interestId));
    }

    /// <summary>
    /// Builds exactly the same snapshot-and-subscription request as SendSubscribeMessage.
    /// </summary>
    public void SendModifyAfterErrorSubscriptionMessage(IEnumerable<Int32> marketIds, Int64 interestId)
    {
      sendMessage(createMarketDataRealtimeRequestMessage(marketIds, interestId));
    }

    /// <summary>
    /// The server identifies the interest to remove by interestId alone. The market list is not
    /// sent again.
    /// </summary>
    public void SendUnsubscribeMessage(Int64 interestId)
    {
      sendMessage(createMarketDataUnsubscribeMessage(interestId));
    }

    /// <summary>
    /// rqId comes back as the ClientRequestId passed to ProcessMarketSymbols, which lets callers
    /// match answers to requests.
    /// </summary>
    public void SendMappingRequestMessage(IEnumerable<String> webIceSymbols, long rqId)
    {
      sendMessage(createMarketSymbolRequestMessage(webIceSymbols, rqId));
    }

    /// <summary>
    /// Snapshot-only request for product, hub and strip definitions of the given product IDs.
    /// </summary>
    public void SendReferenceDataMessage(IEnumerable<Int32> productIds, Int64 interestId)
    {
      sendMessage(createReferenceDataSnapshotRequestMessage(productIds, interestId));
    }

    public void SendIceBlockMessage()
    {
      sendMessage(createIceBlockRequestMessage());
    }

    public void SendMarketTypeAccessRequestMessage()
    {
      sendMessage(createMarketTypeAccessRequestMessage());
    }

    /// <summary>
    /// Parses one binary message and routes it by content case. Any exception, including one thrown
    /// by an event handler, is caught and logged as a parse failure, so a single bad message never
    /// ends the receiver loop.
    /// </summary>
    private void processMessage(byte[] rmsg)
    {
      if (rmsg.Length == 0)
        return;

      try
      {
        ServerMessage rcvmsg = ServerMessage.Parser.ParseFrom(rmsg);

        // Heartbeats are kept out of the trace log because they arrive routinely.
        if (rcvmsg.ContentCase != ServerMessage.ContentOneofCase.Heartbeat)
          logger.trace("Received " + rcvmsg.ToString());

        switch (rcvmsg.ContentCase)
        {
          // Compares each silo's new market data state with its stored one. onceActive records an
          // Active to Inactive change, and onceInactive an Inactive to Active change. bothActive
          // is set when a silo seen for the first time is Active, or when all silos are Active
          // again after a recovery. Example: the first message reports silos A and B both Active,
          // so both are new and the status becomes Connected. Later A goes Inactive, which sets
          // onceActive and the status becomes NotConnected. When A returns, every silo is Active,
          // which starts the delayed-connect timer.
          case ServerMessage.ContentOneofCase.ConnectionStatus:

            Boolean onceActive = false;
            Boolean onceInactive = false;
            Boolean bothActive = false;

            logger.debug("Connected to silos:");

            lock (mySiloConnectionStates)
            {
              foreach (var siloStatus in rcvmsg.ConnectionStatus.TradingSilos)
              {
                logger.debug("Silo: " + siloStatus.TradingSilo.ToString() + " Market data: " + siloStatus.MarketData.ToString() + " Valuation Engine: " + siloStatus.ValuationEngine.ToString());

                if (mySiloConnectionStates.ContainsKey(siloStatus.TradingSilo))
                {
                  if (mySiloConnectionStates[siloStatus.TradingSilo] == ConnectionState.ConnectionActive &&
                      siloStatus.MarketData == ConnectionState.ConnectionInactive)
                  {
                    onceActive = true;
                  }
                  else if (mySiloConnectionStates[siloStatus.TradingSilo] == ConnectionState.ConnectionInactive &&
                           siloStatus.MarketData == ConnectionState.ConnectionActive)
                  {
                    onceInactive = true;
                  }
                }
                else
                {
                  if (siloStatus.MarketData == ConnectionState.ConnectionActive)
                    bothActive = true;
                }

                // The stored state is updated even for the first report of a silo, so the next
                // message compares against it.
                mySiloConnectionStates[siloStatus.TradingSilo] = siloStatus.MarketData;
              }

              if (onceInactive)
              {
                // The all-active check runs only after a recovery, under the same lock as the
                // updates.
                if (mySiloConnectionStates.Values.All(s => s == ConnectionState.ConnectionActive))
                {
                  logger.info("All silos are active.");
                  bothActive = true;
                }
              }
            }

            // A silo that went down takes priority over any recovery in the same message. Only the
            // status changes; the socket stays open and messages keep flowing.
            if (onceActive)
            {
              logger.info("A silo became inactive, disconnecting.");
              setConnectionStatus(EConnectionStatus.NotConnected, "Market data inactive");
            }
            else if (bothActive)
            {
              // After a recovery the status is not set to Connected directly. The 5 minute timer
              // re-checks the silos first.
              if (onceInactive)
              {
                logger.info("A silo became active.");
                StartDelayedConnectTimer();
              }
              else
              {
                logger.info("Connected.");
                setConnectionStatus(EConnectionStatus.Connected, "Connected");
                requestAfterConnecting();
              }
            }

            break;

          // A ping is answered by queuing a pong with the same ping ID. An incoming pong is only
          // logged.
          case ServerMessage.ContentOneofCase.Heartbeat:
            if (rcvmsg.Heartbeat.ContentCase == Heartbeat.ContentOneofCase.Ping)
              sendHeartbeatResponse(rcvmsg.Heartbeat);
            else
              logger.debug("Received Heartbeat response with ID " + rcvmsg.Heartbeat.Pong.PingId);
            break;

          case ServerMessage.ContentOneofCase.RequestResponse:
            processRequestResponse(rcvmsg.RequestResponse);
            break;

          case ServerMessage.ContentOneofCase.MarketDataOnDemand:
            processMarketDataOnDemandResponse(rcvmsg.MarketDataOnDemand);
            break;

          case ServerMessage.ContentOneofCase.MarketData:
            processMarketData(rcvmsg.MarketData);
            break;

          case ServerMessage.ContentOneofCase.ReferenceData:
            processReferenceData(rcvmsg.ReferenceData);
            break;

          case ServerMessage.ContentOneofCase.IceBlock:
            processIceBlock(rcvmsg.IceBlock);
            break;

          case ServerMessage.ContentOneofCase.TradeSupport:
            processTradeSupport(rcvmsg.TradeSupport);
            break;

          // Content cases without a handler are ignored.
          default:
            break;
        }
      }
      catch (Exception e)
      {
        logger.error("Failed to parse message: " + e);
      }
    }

    /// <summary>
    /// Allocates a new BUFFER_SIZE buffer on every call. An empty result, meaning close,
    /// cancellation or stop, is not passed to processMessage.
    /// </summary>
    private void handleMessages(ClientWebSocket socket)
    {
      var buffer = new ArraySegment<byte>(new byte[BUFFER_SIZE]);
      byte[] data;

      if ((data = HandleMessages(socket, buffer, myCancellationTokenSource.Token).Result).Length != 0)
        processMessage(data);
    }

    /// <summary>
    /// Reads frames into a MemoryStream until EndOfMessage, then returns a binary message whole. A
    /// text message is discarded and the read continues. A close frame is answered with CloseAsync.
    /// Every other exit returns an empty array, so callers treat zero length as no message.
    /// WebSocketException is not caught here and reaches the caller.
    /// </summary>
    private async Task<byte[]> HandleMessages(ClientWebSocket ws, ArraySegment<byte> buffer, CancellationToken cToken)
    {
      try
      {
        using (MemoryStream ms = new MemoryStream())
        {
          while (ws.State == WebSocketState.Open && !myStopRunning && !cToken.IsCancellationRequested)
          {
            WebSocketReceiveResult result;

            do
            {
              result = await ws.ReceiveAsync(buffer, cToken);
              // Only result.Count bytes from the start of the buffer are copied, so the same
              // buffer is reused for every chunk.
              ms.Write(buffer.Array, buffer.Offset, result.Count);
            }
            while (!result.EndOfMessage);

            //if loop ends, we are sure that EndOfMessage to true and the message has been fully received
            if (result.MessageType == WebSocketMessageType.Close)
            {
              await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, null, cToken);
              return new byte[0];
            }
            else if (result.MessageType == WebSocketMessageType.Binary)
            {
              return ms.ToArray();
            }
            else
            {
              // Drops the buffered text message so the next message starts in an empty stream.
              ms.SetLength(0);
            }
          }
        }
      }
      catch (InvalidOperationException e)
      {
        logger.error("[HM] Tried to receive message while already reading one: " + e.Message);
      }
      catch (OperationCanceledException)
      {
        logger.info("[HM] Receiver task canceled.");
      }

      return new byte[0];
    }

    /// <summary>
    /// Builds the login request sent first on every new socket. Like every other builder, it takes
    /// the next message ID.
    /// </summary>
    private ClientMessage createLoginMessage()
    {
      ClientMessage m = new ClientMessage();
      LoginRequest r = new LoginRequest();

      r.IceUserId = "";
      r.AppType = LoginRequest.Types.ClientAppType.Webice;
      r.ClientVersion = Product.Version.Full;
      r.ProtoVersion = "5.5.0";
      r.DeviceType = LoginRequest.Types.ClientDeviceType.Desktop;
      r.TradingSystemLogin = false;

      m.MessageId = getNextMessageID();
      m.Login = r;

      return m;
    }

    /// <summary>
    /// Queued by Disconnect only when the status is Connected, with termination code 0.
    /// </summary>
    private ClientMessage createLogoutMessage()
    {
      ClientMessage m = new ClientMessage();
      LogoutRequest r = new LogoutRequest();

      r.TerminationCode = 0;

      m.MessageId = getNextMessageID();
      m.Logout = r;

      return m;
    }

    /// <summary>
    /// Uses its own ping counter, separate from the message ID counter, so ping IDs run 1, 2, 3
    /// regardless of other traffic.
    /// </summary>
    private ClientMessage createHeartbeatRequestMessage()
    {
      ClientMessage m = new ClientMessage();
      Heartbeat h = new Heartbeat();

      h.Ping = new PingMessage();
      h.Ping.PingId = getNextPingID();

      m.MessageId = getNextMessageID();
      m.Heartbeat = h;

      return m;
    }

    /// <summary>
    /// Echoes the ping ID from the server's ping so the server can match the pong.
    /// </summary>
    private ClientMessage createHeartbeatResponsetMessage(long pingID)
    {
      ClientMessage m = new ClientMessage();
      Heartbeat h = new Heartbeat();

      h.Pong = new PongMessage();
      h.Pong.PingId = pingID;

      m.MessageId = getNextMessageID();
      m.Heartbeat = h;

      return m;
    }

    /// <summary>
    /// Elements are numbered from 1 in enumeration order. For example, ["A", "B"] produces element
    /// 1 for "A" and element 2 for "B", both as contract symbols. reqId travels as the on-demand
    /// ClientRequestId.
    /// </summary>
    private ClientMessage createMarketSymbolRequestMessage(IEnumerable<String> symbols, long reqId)
    {
      var msg = new ClientMessage();

      var msreq = new MarketSymbolsRequest();
      var i = 1;

      foreach (var s in symbols)
      {
        var e = new MarketSymbolsRequestElement();

        e.ElementId = i++;
        e.FromSymbol = new MarketSymbolsFromSymbolRequest();
        e.FromSymbol.Symbol = s;
        e.FromSymbol.SymbolType = MarketSymbolType.SymbolContract;

        msreq.Elements.Add(e);
      }

      msg.MessageId = getNextMessageID();
      var mdreq = new MarketDataOnDemandRequest();
      mdreq.ClientRequestId = reqId;
      mdreq.MarketSymbols = msreq;
      msg.MarketDataOnDemand = mdreq;

      return msg;
    }

    /// <summary>
    /// Same criteria as the realtime builders, but in SnapshotOnly mode, so the server sends one
    /// snapshot and no updates.
    /// </summary>
    private ClientMessage createMarketDataSnapshotRequestMessage(IEnumerable<Int32> marketKeys, Int64 interestId)
    {
      ClientMessage msg = new ClientMessage();

      MarketDataInterest mdint = new MarketDataInterest();
      mdint.ClientInterestId = interestId;
      mdint.RequestMode = RequestMode.SnapshotOnly;

      mdint.Match = new MarketDataMatchCriteria();
      mdint.Match.Keys = new MarketKeyList();

      foreach (var mkey in marketKeys)
      {
        MarketKey m = new MarketKey();
        m.Id = mkey;
        mdint.Match.Keys.MarketKeys.Add(m);
      }

      // Six criteria are added to each market interest: public deals capped at one screen and one
      // block, private deals, top-of-book aggregated public orders, statistics, and the market
      // definition with metadata.
      var pdealinter = new MarketDataInterestCriteria();
      pdealinter.PublicDeal = new MarketDataPublicDealInterest();
      pdealinter.PublicDeal.MaxScreenCount = 1;
      pdealinter.PublicDeal.MaxBlockCount = 1;
      pdealinter.PublicDeal.IncludeSystemPricedBlock = myIncludeSystemPricedBlock;
      pdealinter.PublicDeal.IncludeSystemPricedScreen = myIncludeSystemPricedScreen;
      mdint.Interest.Add(pdealinter);

      var privdealinter = new MarketDataInterestCriteria();
      privdealinter.PrivateDeal = new MarketDataPrivateDealsInterest();
      privdealinter.PrivateDeal.Options = new PrivateOrderAndDealCommonInterestOptions();
      privdealinter.PrivateDeal.Options.IncludeCompany = false;
      privdealinter.PrivateDeal.Options.IncludeHistorical = false;
      privdealinter.PrivateDeal.Options.AllowPartialPayloads = true;
      // AllowPartialPayloads is true with a threshold count of 0, and the private order options
      // below use the same values.
      privdealinter.PrivateDeal.Options.PartialPayloadThresholdCount = 0;
      mdint.Interest.Add(privdealinter);

      var pordinter = new MarketDataInterestCriteria();
      pordinter.PublicOrder = new MarketDataPublicOrderInterest();
      pordinter.PublicOrder.Depth = 1;
      pordinter.PublicOrder.Aggregated = true;
      mdint.Interest.Add(pordinter);

      var privordinter = new MarketDataInterestCriteria();
      privordinter.PrivateOrder = new MarketDataPrivateOrdersInterest();
      privordinter.PrivateOrder.Options = new PrivateOrderAndDealCommonInterestOptions();
      privordinter.PrivateOrder.Options.IncludeCompany = false;
      privordinter.PrivateOrder.Options.IncludeHistorical = false;
      privordinter.PrivateOrder.Options.AllowPartialPayloads = true;
      privordinter.PrivateOrder.Options.PartialPayloadThresholdCount = 0;
      mdint.Interest.Add(privordinter);

      var statinter = new MarketDataInterestCriteria();
      statinter.Stats = new MarketDataPublicStatisticsInterest();
      statinter.Stats.Price = true;
      statinter.Stats.Volume = true;
      statinter.Stats.OpenInterest = true;
      statinter.Stats.Settlement = true;
      statinter.Stats.AggregatedOptions = true;
      mdint.Interest.Add(statinter);

      var marketinterest = new MarketDataInterestCriteria();
      marketinterest.Definition = new MarketDataMarketInterest();
      marketinterest.Definition.Definition = true;
      marketinterest.Definition.Metadata = true;
      mdint.Interest.Add(marketinterest);

      msg.MarketData = new MarketDataInterestRequest();
      msg.MarketData.UpdatedInterests.Add(mdint);

      msg.MessageId = getNextMessageID();

      return msg;
    }

    /// <summary>
    /// Same six criteria as the snapshot builder, in SnapshotAndSubscription mode.
    /// </summary>
    private ClientMessage createMarketDataRealtimeRequestMessage(IEnumerable<Int32> marketKeys, Int64 interestId)
    {
      ClientMessage msg = new ClientMessage();

      MarketDataInterest mdint = new MarketDataInterest();
      mdint.ClientInterestId = interestId;
      mdint.RequestMode = RequestMode.SnapshotAndSubscription;

      mdint.Match = new MarketDataMatchCriteria();
      mdint.Match.Keys = new MarketKeyList();

      foreach (var mkey in marketKeys)
      {
        MarketKey m = new MarketKey();
        m.Id = mkey;
        mdint.Match.Keys.MarketKeys.Add(m);
      }

      var pdealinter = new MarketDataInterestCriteria();
      pdealinter.PublicDeal = new MarketDataPublicDealInterest();
      pdealinter.PublicDeal.MaxScreenCount = 1;
      pdealinter.PublicDeal.MaxBlockCount = 1;
      pdealinter.PublicDeal.IncludeSystemPricedBlock = myIncludeSystemPricedBlock;
      pdealinter.PublicDeal.IncludeSystemPricedScreen = myIncludeSystemPricedScreen;
      mdint.Interest.Add(pdealinter);

      var privdealinter = new MarketDataInterestCriteria();
      privdealinter.PrivateDeal = new MarketDataPrivateDealsInterest();
      privdealinter.PrivateDeal.Options = new PrivateOrderAndDealCommonInterestOptions();
      privdealinter.PrivateDeal.Options.IncludeCompany = false;
      privdealinter.PrivateDeal.Options.IncludeHistorical = false;
      privdealinter.PrivateDeal.Options.AllowPartialPayloads = true;
      privdealinter.PrivateDeal.Options.PartialPayloadThresholdCount = 0;
      mdint.Interest.Add(privdealinter);

      var pordinter = new MarketDataInterestCriteria();
      pordinter.PublicOrder = new MarketDataPublicOrderInterest();
      pordinter.PublicOrder.Depth = 1;
      pordinter.PublicOrder.Aggregated = true;
      mdint.Interest.Add(pordinter);

      var privordinter = new MarketDataInterestCriteria();
      privordinter.PrivateOrder = new MarketDataPrivateOrdersInterest();
      privordinter.PrivateOrder.Options = new PrivateOrderAndDealCommonInterestOptions();
      privordinter.PrivateOrder.Options.IncludeCompany = false;
      privordinter.PrivateOrder.Options.IncludeHistorical = false;
      privordinter.PrivateOrder.Options.AllowPartialPayloads = true;
      privordinter.PrivateOrder.Options.PartialPayloadThresholdCount = 0;
      mdint.Interest.Add(privordinter);

      var statinter = new MarketDataInterestCriteria();
      statinter.Stats = new MarketDataPublicStatisticsInterest();
      statinter.Stats.Price = true;
      statinter.Stats.Volume = true;
      statinter.Stats.OpenInterest = true;
      statinter.Stats.Settlement = true;
      statinter.Stats.AggregatedOptions = true;
      mdint.Interest.Add(statinter);

      var marketinterest = new MarketDataInterestCriteria();
      marketinterest.Definition = new MarketDataMarketInterest();
      marketinterest.Definition.Definition = true;
      marketinterest.Definition.Metadata = true;
      mdint.Interest.Add(marketinterest);

      msg.MarketData = new MarketDataInterestRequest();
      msg.MarketData.UpdatedInterests.Add(mdint);

      msg.MessageId = getNextMessageID();

      return msg;
    }

    /// <summary>
    /// Same six criteria again, in SubscriptionOnly mode.
    /// </summary>
    private ClientMessage createMarketDataRealtimeOnlyRequestMessage(IEnumerable<Int32> marketKeys, Int64 interestId)
    {
      ClientMessage msg = new ClientMessage();

      MarketDataInterest mdint = new MarketDataInterest();
      mdint.ClientInterestId = interestId;
      mdint.RequestMode = RequestMode.SubscriptionOnly;

      mdint.Match = new MarketDataMatchCriteria();
      mdint.Match.Keys = new MarketKeyList();

      foreach (var mkey in marketKeys)
      {
        MarketKey m = new MarketKey();
        m.Id = mkey;
        mdint.Match.Keys.MarketKeys.Add(m);
      }

      var pdealinter = new MarketDataInterestCriteria();
      pdealinter.PublicDeal = new MarketDataPublicDealInterest();
      pdealinter.PublicDeal.MaxScreenCount = 1;
      pdealinter.PublicDeal.MaxBlockCount = 1;
      pdealinter.PublicDeal.IncludeSystemPricedBlock = myIncludeSystemPricedBlock;
      pdealinter.PublicDeal.IncludeSystemPricedScreen = myIncludeSystemPricedScreen;
      mdint.Interest.Add(pdealinter);

      var privdealinter = new MarketDataInterestCriteria();
      privdealinter.PrivateDeal = new MarketDataPrivateDealsInterest();
      privdealinter.PrivateDeal.Options = new PrivateOrderAndDealCommonInterestOptions();
      privdealinter.PrivateDeal.Options.IncludeCompany = false;
      privdealinter.PrivateDeal.Options.IncludeHistorical = false;
      privdealinter.PrivateDeal.Options.AllowPartialPayloads = true;
      privdealinter.PrivateDeal.Options.PartialPayloadThresholdCount = 0;
      mdint.Interest.Add(privdealinter);

      var pordinter = new MarketDataInterestCriteria();
      pordinter.PublicOrder = new MarketDataPublicOrderInterest();
      pordinter.PublicOrder.Depth = 1;
      pordinter.PublicOrder.Aggregated = true;
      mdint.Interest.Add(pordinter);

      var privordinter = new MarketDataInterestCriteria();
      privordinter.PrivateOrder = new MarketDataPrivateOrdersInterest();
      privordinter.PrivateOrder.Options = new PrivateOrderAndDealCommonInterestOptions();
      privordinter.PrivateOrder.Options.IncludeCompany = false;
      privordinter.PrivateOrder.Options.IncludeHistorical = false;
      privordinter.PrivateOrder.Options.AllowPartialPayloads = true;
      privordinter.PrivateOrder.Options.PartialPayloadThresholdCount = 0;
      mdint.Interest.Add(privordinter);

      var statinter = new MarketDataInterestCriteria();
      statinter.Stats = new MarketDataPublicStatisticsInterest();
      statinter.Stats.Price = true;
      statinter.Stats.Volume = true;
      statinter.Stats.OpenInterest = true;
      statinter.Stats.Settlement = true;
      statinter.Stats.AggregatedOptions = true;
      mdint.Interest.Add(statinter);

      var marketinterest = new MarketDataInterestCriteria();
      marketinterest.Definition = new MarketDataMarketInterest();
      marketinterest.Definition.Definition = true;
      marketinterest.Definition.Metadata = true;
      mdint.Interest.Add(marketinterest);

      msg.MarketData = new MarketDataInterestRequest();
      msg.MarketData.UpdatedInterests.Add(mdint);

      msg.MessageId = getNextMessageID();

      return msg;
    }

    /// <summary>
    /// Carries only a deleted interest ID and no updated interests, so the server removes the
    /// subscription.
    /// </summary>
    private ClientMessage createMarketDataUnsubscribeMessage(Int64 interestId)
    {
      ClientMessage msg = new ClientMessage();

      msg.MarketData = new MarketDataInterestRequest();
      msg.MarketData.DeletedInterestIds.Add(interestId);

      msg.MessageId = getNextMessageID();

      return msg;
    }

    /// <summary>
    /// The match criteria are the product IDs, and the interest asks for product, hub and strip
    /// definitions as a one-time snapshot.
    /// </summary>
    private ClientMessage createReferenceDataSnapshotRequestMessage(IEnumerable<Int32> productIDs, Int64 interestId)
    {
      ClientMessage msg = new ClientMessage();

      ReferenceDataInterest mdint = new ReferenceDataInterest();
      mdint.ClientInterestId = interestId;
      mdint.RequestMode = RequestMode.SnapshotOnly;

      mdint.Match = new ReferenceDataMatchCriteria();
      mdint.Match.ProductIds = new ListInt32();
      foreach (var productID in productIDs)
      {
        mdint.Match.ProductIds.Sequence.Add(productID);
      }

      var prodInter = new ReferenceDataInterestCriteria();
      prodInter.Product = new ReferenceDataProductInterest();
      prodInter.Product.Definition = true;
      mdint.Interest.Add(prodInter);

      var hubInter = new ReferenceDataInterestCriteria();
      hubInter.Hub = new ReferenceDataHubInterest();
      hubInter.Hub.Definition = true;
      mdint.Interest.Add(hubInter);

      var stripInter = new ReferenceDataInterestCriteria();
      stripInter.Strip = new ReferenceDataStripInterest();
      stripInter.Strip.Definition = true;
      mdint.Interest.Add(stripInter);

      msg.ReferenceData = new ReferenceDataInterestRequest();
      msg.ReferenceData.UpdatedInterests.Add(mdint);

      msg.MessageId = getNextMessageID();

      return msg;
    }

    /// <summary>
    /// An empty type-definitions request, queued after each transition to Connected.
    /// </summary>
    private ClientMessage createIceBlockRequestMessage()
    {
      var msg = new ClientMessage();
      var ibreq = new IceBlockRequest();
      var otdrinterest = new OffExchangeTypeDefinitionsRequest();
      ibreq.TypeDefinitions = otdrinterest;
      msg.IceBlock = ibreq;
      msg.MessageId = getNextMessageID();

      return msg;
    }

    private ClientMessage createMarketTypeAccessRequestMessage()
    {
      var msg = new ClientMessage();
      msg.TradeSupport = new TradeSupportRequest();
      msg.TradeSupport.MarketTypeAccessRequest = new MarketTypeAccessRequest();
      // An empty company ID list is attached rather than leaving the field unset.
      msg.TradeSupport.MarketTypeAccessRequest.CompanyIds = new ListInt32();
      msg.MessageId = getNextMessageID();

      return msg;
    }

    /// <summary>
    /// Blocks the caller for at least one second. The order matters: timers stop and
    /// myShouldConnect is cleared first so the ending receiver schedules no reconnect. The logout
    /// is queued next, and the pause lets the sender loop transmit it before the stop flag, the
    /// cancellation and Abort end both loops.
    /// </summary>
    public void Disconnect()
    {
      StopReconnectTimer();
      StopDelayedConnectTimer();

      myShouldConnect = false;

      if (ConnectionStatus == EConnectionStatus.Connected)
      {
        sendMessage(createLogoutMessage());
      }

      // Gives the sender loop, which polls every 10 ms, time to send the queued logout before the
      // socket is aborted.
      Thread.Sleep(1000);

      myStopRunning = true;
      myCancellationTokenSource?.Cancel();

      try
      {
        if (myWebSocket != null)
        {
          // Abort makes pending receives and sends fail at once, so the loops leave their blocking
          // calls.
          myWebSocket.Abort();
          myWebSocket.Dispose();
          myWebSocket = null;
        }
      }
      catch (Exception e)
      {
        logger.debug("Exception in Disconnect: " + e.ToString());
      }

      // Waits for both loops to clear their running flags. The pre-increment caps the wait at 99
      // sleeps of 10 ms, about one second. The logged delay shows how many iterations were used.
      int delay = 0;
      while (++delay < 100 && (mySenderRunning || myReceiverRunning))
        Thread.Sleep(10);

      logger.debug(delay.ToString());
      logger.debug("Disconnect: senderRunning=" + mySenderRunning + " receiverRunning=" + myReceiverRunning);

      // Reported even if the loops have not finished. Off the posting thread, the change is queued
      // and happens later.
      setConnectionStatus(EConnectionStatus.NotConnected, "Not connected");
    }

    private void fireConnectionStatusChanged()
    {
      ConnectionStatusChanged?.Invoke(this, myConnectionStatus);
    }

    /// <summary>
    /// Called off the posting thread, it posts itself to MessageQueuePoster and returns before
    /// anything changes. The fields and ConnectionStatusChanged are therefore updated on that
    /// single thread, and a caller that reads ConnectionStatus right after may still see the old
    /// value.
    /// </summary>
    private void setConnectionStatus(EConnectionStatus status, String statusDescription)
    {
      if (!MessageQueuePoster.IsPostingThread)
      {
        MessageQueuePoster.Post(new Action<EConnectionStatus, String>(this.setConnectionStatus), new Object[] { status, statusDescription });
        return;
      }

      logger.info("Setting connection status to " + status.ToString() + " (" + statusDescription + ")");

      myConnectionStatus = status;
      myConnectionStatusDescription = statusDescription;
      fireConnectionStatusChanged();
    }

    private void sendHeartbeatRequest()
    {
      sendMessage(createHeartbeatRequestMessage());
    }

    /// <summary>
    /// The pong echoes the ID of the received ping.
    /// </summary>
    private void sendHeartbeatResponse(Heartbeat hmsg)
    {
      sendMessage(createHeartbeatResponsetMessage(hmsg.Ping.PingId));
    }

    /// <summary>
    /// Raised for every RequestResponse, after any of the more specific events below.
    /// </summary>
    public event Action<RequestResponse> ProcessRequestResponse;

    public String ConnectionStatusString => WELSALIO_CONNECTION_STATUS_PREFIX + myConnectionStatus.ToString();

    public String ConnectionStatusDescription => myConnectionStatusDescription;

    public String Address => myAddress;

    public String SSOToken => mySSOToken;

    public EConnectionStatus ConnectionStatus => myConnectionStatus;

    /// <summary>
    /// Dispatches on correlation type and state. For market data errors, the message code selects
    /// the event. For example, UNKNOWN_MARKET_KEY with arguments ["12", "x", "40"] raises
    /// ProcessUnknownMarketIDs with [12, 40], because arguments that do not parse as integers are
    /// skipped.
    /// </summary>
    private void processRequestResponse(RequestResponse rrsp)
    {
      switch (rrsp.Correlation.TypeCase)
      {
        case ResponseCorrelation.TypeOneofCase.ReferenceDataInterestId:

          switch (rrsp.State)
          {
            case RequestState.Processed:
              ProcessCompleteReferenceDataInterestID?.Invoke(rrsp.Correlation.ReferenceDataInterestId);
              break;

            default:
              break;
          }
          break;

        case ResponseCorrelation.TypeOneofCase.MarketDataInterestId:
          switch (rrsp.State)
          {
            case RequestState.Error:
              // Error codes not listed below, or an error without an ErrorMessage, raise no
              // specific event.
              if (rrsp.ErrorMessage != null)
              {
                var msg = rrsp.ErrorMessage;

                switch (rrsp.ErrorMessage.MessageCode)
                {
                  case "UNKNOWN_MARKET_KEY":

                    var unknownIDs = new List<Int32>();

                    foreach (var arg in msg.MessageArgs.ToList())
                    {
                      if (Int32.TryParse(arg, out var mkey))
                      {
                        unknownIDs.Add(mkey);
                      }
                    }

                    ProcessUnknownMarketIDs?.Invoke(unknownIDs);

                    break;

                  case "EMPTY_REQUEST_CONTENT":
                    ProcessEmptyRequestInterestID?.Invoke(rrsp.Correlation.MarketDataInterestId);
                    break;

                  default:
                    break;
                }

              }
              break;

            case RequestState.Processed:
              ProcessCompleteMarketDataInterestID?.Invoke(rrsp.Correlation.MarketDataInterestId);
              break;

            default:
              break;
          }
          break;

        default:
          break;
      }

      // For an error this appends " [message]" to the log line. Other states add nothing.
      var errorMessage = (rrsp.State == RequestState.Error) ? (" [" + rrsp.ErrorMessage?.ToString()) + "]" : "";
      logger.debug("RequestResponse state: " + rrsp.State + errorMessage + " Correlation: " + rrsp.Correlation);

      ProcessRequestResponse?.Invoke(rrsp);
    }

    public event Action<long, MarketSymbolsResponse> ProcessMarketSymbols;
    public event Action<List<Int32>> ProcessUnknownMarketIDs;
    public event Action<Int64> ProcessEmptyRequestInterestID;
    public event Action<Int64> ProcessCompleteMarketDataInterestID;
    public event Action<Int64> ProcessCompleteReferenceDataInterestID;

    /// <summary>
    /// Only a MarketSymbols answer is forwarded, with the request ID the caller supplied. Other
    /// on-demand content is logged and ignored.
    /// </summary>
    private void processMarketDataOnDemandResponse(MarketDataOnDemandResponse mdodrsp)
    {
      logger.debug("Received MarketDataOnDemandResponse");

      if (mdodrsp.ContentCase == MarketDataOnDemandResponse.ContentOneofCase.MarketSymbols)
      {
        ProcessMarketSymbols?.Invoke(mdodrsp.ClientRequestId, mdodrsp.MarketSymbols);
      }
    }

    public event Action<HashSet<long>> MarkMarketDataEventsAsProcessed;
    public event Action<MarketDataEvent> ProcessMarketDataEvent;

    /// <summary>
    /// Makes two passes over the same events: first those that carry market definitions, then all
    /// others. Definitions therefore reach ProcessMarketDataEvent before updates from the same
    /// notification, even if the server sent them later. For example, [update for 7, definition for
    /// 7] is dispatched as definition, then update. The client request IDs of all events are
    /// reported once at the end.
    /// </summary>
    private void processMarketData(MarketDataNotification mdata)
    {
      var idsToMarkAsProcessed = new HashSet<long>();

      foreach (var evt in mdata.Events)
      {
        if (evt.MarketDefs != null && evt.MarketDefs.Count > 0)
        {
          idsToMarkAsProcessed.UnionWith(evt.ClientRequestIds);

          ProcessMarketDataEvent?.Invoke(evt);
        }
      }

      foreach (var evt in mdata.Events)
      {
        if (evt.MarketDefs == null || evt.MarketDefs.Count == 0)
        {
          idsToMarkAsProcessed.UnionWith(evt.ClientRequestIds);

          ProcessMarketDataEvent?.Invoke(evt);
        }
      }

      MarkMarketDataEventsAsProcessed?.Invoke(idsToMarkAsProcessed);
    }

    public event Action<ReferenceDataEvent> ProcessReferenceDataEvent;

    /// <summary>
    /// Forwards each reference data event in arrival order.
    /// </summary>
    private void processReferenceData(ReferenceDataNotification rdata)
    {
      foreach (var evt in rdata.Events)
      {
        ProcessReferenceDataEvent?.Invoke(evt);
      }
    }

 public event Action<OffExchangeTypeDefinitionsResponse> ProcessOffExchangeTypeDefinitions;

    private void processIceBlock(IceBlockResponse ibrsp)
    {
      ProcessOffExchangeTypeDefinitions?.Invoke(ibrsp.TypeDefinitions);
    }

    public event Action<MarketTypeAccessResponse> ProcessMarketTypeAccessResponse;

    /// <summary>
    /// Passes on the market type access part of the response without checking which content it
    /// holds.
    /// </summary>
    private void processTradeSupport(TradeSupportResponse tsrsp)
    {
      ProcessMarketTypeAccessResponse?.Invoke(tsrsp.MarketTypeAccessResponse);
    }

    /// <summary>
    /// Replaces any pending reconnect timer, so repeated calls leave only one pending attempt. It
    /// also resets the attempt counter and fires once after 5000 ms. The lock on this instance
    /// serializes it with StopReconnectTimer.
    /// </summary>
    private void StartReconnectTimer()
    {
      lock (this)
      {
        logger.debug("Starting reconnect timer");

        StopReconnectTimer();
        myNumOfReconnections = 0;
        myReconnectTimer = new Timer(5000);
        myReconnectTimer.Elapsed += MyReconnectTimer_Elapsed;
        myReconnectTimer.AutoReset = false;
        myReconnectTimer.Enabled = true;
      }
    }

    private void StopReconnectTimer()
    {
      lock (this)
      {
        if (myReconnectTimer != null)
        {
          myReconnectTimer.Stop();
          myReconnectTimer.Close();
          myReconnectTimer = null;
        }
      }
    }

    /// <summary>
    /// Runs on a timer thread and, when it reconnects, replaces mySenderTask with the new
    /// ConnectInternal task.
    /// </summary>
    private void MyReconnectTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      // Skipped unless the status is NotConnected. Because of this, a timer that fires during a
      // connect or after a new session has started does not start a second one.
      if (ConnectionStatus == EConnectionStatus.NotConnected)
        mySenderTask = Task.Run(() => ConnectInternal());
    }

    /// <summary>
    /// One-shot timer of 5 × 60 × 1000 = 300000 ms, five minutes. It starts when a silo recovers
    /// and replaces any pending one.
    /// </summary>
    private void StartDelayedConnectTimer()
    {
      lock (this)
      {
        logger.info("Starting delayed connect timer");

        StopDelayedConnectTimer();

        myDelayedConnectTimer = new Timer(5 * 60 * 1000);
        myDelayedConnectTimer.Elapsed += MyDelayedConnectTimer_Elapsed;
        myDelayedConnectTimer.AutoReset = false;
        myDelayedConnectTimer.Enabled = true;
      }
    }

    private void StopDelayedConnectTimer()
    {
      lock (this)
      {
        if (myDelayedConnectTimer != null)
        {
          myDelayedConnectTimer.Stop();
          myDelayedConnectTimer.Close();
          myDelayedConnectTimer = null;
        }
      }
    }

    /// <summary>
    /// Reports Connected only if, at the moment it fires, the status is not already Connected, at
    /// least one silo is known and every silo is Active. Otherwise nothing happens and the timer is
    /// not restarted until another recovery message starts it. The follow-up work is posted so the
    /// status change and requests run on the posting thread.
    /// </summary>
    private void MyDelayedConnectTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      bool allActive = false;

      lock (mySiloConnectionStates)
      {
        allActive = (ConnectionStatus != EConnectionStatus.Connected) && mySiloConnectionStates.Count > 0 && mySiloConnectionStates.Values.All(s => s == ConnectionState.ConnectionActive);
      }

      if (allActive)
      {
        MessageQueuePoster.Post(new Action(() =>
        {
          StopDelayedConnectTimer();
          logger.info("Connected (delayed).");
          setConnectionStatus(EConnectionStatus.Connected, "Connected");
          requestAfterConnecting();
        }));
      }
    }

    /// <summary>
    /// Post-increment: the first call returns 1. The counter is shared by every message builder,
    /// whichever thread calls it.
    /// </summary>
    private int getNextMessageID()
    {
      return myNextMessageID++;
    }

    private int getNextPingID()
    {
      return myNextPingID++;
    }
  }
}
