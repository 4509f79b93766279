/*
 * Static state for the registry, kept in an 8 KiB shared mapping. The static constructor opens or
 * creates this mapping under a named mutex and zeroes the counters only when it created the
 * mapping. SData is laid over the start of the mapping. Its counters are bumped with
 * Interlocked.Increment, and a byte array starting at CapacityIndexArray holds one capacity index
 * per file ID. A stored index i stands for a capacity of 2^(i+16), so a single byte records sizes
 * from 64 KiB upward.
 */
namespace CU.Core.Mem
{
  /// <summary>
  /// Utility class that maintains a shared memory registry file used to
  /// hand out IDs for shared memory files, record their capacities and
  /// count how often such files are created, opened and closed.
  ///
  /// The registry is visible across all processes of a single session.
  /// </summary>
  internal partial class MemFileRegistry
  {
    public const string NamePrefix = @"Local\CUF";
    public const string RegistryFileName = NamePrefix + @".R";
    public const string RegistryMutexName = RegistryFileName + @"MT";

    public static string FileByIDName(ushort id) => $"{NamePrefix}.{id}";

    /// <summary>
    /// IDs are the low 12 bits of a counter, giving values 1 to 4095, with 0 reserved to signal
    /// failure.
    /// </summary>
    public const int MaxFiles = 0x1000;
    private const long FileIDMask = 0x0FFF;

    public const uint MaxCapacity = 256 * 1024 * 1024;
      
    private const byte indexShift = 16;

    public static uint NormalizeCapacity(uint capacity)
    {
      // Capacities above 256 MiB are clamped to 256 MiB, and others are rounded up. For example,
      // 100 KiB gives Log2Up of 17, which maps to index 1 and a capacity of 128 KiB.
      return (capacity <= MaxCapacity) ? RoundUpCapacity(capacity) : MaxCapacity;
    }

    public static unsafe ushort GetNextFileID()
    {
      return SData.GetNextFileID(DataPtr);
    }

    public static unsafe uint GetFileCapacity(ushort fileID)
    {
      return IndexToCapacity(SData.GetCapacityIndexAt(DataPtr, fileID));
    }

    public static unsafe void SetFileCapacity(ushort fileID, uint capacity)
    {
      var index = CapacityToIndex(capacity);
      SData.SetCapacityIndexAt(DataPtr, fileID, index);
    }

    private static uint IndexToCapacity(byte index)
    {
      return (uint) IntUtil.Pow2((byte)(index + indexShift));
    }

    private static byte CapacityToIndex(uint capacity)
    {
      var logUp = IntUtil.Log2Up(capacity);
      // Any capacity of 64 KiB or less maps to index 0.
      return (byte)((logUp <= indexShift) ? 0 : logUp - indexShift);
    }

    private static uint RoundUpCapacity(uint capacity)
    {
      return IndexToCapacity(CapacityToIndex(capacity));
    }

    private partial struct SData
    {
      public long NextFileID;
      public long CreateCount;
      public long OpenCount;
      public long CloseCount;
      /// <summary>
      /// Only the first byte of the per-ID array is declared here; the rest lies past the struct in
      /// the mapping. The four longs take 32 bytes, so 4096 index bytes end at 4128, inside the 8
      /// KiB mapping.
      /// </summary>
      public byte CapacityIndexArray;


      private static long increment(ref long rLong)
      {
        return System.Threading.Interlocked.Increment(ref rLong);
      }

      public static unsafe long incrementNextFileID(SData* data)
      {
        return increment(ref data->NextFileID);
      }

      public static unsafe long incrementCreateCount(SData* data)
      {
        return increment(ref data->CreateCount);
      }

      public static unsafe long incrementOpenCount(SData* data)
      {
        return increment(ref data->OpenCount);
      }

      public static unsafe long 
        incrementCloseCount(SData* data)
      {
        return increment(ref data->CloseCount);
      }

      public static unsafe ushort GetNextFileID(SData* data)
      {
        var tryCount = MaxFiles;

        // Masking wraps the counter, so a counter value of 4097 yields ID 1. The loop skips 0 and
        // any ID whose mapping already exists.
        var id = (ushort)(incrementNextFileID(data) & FileIDMask);
        while (id == 0 || MemFileByName.Exists(FileByIDName(id)))
        {
          id = (ushort)(incrementNextFileID(data) & FileIDMask);
          // After MaxFiles (4096) further attempts without a free ID, 0 is returned.
          if (--tryCount <= 0)
            return 0;
        }

        return id;
      }

      public static unsafe byte GetCapacityIndexAt(SData* data, ushort fileID)
      {
        // The fileID indexes bytes past the field by pointer arithmetic, with no bounds check.
        return (&data->CapacityIndexArray)[fileID];
      }

      public static unsafe void SetCapacityIndexAt(SData* data, ushort fileID, byte index)
      {
        (&data->CapacityIndexArray)[fileID] = index;
      }
    }

    public static unsafe void OnCreateFile(MemFileByID file)
    {
      // The normalized capacity is stored so that later openers map the same size.
      SetFileCapacity(file.ID, file.Capacity);

      SData.incrementCreateCount(DataPtr);
    }
    public static unsafe void OnOpenFile(MemFileByID file)
    {
      SData.incrementOpenCount(DataPtr);
    }

    public static unsafe void OnCloseFile(MemFileByID file)
    {
      SData.incrementCloseCount(DataPtr);
    }

    public static void Fail(string msg)
    {
    }

    public static void Assert(bool condition)
    {
    }

    private static unsafe void OnCreated()
    {
      var pLocals = DataPtr;
      pLocals->NextFileID = 0;
      pLocals->CreateCount = 0;
      pLocals->OpenCount = 0;
      pLocals->CloseCount = 0;
    }
    private static unsafe SData* DataPtr => ((SData*) ourFile.Ptr);

    /// <summary>
    /// The result of NamedMutex.TryLock is held across the open-or-create and the counter
    /// initialization.
    /// </summary>
    static MemFileRegistry()
    {
      using (var mutex = NamedMutex.TryLock(RegistryMutexName))
      {
        ourFile = MemFileByName.OpenOrCreate(RegistryFileName, 8 * 1024);
        if (ourFile != null && ourFile.WasCreated)
          OnCreated();
      }
    }

    private static MemFileByName ourFile;
  }
}
