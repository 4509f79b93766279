/*
 * Keeps process-wide coordination state in a named shared-memory file: file and node ID counters,
 * the current provider node and its heartbeat tick, eight flags, and a NodeInfo list stored
 * inline. Accessors reach the data through getDataPtr or getNodeListPtr, and the first access
 * opens the mapping. initFile takes the GlobalLocker, attaches to an existing file, and only if
 * that fails creates one and writes the header and an empty node list. Node-list operations run
 * inside a GlobalLocker, while the provider and flag accessors, apart from
 * GetActiveProviderProcessID, read and write the fields directly. A provider counts as active only
 * while its stored tick is less than InactiveAfterMS old, so it must call ActiveProviderHeartBeat
 * more often than that.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CU.Core;

namespace CU.ShMem
{
    public partial class GlobalStore
    {
        public static SimpleFile ExpireTokenFile = new SimpleFile(FileUtil.AppDataFolder, "ExpireToken");

        /// <summary>
        /// 0xffff is 65535, the top of the ushort range.
        /// </summary>
        public const uint MaxFileID = 0xffff;

        public const uint MaxFiles = 4096;


        /// <summary>
        /// 65535, the largest value a ushort node ID can hold.
        /// </summary>
        public const uint MaxNodeID = 0xffff;

        /// <summary>
        /// Also passed to NodeInfoList.InitEmpty when the store is created, so it sizes the shared
        /// node list.
        /// </summary>
        public const uint MaxNodes = 1024;


        /// <summary>
        /// Heartbeat timeout in milliseconds, compared against differences of Environment.TickCount
        /// values. A provider whose last stored tick is 10000 ms or more old is treated as gone.
        /// </summary>
        public const int InactiveAfterMS = 10000;

        /// <summary>
        /// Returns true at once if the file is already open. Otherwise it returns false if the lock
        /// couldn't be taken or if both open and create failed.
        /// </summary>
        public static bool Initialize()
        {
            return initFileIfNeeded();
        }

        public static bool IsInitialized
        {
            // True once a successful open or create has set ourFile.
            get { return ourFile != null; }
        }

        public static uint GetNextFileID()
        {
            return getNextFileID();
        }

        public static uint GetNextNodeID()
        {
            return getNextNodeID();
        }

        public static ushort GetActiveProvider()
        {
            // The stored uint is truncated to ushort. Zero means there is no provider, and a stale
            // heartbeat is also reported as 0. Example: the stored tick is 5000 and TickCount is
            // now 15000, so the difference is 10000, which is at least 10000, and 0 is returned
            // even though an ID is still stored.
            ushort result = (ushort)getProviderNodeID();
            if (result == 0 || isProviderInactiveFor(InactiveAfterMS))
            {
                return 0;
            }
            return result;
        }

        public static bool IsActiveProvider(ushort nodeID)
        {
            // No active provider yields 0, so IsActiveProvider(0) is true whenever no provider is
            // active.
            return nodeID == GetActiveProvider();
        }

        public static bool ForceProvider(ushort nodeID)
        {
            // Sets the provider unconditionally, even if another provider is still active, and
            // restarts its heartbeat clock at the current tick.
            return setProviderNodeID(nodeID);
        }

        public static bool SetProviderIfNeeded(ushort nodeID)
        {
            // Only claims the role when none is active, which includes a provider whose heartbeat
            // has expired.
            if (GetActiveProvider() != 0)
            {
                return false;
            }

            return ForceProvider(nodeID);
        }

        public static bool ClearProvider(ushort nodeID)
        {
            // Writes 0 as the provider, passing nodeID to the two-argument setProviderNodeID
            // overload.
            return setProviderNodeID(0, nodeID);
        }


        public static bool ActiveProviderHeartBeat(ushort nodeID)
        {
            // Once the heartbeat has lapsed, GetActiveProvider returns 0 and this check fails. An
            // expired provider therefore can't revive itself here and must claim the role again
            // through SetProviderIfNeeded or ForceProvider.
            if (!IsActiveProvider(nodeID))
            {
                return false;
            }

            return updateProviderTickCount(nodeID);
        }


        public static unsafe NodeInfo* FindNode(ushort nodeID)
        {
            // The lock covers only the search. The returned pointer points into shared memory and
            // is used after the lock is released.
            using (new GlobalLocker())
            {
                return NodeInfoList.Find(getNodeListPtr(), nodeID);
            }
        }

        public static unsafe NodeInfo* FindNodeExt(ushort nodeID)
        {
            // Makes up to five lookups and sleeps at least 1 ms after each miss, including the
            // last one. A node that is never found therefore costs at least about 5 ms before null
            // is returned.
            const int nTries = 5;
            for(int i = 0; i < nTries; i++)
            {
                NodeInfo* nodeInfo = FindNode(nodeID);
                if (nodeInfo != null)
                {
                    return nodeInfo;
                }
                System.Threading.Thread.Sleep(1);
            }

            return null;
        }

        public static unsafe NodeInfo* AddNode(NodeInfo nodeInfo)
        {
            using(new GlobalLocker())
            {
                CU.Logger.Log.Write($"GlobalStore.AddNode({nodeInfo.ID})");
                // UnlockedAddNode takes no lock of its own and relies on this using block.
                return UnlockedAddNode(nodeInfo);
            }
        }

        public static unsafe bool RemoveNode(ushort nodeID)
        {
            using(new GlobalLocker())
            {
                CU.Logger.Log.Write($"GlobalStore.RemoveNode({nodeID})");
                return NodeInfoList.Remove(getNodeListPtr(), nodeID);
            }
        }

        public static unsafe bool UncheckedRemoveNode(NodeInfo* slot)
        {
            using(new GlobalLocker())
            {
                // Removes by slot pointer rather than by ID, with no lookup first.
                return NodeInfoList.UncheckedRemove(slot);
            }
        }

        public unsafe static void LogNodeList(string s)
        {
            using(new GlobalLocker())
            {
                var sb = new System.Text.StringBuilder();
                if (s != null) { sb.Append(s); }

                sb.Append('[');
                // Walks every slot below TotalCount and skips slots whose ID is 0. For example, s
                // = "nodes" with slot IDs 3, 0 and 7 logs "nodes[3;7;]".
                for (uint i = 0; i < UnlockedNodeCount; i++)
                {
                    NodeInfo* nodeInfo = UnlockedNodeAt(i);
                    if (nodeInfo->ID != 0)
                    {
                        sb.Append($"{nodeInfo->ID};");
                    }
                }
                sb.Append(']');

                CU.Logger.Log.Write(sb.ToString());
            }
        }

        public static unsafe int GetActiveProviderProcessID()
        {
            using(new GlobalLocker())
            {
                // Uses the stored provider ID without GetActiveProvider's heartbeat check. A
                // provider whose heartbeat has lapsed still yields its process ID while its node
                // stays in the list, and 0 is returned when no node matches.
                NodeInfo* nodeInfo = unlockedGetActiveProviderNodeInfo();
                if (nodeInfo == null)
                {
                    return 0;
                }

                return nodeInfo->ProcID;
            }
        }

        /// <summary>
        /// Takes no lock itself; GetActiveProviderProcessID calls it inside one.
        /// </summary>
        private unsafe static NodeInfo* unlockedGetActiveProviderNodeInfo()
        {
            ushort nodeID = (ushort)getProviderNodeID();
            return NodeInfoList.Find(getNodeListPtr(), nodeID);
        }

        /// <summary>
        /// Reads TotalCount without locking; LogNodeList holds the GlobalLocker while it uses this
        /// with UnlockedNodeAt.
        /// </summary>
        internal unsafe static uint UnlockedNodeCount => getNodeListPtr()->TotalCount;

        internal unsafe static NodeInfo *UnlockedNodeAt(uint index)
        {
            return NodeInfoList.PtrAt(getNodeListPtr(), index);
        }


        private unsafe static NodeInfo* UnlockedAddNode(NodeInfo nodeInfo)
        {
            return NodeInfoList.Add(getNodeListPtr(), nodeInfo);
        }

        private static bool isProviderInactiveFor(int nTicks)
        {
            // Int subtraction in the default unchecked context wraps, so the difference stays
            // correct across a TickCount rollover as long as the real gap is under about 24.8
            // days.
            return (Environment.TickCount - getProviderTickCount()) >= nTicks;
        }

        private static bool updateProviderTickCount(ushort providerID)
        {
            // Refuses to refresh the tick for any node other than the stored provider.
            if (getProviderNodeID() != providerID)
            {
                return false;
            }
            int ticks = Environment.TickCount;
            // Maps a tick of 0 to -1 so a heartbeat never stores 0, the value a freshly created
            // store holds.
            if (ticks == 0) { ticks--; }

            return setProviderTickCount(ticks);
        }


        private unsafe static int getProviderTickCount()
        {
            var dataPtr = getDataPtr();
            // Returns 0 when the store can't be opened, the same as a fresh header.
            if (dataPtr == null)
            {
                return 0;
            }
            return dataPtr->ProviderTickCount;
        }

        private unsafe static bool setProviderTickCount(int value)
        {
            var dataPtr = getDataPtr();
            if (dataPtr == null)
            {
                return false;
            }
            dataPtr->ProviderTickCount = value;
            return true;
        }

        private unsafe static uint getProviderNodeID()
        {
            var dataPtr = getDataPtr();
            if (dataPtr == null)
            {
                return 0;
            }
            return dataPtr->ProviderNodeID;
        }

        private unsafe static bool setProviderNodeID(uint value)
        {
            var dataPtr = getDataPtr();
            if (dataPtr == null)
            {
                return false;
            }
            dataPtr->ProviderNodeID = value;
            // Assigning a provider also resets the heartbeat tick to now, so a newly set provider
            // starts with a full timeout.
            dataPtr->ProviderTickCount = Environment.TickCount;
            return true;
        }


        /// <summary>
        /// Opens the mapping on demand, so any accessor may be called before Initialize. Null means
        /// both open and create failed.
        /// </summary>
        private unsafe static Data *getDataPtr()
        {
            if (!initFileIfNeeded())
            {
                return null;
            }
            return (Data*)ourFile.Ptr;
        }


        private static bool initFileIfNeeded()
        {
            if (ourFile != null)
            {
                return true;
            }

            return initFile();
        }

        private static bool initFile()
        {
            using (var locker = new GlobalLocker())
            {
                // Gives up without touching the mapping when the lock wasn't obtained.
                if (!locker.IsLocked) { return false; }

                // Attaching first means only a caller that finds no existing file creates it and
                // writes the header; the others attach to it.
                if (tryOpenExisting()) { return true; }

                return tryCreateNew();
            }
        }

        private static bool tryOpenExisting()
        {
            ourFile = FileByName.OpenExisting(StdName.GlobalStore, DefaultCapacity);
            return ourFile != null;
        }

        private static unsafe bool tryCreateNew()
        {
            // The size is DefaultCapacity, the same 32832 as Data.Size.
            ourFile = FileByName.CreateNew(StdName.GlobalStore, DefaultCapacity);
            if (ourFile == null) { return false; }

            var dataPtr = (Data*)ourFile.Ptr;
            // Every header field is set explicitly: no provider (ID 0, tick 0) and all flags
            // cleared.
            dataPtr->Capacity = DefaultCapacity;
            dataPtr->Verison = Version;
            dataPtr->LastFileID = 0;
            dataPtr->LastNodeID = 0;
            dataPtr->ProviderNodeID = 0;
            dataPtr->ProviderTickCount = 0;
            dataPtr->Flag0 = false;
            dataPtr->Flag1 = false;
            dataPtr->Flag2 = false;
            dataPtr->Flag3 = false;
            dataPtr->Flag4 = false;
            dataPtr->Flag5 = false;
            dataPtr->Flag6 = false;
            dataPtr->Flag7 = false;

            // Formats the node list embedded in Data with MaxNodes slots, inside the same mapping.
            NodeInfoList.InitEmpty(getNodeListPtr(), MaxNodes);
            return true;
        }

        public unsafe static bool GetFlag(int flagIndex)
        {
            var dataPtr = getDataPtr();
            if (dataPtr == null) { return false; }

            // The flags are separate volatile bool fields, so the index is mapped by a switch. An
            // out-of-range index is reported through DebugUtil.Failed and reads as false, as does
            // an unopened store.
            switch(flagIndex)
            {
                case 0: return dataPtr->Flag0;
                case 1: return dataPtr->Flag1;
                case 2: return dataPtr->Flag2;
                case 3: return dataPtr->Flag3;
                case 4: return dataPtr->Flag4;
                case 5: return dataPtr->Flag5;
                case 6: return dataPtr->Flag6;
                case 7: return dataPtr->Flag7;
            }

            DebugUtil.Failed($"Invalid GlobalStore Flag Index {flagIndex}: valid range is 0..7");
            return false;
        }

        public unsafe static void SetFlag(int flagIndex, bool value)
        {
            var dataPtr = getDataPtr();
            // When the store can't be opened, the failure is reported and no flag is written.
            if (dataPtr == null) { DebugUtil.Failed("GlobalStore Not Initialized"); dataPtr = getDataPtr(); return; }

            switch(flagIndex)
            {
                case 0: dataPtr->Flag0 = value; return;
                case 1: dataPtr->Flag1 = value; return;
                case 2: dataPtr->Flag2 = value; return;
                case 3: dataPtr->Flag3 = value; return;
                case 4: dataPtr->Flag4 = value; return;
                case 5: dataPtr->Flag5 = value; return;
                case 6: dataPtr->Flag6 = value; return;
                case 7: dataPtr->Flag7 = value; return;
            }

            DebugUtil.Failed($"Invalid GlobalStore Flag Index {flagIndex}: valid range is 0..7");
            return;
        }

        public static void SetFlag(int flagIndex)
        {
            SetFlag(flagIndex, true);
        }

        public static void ClearFlag(int flagIndex)
        {
            SetFlag(flagIndex, false);
        }

        /// <summary>
        /// Backed by flag 2, while TokenExpired below uses flag 4. Both share the index space of
        /// GetFlag and SetFlag.
        /// </summary>
        public static bool NodeSvcLogging
        {
            get { return GetFlag(2); }
            set { SetFlag(2, value); }
        }

        public static bool TokenExpired
        {
            get { return GetFlag(4); }
            set { SetFlag(4, value); }
        }


        public unsafe static int EnumerateNodeInfoPtrs(DNodeInfo cbNodeInfoPtr)
        {
            // Enumerates without the GlobalLocker, unlike the lookup and removal methods above.
            return NodeInfoList.ForEach(getNodeListPtr(), cbNodeInfoPtr);
        }

        public unsafe static int EnumerateNodeInfoPtrs(DNodeInfoWithCancel cbNodeInfoPtr)
        {
            return NodeInfoList.ForEach(getNodeListPtr(), cbNodeInfoPtr);
        }

        public unsafe static int EnumerateNodeInfos(System.Func<NodeInfo, bool> cbNodeInfo)
        {
            // The callback's return value becomes cancel, so returning true stops the walk.
            return NodeInfoList.ForEach(getNodeListPtr(),
                (NodeInfo* nodeInfo, ref bool cancel) => { cancel = cbNodeInfo(*nodeInfo); });
        }

        public unsafe static List<NodeInfo> GetNodeInfoList()
        {
            var list = new List<NodeInfo>();

            // Each NodeInfo is copied by value, so the list is a snapshot that later shared-memory
            // changes don't alter.
            EnumerateNodeInfoPtrs((NodeInfo* nodeInfo) => list.Add(*nodeInfo));
            return list;
        }

        public unsafe static Dictionary<ushort, NodeInfo> GetNodeInfoDictionary()
        {
            var dict = new Dictionary<ushort, NodeInfo>();
            // Dictionary.Add throws ArgumentException if two enumerated entries share an ID.
            EnumerateNodeInfoPtrs((NodeInfo* nodeInfo) => dict.Add(nodeInfo->ID, *nodeInfo));
            return dict;
        }

        public unsafe static void GetInactive(out HashSet<int> procIDs, out HashSet<ushort> nodeIDs)
        {
            // Both sets are filled under a single lock, so they describe the same state of the
            // list.
            using (new GlobalLocker())
            {
                NodeInfoList.GetInactive(getNodeListPtr(), out procIDs, out nodeIDs);
            }
        }

        public unsafe static void GetActive(out HashSet<int> procIDs, out HashSet<ushort> nodeIDs)
        {
            using(new GlobalLocker())
            {
                NodeInfoList.GetActive(getNodeListPtr(), out procIDs, out nodeIDs);
            }
        }

        public unsafe static bool RemoveNodesIn(HashSet<ushort> nodeIDsToRemove)
        {
            using(new GlobalLocker())
            {
                return NodeInfoList.RemoveAllIn(getNodeListPtr(), nodeIDsToRemove);
            }
        }

        public unsafe static bool RemoveNodesNotIn(HashSet<ushort> nodeIDsToKeep)
        {
            using(new GlobalLocker())
            {
                return NodeInfoList.RemoveAllNotIn(getNodeListPtr(), nodeIDsToKeep);
            }
        }

        #region -- internals ---------------------------

        // internals
        private const uint DefaultCapacity = 32832;
        /// <summary>
        /// Written into the header only when this process creates the store.
        /// </summary>
        private const uint Version = 1;

        /// <summary>
        /// Sequential layout keeps the fields in declared order, so every process mapping the file
        /// sees the same offsets. Changing field order or types changes the shared format.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private unsafe struct Data
        {
            public const uint Size = 32832;

            public uint Capacity;
            public uint Verison;

            public uint LastFileID;
            public uint LastNodeID;

            /// <summary>
            /// volatile makes each access go to memory, because other processes update these fields
            /// through the same mapping.
            /// </summary>
            public volatile uint ProviderNodeID;
            public volatile int ProviderTickCount;

            // 8 generic flags

            public volatile bool Flag0;
            public volatile bool Flag1;
            public volatile bool Flag2;
            public volatile bool Flag3;
            public volatile bool Flag4;
            public volatile bool Flag5;
            public volatile bool Flag6;
            public volatile bool Flag7;

            /// <summary>
            /// The node list is stored inline after the flags, inside the same mapping.
            /// </summary>
            public NodeInfoList NodeList;
        };

        // data
        private static FileByName ourFile;

        #endregion
    }
}
