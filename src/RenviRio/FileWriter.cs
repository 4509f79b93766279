/*
 * Buffers log lines in memory and writes them to one file on a background timer. WriteLine only
 * appends to a locked list. Each one-second tick swaps that list out, then writes and flushes it,
 * so callers do not wait on disk I/O. Flush forces a drain on demand, and Dispose drains what is
 * left before stopping the timer and closing the file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RenviRio
{
    internal class FileWriter
    {
        private string myFileName;
        private System.IO.StreamWriter myStreamWriter;
        System.Timers.Timer myTimer;
        /// <summary>
        /// Pending lines. The list is replaced rather than cleared on each drain, so the
        /// swapped-out batch can be written outside the lock.
        /// </summary>
        private List<string> myLines = new List<string>();
        private object myLock = new object();
        public FileWriter(string filePath)
        {
            try
            {
                this.myFileName = filePath;
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return;
                }
                // Append is false, so an existing file at this path is overwritten. Any failure
                // here is swallowed, leaving no writer and no timer.
                myStreamWriter = new System.IO.StreamWriter(filePath, false);                
                myTimer = new System.Timers.Timer();
                // System.Timers.Timer raises Elapsed on a thread-pool thread every 1000 ms until
                // Dispose stops it.
                myTimer.Interval = 1000;
                myTimer.Elapsed += OnTimer_Tick;
                myTimer.Start();
            }
            catch
            {
            }
        }

        private void OnTimer_Tick(object sender, EventArgs e)
        {
            if(myStreamWriter == null)
            {
                return;
            }
            List<string> linesToWrite;
            lock (myLock)
            {
                if(myLines.Count == 0)
                {
                    return;
                }
                linesToWrite = myLines;
                myLines = new List<string>();
            }
            try
            {
                foreach(var line in linesToWrite)
                {
                    myStreamWriter.WriteLine(line);
                }
                myStreamWriter.Flush();
            }
            catch
            {
                // After a write error the writer is closed and nulled, so later ticks return at
                // the null check above.
                Dispose();
            }
        }

        public void WriteLine(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                return;
            }
            lock (myLock)
            {
                myLines.Add(line);
            }
        }

        public void Flush()
        {
            // Holding the lock across the drain blocks WriteLine callers until the batch is
            // written. The nested lock in OnTimer_Tick re-enters because Monitor locks are
            // reentrant.
            lock(myLock)
            {
                OnTimer_Tick(null, null);
            }
        }

        public void Dispose()
        {
            // Drains pending lines before the writer is closed.
            OnTimer_Tick(null, null);
            if(myTimer != null)
            {
                myTimer.Stop();
                myTimer.Dispose();
                myTimer = null;
            }
            if (myStreamWriter != null)
            {
                try
                {
                    myStreamWriter.Close();
                }
                catch
                {
                }
                myStreamWriter.Dispose();
                myStreamWriter = null;
            }
        }
    }
}
