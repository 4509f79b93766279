namespace CU.ShMem
{
    public partial class GlobalStore
    {
        /// <summary>
        /// File and node IDs are 16-bit in block headers and handles: they count 1..65535 and then
        /// start again at 1, so 0 never names a file or node. 0 is returned when the store cannot
        /// be opened or locked.
        /// </summary>
        private static uint getNextFileID()
        {
            return nextID(isFile: true);
        }

        private static uint getNextNodeID()
        {
            return nextID(isFile: false);
        }

        private static unsafe uint nextID(bool isFile)
        {
            if (!initFileIfNeeded()) { return 0; }
            using (var locker = new GlobalLocker())
            {
                if (!locker.IsLocked) { return 0; }
                var dataPtr = getDataPtr();
                if (dataPtr == null) { return 0; }
                uint* last = isFile ? &dataPtr->LastFileID : &dataPtr->LastNodeID;
                *last = (*last % ushort.MaxValue) + 1;
                return *last;
            }
        }

        private static unsafe NodeInfoList* getNodeListPtr()
        {
            var dataPtr = getDataPtr();
            return dataPtr == null ? null : &dataPtr->NodeList;
        }

        /// <summary>
        /// Sets the provider only while expectedNodeID is the current one.
        /// </summary>
        private static bool setProviderNodeID(uint value, ushort expectedNodeID)
        {
            if (getProviderNodeID() != expectedNodeID) { return false; }
            return setProviderNodeID(value);
        }
    }
}
