/*
 * Wraps a named memory-mapped file with one view accessor and a raw pointer into that view. The
 * static factories set up the file, then the view, then the pointer, and return null after
 * disposing any partly built state if a step fails. Teardown runs in reverse: the pointer is
 * released before its view is disposed, and the view before the file. Reopen keeps the mapped file
 * but replaces the view with one of a new capacity, so pointers obtained earlier stop being valid.
 */
using System;
using System.IO.MemoryMappedFiles;

namespace CU.ShMem
{

internal class FileByName : IDisposable
{

	MemoryMappedFile		myFile;
	MemoryMappedViewAccessor	myView;
	IntPtr				myPtr;
	uint				myCapacity;
	string				myName;
	
	public static FileByName CreateNew(string name, uint capacity)
	{
		FileByName f = new FileByName();
		if(!f.createNew(name, capacity))
		{
			f.Dispose();
			f = null;
		}
			
		return f;
	}
	
	public static FileByName OpenExisting(string name, uint capacity)
	{
		FileByName f = new FileByName();
		if(!f.openExisting(name, capacity))
		{			
			f.Dispose();
			f = null;
		}
		
		return f;
	}
	
	/// <summary>
	/// Probes by opening the name with a 16-byte view and disposing it at once, so true means the
	/// name could be opened and mapped.
	/// </summary>
	public static bool Exists(string name)
	{
		FileByName tmp = new FileByName();
		bool b = tmp.openExisting(name, 16);
		tmp.Dispose();
		return b;
	}
	
	FileByName() {EmptyInitialization();}
	
	public void Dispose() { Deinit(); }
	
	/// <summary>
	/// Returns false without changing anything when no file is open; otherwise View, Ptr and IntPtr
	/// all change.
	/// </summary>
	public bool Reopen(uint newCapacity)
	{
		if(myFile == null) return false;
		
		DeinitPtr();
		DeinitView();
		
		return InitView(newCapacity) && InitPtr();
	}
	
	public MemoryMappedViewAccessor View {get {return myView;}}
	public unsafe byte* Ptr {get {return (byte*)myPtr.ToPointer();}}
	public IntPtr IntPtr {get {return myPtr;}}
	public uint Capacity {get {return myCapacity;}}
	public string Name {get {return myName;}}
	
	void EmptyInitialization(string name=null)
	{
		myFile = null; myView = null; myPtr = IntPtr.Zero; myName = name;
	}
	
	void Deinit()
	{
		DeinitPtr();
		DeinitView();
		DeinitFile();
	}
	
	bool createNew(string name, uint capacity)
	{
		EmptyInitialization(name);
		return (InitNewFile(name, capacity)) &&
			(InitView(capacity)) &&
			(InitPtr());
	}

	bool openExisting(string name, uint capacity)
	{
		EmptyInitialization(name);
		return 	(InitExistingFile(name)) &&
			(InitView(capacity)) &&
			(InitPtr());
	}

// File
	void DeinitFile()
	{
		myName = null;
		if(myFile != null) {myFile.Dispose(); myFile = null;} 
	}
	
	bool InitNewFile(string name, uint capacity)
	{
		try {myFile = MemoryMappedFile.CreateNew(name, capacity);} 
		catch(Exception e) {var msg = e.Message; myFile = null;}
		return myFile != null;
	}
	
	bool InitExistingFile(string name)
	{
		try {myFile = MemoryMappedFile.OpenExisting(name);} 
		catch {myFile = null;}
		return myFile != null;
	}
	
// View
	void DeinitView()
	{
		if(myView != null) {myView.Dispose(); myView = null;}
	}
	
	bool InitView(uint capacity)
	{
		// Maps capacity bytes starting at offset 0; on failure Capacity is set to 0.
		try {myView = myFile.CreateViewAccessor(0, capacity);} 
		catch  {myView = null;}
		
		bool ok = (myView != null);
		myCapacity = (ok? capacity: 0);
		
		return ok;
	}
	
// Ptr
	void DeinitPtr()
	{
		if(myPtr != IntPtr.Zero) 
		{
			myView.SafeMemoryMappedViewHandle.ReleasePointer();
			myPtr = IntPtr.Zero;
		}
	}
	
	bool InitPtr()
	{
		unsafe
		{
			try
			{
				byte* p = null;
				// AcquirePointer adds a reference on the view handle, and DeinitPtr balances it
				// with ReleasePointer before the view is disposed.
				myView.SafeMemoryMappedViewHandle.AcquirePointer(ref p);
				myPtr = new IntPtr(p);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}	
	
	bool isPtrInitialized {get {return myPtr != IntPtr.Zero;}}
}

}
