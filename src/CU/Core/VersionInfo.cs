using System;
using System.IO;

namespace CU.Core {
    public class VersionInfo {
        public const string VersionInfoFileName = "CUVersionInfo";

        public string Major;     // MUST always be one digit
        public string Minor;     // MUST always be two digits
        public string Revision;  // MUST always be one digit
        public string BuildNumber;

        public override string ToString() {
            return Major + "." + Minor + "." + Revision + "." + BuildNumber;
        }

        static string VersionInfoFilePath {
            get {
                return Path.Combine(FileUtil.AssemblyDir, VersionInfoFileName);
            }
        }

        /// <summary>
        /// Any read or parse failure falls back to setDefaults, so Load never returns null or a
        /// partly filled object.
        /// </summary>
        public static VersionInfo Load(string filePath) {
            var info = new VersionInfo();
            var versionString = readFromRFVersionFile(filePath);
            var parsed = info.tryParse(versionString);
            if(!parsed) {
                info.setDefaults();
            }

            return info;
        }

        public static VersionInfo Load() {
            var info = new VersionInfo();

            var versionString = readFromRFVersionFile(); // from a file in the .exe dir
            var parsed = info.tryParse(versionString);
            if(!parsed) {
                info.setDefaults();
            }

            return info;
        }

        public static VersionInfo Build() {
            var info = new VersionInfo();

            info.setDefaults();

            info.BuildNumber = buildNumberAsTimeStamp();

            return info;
        }

        public static bool Save(string filePath, VersionInfo info) {
            var contents = info.ToString();
            return writeToRFVersionFile(filePath, contents);
        }

        /// <summary>
        /// Encodes the hour as a letter from A (0) to X (23) and the minute as one of 26 letters by
        /// scaling Minute/60. For 13:45 that is N for the hour and 45/60*26 = 19.5, truncated to
        /// 19, for T, giving NT.
        /// </summary>
        static string dayFractionZZ(DateTime dt) {  // [0..25]
            char cH = (char)('A' + dt.Hour);
            int fracM = (int)(((double)dt.Minute / 60) * 26);
            char cM = (char)('A' + fracM);

            string source = String.Format("{0}{1}", cH, cM);
            return source;
        }

        /// <summary>
        /// Scales the minutes since midnight to hundredths of a day, truncating: 14:30 is 870
        /// minutes, and 870*100/1440 = 60.4 gives "60". 23:59 gives 99, so the result is always two
        /// digits.
        /// </summary>
        static string dayFraction99(DateTime dt) {  // [0..99]
            int minutes = (dt.Hour * 60) + dt.Minute;
            int frac = (int)((double)minutes * 100 / 1440);
            string source = frac.ToString("D2");

            return source;
        }

        /// <summary>
        /// Joins a two-digit year, month and day with the day fraction, giving eight digits; at
        /// 14:30 UTC the last two are 60.
        /// </summary>
        static string buildNumberAsTimeStamp() {
            DateTime now = DateTime.UtcNow;
            int year = now.Year % 100;        // [0   .. 99]
            int month = now.Month;            // [1   .. 12]
            int day = now.Day;                // [1   .. 31]
            string strYear = year.ToString("D2");
            string strMonth = month.ToString("D2");
            string strDay = day.ToString("D2");
            string strFrac = dayFraction99(now);

            string buildTimeStamp = strYear + strMonth + strDay + strFrac;
            return buildTimeStamp;
        }

        /// <summary>
        /// Uses the same date digits but a fixed 0 in place of the day fraction, seven digits in
        /// all.
        /// </summary>
        static string buildNumberAsDateStamp() {
            DateTime now = DateTime.UtcNow;
            int year = now.Year % 100;        // [0   .. 99]
            int month = now.Month;            // [1   .. 12]
            int day = now.Day;                // [1   .. 31]
            string strYear = year.ToString("D2");
            string strMonth = month.ToString("D2");
            string strDay = day.ToString("D2");

            string buildDateStamp = strYear + strMonth + strDay + "0";
            return buildDateStamp;
        }

        public static string GenerateDayFractionTimeStampString() {
            return buildNumberAsTimeStamp();
        }

        void setDefaults() {
            Major = DefaultMajor;
            Minor = DefaultMinor;
            Revision = DefaultRevision;
            BuildNumber = DefaultBuildNumber;
        }

        const string DefaultMajor = "5";          // MUST always be one digit
        const string DefaultMinor = "10";          // MUST always be two digits
        const string DefaultRevision = "0";        // MUST always be one digit
        const string DefaultBuildNumber = "0";

        static bool writeToRFVersionFile(string filePath, string contents) {
            try {
                File.WriteAllText(filePath, contents);
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Any exception, such as a missing file, yields null. The returned line is not trimmed,
        /// and any later lines are ignored.
        /// </summary>
        static string readFromRFVersionFile(string filePath) {
            try {
                var lines = File.ReadAllLines(filePath);
                foreach(var line in lines) {
                    if(line.StartsWith("//")) {
                        continue;
                    }
                    if(string.IsNullOrWhiteSpace(line)) {
                        continue;
                    }
                    return line;
                }
            }
            catch(Exception) {
            }

            return null;
        }

        static string readFromRFVersionFile() {
            return readFromRFVersionFile(VersionInfoFilePath);
        }

        /// <summary>
        /// Each part is read and checked before any field is assigned, so a failed parse leaves all
        /// four fields unchanged for setDefaults to fill.
        /// </summary>
        bool tryParse(string s) {
            var sr = new StrReader(s);
            var maj = sr.ReadTo('.', false).TrimRight(1);
            if(maj.IsEmpty) {
                return false;
            }

            var min = sr.ReadTo('.', false).TrimRight(1);
            if(min.IsEmpty) {
                return false;
            }

            var rev = sr.ReadTo('.', false).TrimRight(1);
            if(rev.IsEmpty) {
                return false;
            }

            var bld = sr.ReadToEnd().Trim();
            if(bld.IsEmpty) {
                return false;
            }

            Major = maj.ToString();
            Minor = min.ToString();
            Revision = rev.ToString();
            BuildNumber = bld.ToString();

            return true;
        }

        public static readonly VersionInfo Instance;

        /// <summary>
        /// Runs once, on first use of the type, so Instance reflects the version file as it was
        /// then; later file changes need an explicit Load.
        /// </summary>
        static VersionInfo() {
            Instance = Load();
        }
    }
}
