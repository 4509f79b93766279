/*
 * Keeps a growing record of failed connection attempts and tells listeners when recent failures
 * look like a lasting network problem. RegisterConnectionProblem appends each failure while
 * holding a lock on the watcher. When analysis is enabled, it asks ProblemMessage to scan the
 * entries added since the last Reset. If one kind of failure has occurred at least the attempt
 * limit times, every listener gets that entry's description, and Reset moves the scan start to the
 * end of the record. The nested exception types let callers tag a failure with the category it is
 * counted under.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.dallezo.jmaf.session
{
    /// <summary> Stores information about various network related problems. 
    /// Notifies listeners when it suspects about network problems. 
    /// Analysis is performed according to the heuristics described in the class description.
    /// 
    /// </summary>
    public class ConnectionWatcher
    {

        /// <summary> Sets value indicating whether analysis is enabled.
        /// Analysis is performed when RegisterConnectionProblem is called.
        /// 
        /// </summary>
        /// <param name="enabled">new value to set
        /// </param>
        virtual public bool AnalysisEnabled
        {
            set
            {
                analysisEnabled = value;
            }

            get
            {
                return analysisEnabled;
            }

        }
        /// <summary> Creates a new instance of <code>ConnectionWatcher</code>, </summary>
        public ConnectionWatcher() : this(2)
        {
        }
        /// <summary>
        /// Holds ConnectionAttemptProblem entries in arrival order; nothing in this class removes
        /// them.
        /// </summary>
        private IList problemQueue;
        /// <summary> list of <code>ConnectionWatcherListener</code> objects </summary>
        private List<ConnectionWatcherListener> watcherListeners;
        /// <summary> index with respect to <code>problemQueue</code>. Indicates a time moment when latest analysis was performed.. </summary>
        private int analyzeFromIndex;
        /// <summary> value indicating whether analysis is enabled. </summary>
        private bool analysisEnabled = true;
        /// <summary>
        /// Number of failures of one category, counted since the last Reset, that triggers a
        /// notification; the parameterless constructor also passes 2.
        /// </summary>
        private int myConnAttemptsLimit = 2;

        public ConnectionWatcher(int connAttemptsLimit)
        {
            problemQueue = new List<Object>();
            watcherListeners = new List<ConnectionWatcherListener>();
            myConnAttemptsLimit = connAttemptsLimit;
        }

        virtual public void  AddWatcherListener(ConnectionWatcherListener listener)
        {
            // Listener changes lock the same object as RegisterConnectionProblem, so they cannot
            // interleave with a notification pass running on another thread.
            lock (this)
            {
                // Null is ignored; duplicates are not checked, so a listener added twice is
                // notified twice.
                if (listener != null)
                {
                    watcherListeners.Add(listener);
                }
            }
        }
        virtual public void RemoveWatcherListener(ConnectionWatcherListener listener)
        {
            lock (this)
            {
                if (listener != null)
                {
                    watcherListeners.Remove(listener);
                }
            }
        }
        virtual public bool RegisterConnectionProblem(Exception exception, bool isConnectionEstablished)
        {
            lock (this)
            {
                // The failure is stored even while analysis is disabled, so it still counts once
                // analysis is re-enabled, unless Reset runs first.
                problemQueue.Add(new ConnectionAttemptProblem(this, exception, isConnectionEstablished));
                if (!analysisEnabled)
                {
                    return false;
                }
                String message = ProblemMessage;
                if (message != null)
                {
                    // Listeners are called on a copy of the list, so a listener may remove itself
                    // during OnConnectionProblem without breaking the loop.
                    foreach (ConnectionWatcherListener item in new List<ConnectionWatcherListener>(watcherListeners))
                    {
                        item.OnConnectionProblem(this, message);
                    }
                    // Resetting after notifying keeps the same failures from triggering again; a
                    // new series must reach the limit on its own.
                    Reset();
                }
                // True only when a problem was detected and at least one listener was registered
                // to hear it.
                return message != null && watcherListeners.Count > 0;
            }
        }

        /// <summary> Resets list of network problems</summary>
        virtual public void Reset()
        {
            analyzeFromIndex = problemQueue.Count;
        }

        /// <summary> Analyses network problems. 
        /// Free connection premium - no necessary to send continious re-connection attempts in case of service unavailability
        /// </summary>
        private System.String ProblemMessage
        {
            get
            {
                // No scan happens until at least myConnAttemptsLimit entries have arrived since
                // analyzeFromIndex, because no category could reach the limit with fewer.
                if (problemQueue.Count >= analyzeFromIndex + myConnAttemptsLimit)
                {
                    int connectExceptionsCount = 0;
                    int noRouteToHostExceptionsCount = 0;
                    int unknownHostExceptionsCount = 0;
                    int accessControlExceptionsCount = 0;
                    int eOFExceptionsCount = 0;
                    int socketTimeoutExceptionsCount = 0;
                    int otherExceptionsCount = 0;
                    for (int i = analyzeFromIndex; i < problemQueue.Count; ++i)
                    {
                        ConnectionAttemptProblem problem = (ConnectionAttemptProblem)problemQueue[i];
                        // An entry with a null exception is counted in no category, yet it still
                        // fills one of the slots required above.
                        Exception exception = problem.exception;
                        if (exception != null)
                        {
                            if (exception is ConnectException)
                            {
                                ++connectExceptionsCount;
                            }
                            else if (exception is NoRouteToHostException)
                            {
                                ++noRouteToHostExceptionsCount;
                            }
                            else if (exception is UnknownHostException)
                            {
                                ++unknownHostExceptionsCount;
                            }
                            else if (exception is AccessControlException)
                            {
                                ++accessControlExceptionsCount;
                            }
                            else if (exception is EOFException && problem.isConnectionEstablished)
                            {
                                ++eOFExceptionsCount;
                            }
                            else if (exception is SocketTimeoutException && problem.isConnectionEstablished)
                            {
                                ++socketTimeoutExceptionsCount;
                            }
                            else
                            {
                                ++otherExceptionsCount;
                            }
                        }
                        // Limits are checked after each entry, so the message comes from the entry
                        // that pushed a category to the limit. With limit 2 and entries
                        // ConnectException, EOFException before connection, ConnectException, the
                        // third entry brings connect to 2 and returns its description.
                        if (connectExceptionsCount >= myConnAttemptsLimit)
                        {
                            return problem.Description;
                        }
                        if (noRouteToHostExceptionsCount >= myConnAttemptsLimit)
                        {
                            return problem.Description;
                        }
                        if (unknownHostExceptionsCount >= myConnAttemptsLimit)
                        {
                            return problem.Description;
                        }
                        if (accessControlExceptionsCount >= myConnAttemptsLimit)
                        {
                            return problem.Description;
                        }
                        if (eOFExceptionsCount >= myConnAttemptsLimit)
                        {
                            return problem.Description;
                        }
                        if (socketTimeoutExceptionsCount >= myConnAttemptsLimit)
                        {
                            return problem.Description;
                        }
                        if (otherExceptionsCount >= myConnAttemptsLimit)
                        {
                            return problem.Description;
                        }
                    }
                }
                // Null means no category reached the limit within the scanned range.
                return null;
            }

        }


        /// <summary> Represents network problem got from last TCP connection attempt.
        /// 
        /// </summary>
        public class ConnectionAttemptProblem
        {
            private void  InitBlock(ConnectionWatcher enclosingInstance)
            {
                this.outerInstance = enclosingInstance;
            }

            virtual public System.String Description
            {
                get
                {
                    // Falls back from the exception message to its type name, and to an empty
                    // string when no exception was recorded.
                    System.String str = "";
                    if (exception != null)
                    {
                        str = exception.Message;
                        if (str == null)
                        {
                            str = exception.GetType().ToString();
                        }
                    }
                    return str;
                }
            }
            private ConnectionWatcher outerInstance;
            internal bool isConnectionEstablished = false;
            internal Exception exception = null;
            /// <summary>
            /// Local time at which this entry was created.
            /// </summary>
            internal Nullable<DateTime> attemptTime = null;

            public ConnectionAttemptProblem(ConnectionWatcher outerInstance, Exception exception, bool isConnectionEstablished)
            {
                InitBlock(outerInstance);
                this.attemptTime = DateTime.Now;
                this.exception = exception;
                this.isConnectionEstablished = isConnectionEstablished;
            }


        }

        /// <summary>
        /// Tags a failure for the connect category; the fixed base message becomes the problem
        /// description, and the wrapped exception is kept as InnerException.
        /// </summary>
        public class ConnectException : Exception
        {
            public ConnectException(Exception inner)
                : base("Connect Exception", inner)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Tags a failure for the no-route-to-host category; its fixed text is what listeners
        /// receive.
        /// </summary>
        public class NoRouteToHostException : Exception
        {
            public NoRouteToHostException(Exception inner)
                : base("No Route To Host Exception", inner)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Tags a failure for the unknown-host category of the analysis.
        /// </summary>
        public class UnknownHostException : Exception
        {
            public UnknownHostException(Exception inner)
                : base("Unknown Exception", inner)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Tags a failure for the access-control category.
        /// </summary>
        public class AccessControlException : Exception
        {
            public AccessControlException(Exception inner)
                : base("Access Control Exception", inner)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Counted in its own category only when the attempt had an established connection.
        /// </summary>
        public class EOFException : Exception
        {
            public EOFException(Exception inner)
                : base("EOF Exception", inner)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Like EOFException, counted separately only after the connection was established;
        /// otherwise it is an other-category failure.
        /// </summary>
        public class SocketTimeoutException : Exception
        {
            public SocketTimeoutException(Exception inner)
                : base("Socket Timeout Exception", inner)
            {
                // do nothing
            }
        }

    }
}
