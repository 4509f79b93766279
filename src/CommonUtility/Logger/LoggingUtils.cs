using System;
using System.IO;
using Logger = CommonUtility.Logger.Logger;

namespace CommonUtility.Logger
{
    /// <summary>
    /// Sets up one daily log file per app and removes older days' files.
    /// </summary>
    public static class LoggingUtils
    {
        /// <summary>
        /// Gets the Logger class as configured by InitializeLogging(). Returns null if not available.
        /// </summary>
        public static Logger FileLogger
        {
            get; 
            private set;
        }

        /// <summary>
        /// Initialize FileLogger
        /// </summary>
        public static void InitializeLogging(string logDir, string appId, Level logLevel = Level.Info)
        {
            try
            {
                //Add date filter to the log file name so log file is daily rolled.

                if (!Directory.Exists(logDir))
                    Directory.CreateDirectory(logDir);
                //try to remove older log files
                if(!Directory.Exists(logDir)) {
                    return;
                }
                // Files are named appId_yyyyMMdd.txt, or appId_yyyyMMdd_n.txt when that name is
                // taken.
                appId = appId + "_";
                // The pattern also matches any other .txt file that begins with the app prefix.
                foreach(string fullpath in Directory.EnumerateFiles(logDir, appId + "*.txt"))
                {
                    var file = new FileInfo(fullpath);
                    // Reads the 8 date characters after the prefix; a shorter name throws and the
                    // catch below ends setup with no logger.
                    if(file.Name.Substring(appId.Length, 8) != DateTime.Today.ToString("yyyyMMdd"))
                    {
                        // Files still open elsewhere fail to delete and are kept.
                        try {
                            //try to remove the file if it can be easily done w/o forcing, otherwise keep the files
                            File.Delete(Path.Combine(logDir, fullpath));
                        }catch(Exception ex)
                        {
                        }
                    }                    
                }
                //pick the first file name that doesn't exist yet, starting from file name with suffix naming
                string fileName = Path.Combine(logDir, appId + DateTime.Today.ToString("yyyyMMdd") + ".txt");               
                // Tries the plain name, then suffixes _1 to _98; if all exist FileLogger stays
                // null.
                for(int i=1; i<=99; i++)
                {
                    if (!File.Exists(fileName))
                    {
                        Logger tmp = Log.AddFileOutput(fileName);
                        tmp.Level = logLevel;
                        FileLogger = tmp;
                        break;
                    }
                    fileName = Path.Combine(logDir, appId + DateTime.Today.ToString("yyyyMMdd") + "_" + i + ".txt");
                }
                
            }
            catch (Exception ex)
            {
                //Don't let any logging problem crash the app
                return;
            }
        }
    }
}
