/*
 * Keeps one process-wide list of named sessions. Register appends a name and session pair, the
 * first pair registered serves as the default session and name, and FindSession looks up a session
 * by name. Register does no duplicate check, and nothing here removes entries or locks the list.
 */
using com.dallezo.util;

namespace com.dallezo.jmaf.session
{
    public abstract class SessionManager
    {
        /// <summary>
        /// Static, so every caller shares the same registry; entries stay in registration order.
        /// </summary>
        private static FastVector ourSessions = new FastVector();

        /// <summary> Registers a session
        /// 
        /// </summary>
        /// <param name="name">session name
        /// </param>
        /// <param name="session">session
        /// </param>
        public static void  Register(System.String name, Session session)
        {
            ourSessions.Add(new NameSession(name, session));
        }
        /// <summary> Returns first(default) registered session
        /// 
        /// </summary>
        /// <returns> session
        /// </returns>
        public static Session DefaultSession
        {
            get
            {
                // The first registration stays the default, because later Register calls only
                // append.
                NameSession nameSession = (NameSession) ourSessions.FirstElement();
                // A null first element yields null for both the default session and its name.
                if (nameSession != null)
                {
                    return nameSession.mySession;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary> Returns name of default session
        /// 
        /// </summary>
        /// <returns> session nane
        /// </returns>
        public static string DefaultSessionName
        {
            get
            {
                NameSession nameSession = (NameSession) ourSessions.FirstElement();
                if (nameSession != null)
                {
                    return nameSession.myName;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary> Finds session by reference name
        /// 
        /// </summary>
        /// <param name="name">session reference name
        /// </param>
        /// <returns> session
        /// </returns>
        public static Session FindSession(System.String name)
        {
            for (int i = 0; i < ourSessions.Size; i++)
            {
                NameSession nameSession = (NameSession) ourSessions.ElementAt(i);
                // Names compare ignoring case under the current culture, and the earliest
                // registration wins, so after registering "Main" and then "main" the second cannot
                // be found by name.
                if (nameSession.myName.Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return nameSession.mySession;
                }
            }
            return null;
        }

        protected SessionManager()
        {
        }
    }

    sealed class NameSession
    {
        internal System.String myName;
        internal Session mySession;

        internal NameSession(System.String name, Session session)
        {
            myName = name;
            mySession = session;
        }
    }
}
