
/*
 * Defines fixed-layout records: NodeInfo is the per-node entry that Node fills and stores through
 * GlobalStore.AddNode. StdNodes holds a default publisher ID and reserved fields, all of which
 * InitEmpty sets to zero.
 */
using System;

namespace CU.ShMem
{
    public unsafe struct NodeInfo
    {
        public const UInt32 Size = 32;

        public  UInt16      ID;
        public  Boolean     IsClient;
        public  Boolean     IsProvider;
        public  Int32       ThreadID;
        public  Int32       ProcID;
        public  Int32       LastTickCount;
        public  FlatHandle  MsgQueue;
        public  NodeWaitHandleInfo   WaitHandleInfo;

        /// <summary>
        /// Zero is the ID that Node treats as "not initialized", so a zeroed entry reads as
        /// deleted.
        /// </summary>
        public Boolean IsDeleted
        {
            get { return ID == 0; }
        }
    }

    public struct StdNodes
    {
        public const Int32   Size = 16;

        public  UInt16  DefaultPublisher;
        public  UInt16  Reserved2;
        public  UInt32  Reserved4;
        public  UInt64  Reserved8;

        public void InitEmpty()
        {
            DefaultPublisher = (UInt16)0;
            Reserved2 = (UInt16)0;
            Reserved4 = (UInt32)0;
            Reserved8 = (UInt64)0;
        }
    }
}
