/*
 * Hands out IDs and keeps a registry of INodeSvcArraySvc instances, with one registry per thread
 * because the singleton field is ThreadStatic. Instance creates the registry on the calling
 * thread's first use. Callers obtain an ID through GetNextID, register with Add and unregister
 * with Remove, all through the same thread's instance.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.ShMem
{
    // Manager is a thread singleton with a dictionary of TNodeSvcArray, 

    public class NodeSvcArrayManager : IEnumerable<INodeSvcArraySvc>
    {
        private Dictionary<uint, INodeSvcArraySvc> myByID = new Dictionary<uint, INodeSvcArraySvc>();
        private uint myNextID;
        private bool myIsNextIDWrapped;

        public int Count => myByID.Count;

        public INodeSvcArraySvc Find(uint id)
        {
            myByID.TryGetValue(id, out INodeSvcArraySvc result);
            return result;
        }

        public bool Contains(uint id)
        {
            return myByID.ContainsKey(id);
        }

        public bool Contains(INodeSvcArraySvc svc)
        {
            return myByID.ContainsKey(svc.ID);
        }

        public bool Add(INodeSvcArraySvc svc)
        {
            // A duplicate ID is rejected and the existing entry is left in place.
            if (myByID.ContainsKey(svc.ID)) { return false; }
            myByID.Add(svc.ID, svc);
            return true;
        }

        public bool Remove(INodeSvcArraySvc svc)
        {
            if (!this.Contains(svc)) { return false; }
            return myByID.Remove(svc.ID);
        }

        internal uint GetNextID()
        {
            // Until the counter first wraps, IDs are simply 1, 2, 3 and so on. After it passes
            // 0xFFFFFFFF, the wrapped flag stays set and every later call steps past IDs still
            // registered, skipping 0 while stepping. At the wrap itself nextID is 0, and it is
            // returned if no entry uses 0.
            uint nextID = ++myNextID;
            if (nextID != 0 && !myIsNextIDWrapped) { return nextID; }
            myIsNextIDWrapped = true;

            while(myByID.ContainsKey(nextID))
            {
                if ((++nextID) == 0) { ++nextID; }
            }

            myNextID = nextID;
            return nextID;
        }

        // IEnumerable<TNodeSvc>

        public IEnumerator<INodeSvcArraySvc> GetEnumerator()
        {
            return myByID.Values.GetEnumerator();
        }

        // IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return myByID.Values.GetEnumerator();
        }

        // Singleton


        public static NodeSvcArrayManager Instance => getInstance();

        private static NodeSvcArrayManager getInstance()
        {
            if (ourInstance == null)
            {
                ourInstance = new NodeSvcArrayManager();
            }
            return ourInstance;
        }

        /// <summary>
        /// ThreadStatic gives each thread its own instance, so IDs from different threads can
        /// coincide and an entry added on one thread isn't seen on another.
        /// </summary>
        [ThreadStatic]
        private static NodeSvcArrayManager ourInstance;

    }

}
