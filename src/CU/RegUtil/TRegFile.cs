/*
 * Tracks one file name and whether it was found in a directory, for a given Excel bitness view.
 * TRegFilePair holds a 32-bit and a 64-bit variant of a file. After Resolve, each file is in one
 * of four states: resolved, skipped, missing, or unresolved. LogFiles reports that state, and
 * FilePath is non-null only when the file is resolved.
 */
using System;
using System.IO;

using CU.Core;
using CU.Logger;

namespace CU.RegUtil
{
	public class TRegFile
	{
		/// <summary>
		/// Shared default directory used by the parameterless Resolve and by ResolveFilePath.
		/// </summary>
		public static string Directory;

		private string   myName;
		private string   myDir;
		private TRegView myXLFilter;
		private bool     myIsMissing;
		private bool     myIsSkipped;

		public static string ResolveFilePath(string fileName)
		{
			// Returns null when the file is skipped, missing, or Directory is unset.
			var o = new TRegFile(fileName);
			o.Resolve();
			return o.FilePath;
		}

		public TRegFile(string name, TRegView xlFilter)
		{
			myName      = name;
			myDir       = null;
			myXLFilter  = xlFilter;
			myIsMissing = false;
			myIsSkipped = false;
		}

		public TRegFile(string name)
			: this(name, TRegView.X6432)
		{
		}

		public bool Resolve(string dir)
		{
			// Earlier state is cleared first, so the flags reflect only this attempt.
			Unresolve();

			// A file whose view leaves nothing once limited to Excel is marked skipped and is not
			// checked on disk.
			if (myXLFilter.LimitToExcel().IsEmpty)
			{
				myIsSkipped = true;
				return false;
			}

			if (!existsFor(dir))
			{
				myIsMissing = true;
				return false;
			}

			myDir = dir;
			return true;
		}

		public bool Resolve()
		{
			return Resolve(Directory);
		}

		public void Unresolve()
		{
			myDir  = null;
			myIsMissing = false;
			myIsSkipped = false;
		}

		public bool IsResolved
		{
			get { return myDir != null; }
		}

		public bool IsMissing
		{
			get { return myIsMissing; }
		}

		public bool IsSkipped
		{
			get { return myIsSkipped; }
		}

		public string Name
		{
			get { return myName; }
		}

		public string FilePath
		{
			get
			{
				if (!IsResolved)
					return null;

				return Path.Combine(myDir, myName);
			}
		}

		public void LogFiles()
		{
			if (IsResolved)
			{
				using (Log.GetAutoBlock(Name, "Resolved"))
				{
					Log.Write("=> " + FilePath);
				}
			}
			else if (IsSkipped)
			{
				Log.Write(Name, "Skipped");
			}
			else if (IsMissing)
			{
				Log.Write(Name, "Missing");
			}
			else
			{
				Log.Write(Name, "Unresolved");
			}
		}

		/// <summary>
		/// False when the path cannot be built or the existence check throws.
		/// </summary>
		private bool existsFor(string dir)
		{
			var filPath	= getFilePathFor(dir);

			if (filPath == null)
				return false;

			try
			{
				return File.Exists(filPath);
			}
            catch
			{
				return false;
			}
		}

		private string getFilePathFor(string dir)
		{
			// A null or empty directory yields no path. Combine failures, such as invalid
			// characters, also yield null.
			if (String.IsNullOrEmpty(dir))
				return null;

			try
			{
				return Path.Combine(dir, myName);
			}
			catch
			{
				return null;
			}
		}
	}

	public class TRegFilePair
	{
		public readonly TRegFile File32;
		public readonly TRegFile File64;

		public TRegFilePair(string name32, string name64)
		{
			File32 = new TRegFile(name32, TRegView.X32);
			File64 = new TRegFile(name64, TRegView.X64);
		}

		public bool Resolve()
		{
			// The 64-bit file is tried only when the 32-bit one does not resolve.
			return File32.Resolve() || File64.Resolve();
		}

		public void Unresolve()
		{
			File32.Unresolve();
			File64.Unresolve();
		}

		public bool IsResolved
		{
			get { return File32.IsResolved || File64.IsResolved; }
		}

		/// <summary>
		/// The 32-bit file is preferred when both are resolved.
		/// </summary>
		public TRegFile AnyResolved
		{
			get
			{
				if (!File32.IsResolved)
				{
					if (!File64.IsResolved)
						return null;
					else
						return File64;
				}
				else
				{
					return File32;
				}
			}
		}

		public string AnyName
		{
			get { return AnyResolved?.Name; }
		}

		public string AnyFilePath
		{
			get { return AnyResolved?.FilePath; }
		}

		public void LogFiles()
		{
			File32.LogFiles();
			File64.LogFiles();
		}
	}
}
