/*
 * Reference-counted shared memory file known by a small numeric ID, built on MemFileByName, with
 * its mapping name derived from the ID through MemFileRegistry. CreateNew reserves an ID, rounds
 * the capacity, creates the mapping and records the capacity in the registry. OpenExisting then
 * reads that recorded capacity, so creator and opener map the same size. Pointer helpers convert
 * between offsets and addresses inside the mapped view. The final release reports the close to the
 * registry and disposes the mapping.
 */
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System;

namespace CU.Core.Mem
{
  /// <summary>
  /// Named shared memory file with support for reference counting. Natural size.
  /// </summary>
  internal class MemFileByID : CoreRefCountedBaseMT
  {
    public const uint MinCapacity     = 4 * 1024;
    public const uint DefaultCapacity = 1024 * 1024;
    public const uint MaxCapacity     = 1024 * 1024 * 1024;

    public static string GetNameFor(ushort id)
    {
      return MemFileRegistry.FileByIDName(id);
    }

    /// <summary>
    /// Construct new file with automatically assigned unique ID
    /// </summary>
    /// <param name="capacity">New capacity of file just constructed</param>
    /// <returns>The new file, or null on failure</returns>
    public static MemFileByID CreateNew(uint capacity = DefaultCapacity)
    {
      // An ID of 0 means the registry found no free ID.
      var id = MemFileRegistry.GetNextFileID();
      if (id == 0)
        return null;

      // Capacities are rounded up to a power of two, with a floor of 64 KiB. For example, 5000
      // bytes gives Log2Up of 13, which maps to index 0 and a capacity of 65536.
      var normalCapacity = MemFileRegistry.NormalizeCapacity(capacity);
      var fileByName     = MemFileByName.CreateNew(GetNameFor(id), normalCapacity);
      if (fileByName == null)
        return null;

      // The file starts with a reference count of 1, which the caller owns.
      var file = new MemFileByID(id, fileByName, true);
      MemFileRegistry.OnCreateFile(file);

      return file;
    }

    public static MemFileByID OpenExisting(ushort id)
    {
      // The capacity comes from the registry, not the caller, so it is the power-of-two size the
      // creator recorded.
      var capacity   = MemFileRegistry.GetFileCapacity(id);
      var fileByName = MemFileByName.OpenExisting(GetNameFor(id), capacity);
      if (fileByName == null)
        return null;

      var file = new MemFileByID(id, fileByName, false);
      MemFileRegistry.OnOpenFile(file);

      return file;
    }

    public unsafe bool IsNull => myFileByName == null || myFileByName.Ptr == null;
    public unsafe bool NotNull => myFileByName != null && myFileByName.Ptr != null;
    public uint Capacity => myFileByName.Capacity;
    public ushort ID => myID;

    public unsafe void* PtrBegin => myFileByName.Ptr;
    /// <summary>
    /// PtrAt performs no range check, while SafePtrAt reports an offset at or past Capacity and
    /// returns null.
    /// </summary>
    public unsafe void* PtrAt(uint offset) => (byte*)PtrBegin + offset;
    public unsafe void* PtrEnd => PtrAt(Capacity);

    public unsafe void* SafePtrAt(uint offset)
    {
      if(offset >= Capacity)
      {
        DebugUtil.Failed($"fileID {myID}: offset {offset} >= file.Capacity {Capacity}");
        return null;
      }
      return PtrAt(offset);
    }

    public unsafe bool ContainsPtr(void* ptr)
    {
      return PtrBegin <= ptr && ptr < PtrEnd;
    }

    public unsafe uint OffsetOf(void* ptr)
    {
      // This is the byte distance from the start of the view, without a range check; SafeOffsetOf
      // checks first.
      return (uint)(((byte*)ptr - myFileByName.Ptr) / 1);
    }

    public unsafe uint SafeOffsetOf(void* ptr)
    {
      if (!ContainsPtr(ptr))
      {
        var intPtr = new System.IntPtr(ptr);
        DebugUtil.Failed($"File {myID} does not contain pointer {intPtr}");

        return 0;
      }
      return OffsetOf(ptr);
    }

    public bool VerifyNotNull()
    {
      if (IsNull)
      {
        MemFileRegistry.Fail("ShMemFileByID not initialized");
        return false;
      }
      return true;
    }
    
    private MemFileByID(ushort id, MemFileByName fileByName, bool wasCreated)
      : base(1) // constructed with refCount of 1
    {
      myID = id;
      myFileByName = fileByName;
      WasCreated = wasCreated;
    }
    protected override void OnReleased()
    {
      //fire before releasing to get the last word
      MemFileRegistry.OnCloseFile(this);

      // Nulling the field after disposal makes IsNull true for any later access.
      myFileByName?.Dispose();
      myFileByName = null;
    }

    public readonly bool WasCreated;

    private MemFileByName myFileByName;
    private ushort myID;
  }
}
