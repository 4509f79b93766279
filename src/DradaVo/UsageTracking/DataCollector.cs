/*
 * Buffers usage-tracking records in memory and writes them to a text log under the branded log
 * folder from one background thread. Callers queue records through the static Add helpers or
 * AddLogEntry. The collector thread drains the queue in batches and serializes each batch to JSON.
 * It strips the array brackets and appends the objects with a leading comma. A named mutex guards
 * each write across processes, and a log that would grow past a size limit is first renamed to a
 * timestamped file. Crash reports kept in a separate file are merged into the log once, when the
 * singleton is first initialized.
 */
using System.IO;
using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.Threading;
using DradaVo.UsageTracking.Data;
using System.Collections.Concurrent;
using DradaVo.UsageTracking.Enum;
using CommonUtility;
using CU.Core;

namespace DradaVo.UsageTracking
{
    /// <summary>
    /// Process-wide singleton: the constructor is private and all access goes through Instance.
    /// </summary>
    public class DataCollector : IDisposable
    {
        /// <summary>
        /// Every read takes instanceLock, so the first caller also runs Init (folder creation,
        /// crash-report merge, thread start) while holding the lock, and concurrent callers wait
        /// for it.
        /// </summary>
        public static DataCollector Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new DataCollector();
                        // Exceptions inside Init's try block are swallowed, so the instance is
                        // returned and cached even if setup stopped partway.
                        instance.Init();
                    }
                    return instance;
                }
            }
        }

        private const string USAGE_TRACKING_FOLDER_NAME = "Activity log";
        private const string USAGE_TRACKING_FILE_NAME = "ActivityLog.txt";
        /// <summary>
        /// The placeholder receives DateTime.Now formatted as yyyyMMddHHmmss, so each rolled-over
        /// file is named after the second in which it was renamed.
        /// </summary>
        private const string USAGE_TRACKING_HASMAXSIZE_FILE_NAME = "ReadyToBeSent_{0}.txt";
        /// <summary>
        /// Processes that open a mutex with this name share it, so writers in separate processes
        /// take turns on the same log file.
        /// </summary>
        private const string USAGE_TRACKING_SYNCHRONIZATION_OBJECT = "ICEXL_Usage_Tracking_Sync_Mutex";
        
        private const string USAGE_TRACKING_CRASHREPORTS_FILE_NAME = "CrashReports.txt";
        /// <summary>
        /// Compared against the file length in bytes plus the batch's character count. For example,
        /// a 10,280,000-byte log plus a 1,000-character batch totals 10,281,000, which exceeds the
        /// limit and triggers a rename.
        /// </summary>
        private const int USAGE_TRACKING_FILE_MAX_SIZE = 10280960;
        /// <summary>
        /// Milliseconds the collector thread waits for the first queued entry, so an idle loop
        /// rechecks its exit conditions about twice a second.
        /// </summary>
        private const int LOGGER_THREAD_WAIT_TIMEOUT = 500;

        /// <summary>
        /// Thread-safe hand-off between producers (AddLogEntry) and the single collector thread; it
        /// is created without a bound, so adding never blocks.
        /// </summary>
        private readonly BlockingCollection<UsageTrackingData> _entries = new BlockingCollection<UsageTrackingData>();
        private string _usageTrackingFolderPath;
        private string _usageTrackingFilePath;
        
        private string _crashReportsFilePath;

        /// <summary>
        /// Created in Init with initiallyOwned false, so no thread owns it until getMutex succeeds.
        /// </summary>
        private Mutex _processesSynchronizationMutex;

        private const bool _developmentInProgres = false;

        #region IDisposable Support
        private static DataCollector instance;
        private static readonly object instanceLock = new object();
        private bool disposedValue = false; // To detect redundant calls

        private DataCollector()
        {

        }

        private void Init()
        {
           
            // Created outside the try block, so a failure here propagates out of Instance instead
            // of being swallowed.
            _processesSynchronizationMutex = new Mutex(false,USAGE_TRACKING_SYNCHRONIZATION_OBJECT);


            try
            {
                _usageTrackingFolderPath = System.IO.Path.Combine(CU.Core.Branding.Folder.Log, USAGE_TRACKING_FOLDER_NAME);
                
                

                if (!Directory.Exists(_usageTrackingFolderPath))
                {
                    Directory.CreateDirectory(_usageTrackingFolderPath);
                }

                _usageTrackingFilePath = System.IO.Path.Combine(_usageTrackingFolderPath, USAGE_TRACKING_FILE_NAME);

                _crashReportsFilePath = System.IO.Path.Combine(_usageTrackingFolderPath, USAGE_TRACKING_CRASHREPORTS_FILE_NAME);

                //protecttion to ensure that all settings were loaded
                if (FSSettingsManager.Instance.FSSettings == null)
                {
                    FSSettingsManager.Instance.LoadSettings();
                }


                // Runs before the collector thread is started, so this write does not overlap with
                // that thread's appends in this process.
                processCrashReports();

                // Started last, so the loop only runs once the paths above are set.
                StartCollectorLoop();
            }
            catch(Exception ex)
            {

            }

            
        }


        /// <summary>
        /// Blocks up to the timeout for one entry, then drains whatever else is already queued
        /// without waiting. It returns null when nothing arrived and never returns an empty list.
        /// </summary>
        private List<UsageTrackingData> takePendingEntries()
        {
            UsageTrackingData item;

            //tryTake is working with timeout
            //to prevent the threads to end we use a long timeout or
            //just a polling with short timeout
            if (!_entries.TryTake(out item, LOGGER_THREAD_WAIT_TIMEOUT))
            {
                return null;
            }

            List<UsageTrackingData> result = new List<UsageTrackingData>();

            //in case we have data to report take everything
            result.Add(item);
            while (_entries.TryTake(out item))
            {
                result.Add(item);
            }

            return result;
        }


        private string takePendingEntriesAsJson()
        {
            List<UsageTrackingData> entries = takePendingEntries();

            if (entries == null)
            {
                //nothing to report
                return null;
            }

            string json = ToJson(entries);
            // ToJson yields an array such as [{"a":1},{"b":2}]. Dropping the first and last
            // characters and prefixing a comma gives ,{"a":1},{"b":2}, so successive appends form
            // one comma-separated sequence of objects.
            json = "," + json.Substring(1, json.Length - 2);
            return json;
        }


        private void writeToFile(string jsonEntry)
        {
            //have to check the size of the file and it the file is bigger close it and find the other one if not exists stop using the file
            FileInfo fileInfo = null;
            if (File.Exists(_usageTrackingFilePath))
            {
                fileInfo = new System.IO.FileInfo(_usageTrackingFilePath);

                // The size check runs before the append, so after a rename the batch lands in a
                // fresh file that AppendAllText creates.
                if (fileInfo.Length + jsonEntry.Length > USAGE_TRACKING_FILE_MAX_SIZE)
                {
                    File.Move(_usageTrackingFilePath, System.IO.Path.Combine(_usageTrackingFolderPath, string.Format(USAGE_TRACKING_HASMAXSIZE_FILE_NAME, DateTime.Now.ToString("yyyyMMddHHmmss"))));
                }
            }

            File.AppendAllText(_usageTrackingFilePath, jsonEntry); 
        }

        private bool getMutex()
        {
            try
            {
                // Waits at most one second; passing true makes the wait exit the synchronization
                // context first.
                return  _processesSynchronizationMutex.WaitOne(1000, true);
            }
            catch (AbandonedMutexException)
            {
                // Ownership passes to this thread when the previous owner ended without releasing
                // it, so the caller must still release it.
                return true;
            }
            catch
            {
                // Any other failure counts as not acquired, and the caller then skips
                // releaseMutex.
                return false;
            }
        }
        
        private void releaseMutex()
        {
            _processesSynchronizationMutex.ReleaseMutex();
        }

        private void collectorStep()
        {
            // Entries leave the queue here, before the mutex is tried, so a batch whose write is
            // skipped is not queued again.
            string jsonEntry = takePendingEntriesAsJson();

            if (jsonEntry == null)
            {
                //system didn't create any data to be collected
                return;
            }

            if (!getMutex())
            {
                //if we are not able to get the muted, discard the last step
                //this means the new data will be collected later
                //old collected data are stored
                return;
            }

            try
            {
                // The finally block releases the mutex on the same thread even when the rename or
                // append throws, so other processes are not left waiting.
                writeToFile(jsonEntry);
            }
            finally
            {
                releaseMutex();
            }
        }


        private void collectorLoop()
        {
            try
            {
                // Stops once Dispose has set disposedValue or the global soft-exit flag is raised;
                // when the queue is empty, each pass takes at most LOGGER_THREAD_WAIT_TIMEOUT.
                while (!disposedValue && !GlobalProcess.SoftExit)
                {
                    try
                    {
                        // Failures in one step are swallowed so the next batch is still attempted;
                        // only an abort or interrupt is rethrown to end the thread.
                        collectorStep();
                    }
                    catch (Exception ex) when (ex is ThreadAbortException || ex is ThreadInterruptedException)
                    {
                        //the exception should end the current thread
                        throw;
                    }
                    catch
                    {
                        //any other issue
                    }
                }
            }
            catch (Exception ex) when (ex is ThreadAbortException || ex is ThreadInterruptedException)
            {
                //it's a design - just end the code;
            }
            catch
            {
                //any other issue - just close the loop and the thread
            }
        }



        private void StartCollectorLoop()
        {
            var myThread = new Thread(new ThreadStart(collectorLoop));
            myThread.Name = "CollectorLoop";
            // As a background thread it does not keep the process alive at exit, so entries still
            // queued at that point may not be written.
            myThread.IsBackground = true;
            myThread.Start();
        }

        /// <summary>
        /// Starts threadLoop, which runs the same take, serialize, lock, roll-over and append
        /// sequence inline instead of through collectorStep.
        /// </summary>
        private void StartNewThread_bak()
        {
            
            var myThread = new Thread(new ThreadStart(threadLoop));
            myThread.IsBackground = true;
            myThread.Start();
                        
        }



        /// <summary>
        /// Always returns true, whether the entry was queued or dropped because tracking is
        /// disabled. The DisableUT setting is read on every call.
        /// </summary>
        public bool AddLogEntry(UsageTrackingData entry)
        {
            //used to disable UT from usettings.xml by tool developper/owner
            if (!FSSettingsManager.Instance.FSSettings.DisableUT)
            { 
                this._entries.Add(entry);
            }

            return true;
        }



        private string ToJson(List<UsageTrackingData> data)
        {
            Newtonsoft.Json.JsonSerializerSettings jsonSettings = new Newtonsoft.Json.JsonSerializerSettings();
            // SaveCrashReport uses the same resolver, so crash reports and batches come out with
            // matching key casing.
            jsonSettings.ContractResolver = new KeysInLowerCaseContractResolver();
            return Newtonsoft.Json.JsonConvert.SerializeObject(data, jsonSettings);
        }


        /// <summary>
        /// Writes straight to disk instead of queuing, so the report is stored even if the
        /// collector thread never runs again. Any failure is silently ignored.
        /// </summary>
        public void SaveCrashReport(UsageTrackingDataCrashReport entry)
        {
            try
            {
                Newtonsoft.Json.JsonSerializerSettings jsonSettings = new Newtonsoft.Json.JsonSerializerSettings();
                jsonSettings.ContractResolver = new KeysInLowerCaseContractResolver();

                // json-ize!
                string cleanString = Newtonsoft.Json.JsonConvert.SerializeObject(entry, jsonSettings);
                // The leading comma matches the batch format, so processCrashReports can append
                // this file's content to the activity log unchanged.
                File.AppendAllText(_crashReportsFilePath, "," + cleanString);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Moves saved crash reports into the activity log, applying the same size roll-over. The
        /// crash file is deleted only after the append succeeds; on any exception it is kept for
        /// the next start.
        /// </summary>
        private void processCrashReports()
        {
            try
            {
                FileInfo fileInfo = new FileInfo(_crashReportsFilePath);

                if (!fileInfo.Exists)
                {
                    return;
                }

                string crashReportContent = File.ReadAllText(_crashReportsFilePath);

                // An empty or whitespace-only crash file is left in place rather than deleted.
                if (string.IsNullOrWhiteSpace(crashReportContent))
                {
                    return;
                }

                writeToFile(crashReportContent);

                File.Delete(_crashReportsFilePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Both the Dispose and finalizer paths release the queue and the mutex. Setting
        /// disposedValue afterwards is what the collector loop reads as its stop condition.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (_entries != null)
                {
                    _entries.Dispose();
                }

                _processesSynchronizationMutex.Dispose();

                disposedValue = true;
            }
        }

        ~DataCollector()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Static entry point; the first call creates and initializes the singleton.
        /// </summary>
        public static bool Add(UsageTrackingData entry)
        {
            return Instance.AddLogEntry(entry);
        }

        /// <summary>
        /// Wraps the arguments in a QuoteTableUsageTrackingEntry and queues it, returning
        /// AddLogEntry's result.
        /// </summary>
        public static bool AddQuoteTable(IList<string> symbols, IList<string> fields, UsageTrackingEntryType entryType, IList<string> parameters)
        {
            UsageTrackingData entry = new QuoteTableUsageTrackingEntry(symbols, fields, entryType, parameters);
            return Add(entry);
        }

        /// <summary>
        /// Polling loop that waits for one entry, drains the rest, serializes the batch and strips
        /// its brackets, then appends it under the mutex with the same size roll-over as
        /// writeToFile.
        /// </summary>
        private void threadLoop()
        {
            try
            {

                while (!this.disposedValue && !GlobalProcess.SoftExit)
                {

                    UsageTrackingData item;

                    //tryTake is working with timeout
                    //to prevent the threads to end we use a long timeout or
                    //just a polling with short timeout
                    if (_entries.TryTake(out item, LOGGER_THREAD_WAIT_TIMEOUT))
                    {
                        try
                        {
                            List<UsageTrackingData> entries = new List<UsageTrackingData>();

                            //if we have data to report take everything
                            entries.Add(item);
                            while (_entries.TryTake(out item))
                            {
                                entries.Add(item);
                            }

                            string reportStr = ToJson(entries);
                            reportStr = "," + reportStr.Substring(1, reportStr.Length - 2);

                            //have to check the size of the file and it the file is bigger close it and find the other one if not exists stop ussing the file
                            FileInfo fileInfo = null;

                            bool gotMutex;
                            try
                            {
                                gotMutex = _processesSynchronizationMutex.WaitOne(1000, true);
                            }
                            catch (AbandonedMutexException)
                            {
                                gotMutex = true;
                            }
                            catch
                            {
                                gotMutex = false;
                            }

                            // If the mutex was not acquired, the batch has already left the queue
                            // and is not written.
                            if (gotMutex)
                            {
                                try
                                {
                                    if (File.Exists(_usageTrackingFilePath))
                                    {
                                        fileInfo = new System.IO.FileInfo(_usageTrackingFilePath);

                                        if (fileInfo.Length + reportStr.Length > USAGE_TRACKING_FILE_MAX_SIZE)
                                        {
                                            File.Move(_usageTrackingFilePath, System.IO.Path.Combine(_usageTrackingFolderPath, string.Format(USAGE_TRACKING_HASMAXSIZE_FILE_NAME, DateTime.Now.ToString("yyyyMMddHHmmss"))));
                                        }
                                    }

                                    File.AppendAllText(_usageTrackingFilePath, reportStr);
                                }
                                finally
                                {
                                    _processesSynchronizationMutex.ReleaseMutex();
                                }
                            }
                        }
                        catch (Exception ex) when (ex is ThreadAbortException || ex is ThreadInterruptedException)
                        {
                            // Rethrown to the outer handler, which ends the thread.
                            throw;
                        }
                        catch
                        {
                            //ignore any other issue
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is ThreadAbortException || ex is ThreadInterruptedException)
            {
                //just end the thread
            }
            catch
            {
                //do nothing for exception occure in the thred
            }

        }

    }
        
        
        

}
