/*
 * Wraps a native client object, held as a raw pointer, in a disposable managed class. Nearly every
 * public method passes that pointer and its own arguments to one Module1 function and returns the
 * result unchanged. It then calls GC.KeepAlive so the wrapper stays reachable until the native
 * call has returned. The SendValue overloads first pack their argument into an RtdVariantCLR and
 * pass it to the overload that takes that type. Dispose disconnects and frees the native object
 * once and clears the pointer, after which the forwarding methods pass a null pointer to Module1.
 */
namespace RtdLibCLR {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using RtdLibCLR;

    public unsafe partial class RtdClientCLR : System.IDisposable {
        /// <summary>
        /// Raw pointer to the native client object this wrapper owns; it is released only through
        /// ReleaseClientFacet and is null from then on.
        /// </summary>
        private RtdClientFacet* myClientFacet;

        /// <summary>
        /// Disconnects and then frees the native object, in that order so the disconnect still runs
        /// against live memory. Reads the field into a local before the null check and clears it
        /// afterwards, so a second call sees null and does nothing.
        /// </summary>
        private void ReleaseClientFacet() {
            RtdClientFacet* c;
            RtdClientFacet* d = myClientFacet;
            if (d != null) {
                c = d;
                Module1.DisconnectClientFacet(c);
                Module1.delete(c, 16UL);
                // Clearing the pointer is what makes repeated Dispose calls harmless instead of
                // freeing the same object twice.
                myClientFacet = null;
            }
        }

        /// <summary>
        /// The bool return is marshaled as a single byte. The timeout in milliseconds goes
        /// unchanged to IsTopicSubscribed together with the pointer, and its answer is returned as
        /// is.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Connect(uint toutMs) {
            bool c = Module1.IsTopicSubscribed(myClientFacet, toutMs);
            // Keeps this object reachable until the native call has finished, so it cannot be
            // collected while that call still uses its pointer. Every forwarding method below ends
            // with the same call for the same reason.
            GC.KeepAlive(this);
            return c;
        }

        /// <summary>
        /// Computed on each read by calling IsClientReady; the wrapper caches nothing.
        /// </summary>
        public bool IsConnected { [return: MarshalAs(UnmanagedType.U1)] get {
                bool c;
                c = Module1.IsClientReady(myClientFacet);
                GC.KeepAlive(this);
                return c;
            } }

