/*
 * A small value that locates a block by file id and offset, with a tag. FileID 0 marks the null
 * handle. AddRef and Release forward to a MemPtr built from the handle and skip null handles.
 */
namespace CU.Core.Mem
{
    public struct MemHandle
    {
        public ushort Tag;
        public ushort FileID;
        public uint Offset;

        /// <summary>
        /// The default struct has FileID 0, so it is null.
        /// </summary>
        public static MemHandle Null => new MemHandle();

        public MemHandle(ushort fileID, uint offset, ushort tag = 0)
        {
            Tag = tag;
            FileID = fileID;
            Offset = offset;
        }

        public bool IsNull => FileID == 0;
        public bool NotNull => FileID != 0;
        public MemPtr GetPtr() => new MemPtr(this);

        public MemHandle AddRef()
        {
            if (NotNull)
            {
                GetPtr().AddRef();
            }
            return this;
        }

        public void Release()
        {
            if (NotNull)
            {
                GetPtr().Release();
            }
        }
    }
}
