/*
 * Maps one fixed 1024-byte named file per process ID, holding a process ID, a process name and a
 * fill area. The constructor opens the file under that process's named mutex and creates it only
 * when asked to, stamping and zeroing a new one. IsInitialized then reports whether a mapping
 * exists, and Dispose releases it. The static helpers check for another process's store, or read
 * its name, without creating one.
 */
using System;
using System.Runtime.InteropServices;
using CU.Core;
using CU.Core.Mem;
using CU.Utf;

namespace CU.ShMem {

public partial class ProcStore : IDisposable {

    public static bool Exists(int procID) { return FileByName.Exists(getFileName(procID)); }
    public static string GetProcName(int procID) {
        // Opens without creating, so a process that never published a store yields null rather
        // than a new empty file.
        using (var st = new ProcStore(procID, false)) {
            return st.IsInitialized ? st.ProcName : null;
        }
    }

    public ProcStore(int procID, bool createIfMissing) {
        myProcID = procID;
        initFile(createIfMissing);
    }
    public ProcStore() : this(SystemUtil.CurrentProcessID, true) { }
    public void Dispose() { deinitFile(); }

    public bool IsInitialized { get { return myFile != null; } }
    public int ProcID { get { return myProcID; } }
    unsafe public string ProcName { get { return Data.GetProcName(getDataPtr()); } }

    unsafe private bool initFile(bool createIfMissing) {
        var fileName = getFileName(myProcID); UInt32 fileSize = Data.Capacity;
        // The mutex is held across both the open attempt and the create, so the existence check
        // and the creation happen as one step for every holder of the same mutex.
        using (var locker = new ProcLocker(myProcID)) {
            if (!DebugUtil.Verify(locker.IsLocked, "Failed to acquire ProcLocker")) { return false; }
            myFile = FileByName.OpenExisting(fileName, fileSize);
            if (myFile != null) { return true; }
            if (!createIfMissing) { return false; }
            myFile = FileByName.CreateNew(fileName, fileSize);
            if (myFile == null) { return false; }
            var data = (Data*)myFile.Ptr;
            // A newly created file is stamped with the calling process's ID and name, and its fill
            // area is zeroed last.
            data->ProcID = SystemUtil.CurrentProcessID;
            Data.SetProcName(data, SystemUtil.CurrentProcessName);
            Data.ClearFill(data);
            return true;
        }
    }
    private void deinitFile() {
        if (myFile == null) { return; }
        myFile.Dispose(); myFile = null;
    }
    unsafe private Data* getDataPtr() {
        if (myFile == null) { return null; }
        return (Data*)myFile.Ptr;
    }

    private static string getFileName(int procID) { return StdName.ProcStore(procID); }

    [StructLayout(LayoutKind.Explicit)]
    private partial struct Data {
        public const int Capacity = 1024;

        [FieldOffset( 0)] public int ProcID;

        private const int MaxProcNameLength = 260;
        [FieldOffset( sizeof( int))] private byte ProcNameBegin;

        /// <summary>
        /// Worked out: 1024 - 2 * 4 - 260 = 756 bytes.
        /// </summary>
        private const int FillSize = Capacity - 2 * sizeof(int) - MaxProcNameLength;
        [FieldOffset( sizeof( int) + MaxProcNameLength)] private byte FillBegin;

        unsafe public static bool SetProcName(Data* data, string procName) {
            var range = getProcNameRange(data);
            // Success is reported only when UtfUtil.Copy returns the range's start pointer.
            return UtfUtil.Copy<byte>(range.PtrBegin, range.PtrEnd, procName) == range.PtrBegin;
        }
        unsafe public static string GetProcName(Data* data) {
            var range = getProcNameRange(data);
            return UtfUtil.GetString<byte>(range.PtrBegin, range.PtrEnd);
        }
        unsafe public static void ClearFill(Data* data) { getFillRange(data).Fill(0); }
    }

    private int myProcID;
    private FileByName myFile;
}

} // namespace
