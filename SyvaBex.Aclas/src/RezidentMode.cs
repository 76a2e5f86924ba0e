/*
 * Watches the receipts folder for writes to files with the configured extension and queues their
 * lowercased paths, each with a countdown. The Changed handler adds new paths or postpones known
 * ones under a writer lock, and GetNext hands out a path once its countdown runs out. Start must
 * precede GetNext, since it creates the queue and lock; Stop only ends watching and leaves the
 * queue intact.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace SyvaBex.Aclas
{
    class RezidentMode
    {
        FileSystemWatcher watcher;
        ReaderWriterLock rwLock;
        public List<QueueFile> Queue { get; private set; }
        public RezidentMode()
        {

        }
        public bool IsStarted { get { return watcher != null; } }
        public bool CanStart()
        {
            if (!Program.Settings.Resident)
                return false;
            string path = Program.Settings.Bonuri;
            string ext = Program.Settings.Ext;
            if (string.IsNullOrEmpty(path))
                return false;
            if (!Directory.Exists(path))
                return false;


            if (string.IsNullOrEmpty(ext))
                return false;
            return true;
        }
        /// <summary>
        /// Walks the queue in order, decrementing each entry until one reaches zero, which is
        /// removed and returned; entries after it are not decremented on that call. A new entry
        /// first in line needs five calls. A lock timeout, or a call before Start while the lock is
        /// null, is caught and gives null.
        /// </summary>
        public QueueFile GetNext()
        {
            try
            {
                rwLock.AcquireReaderLock(100);
                try
                {
                    int max = Queue.Count;
                    for (int i = 0;i< max; i++ )
                    {
                        QueueFile result = Queue[i];
                        result.Decrement();
                        if (result.CanProcess)
                        {
                            Queue.RemoveAt(i);
                            return result;
                        }
                    }
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
                return null;
            }
            catch 
            {
                return null;
            }

        }
        public void Stop()
        {
            if (watcher != null)
            {
                try
                {
                    watcher.EnableRaisingEvents = false;
                }
                catch
                {

                }


                try
                {
                    if (watcher != null)
                        watcher.Dispose();
                }
                catch
                {

                }
                watcher = null;
            }
        }
        public bool Start()
        {
            // Checked before IsStarted, so a running watcher still gets false once the settings no
            // longer allow starting.
            if (!CanStart())
                return false;
            if (IsStarted)
                return true;
            try
            {
                watcher = new FileSystemWatcher(Program.Settings.Bonuri, "*." + Program.Settings.Ext);
                watcher.IncludeSubdirectories = false;
                // Only last-write changes raise events, and the filter is "*." plus the extension,
                // e.g. "*.txt".
                watcher.NotifyFilter = NotifyFilters.LastWrite;
                watcher.Changed += new FileSystemEventHandler(watcher_Changed);
                // Queue and lock exist before events are enabled, so the handler never finds them
                // null.
                Queue = new List<QueueFile>();
                rwLock = new ReaderWriterLock();
                watcher.EnableRaisingEvents = true;
                return true;
            }
            catch
            {
                Stop();
                return false;
            }
        }

        void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                rwLock.AcquireWriterLock(1000);
                try
                {
                    // Lowercasing makes events for one file that differ only in case match one
                    // entry; a match is pushed back by one instead of added again.
                    string change = e.FullPath.ToLower();
                    foreach (var item in Queue)
                    {
                        if (change == item.Path)
                        {
                            item.Increment();
                            return;
                        }
                    }
                    Queue.Add(new QueueFile { Path = change });
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
            catch 
            {
 
            }
        }
    }
}
