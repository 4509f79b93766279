/*
 * Reads the client address of the current session through a native WFAPI library and returns it as
 * a dotted string. The 32-bit or 64-bit DLL is picked at each call from
 * Environment.Is64BitProcess. The returned buffer is copied into WF_CLIENT_ADDRESS, bytes 2 to 5
 * of its Address array are joined with dots, and the buffer is then released through the matching
 * DLL.
 */
using System;
using System.Runtime.InteropServices;

namespace LanriLia
{
    using WFHandle = IntPtr;

    public class WFAPI
    {
        private static readonly WFHandle CurrentServer = IntPtr.Zero;
        private const int ClientAddress = 14;
        private const int CurrentSession = -1;

        /// <summary>
        /// Sequential layout makes this mirror the native buffer read by PtrToStructure: an int
        /// followed by an inline array whose SizeConst of 20 guarantees Address has 20 elements, so
        /// indexes 2 to 5 always exist.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct WF_CLIENT_ADDRESS
        {
            public int AddressFamily;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public Byte[] Address;
        }

        /// <summary>
        /// Both DLLs expose the same entry points; exactly one query and one free from the same
        /// pair run per call.
        /// </summary>
        [DllImport("WFAPI.dll", EntryPoint = "WFQuerySessionInformationA")]
        private static extern Boolean WFQuerySessionInformation32
            (
            WFHandle hServer,
            Int32 iSessionId,
            Int32 infotype,
            out WFHandle ppBuffer,
            out Int32 pBytesReturned
            );

        [DllImport("WFAPI.dll", EntryPoint = "WFFreeMemory")]
        static extern void WFFreeMemory32(IntPtr pMemory);

        [DllImport("WFAPI64.dll", EntryPoint = "WFQuerySessionInformationA")]
        private static extern Boolean WFQuerySessionInformation64
            (
            WFHandle hServer,
            Int32 iSessionId,
            Int32 infotype,
            out WFHandle ppBuffer,
            out Int32 pBytesReturned
            );

        [DllImport("WFAPI64.dll", EntryPoint = "WFFreeMemory")]
        static extern void WFFreeMemory64(IntPtr pMemory);

        public static string GetClientAddress()
        {
            WFHandle result;
            Int32 iBytesReturned;

            Boolean bReturn = System.Environment.Is64BitProcess ?
                WFQuerySessionInformation64(CurrentServer, CurrentSession, ClientAddress, out result, out iBytesReturned)
                :
                WFQuerySessionInformation32(CurrentServer, CurrentSession, ClientAddress, out result, out iBytesReturned);
            // On a failed query the method returns null at once, with no marshaling and no free
            // call.
            if( !bReturn )
                return null;

            // PtrToStructure copies the data into a managed struct, so the native buffer is no
            // longer needed after this line.
            WF_CLIENT_ADDRESS structure
                = (WF_CLIENT_ADDRESS)Marshal.PtrToStructure(result, typeof(WF_CLIENT_ADDRESS));
        
            // octets [ 2 ] [ 3 ] [ 4 ] [ 5 ]
            string clientAddress = structure.Address[ 2 ].ToString() + "."
                 + structure.Address[ 3 ].ToString() + "."
                 + structure.Address[ 4 ].ToString() + "."
                 + structure.Address[ 5 ].ToString();

            // The free must come after the copy above and must go to the same DLL that was
            // queried.
            if( System.Environment.Is64BitProcess )
                WFFreeMemory64(result);
            else
                WFFreeMemory32(result);
            return clientAddress;
        }
    }
}
