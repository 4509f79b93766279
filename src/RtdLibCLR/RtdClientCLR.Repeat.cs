/*
 * Exposes a native client object, reached through the unmanaged pointer myClientFacet, to managed
 * code as a set of thin instance members. Each query or send member passes myClientFacet and its
 * arguments to one Module1 function and returns that result unchanged. It then calls
 * GC.KeepAlive(this), so the wrapper stays reachable until the native call has returned. The
 * SendValue overloads wrap their argument in an RtdVariantCLR, whose constructor picks the type
 * tag, and forward it as object. Dispose(true) frees the native object once and nulls the pointer,
 * so members called after that hand native code a null pointer.
 */
using System;

using std;

using System.Runtime.InteropServices;

using void_p = System.IntPtr;
using int8_t = System.SByte;
using int16_t = System.Int16;
using int32_t = System.Int32;
using int64_t = System.Int64;
using uint8_t = System.Byte;
using uint16_t = System.UInt16;
using uint32_t = System.UInt32;
using uint64_t = System.UInt64;
using size_t = System.Int64;

namespace RtdLibCLR
{
    public partial class RtdClientCLR : IDisposable
    {
        /// <summary>
        /// Frees the native client object in two native calls, Module1.hea followed by
        /// Module1.delete, and does nothing when the pointer is already null.
        /// </summary>
        unsafe private void DeleteClientFacet()
        {
            // Destructor code.
            unsafe
            {
                RtdClientFacet* ptrForDelete = myClientFacet;
                if (ptrForDelete != null)
                {
                    Module1.hea(ptrForDelete);
                    Module1.delete(ptrForDelete, 8);
                    // Clearing the field makes a second call, for example Dispose run twice, skip
                    // the block instead of passing the freed pointer to delete again.
                    myClientFacet = null;
                }
            }
        }

        /// <summary>
        /// Owned pointer to the native client object. It is null until assigned and null again
        /// after DeleteClientFacet, which is the only member here that frees it.
        /// </summary>
        unsafe RtdClientFacet* myClientFacet = null;

