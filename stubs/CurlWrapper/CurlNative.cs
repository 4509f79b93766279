// Stand-in for the CurlWrapper library (a thin .NET binding of libcurl), which no registry serves: the members
// GarnoZo calls, bound straight to libcurl's C API (libcurl.dll on Windows; libcurl.so.4 from Debian's
// libcurl4 package under Mono, mapped in Stubs.dll.config). libcurl does the HTTP work; this file only declares
// the calls, callbacks and structures.
using System;
using System.Runtime.InteropServices;
using CurlWrapper.Enums;
using CurlWrapper.SafeHandles;

namespace CurlWrapper
{
    public static class CurlNative
    {
        internal const string LIBCURL = "libcurl";

        /// <summary>curl_global_init: once per process, before any handle is made.</summary>
        public static CURLcode Init(CURLglobal flags = CURLglobal.DEFAULT)
        {
            return curl_global_init(new IntPtr((long)flags));
        }

        /// <summary>curl_global_cleanup: once, after every handle is gone.</summary>
        public static void Cleanup()
        {
            curl_global_cleanup();
        }

        [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
        private static extern CURLcode curl_global_init(IntPtr flags);

        [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
        private static extern void curl_global_cleanup();

        public static class Easy
        {
            /// <summary>CURLOPT_WRITEFUNCTION: gets size * nmemb bytes at data; returns the count taken.</summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate UIntPtr DataHandler(IntPtr data, UIntPtr size, UIntPtr nmemb, IntPtr userdata);

            /// <summary>CURLOPT_OPENSOCKETFUNCTION: returns the socket curl is to use, or CURL_SOCKET_BAD.</summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate IntPtr OpenSocketHandler(IntPtr clientp, CurlSockType purpose, ref CurlSockaddr address);

            /// <summary>CURLOPT_CLOSESOCKETFUNCTION: closes a socket the open callback gave.</summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int CloseSocketHandler(IntPtr clientp, IntPtr item);

            /// <summary>CURLOPT_SOCKOPTFUNCTION: 0 ok, 1 error, 2 already connected.</summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int SocketOptionHandler(IntPtr clientp, IntPtr curlfd, CurlSockType purpose);

            /// <summary>curlsocktype.</summary>
            public enum CurlSockType
            {
                IPCXN = 0,
                ACCEPT = 1
            }

            /// <summary>struct sockaddr: family, then port and address bytes (IPv4: port big-endian, then 4 bytes).</summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct Sockaddr
            {
                public ushort sa_family;

                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
                public byte[] sa_data;
            }

            /// <summary>struct curl_sockaddr.</summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct CurlSockaddr
            {
                public int family;
                public int socktype;
                public int protocol;
                public uint addrlen;
                public Sockaddr addr;
            }

            /// <summary>struct curl_blob, for the *_BLOB options.</summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct curl_blob
            {
                public IntPtr data;
                public UIntPtr len;
                public uint flags;
            }

            public static SafeEasyHandle Init()
            {
                return curl_easy_init();
            }

            public static CURLcode SetOpt(SafeEasyHandle handle, CURLoption option, string value)
            {
                return curl_easy_setopt(handle, option, value);
            }

            /// <summary>Long options; passed pointer-sized, which covers C long on every platform.</summary>
            public static CURLcode SetOpt(SafeEasyHandle handle, CURLoption option, int value)
            {
                return curl_easy_setopt(handle, option, new IntPtr(value));
            }

            /// <summary>Pointer options: slists, blobs.</summary>
            public static CURLcode SetOpt(SafeEasyHandle handle, CURLoption option, IntPtr value)
            {
                return curl_easy_setopt(handle, option, value);
            }

            public static CURLcode SetOpt(SafeEasyHandle handle, CURLoption option, DataHandler value)
            {
                return curl_easy_setopt(handle, option, value);
            }

            public static CURLcode SetOpt(SafeEasyHandle handle, CURLoption option, OpenSocketHandler value)
            {
                return curl_easy_setopt(handle, option, value);
            }

            public static CURLcode SetOpt(SafeEasyHandle handle, CURLoption option, CloseSocketHandler value)
            {
                return curl_easy_setopt(handle, option, value);
            }

            public static CURLcode SetOpt(SafeEasyHandle handle, CURLoption option, SocketOptionHandler value)
            {
                return curl_easy_setopt(handle, option, value);
            }

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern SafeEasyHandle curl_easy_init();

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void curl_easy_cleanup(IntPtr handle);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLcode curl_easy_setopt(SafeEasyHandle handle, CURLoption option, [MarshalAs(UnmanagedType.LPStr)] string value);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLcode curl_easy_setopt(SafeEasyHandle handle, CURLoption option, IntPtr value);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLcode curl_easy_setopt(SafeEasyHandle handle, CURLoption option, DataHandler value);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLcode curl_easy_setopt(SafeEasyHandle handle, CURLoption option, OpenSocketHandler value);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLcode curl_easy_setopt(SafeEasyHandle handle, CURLoption option, CloseSocketHandler value);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLcode curl_easy_setopt(SafeEasyHandle handle, CURLoption option, SocketOptionHandler value);
        }

        public static class Multi
        {
            /// <summary>CURLMOPT_SOCKETFUNCTION: tells which events curl wants on a socket.</summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int SocketCallback(IntPtr easy, IntPtr sockfd, CURLpoll what, IntPtr userp, IntPtr socketp);

            /// <summary>CURLMOPT_TIMERFUNCTION: curl's next timeout in ms, -1 for none.</summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int TimerCallback(IntPtr multiHandle, int timeoutMs, IntPtr userp);

            /// <summary>struct CURLMsg; data holds the transfer's CURLcode when msg is DONE.</summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct CURLMsg
            {
                public CURLMSG msg;
                public IntPtr easy_handle;
                public IntPtr data;
            }

            public static SafeMultiHandle Init()
            {
                return curl_multi_init();
            }

            public static CURLMcode SetOpt(SafeMultiHandle handle, CURLMoption option, int value)
            {
                return curl_multi_setopt(handle, option, new IntPtr(value));
            }

            public static CURLMcode SetOpt(SafeMultiHandle handle, CURLMoption option, SocketCallback value)
            {
                return curl_multi_setopt(handle, option, value);
            }

            public static CURLMcode SetOpt(SafeMultiHandle handle, CURLMoption option, TimerCallback value)
            {
                return curl_multi_setopt(handle, option, value);
            }

            public static CURLMcode AddHandle(SafeMultiHandle multiHandle, SafeEasyHandle easyHandle)
            {
                return curl_multi_add_handle(multiHandle, easyHandle);
            }

            public static CURLMcode RemoveHandle(SafeMultiHandle multiHandle, SafeEasyHandle easyHandle)
            {
                return curl_multi_remove_handle(multiHandle, easyHandle);
            }

            public static CURLMcode SocketAction(SafeMultiHandle multiHandle, SafeSocketHandle sockfd, CURLcselect evBitmask, out int runningHandles)
            {
                return curl_multi_socket_action(multiHandle, sockfd.Value, (int)evBitmask, out runningHandles);
            }

            /// <summary>The next message (a CURLMsg*), or IntPtr.Zero; msgsInQueue gets how many are left.</summary>
            public static IntPtr InfoRead(SafeMultiHandle multiHandle, ref int msgsInQueue)
            {
                return curl_multi_info_read(multiHandle, ref msgsInQueue);
            }

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern SafeMultiHandle curl_multi_init();

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            internal static extern CURLMcode curl_multi_cleanup(IntPtr handle);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLMcode curl_multi_setopt(SafeMultiHandle handle, CURLMoption option, IntPtr value);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLMcode curl_multi_setopt(SafeMultiHandle handle, CURLMoption option, SocketCallback value);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLMcode curl_multi_setopt(SafeMultiHandle handle, CURLMoption option, TimerCallback value);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLMcode curl_multi_add_handle(SafeMultiHandle multiHandle, SafeEasyHandle easyHandle);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLMcode curl_multi_remove_handle(SafeMultiHandle multiHandle, SafeEasyHandle easyHandle);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern CURLMcode curl_multi_socket_action(SafeMultiHandle multiHandle, IntPtr sockfd, int evBitmask, out int runningHandles);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern IntPtr curl_multi_info_read(SafeMultiHandle multiHandle, ref int msgsInQueue);
        }

        public static class Slist
        {
            /// <summary>curl_slist_append: a new list head (the old one when list is not empty).</summary>
            public static SafeSlistHandle Append(SafeSlistHandle list, string data)
            {
                return new SafeSlistHandle(curl_slist_append(list == null ? IntPtr.Zero : list.DangerousGetHandle(), data));
            }

            /// <summary>curl_slist_free_all; a null or empty list is left alone.</summary>
            public static void FreeAll(SafeSlistHandle list)
            {
                if (list == null || list.IsInvalid)
                {
                    return;
                }
                curl_slist_free_all(list.DangerousGetHandle());
                list.SetHandleAsInvalid();
            }

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern IntPtr curl_slist_append(IntPtr list, [MarshalAs(UnmanagedType.LPStr)] string data);

            [DllImport(LIBCURL, CallingConvention = CallingConvention.Cdecl)]
            private static extern void curl_slist_free_all(IntPtr list);
        }
    }
}
