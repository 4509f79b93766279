/*
 * Runs calls to a remote data service on a request pool and reports their results asynchronously,
 * while mirroring the connection's state as this object's status. Each request method takes an ID
 * from a process-wide counter, queues a closure on the pool and returns the ID. The closure reads
 * the current connection and token, calls one service operation, and passes the result or the
 * final exception to the caller's handler inside a SelvaLix tagged with that ID. Network
 * exceptions are retried on the same pool thread; other exceptions end the request at once. Status
 * is driven by the connection's ConnectionStatusChanged event through SetStatusThroughConnection,
 * and CheckToken also writes status directly. Closures read myConnection when they run, so work
 * queued before Init and not yet started uses the new connection.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using ValraTix.DorriRo;
using RenviRio;
using CommonUtility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace ValraTix
{
    /// <summary>
    /// Client for the remote data service. Each Retrieve/Get call queues its work on a pool and
    /// returns a request ID at once. The result, or the final exception, reaches the handler later
    /// on a pool thread, tagged with that same ID.
    /// </summary>
    public class ZenviNexProvider : SimpleStatusSource
    {
        /// <summary>
        /// Static, so every instance writes to one logger; it receives only the trace lines written
        /// on retries and the debug line in SendDataRequest.
        /// </summary>
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(ZenviNexProvider));
        /// <summary>
        /// Shared by every provider instance, so request IDs are unique across the process and
        /// start at 1.
        /// </summary>
        private static int ourNextReqID = 0;
        /// <summary>
        /// Static like the counter it guards; a per-instance lock would let two providers increment
        /// ourNextReqID at the same time.
        /// </summary>
        private static object ourIDLocker = new object();

        private Dictionary<String, int> myRequestIDs = new Dictionary<string, int>();

        /// <summary>
        /// The one piece of state shared between calling threads and pool threads; Init replaces
        /// it, and every queued work item reads it again on each attempt.
        /// </summary>
        private WelriViaConnection myConnection;
        /// <summary>
        /// Created once per instance in the constructor; every request method queues its closure
        /// here together with its request ID.
        /// </summary>
        private ZERequestThreadPool myThreadPool;

        /// <summary>
        /// With no connection the status starts as "Not initialized" and stays there until Init is
        /// called.
        /// </summary>
        public ZenviNexProvider(WelriViaConnection conn = null) : base(StatusCode.Ok, new SimpleStatusDescription("Initialized"))
        {
            // May be null, in which case requests need Init to set up a connection first.
            myConnection = conn;
            myThreadPool = new ZERequestThreadPool(100);
            // Replaces the base constructor's "Initialized" status straight away; for a supplied
            // connection that is already Connected, for example, the status becomes Ok with
            // "Connected".
            SetStatusThroughConnection();

            if (myConnection != null)
            {
                // Subscribed after the first status read, so later state changes of this
                // connection keep the status in step.
                myConnection.ConnectionStatusChanged += OnConnectionStatusChanged;
            }
        }

        public void Init(string username, string password, string clientID, String address)
        {
            // Unsubscribes from the old connection before replacing it, so its later status events
            // cannot overwrite the status of the new one.
            if (myConnection != null) { myConnection.ConnectionStatusChanged -= OnConnectionStatusChanged; }
            // A new connection object is created on every call, even with the same details; the
            // old one is only unsubscribed by this method.
            myConnection = new WelriViaConnection(address, username, password, clientID);
            // Init does not set the status itself; from here on status changes reach this object
            // only through this handler.
            myConnection.ConnectionStatusChanged += OnConnectionStatusChanged;
            // Subscribes before Connect, so a status change raised during the connect is not
            // missed.
            myConnection.Connect();
        }

        public void CancelRequest(int? reqID)
        {
        }

        /// <summary>
        /// Reports its result only through the status of this object, never to a handler. A null
        /// token sets "Bad Credentials" without calling the service.
        /// </summary>
        public void CheckToken()
        {
            // The ID only tags the pool work item; CheckToken returns nothing, so a caller sees
            // the outcome only as a status change.
            int reqID = GetNextReqID();
            myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
            {
                // Reads myConnection on the pool thread, so this uses whatever connection is
                // current when the work runs, not when it was queued.
                if(null == myConnection.Token)
                {
                    // Checked before any service call, so a missing token ends the work with no
                    // attempt and no retry.
                    SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Bad Credentials"));
                    return;
                }
                
                // Declared inside the closure, so each queued check has its own retry count.
                int cnt = 0;
                while (true)
                {
                    try
                    {
                         // Validity comes back as a boolean, not an exception: true gives Ok "Ok"
                         // and false gives Error "Invalid Token", and neither path retries.
                         if (myConnection.DDService.isTokenValid(myConnection.Token)) {
                                SetStatusAsync(StatusCode.Ok, new SimpleStatusDescription("Ok"));
                         } else {
                                SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Invalid Token"));
                         }
                    }
                    catch (Exception e)
                    {
                        // Only network faults (CommunicationException, TimeoutException) are
                        // retried, and at most three calls are made in total: cnt reaches 1, then
                        // 2, and the third failure falls through. Every other exception is
                        // reported at once.
                        if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                        {
                            logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                            continue;
                        }
                        // After the last allowed attempt, the exception's message becomes the
                        // status description; three timeouts in a row, for example, leave Error
                        // with the third timeout's message.
                        SetStatusAsync(StatusCode.Error, new SimpleStatusDescription(e.Message));
                    }
                    // Reached after success and after a reported failure; only the continue above
                    // skips it, so the loop ends after one reported outcome.
                    break;
                }
            });
        }

        /// <summary>
        /// The lock keeps the increment atomic when several threads ask for an ID at the same time.
        /// </summary>
        private static int GetNextReqID()
        {
            lock (ourIDLocker)
            {
                // Pre-increment inside the lock returns the value this caller wrote, so the
                // counter always holds the last ID handed out.
                return ++ourNextReqID;
            }
        }

        /// <summary>
        /// forceRefresh is accepted but not read here. If the handler itself throws, that counts as
        /// a failed call: the call is retried when the exception is a network type; otherwise the
        /// handler is called again with the error.
        /// </summary>
        public int RetrieveAllDataSources(SelvaLixHandler<labelValue[]> responseHandler, bool forceRefresh)
       {
            // The ID is fixed before queuing and captured by the closure, so the response or error
            // for this request carries it.
            int reqID = GetNextReqID();
            // The closure can start, and even reach the handler, before this method returns the
            // ID, so callers cannot rely on storing the ID before the response arrives.
            myThreadPool.QueueUserWorkItem(reqID, delegate(object o)
            {
                // Same retry rule as CheckToken: a network exception leads to a new attempt until
                // three calls have been made, and this counter is local to this one request.
                int cnt = 0;
                while (true)
                {
                    try
                    {
                        // Both myConnection and its Token are read on each attempt, so a retry
                        // uses whatever connection and token are current at that moment.
                        labelValue[] response = myConnection.DDService.retrieveAllDataSources(myConnection.Token);
                        // The handler runs inside the try. An exception it throws is handled the
                        // same way as a service failure.
                        responseHandler.OnResponse(new SelvaLix<labelValue[]>(reqID, response));
                    }
                    catch (Exception e)
                    {
                        // There is no delay between attempts; the next call follows the failure at
                        // once on the same pool thread.
                        if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                        {
                            logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                            continue;
                        }
                        // The handler gets the exception instead of data under the same reqID;
                        // three CommunicationExceptions in a row, for example, give one error
                        // response carrying the third.
                        responseHandler.OnResponse(new SelvaLix<labelValue[]>(reqID, e));
                    }
                    break;
                }
            });
            // Returned at once, without waiting for the queued work.
            return reqID;
        }

       public int RetrieveDataReports(string dataSource, SelvaLixHandler<labelValue[]> responseHandler, bool forceRefresh)
       {
           int reqID = GetNextReqID();
           // Follows the same queue, retry and report steps as RetrieveAllDataSources; only the
           // service call and its arguments differ.
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
            {
                int cnt = 0;
                while (true)
                {
                    try
                    {
                        // dataSource is captured by the closure and sent unchanged on every
                        // attempt.
                        labelValue[] response = myConnection.DDService.retrieveDataReports(myConnection.Token, dataSource);
                        responseHandler.OnResponse(new SelvaLix<labelValue[]>(reqID, response));
                    }
                    catch (Exception e)
                    {
                        if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                        {
                            logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                            continue;
                        }
                        responseHandler.OnResponse(new SelvaLix<labelValue[]>(reqID, e));
                    }
                    break;
                }
            });
           return reqID;
       }

       public virtual int RetrieveObservations(string dataSource,string dataReport, SelvaLixHandler<labelValue[]> responseHandler, bool forceRefresh)
       {
           int reqID = GetNextReqID();
           // Like the other request methods, this returns the ID without waiting; the result
           // always arrives through responseHandler on a pool thread.
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // The two keys follow the token in the same order as this method's
                       // parameters.
                       labelValue[] response = myConnection.DDService.retrieveObservations(myConnection.Token, dataSource, dataReport);
                       responseHandler.OnResponse(new SelvaLix<labelValue[]>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<labelValue[]>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }

       public int RetrieveAllAttributes(string dataSource,string dataReport, string observation, SelvaLixHandler<labelValue[]> responseHandler, bool forceRefresh)
       {
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // The three strings go to the service as the caller passed them; nothing
                       // here checks them for null or empty.
                       labelValue[] response = myConnection.DDService.retrieveAllAttributes(myConnection.Token,dataSource,dataReport,observation);
                       responseHandler.OnResponse(new SelvaLix<labelValue[]>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<labelValue[]>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }


       public virtual int RetrieveAttributeValues(string dataSource, string dataReport, string observation, reportAttribute[] attrFilter, SelvaLixHandler<reportAttribute[]> responseHandler)
       {
           // Differs from the label-value lookups in its element type: both the filter and the
           // result are reportAttribute arrays, so the handler is typed for reportAttribute[].
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // attrFilter is captured as an array reference, so changes the caller makes
                       // to it before the work runs, or between retries, are what the service
                       // receives.
                       reportAttribute[] response = myConnection.DDService.retrieveAttributeValues(myConnection.Token, dataSource, dataReport, observation, attrFilter);
                       responseHandler.OnResponse(new SelvaLix<reportAttribute[]>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<reportAttribute[]>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }


       /// <summary>
       /// Takes a dataSource object rather than a name string, and produces a single
       /// reportInformation instead of an array.
       /// </summary>
       public virtual int RetrieveReportInformation(dataSource dataSource, SelvaLixHandler<reportInformation> responseHandler)
       {
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // The dataSource object is captured by reference, so the service sees its
                       // state at the time of each attempt, not at the time of queuing.
                       reportInformation response = myConnection.DDService.retrieveReportInformation(myConnection.Token,dataSource);
                       responseHandler.OnResponse(new SelvaLix<reportInformation>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<reportInformation>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }
       
       public virtual int GetObservationsFromAttributes(dataSource dataSource, SelvaLixHandler<observation[]> responseHandler)
       {
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // Only the token and the dataSource object are sent; no further filter is
                       // passed.
                       observation[] response = myConnection.DDService.getObservationsFromAttributes(myConnection.Token,dataSource);
                       responseHandler.OnResponse(new SelvaLix<observation[]>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<observation[]>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }


       public virtual int GetCurvesByAccessToken(string curveName, string date, SelvaLixHandler<mainData> responseHandler)
       {
           // curveName and date are captured as given; the date string is not parsed or checked
           // here, so its format is left to the service.
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // The service takes an array of curve names; this call always sends exactly
                       // one. The same date is used as both start and end, so only a single day is
                       // asked for.
                       string[] ca = new string[] { curveName }; 

                       // An empty labelValue array is built for each attempt, so the service
                       // always gets an array here, never null.
                       string formattedData = myConnection.DDService.getCurvesByAccessToken(myConnection.Token, date, date, ca, true, true, "xml", new labelValue[0]);
                       // Asks for "xml" above and parses that text here. A parse failure is not a
                       // network exception, so it is reported without a retry.
                       ValraTix.DorriRo.mainData response = (new SendDataRequestResponseExtractor("sendDataRequest")).Extract(formattedData);
                       // The handler gets the extracted mainData, not the raw XML text.
                       responseHandler.OnResponse(new SelvaLix<mainData>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       // Failures of the XML extraction arrive here as well and go to the handler
                       // after a single attempt.
                       responseHandler.OnResponse(new SelvaLix<mainData>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }



       public virtual int FindCurves(curveSearchBean searchBean, SelvaLixHandler<curveBean[]> responseHandler)
       {
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // searchBean is captured by reference like the other object arguments, so
                       // its fields are read when each attempt runs.
                       curveBean[] response = myConnection.DDService.findCurves(myConnection.Token,searchBean);
                       responseHandler.OnResponse(new SelvaLix<curveBean[]>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<curveBean[]>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }


       public virtual int GetCurveGroups(SelvaLixHandler<string[]> responseHandler)
       {
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // Needs only the token; the group names come back as a plain string array.
                       string[] response = myConnection.DDService.getCurveGroups(myConnection.Token);
                       responseHandler.OnResponse(new SelvaLix<string[]>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<string[]>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }
       public virtual int GetCurvePropertyNames(SelvaLixHandler<string[]> responseHandler)
       {
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // Same token-only call as GetCurveGroups, with the handler typed for
                       // string[].
                       string[] response = myConnection.DDService.getCurvePropertyNames(myConnection.Token);
                       responseHandler.OnResponse(new SelvaLix<string[]>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<string[]>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }

       public virtual int GetCurvePropertyValues(string property, SelvaLixHandler<string[]> responseHandler)
       {
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // The service call is getCurvePropertyValuesByName, and property is passed
                       // to it unchanged as the single lookup argument.
                       string[] response = myConnection.DDService.getCurvePropertyValuesByName(myConnection.Token, property);
                       responseHandler.OnResponse(new SelvaLix<string[]>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<string[]>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }



       /// <summary>
       /// obervations is passed to the service unchanged, and the dates are passed as the caller's
       /// strings.
       /// </summary>
       public virtual int GetReportData(string dataSource, string dataReport,string[] obervations, string startDate, string endDate, SelvaLixHandler<mainData> responseHandler)
       {
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // Unlike SendDataRequest and GetCurvesByAccessToken, this service call
                       // returns mainData directly, so no XML extraction step can fail here.
                       mainData response = myConnection.DDService.getReportData(myConnection.Token,dataSource,dataReport,obervations,startDate,endDate);
                       responseHandler.OnResponse(new SelvaLix<ValraTix.DorriRo.mainData>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       responseHandler.OnResponse(new SelvaLix<ValraTix.DorriRo.mainData>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }

       public virtual int SendDataRequest(dataRequest dataRequest, SelvaLixHandler<mainData> responseHandler)
       {
           int reqID = GetNextReqID();
           myThreadPool.QueueUserWorkItem(reqID, delegate (object o)
           {
               int cnt = 0;
               while (true)
               {
                   try
                   {
                       // Asks for "xml" and then parses it with a new
                       // SendDataRequestResponseExtractor on each attempt, set up the same way as
                       // in GetCurvesByAccessToken.
                       string formattedData = myConnection.DDService.sendDataRequest(myConnection.Token, dataRequest, "xml");
                       ValraTix.DorriRo.mainData response = (new SendDataRequestResponseExtractor("sendDataRequest")).Extract(formattedData);
                       responseHandler.OnResponse(new SelvaLix<ValraTix.DorriRo.mainData>(reqID, response));
                   }
                   catch (Exception e)
                   {
                       if ((e is CommunicationException || e is TimeoutException) && ++cnt < 3)
                       {
                           logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                           continue;
                       }
                       // Only this method logs the full exception before reporting it.
                       logger.debug("sendDataRequest Exception: " + e.ToString(), (Exception)null);
                       // e.ToString() in the log line above includes the exception type and stack
                       // trace, more than the Message logged on retries; the handler then gets the
                       // exception itself.
                       responseHandler.OnResponse(new SelvaLix<ValraTix.DorriRo.mainData>(reqID, e));
                   }
                   break;
               }
           });
           return reqID;
       }

        /// <summary>
        /// Maps the connection state onto this object's status. Connecting counts as Downloading; any
        /// state not listed, and a missing connection, count as Error.
        /// </summary>
        private void SetStatusThroughConnection()
        {
            // Checked first because every case below reads properties of the connection.
            if (myConnection == null)// uninitialized and/or null
            {
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Not initialized"));
                return;
            }
            // Example: a connection in the Connecting state gives status Downloading with
            // "Connecting", and a Connected one gives Ok with "Connected".
            switch (myConnection.ConnectionStatus)
            {
                case EConnectionStatus.Connected:
                    SetStatus(StatusCode.Ok, new SimpleStatusDescription("Connected"));
                    break;
                case EConnectionStatus.Connecting:
                    SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Connecting"));
                    break;
                case EConnectionStatus.Error:
                    // Only this case takes its text from the connection, so the description
                    // varies; every other case uses fixed text.
                    SetStatus(StatusCode.Error, new SimpleStatusDescription(myConnection.ConnectionStatusDescription));
                    break;
                case EConnectionStatus.NotConnectedBadCredentials:
                    // Different from the texts CheckToken sets ("Bad Credentials" and "Invalid
                    // Token"), so the description shows which path set the error.
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Invalid Credentials"));
                    break;
                default:
                    // Covers every state not named above, so a new state value shows as Error
                    // until a case for it is added.
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Not Connected"));
                    break;
            }
        }

        /// <summary>
        /// May run on whatever thread the connection raises the event on.
        /// </summary>
        private void OnConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            // Both arguments are ignored; the status is recomputed from myConnection, so the
            // result matches the current connection, not the event's source.
            SetStatusThroughConnection();
        }
    }
}