        /// <summary>
        /// Hands the timeout, in milliseconds, to Module1.heb unchanged. The U1 return marshalling
        /// makes interop callers see a one-byte bool, as on every bool member in this class.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Connect(uint toutMs)
        {
            bool tmp = Module1.heb(myClientFacet, toutMs);
            // Placed after the native call so this object, and with it the pointer it owns, cannot
            // be finalized while native code is still using myClientFacet.
            GC.KeepAlive(this);
            return tmp;
        }
        /// <summary>
        /// Read-only property using the same pass-through pattern; each read makes a fresh native
        /// call, so the value is not cached.
        /// </summary>
        public unsafe bool IsConnected
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool tmp = Module1.hed(myClientFacet);
                GC.KeepAlive(this);
                return tmp;
            }
        }
        /// <summary>
        /// The version numbers come back as plain ints from separate native calls: the client
        /// version here, and the server version split into high and low parts read by two
        /// independent calls below.
        /// </summary>
        public unsafe int GetClientVersion()
        {
            int tmp = Module1.hee(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        public unsafe int GetServerVersionHigh()
        {
            int tmp = Module1.hef(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        public unsafe int GetServerVersionLow()
        {
            int tmp = Module1.heg(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CheckVersion()
        {
            bool tmp = Module1.heh(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CanRecv()
        {
            bool tmp = Module1.hei(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        /// <summary>
        /// Wraps the raw pointer from Module1.hej in an IntPtr for managed callers. Nothing in this
        /// class closes or duplicates the handle, and the copy into tmp does not change it.
        /// </summary>
        public unsafe IntPtr GetReadyToRecvWaitableHandle()
        {
            IntPtr tmpptr = new IntPtr(Module1.hej(myClientFacet));
            IntPtr tmp = tmpptr;
            GC.KeepAlive(this);
            return tmp;
        }
        /// <summary>
        /// Passes toutMs through unchanged and returns the native boolean result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool WaitReadyToRecv(uint toutMs)
        {
            bool tmp = Module1.hek(myClientFacet, toutMs);
            GC.KeepAlive(this);
            return tmp;
        }
        /// <summary>
        /// Returns the 16-bit ID from Module1.hel as is.
        /// </summary>
        public unsafe ushort PeekRecvMsgID()
        {
            ushort tmp = Module1.hel(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Skip()
        {
            bool tmp = Module1.hem(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }

        /// <summary>
        /// This and the other Is... members take no argument besides myClientFacet; each calls its
        /// own Module1 function and returns its boolean unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsDisconnectRq()
        {
            bool tmp = Module1.hen(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsHeartbeatRq()
        {
            bool tmp = Module1.hep(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        /// <summary>
        /// heartbeatID is forwarded unchanged; this class keeps no check or counter on it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SendHeartbeat(uint heartbeatID)
        {
            bool tmp = Module1.her(myClientFacet, heartbeatID);
            GC.KeepAlive(this);
            return tmp;
        }
        /// <summary>
        /// subsHandle is passed through as given; the All variants below take no handle.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SendRefreshOneRq(uint subsHandle)
        {
            bool tmp = Module1.heu(myClientFacet, subsHandle);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SendRefreshAllRq()
        {
            bool tmp = Module1.hev(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SendUnsubscribeRq(uint subsHandle)
        {
            bool tmp = Module1.hew(myClientFacet, subsHandle);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SendUnsubscribeAllRq()
        {
            bool tmp = Module1.hex(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsValue()
        {
            bool tmp = Module1.hey(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsStatus()
        {
            bool tmp = Module1.hfa(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsError()
        {
            bool tmp = Module1.hfc(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsSubscribeRq()
        {
            bool tmp = Module1.hfe(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsRefreshRq()
        {
            bool tmp = Module1.hfg(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsUnsubscribeRq()
        {
            bool tmp = Module1.hfi(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsUnsubscribeAllRq()
        {
            bool tmp = Module1.hfk(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool RecvUnsubscribeAllRq()
        {
            bool tmp = Module1.hfl(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }

        /// <summary>
        /// RtdVariantCLR(DateTime) tags the value RV_Time, not RV_Date. The cast to object makes
        /// the call bind to the object overload rather than to this DateTime one, which would
        /// recurse.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, DateTime value)
        {
            RtdVariantCLR x = new RtdVariantCLR(value);
            return SendValue(subsHandle, (object)x);
        }
        /// <summary>
        /// Strings are tagged RV_WString, not RV_AString, by the RtdVariantCLR constructor.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, string value)
        {
            RtdVariantCLR x = new RtdVariantCLR(value);
            return SendValue(subsHandle, (object)x);
        }
        /// <summary>
        /// Stored with the RV_Boolean tag.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            RtdVariantCLR x = new RtdVariantCLR(value);
            return SendValue(subsHandle, (object)x);
        }
        /// <summary>
        /// Tagged RV_Double; a float argument also lands here through implicit widening, since no
        /// other overload accepts it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, double value)
        {
            RtdVariantCLR x = new RtdVariantCLR(value);
            return SendValue(subsHandle, (object)x);
        }
        /// <summary>
        /// The overload chosen sets the tag. SendValue(h, 5) binds the int version and sends
        /// RV_Integer, while SendValue(h, 5L) binds this one and sends RV_Long.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, long value)
        {
            RtdVariantCLR x = new RtdVariantCLR(value);
            return SendValue(subsHandle, (object)x);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, int value)
        {
            RtdVariantCLR x = new RtdVariantCLR(value);
            return SendValue(subsHandle, (object)x);
        }

        /// <summary>
        /// The six flags go to Module1.hfq in the order declared, each marshalled as a one-byte
        /// bool. Swapping two arguments would send them in the wrong positions without any error.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SendMonitorRq(
[MarshalAs(UnmanagedType.U1)] bool topicListSnapshot,
[MarshalAs(UnmanagedType.U1)] bool topicListUpdates,
[MarshalAs(UnmanagedType.U1)] bool valueListSnapshot,
[MarshalAs(UnmanagedType.U1)] bool valueListUpdates,
[MarshalAs(UnmanagedType.U1)] bool clientListSnapshot,
[MarshalAs(UnmanagedType.U1)] bool clientListUpdates)
        {
            bool tmp = Module1.hfq(myClientFacet, topicListSnapshot,
                topicListUpdates, valueListSnapshot, valueListUpdates,
                clientListSnapshot, clientListUpdates);
            GC.KeepAlive(this);
            return tmp;
        }
        /// <summary>
        /// Takes no flags; the native call gets only myClientFacet.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ClearMonitorRq()
        {
            bool tmp = Module1.hfr(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsMonitorRp()
        {
            bool tmp = Module1.hfs(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsTopicInsert()
        {
            bool tmp = Module1.hfu(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsTopicRemove()
        {
            bool tmp = Module1.hfw(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsTopicValue()
        {
            bool tmp = Module1.hfy(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsClientConnect()
        {
            bool tmp = Module1.hga(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsClientDisconnect()
        {
            bool tmp = Module1.hgc(myClientFacet);
            GC.KeepAlive(this);
            return tmp;
        }

        /// <summary>
        /// Copies s into a temporary null-terminated ANSI buffer, hands it with os to Module1.dxy,
        /// then frees it, so nothing may keep sp1 after this method returns. Characters outside the
        /// system ANSI code page are not kept unchanged by StringToHGlobalAnsi.
        /// </summary>
        unsafe void MarshalString(string s, encoded_value* os)
        {
            IntPtr ptr = Marshal.StringToHGlobalAnsi(s);
            sbyte* sp1 = (sbyte*)ptr.ToPointer();
            Module1.dxy(os, sp1);
            // Rebuilding an IntPtr from sp1 gives back the same address StringToHGlobalAnsi
            // returned, which is what FreeHGlobal requires.
            IntPtr ptr2 = new IntPtr(sp1);
            Marshal.FreeHGlobal(ptr2);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Releases the native object only when disposing is true; a call with false frees nothing
        /// here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DeleteClientFacet();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            // Called after the release so finalization does not run for an object whose native
            // side is already gone.
            System.GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