        /// <summary>
        /// Returns whatever int GetClientStatus yields, with no range check or translation; the
        /// next two methods work the same way with their own Module1 calls.
        /// </summary>
        public int GetClientVersion() {
            int c = Module1.GetClientStatus(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        public int GetServerVersionHigh() {
            int c = Module1.GetClientTopicCount(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        public int GetServerVersionLow() {
            int c = Module1.GetClientUpdateCount(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool CheckVersion() {
            bool c = Module1.IsClientConnected(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool CanRecv() {
            bool c = Module1.IsClientStopped(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        /// <summary>
        /// Turns the pointer returned by GetClientBuffer into an IntPtr. The wrapper keeps no copy
        /// and frees nothing, so the value is only meaningful while the native object exists.
        /// </summary>
        public IntPtr GetReadyToRecvWaitableHandle() {
            IntPtr c = new IntPtr(Module1.GetClientBuffer(myClientFacet));
            IntPtr d = c;
            GC.KeepAlive(this);
            return d;
        }

        /// <summary>
        /// The timeout goes to HasClientValue unchanged; the wrapper itself never waits, loops or
        /// retries.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitReadyToRecv(uint toutMs) {
            bool c = Module1.HasClientValue(myClientFacet, toutMs);
            GC.KeepAlive(this);
            return c;
        }

        /// <summary>
        /// Returns the 16-bit value from GetClientFlags as is.
        /// </summary>
        public ushort PeekRecvMsgID() {
            ushort c = Module1.GetClientFlags(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Skip() {
            bool c = Module1.IsClientDirty(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsDisconnectRq() {
            bool c = Module1.IsClientInitialized(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsHeartbeatRq() {
            bool c = Module1.IsClientClosed(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        /// <summary>
        /// The ID is handed to CanClientRead without checking; the bool reply is the only result
        /// the caller gets back.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendHeartbeat(uint heartbeatID) {
            bool c = Module1.CanClientRead(myClientFacet, heartbeatID);
            GC.KeepAlive(this);
            return c;
        }

        /// <summary>
        /// The handle is passed through unvalidated, so any uint, including zero, reaches
        /// IsClientIndexValid.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendRefreshOneRq(uint subsHandle) {
            bool c = Module1.IsClientIndexValid(myClientFacet, subsHandle);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendRefreshAllRq() {
            bool c = Module1.HasClientPendingWork(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendUnsubscribeRq(uint subsHandle) {
            bool c = Module1.HasClientCapacity(myClientFacet, subsHandle);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendUnsubscribeAllRq() {
            bool c = Module1.IsClientQueueEmpty(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsValue() {
            bool c = Module1.IsClientEnabled(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsStatus() {
            bool c = Module1.IsClientPaused(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsError() {
            bool c = Module1.ClientHasErrors(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSubscribeRq() {
            bool c = Module1.IsClientRetrying(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsRefreshRq() {
            bool c = Module1.IsClientSyncing(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsUnsubscribeRq() {
            bool c = Module1.IsClientFlushed(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsUnsubscribeAllRq() {
            bool c = Module1.IsClientReset(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool RecvUnsubscribeAllRq() {
            bool c = Module1.IsClientActive(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        /// <summary>
        /// Wraps the DateTime in an RtdVariantCLR and forwards it to the overload taking that type,
        /// so each typed overload below shares a single send path.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, DateTime value) {
            return SendValue(subsHandle, new RtdVariantCLR(value));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, string value) {
            return SendValue(subsHandle, new RtdVariantCLR(value));
        }

        /// <summary>
        /// The bool parameter, like the return value, is marshaled as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, [MarshalAs(UnmanagedType.U1)]bool value) {
            return SendValue(subsHandle, new RtdVariantCLR(value));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, double value) {
            return SendValue(subsHandle, new RtdVariantCLR(value));
        }

        /// <summary>
        /// Because long and int have separate overloads, a call such as SendValue(h, 5) binds to
        /// the int version and uses the int constructor of RtdVariantCLR rather than widening to
        /// long.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, long value) {
            return SendValue(subsHandle, new RtdVariantCLR(value));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendValue(uint subsHandle, int value) {
            return SendValue(subsHandle, new RtdVariantCLR(value));
        }

        /// <summary>
        /// The six flags go to ConfigureClientFacet in the same order; since all are bool, swapping
        /// two here would compile and silently set the wrong option.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SendMonitorRq([MarshalAs(UnmanagedType.U1)]bool topicListSnapshot, [MarshalAs(UnmanagedType.U1)]bool topicListUpdates, [MarshalAs(UnmanagedType.U1)]bool valueListSnapshot, [MarshalAs(UnmanagedType.U1)]bool valueListUpdates, [MarshalAs(UnmanagedType.U1)]bool clientListSnapshot, [MarshalAs(UnmanagedType.U1)]bool clientListUpdates) {
            bool c = Module1.ConfigureClientFacet(myClientFacet, topicListSnapshot, topicListUpdates, valueListSnapshot, valueListUpdates, clientListSnapshot, clientListUpdates);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ClearMonitorRq() {
            bool c = Module1.IsClientOpen(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsMonitorRp() {
            bool c = Module1.IsClientStarted(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsTopicInsert() {
            bool c = Module1.IsClientFinished(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsTopicRemove() {
            bool c = Module1.IsClientBusy(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsTopicValue() {
            bool c = Module1.IsClientAlive(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsClientConnect() {
            bool c = Module1.IsClientDone(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsClientDisconnect() {
            bool c = Module1.IsClientMuted(myClientFacet);
            GC.KeepAlive(this);
            return c;
        }

        /// <summary>
        /// Copies s into a newly allocated ANSI buffer on the unmanaged heap, hands that buffer to
        /// AssignString to fill the value at os, and then frees it. The buffer lives only for the
        /// AssignString call, so whatever os ends up holding must not point into it.
        /// </summary>
        private void MarshalString(string s, NativeLayouts.GfValue* os) {
            sbyte* p1 = (sbyte*)(Marshal.StringToHGlobalAnsi(s)).ToPointer();
            Module1.AssignString(os, p1);
            IntPtr p2 = new IntPtr((void*)p1);
            // Frees the buffer right after use; leaving this out would leak one allocation per
            // call.
            Marshal.FreeHGlobal(p2);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Native cleanup runs only when disposing is true; a call with false releases nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing) {
            if (disposing) {
                ReleaseClientFacet();
            }
        }

        /// <summary>
        /// Public entry point of the dispose pattern: releases the native object through
        /// Dispose(true) before telling the runtime that no finalizer needs to run for this
        /// instance.
        /// </summary>
        public unsafe void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
