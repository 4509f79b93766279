/*
 * Keeps a proxy service's value in step with one file on disk. The constructor installs an empty
 * record, fills it once from the file, then watches the file's folder. Each create, change or
 * delete of that file re-reads it through the supplied reader, passes the pairs with the current
 * record to ReadFileSvc.Update and sends a reply, moved onto the provider node's thread when
 * needed. Disposal unhooks and stops the watcher before releasing it.
 */
using CU.ShMem;
using DORLABEX.Common;
using DORLABEX.Providers.Common.Services;
using System;
using System.Collections.Generic;
using System.IO;

namespace DORLABEX.Providers.FileProvider.Services
{
    public class ReadFileSvc<T> : ProxyService
    {
        private readonly string _path;
        private readonly Func<string, IEnumerable<KeyValuePair<string, T>>> _fileReader;

        private readonly FileSystemWatcher _watcher;

        public ReadFileSvc(NodeSvcLink service, Func<string, IEnumerable<KeyValuePair<string, T>>> fileReader, string path)
            : base(service)
        {
            _path = path;
            _fileReader = fileReader;

            // The record has to be set before Update runs, since Update casts Value to TVarRecord.
            SetValue(DORLABEX.Common.DLValues.SMValueFactory.Instance.ConstructVarRecord());

            Update();

            var folder = Directory.GetParent(path);
            if (!folder.Exists)
                folder.Create();

            _watcher = new FileSystemWatcher();
            InitializeFileWatcher();
        }

        private void InitializeFileWatcher()
        {
            var folder = Directory.GetParent(_path);

            try
            {
                _watcher.IncludeSubdirectories = false;
                _watcher.Path = folder.FullName;
                _watcher.Filter = Path.GetFileName(_path);

                // Removing before adding keeps each handler attached once when the catch path runs
                // setup again.
                _watcher.Created -= OnFileChanged;
                _watcher.Created += OnFileChanged;
                _watcher.Changed -= OnFileChanged;
                _watcher.Changed += OnFileChanged;
                _watcher.Deleted -= OnFileChanged;
                _watcher.Deleted += OnFileChanged;

                _watcher.EnableRaisingEvents = true;
            }
            catch (ArgumentException)
            {
                // An ArgumentException counts as a missing folder only; with the folder present it
                // is rethrown, otherwise the folder is created and setup retried.
                if (folder.Exists)
                    throw;

                folder.Create();
                InitializeFileWatcher();
            }
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            if (DORLABEX.Common.Processors.ProviderNode.Instance.InvokeRequired)
            {
                DORLABEX.Common.Processors.ProviderNode.Instance.Invoke(new TCallback0.DCallback(Update));
                return;
            }

            Update();
        }

        private void Update()
        {
            // Watcher events can still arrive after disposal, and these are ignored.
            if (IsDisposed)
                return;

            ReadFileSvc.Update((TVarRecord)(object)Value, _fileReader(_path));
            SetReply();
        }

        protected override void Dispose(bool disposing)
        {
            // The flag is read before base.Dispose so a repeated call returns without touching the
            // watcher again.
            var disposed = IsDisposed;
            base.Dispose(disposing);

            if (disposed)
                return;

            // The watcher is released only on explicit disposal, not from the finalizer.
            if (disposing && _watcher != null)
            {
                _watcher.Created -= OnFileChanged;
                _watcher.Changed -= OnFileChanged;
                _watcher.Deleted -= OnFileChanged;

                _watcher.EnableRaisingEvents = false;
                _watcher.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        ~ReadFileSvc()
        {
            Dispose(false);
        }
    }
}
