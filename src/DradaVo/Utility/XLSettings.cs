/*
 * Keeps a small block of settings in a named memory-mapped file, so every instance opened with the
 * same name, in any process, reads and writes the same values through raw pointers. A constructor
 * maps the block, then uses a named mutex derived from that name as a marker. The instance that
 * finds no such mutex creates it and writes a header plus the initial settings, while later
 * instances only point at what is already there. Each property setter writes into the block and
 * then increments the shared Ticks counter. Derived classes supply Initialize, and Dispose
 * releases the pointer, view, file and mutex under SyncObj.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Threading;

namespace DradaVo.Utility
{
    public abstract class XLSettings : IXLSettings
    {
        /// <summary>
        /// For a map named "Abc", the mutex is named "Abc_Mutex".
        /// </summary>
        public const string MUTEX_NAME_FORMAT = "{0}_Mutex";

        /// <summary>
        /// The mutex is never waited on or released here. Only whether it already exists matters,
        /// which decides if this instance writes the initial block.
        /// </summary>
        private readonly Mutex _mutex;
        private readonly object _syncObj;

        /// <summary>
        /// Volatile, so the unlocked early checks in both Dispose methods see a flag set by another
        /// thread.
        /// </summary>
        private volatile bool _isDisposed;

        private readonly MemoryMappedFile _mmf;
        private readonly MemoryMappedViewAccessor _view;

        public abstract IXLSettings Initialize();

        /// <summary>
        /// Счетчик изменений настроек. Можно использовать в случае необходимости мониторинга изменений
        /// </summary>
        public unsafe long Ticks
        {
            get { return _header->Ticks; }
        }

        public unsafe long PublisherId
        {
            get { return _settings->PublisherId; }
            // The value goes straight into the shared block, and only then is Ticks incremented
            // atomically. A reader that sees the counter change can therefore find the new value
            // already written.
            set
            {
                _settings->PublisherId = value;
                Interlocked.Increment(ref _header->Ticks);
            }
        }

        public unsafe int Heartbeat
        {
            get { return _settings->Heartbeat; }
            set
            {
                _settings->Heartbeat = value;
                Interlocked.Increment(ref _header->Ticks);
            }
        }

        public unsafe int LongAction
        {
            get { return _settings->LongAction; }
            set
            {
                _settings->LongAction = value;
                Interlocked.Increment(ref _header->Ticks);
            }
        }

        public unsafe bool ShowEmptyStringInsteadOfNULL
        {
            get { return _settings->ShowEmptyStringInsteadOfNULL; }
            set
            {
                _settings->ShowEmptyStringInsteadOfNULL = value;
                Interlocked.Increment(ref _header->Ticks);
            }
        }

        public virtual object SyncObj
        {
            get { return _syncObj; }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        /// <summary>
        /// Header holds a single long, so it takes 8 bytes, and the settings start at byte offset 8
        /// of the view.
        /// </summary>
        private static readonly int _headerSize = Marshal.SizeOf<Header>();
        private readonly unsafe Header* _header = null;

        /// <summary>
        /// This struct is both the layout of the shared block after the header and the type of the
        /// initial values passed to the second constructor.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Settings
        {
            public long PublisherId;
            public volatile int Heartbeat;
            public volatile int LongAction;
            public volatile bool ShowEmptyStringInsteadOfNULL;

            /// <summary>
            /// Only an explicit call to this constructor sets Heartbeat to Environment.TickCount. A
            /// plain new Settings { ... } zero-fills instead, as the first XLSettings constructor
            /// does.
            /// </summary>
            public Settings(int publisherId = 0)
            {
                PublisherId = publisherId;
                LongAction = 0;
                Heartbeat = Environment.TickCount;
                ShowEmptyStringInsteadOfNULL = false;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Header
        {
            public long Ticks;
        }

        /// <summary>
        /// The map and its view are sized to exactly the header plus one Settings, with nothing
        /// beyond.
        /// </summary>
        private static readonly int _size = _headerSize + Marshal.SizeOf<Settings>();

        private readonly unsafe Settings* _settings = null;

        private readonly unsafe byte* _viewPtr = null;

        #region Ctor
        /// <summary>
        /// Any failure in mapping or in opening the mutex disposes what was already created and
        /// rethrows. A failure while writing the initial block is only traced, leaving the pointers
        /// unset.
        /// </summary>
        public unsafe XLSettings(string name, object syncObj = null)
        {
            _syncObj = syncObj ?? new object();

            try
            {
                _mmf = MemoryMappedFile.CreateOrOpen(name, _size, MemoryMappedFileAccess.ReadWrite);
                _view = _mmf.CreateViewAccessor(0, _size, MemoryMappedFileAccess.ReadWrite);

                // Без получения указателя создание VA через сериализацию не работает!
                _view.SafeMemoryMappedViewHandle.AcquirePointer(ref _viewPtr);

                string mutexName = string.Format(MUTEX_NAME_FORMAT, name);


                // False here means the mutex could not be opened, and this instance then takes the
                // role of creator.
                if (!Mutex.TryOpenExisting(mutexName, MutexRights.ReadPermissions, out _mutex))
                {
                    // поток, создавший мьютекс создает объект настроек
                    try
                    {
                        _mutex = new Mutex(false, mutexName);

                        // The creator starts Ticks at 1 and writes PublisherId 0, Heartbeat 0,
                        // LongAction 0 and ShowEmptyStringInsteadOfNULL true.
                        Marshal.StructureToPtr(new Header { Ticks = 1 }, new IntPtr(_viewPtr), false);
                        Marshal.StructureToPtr(new Settings { LongAction = 0, ShowEmptyStringInsteadOfNULL = true }, new IntPtr(_viewPtr + _headerSize), false);

                        _header = (Header*)_viewPtr;
                        _settings = (Settings*)(_viewPtr + _headerSize);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceWarning("[Warning]: Unable to initialize MemoryMappedFile ({0}). Reason: {1}", name, ex.Message);
                    }
                    return;                    
                }

                    // остальные читают...
                    _header = (Header*)_viewPtr;
                    _settings = (Settings*)(_viewPtr + _headerSize);

                    return ; 
                
            }
            catch
            {
                // Dispose checks each field for null, so it can run on a partly built object
                // before the exception propagates.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// settings.Value is read only on the creator path, so the factory behind the Lazy never
        /// runs when attaching to an existing block.
        /// </summary>
        public unsafe XLSettings(string name, Lazy<Settings> settings, object syncObj = null)
        {
            _syncObj = syncObj ?? new object();

            try
            {
                _mmf = MemoryMappedFile.CreateOrOpen(name, _size, MemoryMappedFileAccess.ReadWrite);
                _view = _mmf.CreateViewAccessor(0, _size, MemoryMappedFileAccess.ReadWrite);

                // Без получения указателя создание VA через сериализацию не работает!
                _view.SafeMemoryMappedViewHandle.AcquirePointer(ref _viewPtr);

                string mutexName = string.Format(MUTEX_NAME_FORMAT, name);

                if (!Mutex.TryOpenExisting(mutexName, MutexRights.ReadPermissions, out _mutex))
                {
                    // поток, создавший мьютекс создает объект настроек
                    try
                    {
                        _mutex = new Mutex(false, mutexName);

                        // Unlike the first constructor, this one starts Ticks at 0.
                        Marshal.StructureToPtr(new Header { Ticks = 0 }, new IntPtr(_viewPtr), false);
                        Marshal.StructureToPtr(settings.Value, new IntPtr(_viewPtr + _headerSize), false);

                        _header = (Header*)_viewPtr;
                        _settings = (Settings*)(_viewPtr + _headerSize);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceWarning("[Warning]: Unable to initialize MemoryMappedFile ({0}). Reason: {1}", name, ex.Message);
                    }
                    return;
                }

                        // остальные читают...
                    _header = (Header*)_viewPtr;
                    _settings = (Settings*)(_viewPtr + _headerSize);

                // при инициализации никаких изменений не инкрементируем, так как уже использовали settings
                    return; 
            }
            catch
            {
                Dispose();
                throw;
            }
        }
        #endregion
        

        /// <summary>
        /// The flag is checked again inside the lock, so only one caller releases the resources.
        /// When disposing is false, nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                lock (_syncObj)
                {
                    if (_isDisposed)
                    {
                        return;
                    }

                    _isDisposed = true;

                    if (_view != null)
                    {
                        try
                        {
                            // This balances the AcquirePointer call in the constructor and must
                            // come before the view is disposed. A failure here is only traced, so
                            // the view, map and mutex are still disposed.
                            _view.SafeMemoryMappedViewHandle.ReleasePointer();
                        }
                        catch (System.InvalidOperationException ex)
                        {
                            System.Diagnostics.Trace.TraceWarning("[Warning]: Unable to release pointer: {0}", ex.Message);
                        }
                        _view.Dispose();
                    }

                    if (_mmf != null)
                    {
                        _mmf.Dispose();
                    }

                    if (_mutex != null)
                    {
                        _mutex.Dispose();
                    }
                }
            }
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            // TryEnter does not wait: if another thread holds SyncObj, which may be a
            // caller-supplied object, this call returns without disposing anything. Because
            // Monitor is reentrant, Dispose(true) can take the same lock again.
            if (Monitor.TryEnter(_syncObj))
            {
                try
                {
                    if (_isDisposed)
                    {
                        return;
                    }

                    Dispose(true);
                }
                finally // обязательно, даже если исключение выброшено
                {
                    Monitor.Exit(_syncObj);
                }
            }
        }
    }
}
