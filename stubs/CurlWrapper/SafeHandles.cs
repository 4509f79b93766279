// Stand-in for the CurlWrapper library (a thin .NET binding of libcurl), which no registry serves: the handle
// types of the calls in CurlNative.cs.
using System;
using Microsoft.Win32.SafeHandles;

namespace CurlWrapper.SafeHandles
{
    /// <summary>A CURL* easy handle; disposing it runs curl_easy_cleanup.</summary>
    public sealed class SafeEasyHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeEasyHandle() : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            CurlNative.Easy.curl_easy_cleanup(handle);
            return true;
        }
    }

    /// <summary>A CURLM* multi handle; disposing it runs curl_multi_cleanup.</summary>
    public sealed class SafeMultiHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeMultiHandle() : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return CurlNative.Multi.curl_multi_cleanup(handle) == Enums.CURLMcode.OK;
        }
    }

    /// <summary>A struct curl_slist*; freed only by CurlNative.Slist.FreeAll, since curl reads the list until the
    /// transfer is done.</summary>
    public sealed class SafeSlistHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public static SafeSlistHandle Null
        {
            get { return new SafeSlistHandle(IntPtr.Zero); }
        }

        internal SafeSlistHandle(IntPtr list) : base(false)
        {
            SetHandle(list);
        }

        protected override bool ReleaseHandle()
        {
            return true;
        }
    }

    /// <summary>A curl_socket_t: the native socket descriptor or handle.</summary>
    public struct SafeSocketHandle
    {
        /// <summary>CURL_SOCKET_BAD (-1 / INVALID_SOCKET): curl_multi_socket_action runs its timeouts.</summary>
        public static readonly SafeSocketHandle Invalid = new SafeSocketHandle(new IntPtr(-1));

        public SafeSocketHandle(IntPtr value)
        {
            Value = value;
        }

        public IntPtr Value { get; }

        public static explicit operator SafeSocketHandle(IntPtr value)
        {
            return new SafeSocketHandle(value);
        }
    }
}
