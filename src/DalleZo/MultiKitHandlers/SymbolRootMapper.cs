/*
 * Holds a table that maps symbol roots to replacement roots, read from rootmap.tab in the
 * ValsanixIniReader.FilePath directory. It also turns a root into a kit id and a final root.
 * Lookups upper-case the name, and all members are static. The table is read by the static
 * constructor, which holds the only call to updateRootMapping, so it is loaded once per process.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
	public class SymbolRootMapper
	{
		/// <summary>
		/// When false, every lookup reports the root as unmapped and returns it unchanged.
		/// </summary>
		public static bool UseRootMapping = true;
		
		private static string ourRootMappingFileName=null;
		private static DateTime ourLoadedRootMappingFileTime = DateTime.MinValue;
		private static StringDictionary ourRootMappings = new StringDictionary();
		
		static SymbolRootMapper() 
		{
			ourRootMappingFileName = Path.Combine(ValsanixIniReader.FilePath,"rootmap.tab");
			updateRootMapping();
		}

		public static bool IsRootMapped(string originalName)
		{
			if (!UseRootMapping)
				return false;
			if (originalName == null || originalName.Length==0)
				return false;
			string key = originalName.ToUpper(CultureInfo.InvariantCulture);
			return ourRootMappings.ContainsKey(key);
		}

		public static void MapRoot(string originalName,out bool isMapped,out string modifiedName)
		{
			if (!UseRootMapping || originalName==null || originalName.Length==0)
			{
				isMapped = false;
				modifiedName = originalName;
				return;
			}
			string key = originalName.ToUpper(CultureInfo.InvariantCulture);
			string value = ourRootMappings[key];
			// StringDictionary returns null for a missing key, which is what marks the root as
			// unmapped.
			isMapped = (value!=null);
			modifiedName = isMapped ? value : originalName;
		}

		public static string MapRoot(string originalName)
		{
			bool isMapped;
			string modifiedName;
			MapRoot(originalName,out isMapped,out modifiedName);
			return modifiedName;
		}

		public static DateTime RootMapUtcTime
		{
			get
			{
				if (!File.Exists(ourRootMappingFileName))
					return DateTime.MinValue;
				return File.GetLastWriteTimeUtc(ourRootMappingFileName);
			}
		}

		public static string[] GetMappedRoots()
		{
			ArrayList result = new ArrayList();
			foreach(string root in ourRootMappings.Keys)
			{
				// StringDictionary keys are case-insensitive and come back in lower case, so they
				// are upper-cased here before sorting.
				result.Add(root.Trim().ToUpper(CultureInfo.InvariantCulture));
			}
			result.Sort();
			return (string[])result.ToArray(typeof(string));
		}

		/// <summary>
		/// "XX@abc" gives kitId "XX" (case kept) and the decoded "abc", without root mapping. A
		/// root without "@" always gets kitId "ES", and is replaced by its mapped value if it has
		/// one.
		/// </summary>
		public static void ResolveRoot(string root,out string kitId,out string modifiedRoot)
		{
			int iSlashIndex = root.IndexOf('@',1);
			string decodedRoot;
			if (iSlashIndex!=-1)
			{
				kitId = root.Substring(0,iSlashIndex);
				string restOfRoot = root.Substring(iSlashIndex+1);
				modifiedRoot = SymbolNameEncoder.Decode(restOfRoot);
				return;
			}
			decodedRoot = SymbolNameEncoder.Decode(root);
			if (IsRootMapped(decodedRoot))
			{
				modifiedRoot = MapRoot(decodedRoot);
				kitId = "ES";
				return;
			}
			modifiedRoot = decodedRoot;
			kitId = "ES";
		}

		private static void updateRootMapping()
		{
			if (!File.Exists(ourRootMappingFileName))
				return;
			DateTime lastWriteTime = File.GetLastWriteTimeUtc(ourRootMappingFileName);
			// The file is re-read only when its write time is newer than the one last loaded.
			if (lastWriteTime<=ourLoadedRootMappingFileTime)
				return;
			ourLoadedRootMappingFileTime = lastWriteTime;
			StringDictionary rootMappings = LoadRootMapping();
			// The new table is built outside the lock and then swapped in by replacing the
			// reference.
			lock(typeof(SymbolRootMapper))
			{
				ourRootMappings = rootMappings;
			}
		}

		/// <summary>
		/// Each line is trimmed and upper-cased, then split at the first tab into original and
		/// mapped root. Lines without a tab or with an empty side are skipped, and a later line for
		/// the same root overwrites an earlier one. Any exception ends reading and keeps the
		/// entries parsed so far.
		/// </summary>
		private static StringDictionary LoadRootMapping()
		{
			StringDictionary result = new StringDictionary();
			try
			{
				StreamReader sr = new StreamReader(ourRootMappingFileName);
				while(true)
				{
					string s = sr.ReadLine();
					if (s==null)
						break;
					string cleanUpper = s.Trim().ToUpper(CultureInfo.InvariantCulture);
					int tabIndex = cleanUpper.IndexOf('\t');
					if (tabIndex<0)
						continue;
					string realRoot = cleanUpper.Substring(0,tabIndex).Trim();
					string mappedRoot = cleanUpper.Substring(tabIndex+1).Trim();
					if (realRoot.Length==0)
						continue;
					if (mappedRoot.Length==0)
						continue;
					result[realRoot] = mappedRoot;
				}
				sr.Close();
			}
			catch
			{
			}
			return result;
		}
	}
}
