using System;
using System.IO;
namespace CU.RegUtil
{
    /// <summary>
    /// Derives development build folders from the running assembly's base directory, assuming a
    /// layout of &lt;solution&gt;\&lt;project&gt;\bin\&lt;config&gt;\.
    /// </summary>
    public class TBuildFolder
    {
        #region static functions

        /// <summary>
        /// An empty part is skipped instead of being passed to Path.Combine. For example, ("",
        /// "bin") returns "bin".
        /// </summary>
        private static string safePathCombine(string s1, string s2)
        {
            if (string.IsNullOrEmpty(s1)) { return s2; }
            if (string.IsNullOrEmpty(s2)) { return s1; }
            return Path.Combine(s1, s2);
        }
        private static string safePathCombine(string s1, string s2, string s3)
        {
            return safePathCombine(safePathCombine(s1, s2), s3);
        }
        private static string safePathCombine(string s1, string s2, string s3, string s4)
        {
            return safePathCombine(safePathCombine(s1, s2, s3), s4);
        }
        private static string getLeaf(string path)
        {
            // The trailing backslash is trimmed first, so "C:\a\bin\" gives "bin" and not an empty
            // string.
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileName(path.TrimEnd('\\'));
        }
        private static string trimLeaf(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetDirectoryName(path.TrimEnd('\\'));
        }
        private static string trimLeafs(string path, int trimCount)
        {
            // Each pass removes one folder. For example, trimming "C:\s\p\bin\Debug\" 3 times
            // gives "C:\s".
            while (trimCount-- > 0) { path = trimLeaf(path); }
            return path;
        }

        #endregion static method

        #region static functions getting a piece of a directory

        //
        // Deliberately NOT GUI.IoDir::PathFull. This ensures we are not sensitive to IoDir type.
        // Thus, the system works even when and if the installation is placed on a flash (USB) drive, 
        // as might be the case for systems supported by third parties.
        //

        // result ends with "\"
        //
        public static string CurrentDomain => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// True only when the base directory looks like ...\bin\Debug or ...\bin\Release. Any other
        /// layout makes the derived dev paths meaningless.
        /// </summary>
        public static bool IsCurrentDomainValid
        {
            get
            {
                if (!IsDebug && !IsRelease) { return false; }
                if (!string.Equals(getLeaf(trimLeaf(CurrentDomain)), "bin", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// For example, "C:\s\p\bin\Debug\" gives "Debug".
        /// </summary>
        public static string BuildConfiguration => getLeaf(CurrentDomain);

        public static bool IsDebug => string.Compare(TBuildFolder.BuildConfiguration, "Debug", true) == 0;
        public static bool IsRelease => string.Compare(TBuildFolder.BuildConfiguration, "Release", true) == 0;

        // result is a directory path that contains collateral (a.k.a. multi-part) source code
        //
        public static string SolutionDir => trimLeafs(CurrentDomain, 3);

        // result is a directory path to a directory containing a *.proj file
        public static string ProjectDir(string projectName) => safePathCombine(SolutionDir, projectName);

        // result is a directory path to a directory containing a PE companion file from a build.
        public static string ProjectTargetDir(string projectName) => safePathCombine(ProjectDir(projectName), "bin", BuildConfiguration);

        // result is a directory path that contains collateral (a.k.a. multi-part) source code
        //
        public static string RFSolutionDir => safePathCombine(trimLeafs(CurrentDomain, 4), "Rtd2", "RF");

        // result is a directory path that is a Visual Studio build output directory
        //
        public static string RFCollected => safePathCombine(RFSolutionDir, "Installer", "Collected", BuildConfiguration);

        #endregion static functions getting a piece of a directory
    }
}
