/*
 * Checks whether a file ID resolves on this thread, mapping it if needed.
 */
using System;

namespace CU.ShMem
{
    public static class FileManagerUtil
    {
        public static bool TryResolveFile(UInt32 fileID)
        {
            return null != ThreadResolver.Instance.ResolveFile(fileID);
        }
    }
}
