/*
 * Callback that reports a connection problem with its watcher and a message.
 */
using System;

namespace com.dallezo.jmaf.session {

    public interface ConnectionWatcherListener {
        void OnConnectionProblem(ConnectionWatcher watcher, String problemMessage);
    }
}
