using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Security.Principal;
using System;

namespace CU.Core.Mem
{
  /// <summary>
  /// Common wrapper around MemoryViewAccessor for native and cross-platform usage of shared memory file.
  /// This class just wraps MemoryMappedFileView without managing file capacity and reference counting.
  ///
  /// WARNING: strictly speaking this is unsafe in that the usage of memory mapped view pointer doesn't prevent
  ///          it from being released while we or any other users read or write through that pointer. The race conditions
  ///          in this usage scenario can be prevented with usage of a reference counting wrapper.
  /// </summary>
  internal class MemFileByName
  {
    /// <summary>
    /// Returns null instead of a half-initialized object; partial state is disposed first.
    /// </summary>
    public static MemFileByName CreateNew(string name, uint capacity)
    {
      var file = new MemFileByName();
      if (!file.createNew(name, capacity))
      {
        file.Dispose();
        file = null;
      }
      return file;
    }

    public static MemFileByName OpenExisting(string name, uint capacity)
    {
      var file = new MemFileByName();
      if (!file.openExisting(name, capacity))
      {
        file.Dispose();
        file = null;
      }
      return file;
    }

    /// <summary>
    /// Opening is tried first so a file already made by another process is reused; between the two
    /// calls another process can still create it, making CreateNew fail and return null.
    /// </summary>
    public static MemFileByName OpenOrCreate(string name, uint capacity)
    {
      var file = OpenExisting(name, capacity);
      if (file == null)
        file = CreateNew(name, capacity);

      return file;
    }

    public static bool Exists(string name)
    {
      var file = new MemFileByName();
      // Mapping only 16 bytes is enough to test existence; the handle is disposed right after.
      var result = file.openExisting(name, 16);

      file.Dispose();

      return result;
    }

    private MemFileByName()
    {
      initEmpty();
    }
    
    public void Dispose()
    {
      deinit();
    }

    /// <summary>
    /// Keeps the same underlying file and remaps the view at a new size; the old pointer becomes
    /// invalid.
    /// </summary>
    public bool Reopen(uint newCapacity)
    {
      if(myFile == null)
        return false;

      // The pointer must be released before the view that owns it is disposed.
      deinitPtr();
      deinitView();

      // On failure the object has no view or pointer left and Capacity may be zero.
      return initView(newCapacity) && initPtr();
    }
    
    public MemoryMappedViewAccessor View => myView;
    public unsafe byte* Ptr => (byte*)myPtr.ToPointer();
    public IntPtr IntPtr => myPtr;
    public uint Capacity => myCapacity;
    public string Name => myName;
    public bool WasCreated => myWasCreated;
    
    public unsafe MemRange MemRange => new MemRange(Ptr, Capacity);

    private void initEmpty(string name = null)
    {
      myFile = null;
      myView = null;
      myPtr = System.IntPtr.Zero;

      myName = name;
      myWasCreated = false;
    }

    private void deinit()
    {
      deinitPtr();
      deinitView();
      deinitFile();
    }

    private bool createNew(string name, uint capacity)
    {
      initEmpty(name);

      // Each step needs the previous one; the first failure stops the chain and the caller
      // disposes whatever was set up.
      var success = initNewFile(name, capacity) 
        && initView(capacity)
        && initPtr();

      myWasCreated = success;
      return success;
    }

    private bool openExisting(string name, uint capacity)
    {
      initEmpty(name);

      var success = initExistingFile(name) 
        && initView(capacity)
        && initPtr();

      // An opened file is never marked as created, even if it succeeded.
      myWasCreated = false;
      return success;
    }

    private void deinitFile()
    {
      myName = null;

      if (myFile != null)
      {
        myFile.Dispose();
        myFile = null;
      }
    }

    private bool initNewFile(string name, uint capacity)
    {
      try
      {
        var security = new MemoryMappedFileSecurity();
        // Access is granted to the current Windows user only, so other accounts cannot open the
        // mapping. Mono has no Windows user (WindowsIdentity.User throws): the mapping keeps its default access.
        try
        {
          using (var identity = WindowsIdentity.GetCurrent())
          {
            security.AddAccessRule(new AccessRule<MemoryMappedFileRights>(
              identity.User,
              MemoryMappedFileRights.FullControl,
              AccessControlType.Allow));
          }
        }
        catch (NotImplementedException) { }

        myFile = MemoryMappedFile.CreateNew(name, capacity,
          MemoryMappedFileAccess.ReadWrite,
          MemoryMappedFileOptions.None,
          security,
          System.IO.HandleInheritability.None);
      }
      catch (Exception e)
      {
        DebugUtil.ReportException(e);
        myFile = null;
      }

      return myFile != null;
    }

    private bool initExistingFile(string name)
    {
      try
      {
        myFile = MemoryMappedFile.OpenExisting(name, MemoryMappedFileRights.ReadWrite);
      }
      catch (Exception)
      {
        myFile = null;
      }

      return myFile != null;
    }

    private void deinitView()
    {
      if (myView != null)
      {
        myView.Dispose();
        myView = null;
      }
    }

    private bool initView(uint capacity)
    {
      try
      {
        myView = myFile.CreateViewAccessor(0, capacity,MemoryMappedFileAccess.ReadWrite); 
      }
      catch (Exception e)
      {
        DebugUtil.ReportException(e);
        myView = null;
      }

      var result = (myView != null);
      // Capacity is zero whenever no view is mapped, so PtrEnd equals PtrBegin.
      myCapacity = (uint) (result ? capacity : 0);

      return result;
    }

    private void deinitPtr()
    {
      if (myPtr != System.IntPtr.Zero)
      {
        // Every AcquirePointer must be paired with ReleasePointer, or the view handle stays
        // referenced.
        myView.SafeMemoryMappedViewHandle.ReleasePointer();

        myPtr = System.IntPtr.Zero;
      }
    }

    private unsafe bool initPtr()
    {
      try
      {
        byte* ptr = null;

        // AcquirePointer adds a reference on the view handle that keeps it mapped until deinitPtr
        // releases it.
        myView.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);

        myPtr = new IntPtr(ptr);
      }
      catch (Exception e)
      {
        DebugUtil.ReportException(e);
        return false;
      }

      return true;
    }

    private bool isPtrInitialized => myPtr != System.IntPtr.Zero;

    private MemoryMappedFile myFile;
    private MemoryMappedViewAccessor myView;
    private IntPtr myPtr;

    private uint myCapacity;
    private string myName;
    private bool myWasCreated;
  }
}
