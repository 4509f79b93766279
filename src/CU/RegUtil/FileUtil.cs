using System;
using IO = System.IO;

namespace CU.RegUtil
{
	#region FileUtil
	internal class FileUtil
	{
		private static bool isEqualCI(string s1, string s2)
		{
			return string.Equals(s1, s2, StringComparison.InvariantCultureIgnoreCase);
		}

		public static string Combine(string dirPath, string fileName)
		{
			return IO.Path.Combine(dirPath, fileName);
		}

		public static string GetFileName(string filePath)
		{
			return IO.Path.GetFileName(filePath);
		}

		public static string GetDirectory(string filePath)
		{
			return IO.Path.GetDirectoryName(filePath);
		}

		public static string GetExtension(string filePath)
		{
			return IO.Path.GetExtension(filePath);
		}

		public static bool FileExists(string filePath)
		{
			return IO.File.Exists(filePath);
		}

		/// <summary>
		/// A missing file counts as deleted; delete errors are swallowed and give false.
		/// </summary>
		public static bool FileDelete(string filePath)
		{
			if (!FileExists(filePath))
				return true;
			try
			{
				IO.File.Delete(filePath);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static bool DirExists(string dirPath)
		{
			return IO.Directory.Exists(dirPath);
		}

		public static bool DirCreate(string dirPath)
		{
			try
			{
				IO.Directory.CreateDirectory(dirPath);
			}
			catch (Exception e)
			{
				// NOTE: this logging is not to spam log. One can not create directory when creating file because file creation will sequentially attempt create dir to every level. 
				//		On normal scenario this can happen only at the  permission boundary, when it is really desired to log this error.
				Logger.Log.Write(e);
				return false;
			}
			// Success is confirmed by re-checking that the directory exists, not just by the
			// absence of an exception.
			return DirExists(dirPath);
		}

		public static bool FileDirCreate(string filePath)
		{
			return DirCreate(IO.Path.GetDirectoryName(filePath));
		}

		public static bool IsEqualFileName(string filePath1, string filePath2)
		{
			return isEqualCI(GetFileName(filePath1), GetFileName(filePath2));
		}

		public static bool IsEqualDirectory(string filePath1, string filePath2)
		{
			return isEqualCI(GetDirectory(filePath1), GetDirectory(filePath2));
		}

		public static bool IsEqualExtension(string filePath1, string filePath2)
		{
			return isEqualCI(GetExtension(filePath1), GetExtension(filePath2));
		}

		/// <summary>
		/// Depth-first: the start directory is checked before any subdirectory, and the first match
		/// wins. Enumeration errors are not caught and reach the caller.
		/// </summary>
		public static string Find(string fileName, string startDir, bool recursive)
		{
			string f = Combine(startDir, fileName);
			if (FileExists(f))
				return f;
			if(recursive)
			{
				foreach(string sd in IO.Directory.EnumerateDirectories(startDir))
				{
					f = Find(fileName, sd, true);
					if (f != null)
						return f;
				}
			}
			return null;
		}

		/// <summary>Returns directory of currently executing exe/dll/</summary>
		public static string ExecutableDir => AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>Returns current directory as reported by OS.
		/// NOTE: This value can be changed by any thread in the app (for whole app), 
		///		so do not call it multiple times in a routine or use it to counter sporadic problem caused by IO streams and concurrency.</summary>
		public static string CurrentDir => IO.Directory.GetCurrentDirectory();

		/// <summary>Resolves relative dirPath values against 'CurrentDir'.
		///		A null dirPath resolves to 'ExecutableDir'.</summary>
		public static string ResolveDir(string dirPath)
		{
			// Null means the executable directory, not the current directory.
			if (dirPath == null)
				return ExecutableDir;
			if (IO.Path.IsPathRooted(dirPath))
				return dirPath;
			return IO.Path.Combine(CurrentDir, dirPath);
		}
	}
	#endregion
}
