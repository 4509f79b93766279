/*
 * Reads and writes string lists stored as files in the app's test data folder, one file per list,
 * named with the StringList record extension. Static members manage the folder and the set of
 * files; Load fills Items from the file named by Name and records the name and path on a
 * TestStringListRecord.
 */
namespace CU.Core.Test
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class TestStringList
    {
        #region static
        public static string DirName {
            get { return FileUtil.AppTestDataFolder; }
        }

        /// <summary>
        /// Returns false only when the folder is missing and cannot be created.
        /// </summary>
        public static bool MakeSureDirectoryExists()
        {
            if (!Directory.Exists(DirName)) {
                try {
                    Directory.CreateDirectory(DirName);
                } catch {
                    return false;
                }
            }
            return true;
        }

        public static List<string> GetStringListNames()
        {
            List<string> ret = new List<string>();
            
            foreach(string fullPath in GetFilePaths()) {
                string name = FileUtil.GetFileName(fullPath);
                ret.Add(name);
            }

            return ret;
        }

        #endregion

        public bool Load(TestStringListRecord record)
        {
            try {
                string path = DirName + "\\" + Name;
                string allText = File.ReadAllText(path);
                // Splits only on CR LF and keeps empty entries, so a trailing line break yields a
                // final empty item and lone LF characters stay inside items.
                Items = allText.Split(new string[] { "\r\n" },StringSplitOptions.None).ToList();
                record.Name = Name;
                record.FilePath = path;
                return true;
            } catch(Exception) {
                return false;
            }
        }


        public static void DeleteAll()
        {
            foreach(string path in GetFilePaths()) {
                if(TestRecordType.StringList.IsFileExt(path)) {
                    FileUtil.Delete(path);
                }
            }
        }

        public static void Save(string fileName, string content)
        {
            // If the folder cannot be made, the content is dropped without any error.
            if(MakeSureDirectoryExists()) {
                File.WriteAllText(DirName + "\\" + fileName, content);
            }
        }


        public string Name { get; set; }
        public List<string> Items { get; set; }

        private static IEnumerable<string> GetFilePaths()
        {
            string ext = TestRecordType.StringList.FileExt;
            // Without a known extension no search is made, and the list is empty.
            if (ext == null) {
                return Array.Empty<string>();
            }

            string searchPattern = "*" + ext;
            return FileUtil.GetFilePaths(DirName, searchPattern);
        }

    }
}
