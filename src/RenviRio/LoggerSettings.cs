/*
 * Holds the process-wide log level and file-logging switch behind a lazily created singleton.
 * Turning LogToFile on does three things: it removes Connection files in FolderName that are not
 * from today, picks an unused name for today and opens a FileWriter on it. Turning it off flushes
 * and disposes that writer. TraceLogger reads LogLevel on each call and passes formatted lines to
 * LogLine and Flush.
 */
using System;
using System.IO;

namespace RenviRio
{
    /// <summary>
    /// Order matters because loggers compare with &lt; and &gt;=. Each setting enables messages of
    /// its own level and of every level listed before it.
    /// </summary>
    public enum ELogLevel
    {
        ELLNone,
        ELLError,
        ELLWarn,
        ELLInfo,
        ELLDebug,
        ELLTrace
    }

    public class LoggerSettings
    {
        private bool myLogToFile = false;
        private FileWriter myFileWriter = null;
        private string myFileName = null;

        public ELogLevel LogLevel { get; set; }
        public bool LogToFile
        {
            get
            {
                return myLogToFile;
            }
            set
            {
                // Setting the same value again does nothing, so the file is not reopened or closed
                // twice.
                if(myLogToFile == value)
                {
                    return;
                }
                myLogToFile = value;
                if(myLogToFile)
                {
                    InitializeLoggingToFile();
                }
                else
                {
                    DeinitializeLoggingToFile();
                }
            }
        }

        public void Deinitialize()
        {
            // Disposes the writer, which drains its queue first, but leaves myLogToFile unchanged.
            if(myFileWriter != null)
            {
                myFileWriter.Dispose();
                myFileWriter = null;
            }
        }

        /// <summary>
        /// Where the Connection_yyyyMMdd files go; nothing else sets it, so it starts at the log folder.
        /// </summary>
        public string FolderName { get; set; } = CU.Core.Branding.Folder.Log;

        private static LoggerSettings ourInstance = null;
        public static LoggerSettings Instance
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new LoggerSettings();
                    // First access sets Warn, so error and warn messages are logged until LogLevel
                    // is changed.
                    ourInstance.LogLevel = ELogLevel.ELLWarn;
                }
                return ourInstance;
            }
        }

        public static LoggerSettings TryGetInstance()
        {
            // Returns null until Instance has been read once, so callers can check for settings
            // without creating them.
            return ourInstance;
        }

        private void InitializeLoggingToFile()
        {
            if (string.IsNullOrEmpty(FolderName))
            {
                return;
            }
            try
            {
                // A missing folder is not created. No writer is opened, so LogLine drops lines.
                if (System.IO.Directory.Exists(FolderName))
                {
                    var folder = FolderName;
                    foreach (var file in System.IO.Directory.EnumerateFiles(folder, "Connection_*.txt"))
                    {
                        var fileInfo = new System.IO.FileInfo(file);
                        string date = fileInfo.Name.Substring("Connection_".Length, 8);
                        // Any Connection file whose eight characters after the prefix differ from
                        // today's yyyyMMdd is deleted, so only today's files remain. A failed
                        // delete is skipped.
                        if (date != DateTime.Today.ToString("yyyyMMdd"))
                        {
                            try
                            {
                                System.IO.File.Delete(file);
                            }
                            catch
                            {
                            }
                        }
                    }
                    string fname = System.IO.Path.Combine(folder, "Connection_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
                    int iter = 1;
                    // Tries Connection_yyyyMMdd.txt, then _1, _2 and so on. If the base and _1
                    // files exist, iter passes 1 and the _2 name is chosen.
                    while (true)
                    {
                        if (!System.IO.File.Exists(fname))
                        {
                            myFileName = fname;
                            break;
                        }
                        fname = System.IO.Path.Combine(folder, "Connection_" + DateTime.Now.ToString("yyyyMMdd") + "_" + (iter++) + ".txt");
                    }
                    myFileWriter = new FileWriter(myFileName);
                }
            }
            catch(Exception exc)
            {
            }
        }

        private void DeinitializeLoggingToFile()
        {
            if(myFileWriter != null)
            {
                myFileWriter.Flush();
                myFileWriter.Dispose();
                myFileWriter = null;
            }
        }

        internal void LogLine(string line)
        {
            // Lines are dropped while no writer exists.
            if(myFileWriter != null)
            {
                myFileWriter.WriteLine(line);
            }
        }
        
        public bool Flush()
        {
            try
            {
                // Returns false only if draining throws. With no writer it still returns true.
                myFileWriter?.Flush();   
                return true;
            }
            catch(Exception exc)
            {
                return false;
            }
        }
    }
}
