using CU.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CU.Core
{
    /// <summary>
    /// File and folder helpers that return false or null on failure rather than throwing.
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// Returns whether there is a file at the path filePath. 
        /// If filePath denotes a directory path, then the return value is false.
        /// </summary>
        public static bool Exists(string filePath)
        {
            return File.Exists(filePath);
        }
        /// <summary>
        /// Deletes the file at filePath and returns true, or false on failure.
        /// Returns true if there is no file at the given file-path.
        /// </summary>
        public static bool Delete(string filePath)
        {
            // A missing file counts as already deleted.
            if (!Exists(filePath))
            {
                return true;
            }

            try
            {
                File.Delete(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Reads all text in the file at the given filePath with ~UTF8~ encoding.
        /// If the file doesn't exist or an exception occured, return null.
        /// </summary>
        public static string Read(string filePath)
        {
            if (!Exists(filePath))
            {
                return null;
            }
            
            try
            {
                return File.ReadAllText(filePath);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Writes the given text to the file at the given filePath with ~UTF8~ encoding.
        /// Creates destination folder if it doesn't exist. 
        /// If the file already exists, it is overwritten. 
        /// </summary>
        public static bool Write(string filePath, string text)
        {
            // The parent folder is created first because File.WriteAllText fails when it is
            // missing.
            if (!CreateFolder(filePath))
            {
                return false;
            }

            try
            {
                File.WriteAllText(filePath, text);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Appends the given text to the file at the given filePath with ~UTF8~ encoding.
        /// Creates the new file if it doesn't exist.
        /// </summary>
        public static bool Append(string filePath, string text)
        {
            // A missing file goes through Write so its folder is created as well.
            if (!Exists(filePath))
            {
                return Write(filePath, text);
            }
            try
            {
                File.AppendAllText(filePath, text);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Appends a new line with specific text to the file at the given filePath with ~UTF8~ encoding.
        /// The text is accompanied by a ~New Line~. 
        /// Creates the new file if it doesn't exist.
        /// </summary>
        public static bool AppendLine(string filePath, string text = null)
        {
            if (!Exists(filePath))
            {
                return Write(filePath, safeText(text) + Environment.NewLine);
            }
            try
            {
                string textLine = safeText(text) + Environment.NewLine;
                File.AppendAllText(filePath, textLine);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Appends all the lines in the given collection text to a file with ~UTF8~ encoding.
        /// Creates the file if it does not already exist.
        /// </summary>
        public static bool AppendLines(string filePath, IEnumerable<string> lines)
        {
            // The folder is not created here, so this fails when it is missing.
            try
            {
                File.AppendAllLines(filePath, lines);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Clears all text in the file at the given filePath with ~UTF8~ encoding.
        /// Creates the file with no text if it doesn't exist.
        /// </summary>
        public static bool Clear(string filePath)
        {
            return Write(filePath, string.Empty);
        }
        /// <summary>
        /// Copy the file at the source file-path to the destination file-path.
        /// If the destination file already exists, it is overwritten. 
        /// Return true on success, false otherwise.
        /// </summary>
        public static bool Copy(string srcFilePath, string dstFilePath)
        {
            try
            {
                if (!Exists(srcFilePath))
                {
                    return false; // Source file doesn't exist
                }

                File.Copy(srcFilePath, dstFilePath, true);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Copies the file at the given source file-path to a destination folder.
        /// </summary>
        public static bool CopyTo(string srcFilePath, string dstDir)
        {
            string fileName = GetFileName(srcFilePath);
            string dstFilePath = Path.Combine(dstDir, fileName);
            return Copy(srcFilePath, dstFilePath);
        }
        /// <summary>
        /// Move the file at the source file-path to the destination file-path.
        /// Return true on success, false otherwise.
        /// </summary>
        public static bool Move(string srcFilePath, string dstFilePath)
        {
            try
            {
                if (!Exists(srcFilePath))
                {
                    return false; // Source file doesn't exist
                }

                // Fails when the destination file already exists, because File.Move does not
                // overwrite.
                File.Move(srcFilePath, dstFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads all the bytes of the source-file.
        /// </summary>
        public static byte[] ReadBytes(string filePath)
        {
            if (!Exists(filePath))
            {
                return null;
            }

            try
            {
                return File.ReadAllBytes(filePath);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Writes the given byte array to a destination file at the given file-path.
        /// </summary>
        public static bool WriteBytes(string filePath, byte[] bytes)
        {
            if (!CreateFolder(filePath))
            {
                return false;
            }

            try
            {
                File.WriteAllBytes(filePath, bytes);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Extracts the file name from a given file-path and returns it.
        /// </summary>
        public static string GetFileName(string filePath)
        {
            return Path.GetFileName(filePath);
        }
        /// <summary>
        /// Gets the directory of the given file-path.
        /// </summary>
        public static string GetFolder(string filePath)
        {
            return Path.GetDirectoryName(filePath);
        }
        /// <summary>
        /// Creates the folder (directory), if needed, of the given local file-path as an absolute file-path.
        /// </summary>
        public static bool CreateFolder(string filePath)
        {
            // The folder is taken from the path with its last part cut off, so a folder path must
            // end in a separator or the path of a file inside it must be passed.
            string folder = GetFolder(filePath);
            if(folder == string.Empty || Directory.Exists(folder))
            {
                return true;
            }
            try
            {
                Directory.CreateDirectory(folder);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes the folder (directory) of the given local file-path as an absolute file-path.
        /// </summary>
        public static bool DeleteFolder(string filePath)
        {
            string folder = GetFolder(filePath);
            if (!Directory.Exists(folder))
            {
                return true;
            }
            try
            {
                // Directory.Delete without recursion fails on a folder that is not empty, and this
                // method then returns false.
                Directory.Delete(folder);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Gets whether the folder (directory) of the given file-path exists.
        /// </summary>
        public static bool FolderExists(string filePath)
        {
            return Directory.Exists(GetFolder(filePath));
        }

        private static string safeText(string text)
        {
            if (text != null) return text;
            return string.Empty;
        }

        /// <summary>
        /// Returns the date and time the specified file or directory 
        /// had last been written. The result is in local time.
        /// </summary>
        public static DateTime GetLastWriteTime(string filePath)
        {
            // A path that cannot be read returns MIN_FILE_TIME instead of throwing.
            try
            {
                return File.GetLastWriteTime(filePath);
            }
            catch
            {
                return FileUtil.MIN_FILE_TIME;
            }
        }
        /// <summary>
        /// Returns the date and time, in coordinated universal time (UTC), 
        /// that the specified file or directory was last written to.
        /// </summary>
        public static DateTime GetLastWriteTimeUTC(string filePath)
        {
            try
            {
                return File.GetLastWriteTimeUtc(filePath);
            }
            catch
            {
                return FileUtil.MIN_FILE_TIME;
            }
        }
        /// <summary>
        /// Returns the creation date and time of the specified file or
        /// directory. The result is in local time.
        /// </summary>
        public static DateTime GetCreationTime(string filePath)
        {
            try
            {
                return File.GetCreationTime(filePath);
            }
            catch
            {
                return FileUtil.MIN_FILE_TIME;
            }
        }
        /// <summary>
        /// Returns the creation date and time, in coordinated universal
        /// time (UTC), of the specified file or directory.
        /// </summary>
        public static DateTime GetCreationTimeUTC(string filePath)
        {
            try
            {
                return File.GetCreationTimeUtc(filePath);
            }
            catch
            {
                return FileUtil.MIN_FILE_TIME;
            }
        }
        /// <summary>
        /// Returned when a file time cannot be read, and by DataFile when the file is missing.
        /// </summary>
        public static readonly DateTime MIN_FILE_TIME = new DateTime(1900, 1, 1);

        /// <summary>
        /// Gets whether the file has been changed since the previously recorded
        /// last-change-time. Returns the result and sets lastChangeTime to the file's last write time when it does.
        /// </summary>
        public static bool WasChanged(string filePath, ref DateTime lastChangeTime)
        {
            DateTime now = GetLastWriteTime(filePath);
            // Not newer than the recorded time counts as unchanged.
            if (now <= lastChangeTime)
            {
                return false;
            }

            lastChangeTime = now;
            return true;
        }

        /// <summary>
        /// Gets the folder where the application persistantly stores all data.
        /// </summary>
        public static string AppDataFolder { get { return Branding.Folder.Data; } }
        /// <summary>
        /// Gets the folder where the application persistantly stores log-files.
        /// </summary>
        public static string AppLogFolder { get { return Branding.Folder.Log; } }
        /// <summary>
        /// Gets the folder where the application persistantly stores test-data.
        /// </summary>
        public static string AppTestDataFolder { get { return Branding.Folder.TestData; } }
        /// <summary>
        /// Gets the folder where the application persistantly stores internal shared test-data.
        /// </summary>
        public static string AppTestDataShareFolder { get { return Branding.Folder.SharedTestData; } }
        /// <summary>
        /// Gets the folder this executable application is located in (this includes all reference libraries).
        /// </summary>
        public static string ExecutableDir { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        /// <summary>
        /// Gets the folder where the current assembly (dll or exe) is located.
        /// </summary>
        public static string AssemblyDir { get { return getAssemblyDir(); } }
        private static string getAssemblyDir()
        {
            // CodeBase is a file URI with escaped characters; it is unescaped so spaces and
            // similar characters come out as a normal path.
            var uriBld = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            var path = System.Uri.UnescapeDataString(uriBld.Path);
            return Path.GetDirectoryName(path);
        }
        /// <summary>
        /// Gets the current working folder.
        /// </summary>
        public static string CurrentDir { get { return Directory.GetCurrentDirectory(); } }

        public static string GetDir(string filePath)
        {
            return Path.GetDirectoryName(filePath);
        }

        /// <summary>
        /// Tries prefix0000 to prefix0999 and returns the first path that is free. Null when the
        /// folder cannot be created or all thousand names exist. CreateFolder is handed the folder
        /// itself, so the last part of that path is cut off before the check.
        /// </summary>
        public static string GetUniqueName(string folder, string extension, string prefix = null)
        {
            if(!CreateFolder(folder))
            {
                return null; // Failed
            }

            int n = 0;
            string prfx = safeText(prefix);
            for (n = 0; n < 1000; n++)
            {
                string suffix = n.ToString().PadLeft(4, '0');
                string filename = string.IsNullOrEmpty(extension) ? prfx + suffix : prfx + suffix + "." + extension;
                string result = Path.Combine(folder, filename);
                if (!Exists(result))
                {
                    return result;
                }
            }
            return null; // Failed
        }

        /// <summary>
        /// Without a pattern the files are enumerated lazily, so access errors only show up while
        /// iterating; with a pattern they are listed at once.
        /// </summary>
        public static IEnumerable<string> GetFilePaths(string folder, string fileNamePattern = null)
        {
            if(string.IsNullOrEmpty(fileNamePattern))
            {
                return Directory.EnumerateFiles(folder);
            }
            return Directory.EnumerateFiles(folder, fileNamePattern).ToArray();
        }
        public static IEnumerable<string> GetSubFolders(string folder)
        {
            return Directory.EnumerateDirectories(folder);
        }
    }
}
