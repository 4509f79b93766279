/*
 * Pins the caller's byte array and builds an unmanaged curl_blob struct holding its address,
 * length and a flag named CURL_BLOB_NOCOPY, then exposes the struct's address through BlobPtr. The
 * array stays pinned and the struct stays allocated until Dispose or the finalizer frees both.
 */
using System;
using System.Runtime.InteropServices;
using static CurlWrapper.CurlNative.Easy;

namespace GarnoZo
{
    /// <summary>
    /// Handles curl blob management and memory pinning
    /// </summary>
    public class CurlBlobManager : IDisposable
    {
        private readonly byte[] _blobData;
        private readonly GCHandle _dataHandle;
        private readonly IntPtr _blobPtr;
        private bool _disposed;

        private const uint CURL_BLOB_NOCOPY = 1;

        public CurlBlobManager(byte[] data)
        {
            _blobData = data ?? throw new ArgumentNullException(nameof(data));
            
            // Pin the data in memory
            _dataHandle = GCHandle.Alloc(_blobData, GCHandleType.Pinned);
            // This address is valid only while the handle stays pinned, so until Dispose.
            var dataPtr = _dataHandle.AddrOfPinnedObject();

            // Create curl blob structure
            var blob = new curl_blob
            {
                data = dataPtr,
                len = (UIntPtr)_blobData.Length,
                flags = CURL_BLOB_NOCOPY
            };

            // Allocate and copy blob structure
            _blobPtr = Marshal.AllocHGlobal(Marshal.SizeOf<curl_blob>());
            // false is correct here because the freshly allocated block holds no earlier struct to
            // release.
            Marshal.StructureToPtr(blob, _blobPtr, false);
        }

        /// <summary>
        /// After Dispose this still returns the freed address.
        /// </summary>
        public IntPtr BlobPtr => _blobPtr;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both resources are unmanaged, so they are freed whether disposing is true or false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (_blobPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(_blobPtr);
                }

                if (_dataHandle.IsAllocated)
                {
                    _dataHandle.Free();
                }

                // A later call, from Dispose or the finalizer, does nothing.
                _disposed = true;
            }
        }

        ~CurlBlobManager()
        {
            Dispose(false);
        }
    }
}
