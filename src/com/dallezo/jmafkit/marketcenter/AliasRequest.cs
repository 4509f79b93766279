/*
 * Holds one alias lookup: the items asked for, whether they are roots, and the set of items still
 * waiting for a reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.dallezo.jmafkit.marketcenter
{
    internal class AliasRequest
    {
        private HashSet<string> myItems;
        private bool myForRoots;
        private HashSet<string> myPending;

        public AliasRequest(IEnumerable<string> items, bool forRoots, IEnumerable<string> pending)
        {
            // Requested items are upper-cased here, but pending items are stored exactly as given.
            myItems = new HashSet<string>(items.Select(x => x.ToUpperInvariant()));
            myPending = new HashSet<string>(pending);
            myForRoots = forRoots;
        }

        public HashSet<string> Items { get { return myItems; } }
        public HashSet<string> Pending { get { return myPending; } }
        public bool ForRoots { get { return myForRoots; } }
    }
}
