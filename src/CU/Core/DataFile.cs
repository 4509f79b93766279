/*
 * Stores a file under the application data folder with a write sequence that can be recovered
 * after an interruption. New content goes to a pending file, the current file moves to a backup,
 * the pending file moves into place, and the backup is deleted. Read, ReadBytes and Exists check
 * the main file first. If it is missing while a pending or backup file remains, they run Cleanup
 * to restore the last complete version and retry. Load and Save add text serialization through
 * StrReader and StrWriter on top of Read and Write.
 */
namespace CU.Core
{
    public class DataFile
    {
        private const string pendingExt = ".delete_me";
        private const string backupExt = ".prev";

        private SimpleFile myFile;
        private SimpleFile myPrevFile;
        private SimpleFile myNextFile;

        // Static convenience methods:
        public static string Read(string fileName)
        {
            var dataFile = new DataFile(fileName);
            return dataFile.Read();
        }
        public static bool Write(string fileName, string text)
        {
            var dataFile = new DataFile(fileName);
            return dataFile.Write(text);
        }
        public static byte[] ReadBytes(string fileName)
        {
            var dataFile = new DataFile(fileName);
            return dataFile.ReadBytes();
        }
        public static bool WriteBytes(string fileName, byte[] bytes)
        {
            var dataFile = new DataFile(fileName);
            return dataFile.WriteBytes(bytes);
        }
        public static bool FileExists(string fileName)
        {
            var dataFile = new DataFile(fileName);
            return dataFile.Exists;
        }


        public DataFile(string fileName)
        {
            // The three paths share the data folder and differ only by suffix, so a given fileName
            // always maps to the same three files.
            myFile = new SimpleFile(FileUtil.AppDataFolder, fileName);
            myPrevFile = new SimpleFile(FileUtil.AppDataFolder, fileName + backupExt);
            myNextFile = new SimpleFile(FileUtil.AppDataFolder, fileName + pendingExt);
        }

        public bool Exists
        {
            get { return existsWithCleanup(); }
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first failed delete, leaving any later files in place.
        /// </summary>
        public bool Delete()
        {
            return myNextFile.Delete() && myPrevFile.Delete() && myFile.Delete();
        }

        public string Read()
        {
            string text = myFile.Read();
            if(text != null)
            {
                return text;
            }

            // A null read means the main file is missing or unreadable; only leftover pending or
            // backup files justify a retry.
            if(NeedsCleanup)
            {
                Cleanup();
                return myFile.Read();
            }

            return null;
        }

        public bool Write(string text)
        {
            if (!myNextFile.Write(text)) // Write pending file.
            {
                return false;
            }
            if(myFile.Exists)
            {
                myFile.MoveTo(myPrevFile.FilePath); // Move file to backup.
            }
            if(!myNextFile.MoveTo(myFile.FilePath)) // Move pending file home.
            {
                return false;

            }
            // If this delete fails, the leftover backup makes NeedsCleanup true, and a later
            // Cleanup removes it because the main file exists.
            myPrevFile.Delete(); // Delete old file.
            return true;
        }

        public byte[] ReadBytes()
        {
            byte[] bytes = myFile.ReadBytes();
            if (bytes != null)
            {
                return bytes;
            }

            if (NeedsCleanup)
            {
                Cleanup();
                return myFile.ReadBytes();
            }

            return null;
        }

        public bool WriteBytes(byte[] bytes)
        {
            if (!myNextFile.WriteBytes(bytes)) // Write pending file.
            {
                return false;
            }
            if (myFile.Exists)
            {
                myFile.MoveTo(myPrevFile.FilePath); // Move file to backup.
            }
            if (!myNextFile.MoveTo(myFile.FilePath)) // Move pending file home.
            {
                return false;

            }
            myPrevFile.Delete(); // Delete old file.
            return true;
        }

        /// <summary>
        /// Returns false when no text can be read, without calling item.Load.
        /// </summary>
        public bool Load(IStrLoadSave item)
        {
            string text = this.Read();
            if(text == null)
            {
                return false;
            }
            StrReader reader = new StrReader(text);
            return item.Load(reader);
        }

        public bool Save(IStrLoadSave item)
        {
            StrWriter writer = new StrWriter();
            item.Save(writer);
            string text = writer.ToString();
            return Write(text);
        }


        /// <summary>
        /// Gets whether the data files needs cleanup due to a failed write (for any reason).
        /// </summary>
        public bool NeedsCleanup
        {
            get
            {
                return myPrevFile.Exists || myNextFile.Exists;
            }
        }
        /// <summary>
        /// Cleans up the data file after a failed write (for any reason).
        /// Calling this function when NeedsCleanup is false returns true.
        /// </summary>
        public bool Cleanup()
        {
            // A pending file holds a write that was never moved into place, so it is dropped
            // first. A backup next to an existing main file means the move succeeded and the
            // backup is stale. A backup with no main file is the last complete version, so it is
            // moved back.
            if (!myNextFile.Delete())
            {
                return false;
            }
            if(!myPrevFile.Exists)
            {
                return true;
            }
            if(myFile.Exists)
            {
                return myPrevFile.Delete();
            }
            return myPrevFile.MoveTo(myFile.FilePath);
        }

        /// <summary>
        /// Gets the last changed time of the file if it exists, min-date otherwise.
        /// </summary>
        public System.DateTime LastWriteTime
        {
            get
            {
                // Exists may run Cleanup, so this getter can restore a backup before the time is
                // read.
                if(!Exists)
                {
                    return FileUtil.MIN_FILE_TIME;
                }
                return myFile.LastWriteTime;
            }
        }

        private bool existsWithCleanup()
        {
            if (myFile.Exists)
            {
                return true;
            }
            if (NeedsCleanup)
            {
                Cleanup();
                return myFile.Exists;
            }
            return false;
        }
    }
}
