/*
 * Keeps a fixed-capacity array of NodeInfo records after a small header, addressed only through
 * raw pointers. A slot whose ID is 0 is free. Removal zeroes the ID and bumps DeletedCount. Add
 * first reuses a free slot (beginInsert/commitInsert) and otherwise appends at PtrEnd while
 * TotalCount is below MaxCount. Each begin call must be followed by writing the slot and then the
 * matching commit. The liveness helpers gather the process IDs of used entries, test each against
 * ProcStore, and map them back to node IDs so callers can clear entries of processes that are
 * gone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CU.ShMem
{
    public unsafe struct NodeInfoList
    {
        public const uint HeaderSize = 32;
        /// <summary>
        /// Upper bound on TotalCount, checked only by beginAppend.
        /// </summary>
        public uint MaxCount;
        /// <summary>
        /// Number of slots used so far from PtrBegin, freed ones included; it grows only through
        /// commitAppend and drops only through Clear.
        /// </summary>
        public uint TotalCount;
        /// <summary>
        /// Number of slots below TotalCount that were cleared by a removal and not yet reused.
        /// </summary>
        public uint DeletedCount;
        /// <summary>
        /// Bumped by Clear, commitInsert and commitAppend.
        /// </summary>
        public uint ChangeCounter;
        public StdNodes StdNodes;

        #region Initialization of Empty

        /// <summary>
        /// With all counts at zero, PtrEnd equals PtrBegin, so every scan and ForEach runs zero
        /// times until something is appended.
        /// </summary>
        public static void InitEmpty(NodeInfoList* hdr, uint maxCount)
        {
            hdr->MaxCount = maxCount;
            hdr->TotalCount = 0;
            hdr->DeletedCount = 0;
            hdr->ChangeCounter = 0;
            hdr->StdNodes.InitEmpty();
        }

        #endregion

        #region Counting and Enumeration

        /// <summary>
        /// Live entries only, e.g. TotalCount 5 with DeletedCount 2 gives 3.
        /// </summary>
        public static uint Count(NodeInfoList* hdr)
        {
            return hdr->TotalCount - hdr->DeletedCount;
        }

        /// <summary>
        /// Every scan in this type runs from PtrBegin up to PtrEnd; none of the pointer helpers
        /// checks bounds.
        /// </summary>
        public static NodeInfo* PtrBegin(NodeInfoList* hdr)
        {
            return (NodeInfo*)((IntPtr)hdr + (int)(NodeInfoList.HeaderSize * sizeof(NodeInfo)));
        }

        public static NodeInfo* PtrEnd(NodeInfoList* hdr)
        {
            // One past the last used slot, which is also the address beginAppend hands out for the
            // next entry.
            return (NodeInfo*)((IntPtr)PtrBegin(hdr) + (int)(hdr->TotalCount * sizeof(NodeInfo)));
        }

        /// <summary>
        /// No check against TotalCount or MaxCount; the caller must keep index in range.
        /// </summary>
        public static NodeInfo* PtrAt(NodeInfoList* hdr, uint index)
        {
            return (NodeInfo*)((IntPtr)PtrBegin(hdr) + (int)(index * sizeof(NodeInfo)));
        }

        #endregion

        #region Finding


        /// <summary>
        /// Linear scan that returns the first match or null; with nodeID 0 it returns the first
        /// free slot, which is how beginInsert finds space.
        /// </summary>
        public static NodeInfo* Find(NodeInfoList* hdr, UInt16 nodeID)
        {
            for (NodeInfo* p = PtrBegin(hdr); p < PtrEnd(hdr); p++)
            {
                if (p->ID == nodeID)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Free slots are skipped, so the returned count is the number of callbacks made, equal to
        /// live entries.
        /// </summary>
        public static int ForEach(NodeInfoList* hdr, DNodeInfo cb)
        {
            int count = 0;
            for (NodeInfo* p = PtrBegin(hdr); p < PtrEnd(hdr); p++)
            {
                if (p->ID != 0 )
                {
                    cb(p);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The entry whose callback sets cancel is still counted before the loop stops.
        /// </summary>
        public static int ForEach(NodeInfoList* hdr, DNodeInfoWithCancel cb)
        {
            int count = 0;
            bool cancel = false;
            for (NodeInfo* p = PtrBegin(hdr); p < PtrEnd(hdr); p++)
            {
                if (p->ID != 0)
                {
                    cb(p, ref cancel);
                    count++;
                    if (cancel)
                        break;
                }
            }
            return count;
        }

        #endregion

        #region Removing, Adding, Updating


        /// <summary>
        /// Example: MaxCount 4, TotalCount 4 and one slot freed. beginInsert finds that slot,
        /// commitInsert drops DeletedCount from 1 to 0, and the pointer is returned. With no free
        /// slot and TotalCount at MaxCount, both paths fail and null is returned.
        /// </summary>
        public static NodeInfo* Add(NodeInfoList* hdr, NodeInfo nodeInfo)
        {
            NodeInfo* slot = null;

            if ((slot = beginInsert(hdr)) != null)
            {
                *slot = nodeInfo;
                commitInsert(hdr);
                Logger.Log.Write($"NodeInfo[{nodeInfo.ID}] inserted");
                return slot;
            }

            if ((slot = beginAppend(hdr)) != null)
            {
                *slot = nodeInfo;
                commitAppend(hdr);
                Logger.Log.Write($"NodeInfo[{nodeInfo.ID}] appended");
                return slot;
            }

            Logger.Log.Write($"NodeInfo[{nodeInfo.ID}] INSERTION FAILED");
            return null;
        }

        /// <summary>
        /// Touches no counters; every caller that clears a slot through it must increment
        /// DeletedCount itself.
        /// </summary>
        public static bool UncheckedRemove(NodeInfo* slot)
        {
            if (slot == null)
                return false;

            slot->ID = 0;
            return true;
        }

        /// <summary>
        /// DeletedCount changes only when a slot with that ID was found and cleared.
        /// </summary>
        public static bool Remove(NodeInfoList* hdr, UInt16 nodeID)
        {
            var success = UncheckedRemove(Find(hdr, nodeID));
            if (success)
                hdr->DeletedCount++;
            var text = success ? "Success" : "FAILED";
            Logger.Log.Write($"NodeInfo[{nodeID}] removal {text}");
            return success;
        }

        /// <summary>
        /// Every used slot whose ID is in the set is cleared and counted in DeletedCount.
        /// </summary>
        public static bool RemoveAllIn(NodeInfoList* hdr, HashSet<UInt16> nodeIDsToRemove)
        {
            bool success = true;
            for (NodeInfo* p = PtrBegin(hdr); p < PtrEnd(hdr); p++)
            {
                if (p->ID == 0)
                    continue;
                if (!nodeIDsToRemove.Contains(p->ID))
                    continue;
                if (UncheckedRemove(p) )
                {
                    hdr->DeletedCount++;
                    continue;
                }

                success = false; // mark failure (will be reported when function exits, but continue working until then
            }
            return success;
        }

        /// <summary>
        /// Inverse of RemoveAllIn, so an empty set clears every used slot.
        /// </summary>
        public static bool RemoveAllNotIn(NodeInfoList* hdr, HashSet<UInt16> nodeIDsToKeep)
        {
            bool success = true;
            for (NodeInfo* p = PtrBegin(hdr); p < PtrEnd(hdr); p++)
            {
                if (p->ID == 0)
                    continue;
                if (nodeIDsToKeep.Contains(p->ID))
                    continue;
                if (UncheckedRemove(p))
                {
                    hdr->DeletedCount++;
                    continue;
                }

                success = false; // mark failure (will be reported when function exits, but continue working until then
            }
            return success;
        }

        #endregion

        #region Process liveness checking, and full node info cleanup ig necessary

        /// <summary>
        /// Any exception from the process lookup is treated as not running.
        /// </summary>
        static bool IsProcessRunning_V1(int procID)
        {
            try
            {
                var proc = Process.GetProcessById(procID);
                return !proc.HasExited;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static bool IsProcessRunning_V2(int procID)
        {
            return ProcStore.Exists(procID);
        }

        /// <summary>
        /// All liveness checks in this type go through here, which uses the ProcStore check.
        /// </summary>
        static bool IsProcessRunning(int procID)
        {
            return IsProcessRunning_V2(procID);            
        }

        /// <summary>
        /// The node IDs are those of live entries whose ProcID is in the inactive set just
        /// computed.
        /// </summary>
        public static void GetInactive(NodeInfoList* hdr, out HashSet<int> procIDs, out HashSet<UInt16> nodeIDs)
        {
            procIDs = GetInactiveProcIDs(hdr);
            nodeIDs = GetNodeIDsFor(hdr, procIDs);
        }

        public static void GetActive(NodeInfoList* hdr, out HashSet<int> procIDs, out HashSet<ushort> nodeIDs)
        {
            procIDs = GetActiveProcIDs(hdr);
            nodeIDs = GetNodeIDsFor(hdr, procIDs);
        }

        /// <summary>
        /// The set keeps a process that hosts several nodes only once.
        /// </summary>
        public static HashSet<int> GetAllProcIDs(NodeInfoList* hdr)
        {
            HashSet<int> result = new HashSet<int>();
            ForEach(hdr, nodeInfo => result.Add(nodeInfo->ProcID));
            return result;
        }

        /// <summary>
        /// Each distinct process is checked once, however many entries name it.
        /// </summary>
        public static HashSet<int> GetInactiveProcIDs(NodeInfoList* hdr)
        {
            var result = new HashSet<int>();
            foreach (int procID in GetAllProcIDs(hdr))
            {
                if (IsProcessRunning(procID))
                    continue;

                result.Add(procID);
            }
            return result;
        }
        public static HashSet<int> GetActiveProcIDs(NodeInfoList* hdr)
        {
            var result = new HashSet<int>();
            foreach (int procID in GetAllProcIDs(hdr))
            {
                if (!IsProcessRunning(procID))
                    continue;

                result.Add(procID);
            }
            return result;
        }

        static void addIf(HashSet<UInt16> nodeIDs, ushort value, bool condition)
        {
            if(condition)
                nodeIDs.Add(value);
        }

        /// <summary>
        /// Only live entries are visited, so freed slots never contribute their IDs.
        /// </summary>
        public static HashSet<UInt16> GetNodeIDsFor(NodeInfoList* hdr, HashSet<int> procIDs)
        {
            var result = new HashSet<UInt16>();
            ForEach(hdr, nodeInfo => addIf(result, nodeInfo ->ID, (procIDs.Contains(nodeInfo->ProcID))));
            return result;
        }

        /// <summary>
        /// Returns the number of slots cleared. Each cleared slot is counted in DeletedCount.
        /// </summary>
        public static int RemoveNodesForProcIDs(NodeInfoList* hdr, HashSet<int> procIDs)
        {
            int removedCount = 0;
            for (NodeInfo* p = PtrBegin(hdr); p < PtrEnd(hdr); p++)
            {
                if (p->ID == 0)
                    continue;
                if (!procIDs.Contains(p->ProcID))
                    continue;

                // p is never null here, so the slot is always cleared and counted.
                UncheckedRemove(p);
                hdr->DeletedCount++;
                removedCount++;
            }
            return removedCount;
        }


        /// <summary>
        /// Returns copies of the entries, not pointers; the liveness check runs per entry, so a
        /// process with several nodes is checked several times.
        /// </summary>
        public static List<NodeInfo> GetInactiveNodeInfos(NodeInfoList* hdr)
        {
            var result = new List<NodeInfo>();
            for (NodeInfo* p = PtrBegin(hdr); p < PtrEnd(hdr); p++)
            {
                if (p->ID == 0)
                    continue;

                if (IsProcessRunning(p->ProcID))
                    continue;
                
                result.Add(*p);
            }
            return result;
        }

        #endregion

        #region Low Level Operations


        /// <summary>
        /// Slot contents are left as they are; dropping TotalCount to 0 hides them from every scan.
        /// </summary>
        public static void Clear(NodeInfoList* hdr)
        {
            hdr->TotalCount = 0;
            hdr->DeletedCount = 0;
            hdr->ChangeCounter += 1;
        }

        public static NodeInfo* beginInsert(NodeInfoList* hdr)
        {
            // find empty slot and fill it 
            return Find(hdr, 0);
        }
        /// <summary>
        /// Must follow a non-null beginInsert after the slot is written; the reused slot is assumed
        /// to have been counted in DeletedCount.
        /// </summary>
        public static void commitInsert(NodeInfoList* hdr)
        {
            hdr->DeletedCount--;
            hdr->ChangeCounter += 1;
        }

        /// <summary>
        /// Returns null once TotalCount reaches MaxCount.
        /// </summary>
        public static NodeInfo* beginAppend(NodeInfoList* hdr)
        {
            // Check if there is any space available for a new entry
            if (hdr->TotalCount >= hdr->MaxCount)
                return null;

            return PtrEnd(hdr);
        }

        /// <summary>
        /// Moving TotalCount up moves PtrEnd, which is what makes the new entry visible to scans.
        /// </summary>
        public static void commitAppend(NodeInfoList* hdr)
        {
            hdr->TotalCount++;
            hdr->ChangeCounter += 1;
        }

        #endregion

    }
}
