/*
 * Keeps a process-wide cache of reflection results, saved as ReflectionManifest.xml beside the
 * executable. One NamedValues table holds a "DllsData" entry, which is the name-sorted list of
 * .dll and .exe files with their file versions. It also holds one RCItemInfo array per registered
 * IReflectionCacheUser, keyed by its RCClassName. Init loads the manifest and, if the files on
 * disk differ from the stored list, drops every user entry, so each one is enumerated again on its
 * next GetRCItems call. Update then fills any entries still missing and writes the manifest, while
 * Recreate rebuilds and saves all entries at once.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;

using DalleZo.Utility;
using DalleZo.Utility.Serialization;

namespace DalleZo.Utility.ReflectionCache
{
	// this structure make possible to track dll changes
	[Serializable]
	internal struct DllInfo
	{
		public readonly string Name;
		public readonly string Version;

		public DllInfo(string name, FileVersionInfo version)
		{
			// Only the file name is kept, so comparisons ignore the directory where the file was
			// found.
			Name = Path.GetFileName(name);
			// This is the file-version resource string, so a rebuilt file whose version string did
			// not change counts as unchanged.
			Version = version.FileVersion;
		}
	}

	internal class DllInfoComparer : IComparer
	{
		#region IComparer Members

		/// <summary>
		/// Sorts by file name with the culture-sensitive string.Compare. Both the stored list and
		/// the fresh list are sorted this way, which lets CheckExecutables compare them index by
		/// index.
		/// </summary>
		public int Compare(object x, object y)
		{
			return string.Compare(((DllInfo) x).Name, ((DllInfo) y).Name);
		}

		#endregion
	}

	public class ReflectionCache
	{
		#region Singleton

		/// <summary>
		/// Singleton instance
		/// </summary>
		public static readonly ReflectionCache Instance = new ReflectionCache();
    		#endregion Singleton

		/// <summary>
		/// The directory scan result, built on first use and reused for the life of the process.
		/// </summary>
		private DllInfo[] myGeneratedDllInfo;
		/// <summary>
		/// Holds the result of the parameterless GetLocalAssemblies; it is filled on the first call
		/// and never refreshed.
		/// </summary>
		private Assembly[] myLocalAssemblies;

		private ArrayList myUsers = new ArrayList();

		private NamedValues myItems = new NamedValues("Data");

		/// <summary>
		/// Set when an entry has been computed but not yet saved; Update writes the manifest only
		/// while this is set.
		/// </summary>
		private bool myShouldUpdate;

		public void LoadFromFile()
		{
			LoadData();
		}

		/// <summary>
		/// Throws away everything loaded, stores the current file list and each registered user's
		/// enumeration, then saves. Save errors are ignored and the in-memory table is kept.
		/// </summary>
		public void Recreate()
		{
			myItems = new NamedValues("Data");

			myItems["DllsData"] = GenerateDllsData();

			foreach (IReflectionCacheUser user in myUsers)
			{
				string userID = user.RCClassName;

				CommonUtility.Param.Check(userID != null && userID.Trim() != "");

				myItems[userID] = user.RCEnumerate();
			}

			try
			{
				SaveData();
			}
			catch (Exception)
			{
			}
		}

		public void Init()
		{

			// LoadData throws ApplicationException when the manifest file is absent, so Init needs
			// the file to exist. A file that fails to parse leaves the previous table in place.
			LoadData();

			myShouldUpdate = !CheckExecutables();

			// if task is invalid need only Dlls in the myItems
			if (myShouldUpdate == true)
			{
				// When CheckExecutables returns false it has already stored the current list under
				// "DllsData", so this carries the fresh list into the new table and drops only the
				// user entries.
				object dlls = myItems["DllsData"];

				myItems = new NamedValues("Data");

				myItems.Add("DllsData", dlls);
			}
		}

		public void Register(IReflectionCacheUser user)
		{
			CommonUtility.Param.NotNull(user);

			// ArrayList.Contains compares with Equals, so registering the same user twice keeps a
			// single entry.
			if (myUsers.Contains(user) == false)
				myUsers.Add(user);
		}


		public RCItemInfo[] GetRCItems(IReflectionCacheUser user, bool forceUpdate = false)
		{
			CommonUtility.Param.NotNull(user);

			CommonUtility.Param.Check(user.RCClassName != null && user.RCClassName.Trim() != "");

			// Clearing the entry forces the enumeration below even when a cached value exists.
			if (forceUpdate)
				myItems[user.RCClassName] = null;

			if (myItems[user.RCClassName] == null)
			{
				myItems[user.RCClassName] = user.RCEnumerate();

				// Marks the table dirty so that the next Update writes this result to the
				// manifest.
				myShouldUpdate = true;
			}

			return (RCItemInfo[]) myItems[user.RCClassName];
		}

		public void Update()
		{
			if (myShouldUpdate == true)
			{
				foreach (IReflectionCacheUser user in myUsers)
				{
					string userID = user.RCClassName;

					CommonUtility.Param.Check(userID != null && userID.Trim() != "");

					// Only users whose entries are missing are enumerated; entries loaded from an
					// unchanged manifest are kept as they are.
					if (myItems[userID] == null)
						myItems[userID] = user.RCEnumerate();
				}

				try
				{
					SaveData();
				}
				catch (Exception)
				{
				}

				// The flag is cleared even when saving failed, so a failed write is not retried
				// until another entry is computed.
				myShouldUpdate = false;
			}
		}
		
		[CommonUtility.ParametersCheckedAttribute]
		public Assembly[] GetLocalAssemblies(string fileNameFilter)
		{
			// A null or empty filter falls back to the cached overload. A filtered scan is never
			// cached and reads the directory on every call.
			if (string.IsNullOrEmpty(fileNameFilter))
				return GetLocalAssemblies();

			DllInfo[] dlls = GenerateDllsData(fileNameFilter);

			ArrayList lst = new ArrayList();

			string name = "<none>";

			foreach (DllInfo dll in dlls)
			{
				try
				{
					string path = Path.Combine(ExecutableDirectory, dll.Name);

					// Native files and interop wrappers are skipped without loading; wrappers are
					// matched by a case-insensitive "interop." or "axinterop." prefix.
					if ( ! isManaged(path) ||
						dll.Name.ToLower().StartsWith("interop.") ||
						dll.Name.ToLower().StartsWith("axinterop.") )
					{
						continue;
					}
					
					name = path;

					Assembly assembly = Assembly.LoadFile(path);

					lst.Add(assembly);
				}
				catch (BadImageFormatException)
				{
				}
				catch (Exception e)
				{
					// Any other load failure stops the whole scan. name holds the last path that
					// reached the load step, and the message reports it.
					throw new ApplicationException("Error while processing assembly: " + name, e);
				}
			}

			return (Assembly[]) lst.ToArray(typeof(Assembly));
		}

		public Assembly[] GetLocalAssemblies()
		{
			if (myLocalAssemblies != null)
				return myLocalAssemblies;

			ArrayList lst = new ArrayList();

			// The manifest's file list is preferred, and a file listed there but gone from disk
			// fails isManaged and is skipped.
			DllInfo[] dlls = (DllInfo[]) myItems["DllsData"];

			if (dlls == null)
			{
				dlls = GenerateDllsData();
			}

			string name = "<none>";

			foreach (DllInfo dll in dlls)
			{
				try
				{
					string path = Path.Combine(ExecutableDirectory, dll.Name);

					if (! isManaged(path) ||
						dll.Name.ToLower().StartsWith("interop.") ||
						dll.Name.ToLower().StartsWith("axinterop.") )
					{
						continue;
					}
					
					name = path;

					Assembly assembly = Assembly.LoadFile(path);

					lst.Add(assembly);
				}
				catch (BadImageFormatException)
				{
				}
				catch (Exception e)
				{
					throw new ApplicationException("Error while processing assembly: " + name, e);
				}
			}

			myLocalAssemblies = (Assembly[]) lst.ToArray(typeof(Assembly));

			return myLocalAssemblies;
		}

		/// <summary>
		/// Reads the first 4096 bytes and checks the PE layout in order: the DOS "MZ" signature,
		/// the little-endian header offset at byte 60, and the "PE\0\0" signature at that offset.
		/// It then checks the 8-byte CLR data-directory entry, where any non-zero byte counts as
		/// managed. Any exception returns false, including a missing file or a header offset beyond
		/// the bytes read.
		/// </summary>
		public static bool isManaged(string filename)
		{
			CommonUtility.Param.NotNull(filename);

			try
			{
				Byte[] data = new Byte[4096];

				// Load the first 4096 bytes into a data array
				FileInfo fi = new FileInfo(filename);
				FileStream s = fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
				int count = s.Read(data, 0, 4096);
				s.Close();

				// is this a valid DOS exe?
				if ((data[1]<<8 | data[0]) != 0x5a4d)
					return false;

				// go to where it says "I am a Win32" header
				int ptr_to_new_exe_header = (data[63] << 24 |
									data[62] << 16 |
									data[61] << 8  |
									data[60]);

				// is this a valid Win32/NT .exe/.dll ?
				if ((data[ptr_to_new_exe_header+3]<<24 | data[ptr_to_new_exe_header+2]<<16 | data[ptr_to_new_exe_header+1]<<8 | data[ptr_to_new_exe_header]) != 0x00004550)
					return false;

				// 24 skips the 4-byte signature and the 20-byte file header to reach the optional
				// header. Within the 32-bit optional header layout, 208 is 96 plus 14 entries of 8
				// bytes each, which lands on the CLR entry.
				int ptr_to_DataDirectory = ptr_to_new_exe_header + 24 /* File Header offset */ + 208 /* Data Directory Address Table */;

				int hasDataDirectory = 0;

				for (int i=ptr_to_DataDirectory; i < ptr_to_DataDirectory + 8 /* Datadir for CLR header */; i++)
				{
					hasDataDirectory |= data[i];
				}

				if (hasDataDirectory == 0) return false; // no datadir for this .NET assembly specified

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Needs "DllsData" to be loaded, and keeps only the .dll files in the stored name order.
		/// </summary>
		internal DllInfo[] LocalDlls
		{
			get
			{
				DllInfo[] dlls = (DllInfo[]) myItems["DllsData"];

				ArrayList temp = new ArrayList();
				
				foreach (DllInfo dll in dlls)
				{
					if (dll.Name.ToLower().EndsWith(".dll"))
					{
						temp.Add(dll);
					}
				}

				return (DllInfo[]) temp.ToArray(typeof(DllInfo));
			}
		}

		internal string ExecutableDirectory
		{
			get
			{
				string execPath = Path.GetDirectoryName(Application.ExecutablePath);

				return execPath;
			}
		}

		internal string ManifestFilePath
		{
			get
			{
				string manifestPath = Path.Combine(ExecutableDirectory, "ReflectionManifest.xml");

				return manifestPath;
			}
		}

		private void SaveData()
		{
			// FileMode.Create below overwrites any existing manifest. Every error is swallowed,
			// and EndWrite is called before the stream is closed.
			FileInfo manifest = new FileInfo(ManifestFilePath);

			Stream stream = null;
            
			HierarchicalXmlFormatter serializer = new HierarchicalXmlFormatter();

			try
			{
				stream = manifest.Open(FileMode.Create);

				serializer.BeginWrite(stream);

				serializer.Serialize(serializer.WriteStream, myItems);
			}
			catch 
			{
				// nothing to do here
			}
			finally
			{
				serializer.EndWrite();

				if ( stream != null )
					stream.Close();
			}
		}

		private void LoadData()
		{
			FileInfo manifest = new FileInfo(ManifestFilePath);

			if (!manifest.Exists)
				throw new ApplicationException("'" + ManifestFilePath + "' not found !!!");
			
			HierarchicalXmlFormatter serializer = new HierarchicalXmlFormatter();

			NamedValues newValue = null;

			Stream stream = null;

			try
			{
				stream = manifest.OpenRead();

				serializer.BeginRead(stream);

				// If reading or EndRead fails, newValue stays null and the current table is kept
				// unchanged.
				newValue = (NamedValues) serializer.Deserialize(serializer.ReadStream);
			}
			catch 
			{
				// nothing to do here
				newValue = null;
			}
			finally
			{
				try
				{
					serializer.EndRead();
				}
				catch (Exception)
				{
					newValue = null;
				}

				if (stream != null)
					stream.Close();
			}

			if (newValue != null)
				myItems = newValue;
		}

		private DllInfo[] GenerateDllsData()
		{
			// The scan runs once, so files added or replaced later in the process are not seen by
			// this overload.
			if (myGeneratedDllInfo == null)
			{
				DirectoryInfo dir = new DirectoryInfo(ExecutableDirectory);

				ArrayList lst = new ArrayList();

				if (dir.Exists)
				{
					FileInfo[] entries = dir.GetFiles();

					foreach (FileInfo entry in entries)
					{
						if (entry.Name.ToLower().EndsWith(".dll") || entry.Name.ToLower().EndsWith(".exe"))
						{
							lst.Add(new DllInfo(entry.FullName, FileVersionInfo.GetVersionInfo(entry.FullName)));
						}
					}
				}

				lst.Sort(new DllInfoComparer());

				myGeneratedDllInfo = (DllInfo[]) lst.ToArray(typeof(DllInfo));
			}

			return myGeneratedDllInfo;
		}

		private DllInfo[] GenerateDllsData(string fileNameFilter)
		{
			DirectoryInfo dir = new DirectoryInfo(ExecutableDirectory);

			ArrayList lst = new ArrayList();

			if (dir.Exists)
			{
				// A null filter matches every file. Names must still end in .dll or .exe, so
				// "Foo*.*" keeps Foo.dll and drops Foo.txt.
				FileInfo[] entries = dir.GetFiles(fileNameFilter == null ? "*.*" : fileNameFilter, SearchOption.TopDirectoryOnly);

				foreach (FileInfo entry in entries)
				{
					if (entry.Name.ToLower().EndsWith(".dll") || entry.Name.ToLower().EndsWith(".exe"))
					{
						lst.Add(new DllInfo(entry.FullName, FileVersionInfo.GetVersionInfo(entry.FullName)));
					}
				}
			}

			lst.Sort(new DllInfoComparer());
			
			return (DllInfo[]) lst.ToArray(typeof(DllInfo));
		}

		/// <summary>
		/// Returns true only when the stored list has the same count, and the same name and version
		/// at every index, as the current scan. On any difference it stores the current list and
		/// returns false. For example, stored [a.dll 1.0, b.dll 1.0] against current [a.dll 1.0,
		/// b.dll 1.1] fails at index 1.
		/// </summary>
		private bool CheckExecutables()
		{
			ArrayList lst = new ArrayList(GenerateDllsData());

			// A manifest without a stored list counts as changed.
			if (myItems.Get("DllsData") == null)
			{
				myItems["DllsData"] = (DllInfo[]) lst.ToArray(typeof(DllInfo));

				return false;
			}

			DllInfo[] oldValue = (DllInfo[]) myItems["DllsData"];

			if (lst.Count != oldValue.Length)
			{
				myItems["DllsData"] = (DllInfo[]) lst.ToArray(typeof(DllInfo));

				return false;
			}

			try
			{
				for (int i = 0; i < lst.Count; ++i)
				{
					if (oldValue[i].Name != ((DllInfo) lst[i]).Name ||
						oldValue[i].Version != ((DllInfo) lst[i]).Version)
					{
						myItems["DllsData"] = (DllInfo[]) lst.ToArray(typeof(DllInfo));

						return false;
					}
				}
			}
			catch
			{
				myItems["DllsData"] = (DllInfo[]) lst.ToArray(typeof(DllInfo));

				return false;
			}

			return true;
		}
	}
}
