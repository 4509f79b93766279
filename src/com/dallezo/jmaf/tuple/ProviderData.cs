/*
 * Keeps, per futures root, the last downloaded field values and the set of listeners waiting for
 * that root. Callers map a symbol to its root with HasChachedDataFor, read cached values with
 * GetValueFor and store a whole record with SetValueFor. The listener methods track outstanding
 * interest, and a root counts as requested exactly while it has at least one listener.
 */
using com.dallezo.jmaf.tuple;
using LanriLia.CommonUtils;
using RenviRio;
using System;
using System.Collections.Generic;
using System.Text;

namespace com.dallezo.jmaf.tuple
{
    class ProviderData: IDisposable
    {

        private Dictionary<string, Dictionary<ActiveField, object>> myValues = new Dictionary<string, Dictionary<ActiveField, object>>();
        private Dictionary<string, HashSet<ActiveRecordListener>> myListeners = new Dictionary<string, HashSet<ActiveRecordListener>>();

        public virtual Tuple<bool, string/*Root*/> HasChachedDataFor(string symbol)
        {
            // A symbol with no root yields (false, ""), so the caller gets no root to request.
            string root = CommonUtils.GetRootFor(symbol);
            if (!string.IsNullOrEmpty(root))
            {
                return new Tuple<bool, string>(HasCachedValueFor(root), root);
            }
            return new Tuple<bool, string>(false, "");
        }

        public virtual bool HasCachedValueFor(string root)
        {
            return myValues.ContainsKey(root);
        }

        /// <summary>
        /// Null is returned for an unknown root or field and also for a stored null value, so the
        /// result alone does not tell these cases apart.
        /// </summary>
        public virtual Object GetValueFor(string root, ActiveField field)
        {
            if (!myValues.ContainsKey(root))
            {
                return null;
            }

            if (!myValues[root].ContainsKey(field))
            {
                return null;
            }
            return myValues[root][field];
        }

        public virtual void SetValueFor(string root, Dictionary<ActiveField, object> recordData)
        {
            // Replaces the whole dictionary for the root, so fields missing from the new one are
            // no longer cached.
            myValues[root] = recordData;
        }

        public virtual bool IsRequestSentFor(string root)
        {
            return myListeners.ContainsKey(root);
        }

        public virtual bool RemoveFor(string root, ActiveRecordListener listener)
        {
            if (IsRequestSentFor(root))
            {
                HashSet<ActiveRecordListener> list = myListeners[root];
                bool removed = list.Remove(listener);
                // Removing the last listener deletes the root entry, so IsRequestSentFor turns
                // false for that root.
                if (list.Count == 0)
                {
                    myListeners.Remove(root);
                }
                return removed;
            }
            return false;
        }

        public virtual void AddActiveRecordListener(string root, ActiveRecordListener listener)
        {
            // The HashSet already ignores duplicates, so adding the same listener twice leaves one
            // entry.
            HashSet<ActiveRecordListener> oldListeners = myListeners.ContainsKey(root) ? myListeners[root] : null;
            if (oldListeners == null)
            {
                oldListeners = new HashSet<ActiveRecordListener>();
                oldListeners.Add(listener);
                myListeners[root] = oldListeners;
            }
            else
            {
                if (!oldListeners.Contains(listener))
                {
                    oldListeners.Add(listener);
                }
            }
        }

        public virtual HashSet<ActiveRecordListener> GetActiveRecordListenersFor(string root)
        {
            // Uses the dictionary indexer, so a root without listeners throws
            // KeyNotFoundException; check IsRequestSentFor first.
            return myListeners[root];
        }

        public virtual void Dispose()
        {
            // Only listeners are dropped; cached values remain.
            myListeners.Clear();
        }

        public virtual void PrintStatistics(Logger logger)
        {
            logger.debug("Cached values size: " + myValues.Count.ToString() + ", Listeners size: " + myListeners.Count.ToString());
            int c = 0;
            StringBuilder s = new StringBuilder();
            foreach (string root in myListeners.Keys)
            {
                s.Append(root).Append('{').Append(myListeners[root].Count).Append('}').Append(' ');
                // Breaks the log line after every 30 roots.
                if (++c % 30 == 0)
                {
                    c = 0;
                    s.Append('\n');
                }
            }
            if (s.Length > 0)
            {
                logger.debug(s.ToString());
            }
        }

    }
}
