/*
 * Answers a watcher's problem report by handing HandleConnectionProblem to MessageQueuePoster
 * rather than running it inside the watcher callback. The problem text is not used; only a
 * ConnectionManagerSession is switched to another connection type and forced to reconnect.
 */
using System;

using DalleZo.Utility;

namespace com.dallezo.jmaf.session
{
    public class ConnectionWatcherListenerBase : ConnectionWatcherListener
    {
        private Session mySession;

        public ConnectionWatcherListenerBase(Session session)
        {
            mySession = session;
        }
        public virtual void OnConnectionProblem(ConnectionWatcher watcher, String problemMessage)
        {
            MessageQueuePoster.Post(new VoidFunction(HandleConnectionProblem));

        }

        private void HandleConnectionProblem()
        {
            if (mySession is ConnectionManagerSession)
            {
                ConnectionManagerSession session = (ConnectionManagerSession) mySession;
                session.ChangeConnectionType();
                session.ForceReconnect();
            }
        }
    }
}
