using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Globalization;
using System.IO;
using System.Collections;
using DalleZo.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;

        
namespace DalleZo.MultiKitHandlers
{
    /// <summary>
    /// Read settings from the valsanix.ini file.
    /// </summary>
    internal class ValsanixIniReader
    {
        /// <summary>
        /// Wrap the importing of the Win32 dll function GetPrivateProfileString
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="keyName"></param>
        /// <param name="defaultValue"></param>
        /// <param name="returnedValue"></param>
        /// <param name="size"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern int GetPrivateProfileString(
                                  string appName,
                                  string keyName,
                                  string defaultValue,
                                  byte[] returnedValue,
                                  int size,
                                  string filename);
        /// <summary>
        /// Directory holding the list and mapping files, from the valsanix section of valsanix.ini;
        /// empty if the key is missing.
        /// </summary>
        public static string FilePath
        {
            get
            {
                return Read("FilePath");
            }
        }
        public static string Read(string key)
        {
            // Values longer than 255 bytes are cut off, since the call always leaves room for a
            // terminating null.
            byte[] buffer = new byte[256];
            GetPrivateProfileString(
                   "valsanix",
                   key, "",
                   buffer,
                   buffer.Length,
                   "valsanix.ini");
            // The buffer is read as UTF-8 though the call is the ANSI one, so only ASCII values
            // come back intact; the nulls padding the unused buffer are removed before trimming.
            return System.Text.Encoding.UTF8.GetString(buffer).Replace("\0", "").Trim();
        }
    }

    /// <summary>
    /// Set of symbols that we should always forced to us eSignal:
    /// </summary>
    public class ForcedESignalSymbolList
    {
        /// <summary>
        /// Defines whether this function returns true for any of the symbols in the list.
        /// </summary>
        public static bool UseForcedESignalSymbolList = true;

        /// <summary>
        /// Name of the file that holds the set of symbol names that should always react as eSignal symbols
        /// </summary>
        private static string ourESignalSymbolListFileName = null;

        /// <summary>
        /// last modification time of the ESignal Symbol Map File
        /// </summary>
        private static DateTime ourLoadedESignalFileTime = DateTime.MinValue;

        /// <summary>
        /// Set of symbol names that should be treated as eSignal symbols
        /// </summary>
        private static System.Collections.Specialized.StringCollection ourESignalSymbols = new System.Collections.Specialized.StringCollection();

        // Timer to monitor for updated eSignal symbol list files 
        private const long ESignalTimerPeriod = 300000;
        /// <summary>
        /// Only the forced list is polled, every five minutes; the mapping table is read just once
        /// at start.
        /// </summary>
        private static System.Threading.Timer ourESignalTimer = null;

        /// <summary>
        /// we should always forced these to use eSignal
        /// </summary>
        /// <param name="symbolNameStr"></param>
        /// <returns></returns>
        public static bool IsESSymbol( string symbolNameStr )
        {
            // Locks on the type object, the same lock the reload takes when swapping in a new set.
            lock( typeof( ForcedESignalSymbolList ) )
            {
                // Comparison is trimmed and invariant upper case, matching how file lines are
                // stored; a null symbol throws.
                if( UseForcedESignalSymbolList )
                    return ourESignalSymbols.Contains( symbolNameStr.Trim().ToUpper( CultureInfo.InvariantCulture ) );
                return false; // don't treat as ESignalSymbol
            }
        }

        // ESignal ForceList
        //========================================================================
        #region ESignal ForceList

        /// <summary>
        /// Static constructor
        /// </summary>
        static ForcedESignalSymbolList()
        {
            // Relative to the working directory when FilePath is empty.
            ourESignalSymbolListFileName = System.IO.Path.Combine(ValsanixIniReader.FilePath, "essl.tab");
            ourESignalTimer = new System.Threading.Timer( new System.Threading.TimerCallback( onESTimer ), null, ESignalTimerPeriod, ESignalTimerPeriod );
            // If the file is absent at start the set stays empty until the timer finds it.
            updateESignalSymbolList(); // read this once at start up
        }

        /// <summary>
        /// monitor and update the ESignal ForceList
        /// </summary>
        /// <param name="notUsed"></param>
        private static void onESTimer(object notUsed)
        {
            updateESignalSymbolList ();
        }

        /// <summary>
        /// update ESL from file
        /// </summary>
        private static void updateESignalSymbolList()
        {
            if( ! File.Exists( ourESignalSymbolListFileName ) )
                return; // no file to load...

            DateTime fileTime = File.GetLastWriteTimeUtc( ourESignalSymbolListFileName );
            // Reload only when the file is newer than what was loaded; a deleted file keeps the
            // last set.
            if( fileTime <= ourLoadedESignalFileTime )
                return; // already loaded;

            // Marked before reading, so a failed read is not retried until the file is written
            // again.
            ourLoadedESignalFileTime = fileTime; // flag that we loaded this

            System.Collections.Specialized.StringCollection stringCollection = LoadKnownESignalSymbols(); // load if necessary

            lock( typeof( ForcedESignalSymbolList ) )
            {
                // A whole new collection is swapped in, so readers never see a half-built set.
                ourESignalSymbols = stringCollection;
            }
        }

        /// <summary>
        /// Load Known Symbols
        /// </summary>
        /// <returns></returns>
        private static System.Collections.Specialized.StringCollection LoadKnownESignalSymbols()
        {
            System.Collections.Specialized.StringCollection newESignalSymbols = new System.Collections.Specialized.StringCollection();

            // Any read error is swallowed and yields the lines read so far, possibly an empty set
            // that replaces the current one.
            try
            {
                StreamReader sr = new StreamReader( ourESignalSymbolListFileName );
                string line;
                while( true )
                {
                    line = sr.ReadLine();
                    if( line == null )
                        break;

                    string symbolName = line.Trim().ToUpper( CultureInfo.InvariantCulture );
                    if( symbolName.Length > 0 )
                    {
                        // Blank lines and duplicates are skipped; the check is linear, so loading
                        // is quadratic in list size.
                        if( ! newESignalSymbols.Contains( symbolName ) )
                            newESignalSymbols.Add( symbolName );
                    }                        
                }
                sr.Close();
            }
            catch
            {
            }

            return newESignalSymbols;
        }

        #endregion
    }

    /// <summary>
    /// Set of symbols that should be mapped
    /// </summary>
    public class SymbolNameMapper
    {
        /// <summary>
        /// Defines whether this function returns true for any of the symbols in the list.
        /// </summary>
        private static bool ourUseSymbolNameMapping = true;

        /// <summary>
        /// Name of the file that holds the set of symbol names that we use for Symbol Name Mapping.
        /// </summary>
        private static string ourSymbolNameMappingFileName = null;

        /// <summary>
        /// last modification time of the SNM file
        /// </summary>
        private static DateTime ourLoadedSymbolNameMappingFileTime = DateTime.MinValue;

        /// <summary>
        /// Map from Original Symbol Name to Mapped Symbol Name.
        /// </summary>
        private static System.Collections.Specialized.StringDictionary ourSymbolNameMappings = new System.Collections.Specialized.StringDictionary();

        /// <summary>
        /// Static constructor
        /// </summary>
        static SymbolNameMapper()
        {
            // Read once here; later edits to the file are not picked up by this class.
            ourSymbolNameMappingFileName = System.IO.Path.Combine(ValsanixIniReader.FilePath, "snmapws.tab");
            updateSymbolNameMapping(); // read this once at start up
        }

        /// <summary>
        /// gets and sets whether symbol name mapping is used. 
        /// </summary>
        public static bool UseSymbolNameMapping
        {
            get
            {
                return ourUseSymbolNameMapping;
            }
            set
            {
                ourUseSymbolNameMapping = value;
            }
        }

        /// <summary>
        /// Check to see if this original symbol name needs to be remapped
        /// </summary>
        /// <param name="originalName"></param>
        /// <returns></returns>
        public static bool IsSymbolNameMapped( string originalName )
        {
            if( ! UseSymbolNameMapping )
                return false;
            // Null or empty names never map.
            if( originalName == null || originalName.Length == 0 )
                return false;

            string origName = originalName.ToUpper( CultureInfo.InvariantCulture );
            // Reads the dictionary without the lock that guards its replacement.
            return ourSymbolNameMappings.ContainsKey( origName );
        }

        /// <summary>
        /// Check to see if this original symbol name needs to be remapped
        /// </summary>
        /// <param name="originalName"></param>
        /// <param name="isMapped"></param>
        /// <param name="modifiedName"></param>
        public static void MapSymbolName( string originalName, out bool isMapped, out string modifiedName )
        {
            if( ! UseSymbolNameMapping )
            {
                isMapped = false;
                modifiedName = originalName;
                return;
            }

            if( originalName == null || originalName.Length == 0 )
            {
                isMapped = false;
                modifiedName = originalName;
                return;
            }

            string origName = originalName.ToUpper( CultureInfo.InvariantCulture );
            // StringDictionary returns null for a missing key and is itself case-insensitive, so
            // the upper-casing only aligns with stored keys.
            string modName = ourSymbolNameMappings[origName];
            isMapped = modName != null;
            // Unmapped names come back unchanged in their original case; mapped ones come back
            // upper case from the file.
            modifiedName = isMapped ? modName : originalName;
        }

        /// <summary>
        /// Returns the mapped name of this original symbol name, or the original name if it is not mapped
        /// </summary>
        /// <param name="originalName"></param>
        /// <returns></returns>
        public static string MapSymbolName( string originalName )
        {
            bool hasMapped;
            string mappedName;
            MapSymbolName( originalName, out hasMapped, out mappedName );
            return mappedName;
        }

        /// <summary>
        /// last mapping modification date
        /// </summary>
        public static DateTime SymbolNameMapUtcTime
        {
            get
            {
                if( ! File.Exists( ourSymbolNameMappingFileName ) )
                    return DateTime.MinValue; // no file to load...

                return File.GetLastWriteTimeUtc( ourSymbolNameMappingFileName );
            }
        }

        /// <summary>
        /// returns sorted array of symbol names that have been mapped
        /// used only for debugging
        /// </summary>
        /// <returns></returns>
        public static string[] GetMappedSymbolNames()
        {
            ArrayList list = new ArrayList();
            // StringDictionary keys come back lower case, so they are upper-cased again here.
            foreach( string origName in ourSymbolNameMappings.Keys )
                list.Add( origName.Trim().ToUpper(CultureInfo.InvariantCulture) ); 
            list.Sort();
            return (string[])list.ToArray(typeof(string)); 
        }

        /// <summary>
        /// update the mapping
        /// </summary>
        private static void updateSymbolNameMapping()
        {
            if( ! File.Exists( ourSymbolNameMappingFileName ) )
                return; // no file to load...

            DateTime fileTime = File.GetLastWriteTimeUtc( ourSymbolNameMappingFileName );
            if( fileTime <= ourLoadedSymbolNameMappingFileTime )
                return; // already loaded;

            ourLoadedSymbolNameMappingFileTime = fileTime; // flag that we loaded this

            System.Collections.Specialized.StringDictionary stringDictionary = LoadSymbolNameMapping(); // load if necessary

            lock( typeof( SymbolNameMapper ) )
            {
                ourSymbolNameMappings = stringDictionary;
            }
        }

        /// <summary>
        /// Load the symbol name mapping
        /// </summary>
        /// <returns></returns>
        private static System.Collections.Specialized.StringDictionary LoadSymbolNameMapping()
        {
            System.Collections.Specialized.StringDictionary newMappings = new System.Collections.Specialized.StringDictionary();

            try
            {
                StreamReader sr = new StreamReader( ourSymbolNameMappingFileName );
                string line;
                while( true )
                {
                    line = sr.ReadLine();
                    if( line == null )
                        break;

                    string userInput = line.Trim().ToUpper( CultureInfo.InvariantCulture );
                    // Each line is "original<TAB>mapped", e.g. "abc\tXYZ.N" maps ABC to XYZ.N;
                    // lines without a tab or with an empty side are skipped.
                    int tabPos = userInput.IndexOf( '\t' ); // Separates Original SymbolName from DDF SymbolName
                    if( tabPos < 0 )
                        continue;

                    string origName = userInput.Substring( 0, tabPos ).Trim();
                    string modName = userInput.Substring( tabPos + 1 ).Trim();
                    if( origName.Length == 0 || modName.Length == 0 )
                        continue;

                    // A later line for the same original name overrides an earlier one.
                    newMappings[ origName ] = modName;
                }
                sr.Close();
            }
            catch
            {
            }

            return newMappings;
        }
    }
}
