/*
 * Keeps one text value in a named shared memory block opened through MemFileByName. The block is
 * laid out as a capacity int at byte 0, a change counter int at byte 4, and at byte 8 a byte
 * length followed by that many UTF-8 bytes. Init opens or creates the block: the creator writes
 * the header and the initial text from the callback, while a process that opens an existing block
 * adopts the capacity stored there. SetText bumps the counter before rewriting the text, so
 * readers can detect changes by comparing counts. Callers must hold their own lock around every
 * call.
 */
using System;
using CU.Core.Mem;
using System.Text;

namespace CU.Core {
    // NOTE: synchronization is not done here
    internal class MemFile : IDisposable {
        public MemFile(string name, int capacity, Func<string> cbGetText) {
            Init(name, capacity, cbGetText);
        }

        public virtual void Dispose() {
            Deinit();
        }

        public bool Init(string name, int capacity, Func<string> cbGetText) {
            // Deinit comes first, so calling Init again releases any previously opened block
            // before opening a new one.
            Deinit();

            myInner = MemFileByName.OpenOrCreate(name, (uint)capacity);
            if(!IsValid) {
                return false;
            }

            // Only the creator initialises the header; an opener must not overwrite the capacity,
            // counter and text already stored by another process.
            if(WasCreated) {
                var text = cbGetText();
                if(text == null) {
                    text = string.Empty;
                }
                writeCapacity(capacity);
                writeChangeCount(0);
                writeText(text);
            }
            else {
                var rdCapacity = readCapacity();
                // The stored capacity wins over the requested one. If another process created the
                // block with 4096 bytes and this call asked for 1024, the block is reopened at
                // 4096 so reads match the real layout; a failed reopen leaves this object invalid.
                if(rdCapacity != myInner.Capacity) {
                    if(!myInner.Reopen((uint)rdCapacity)) {
                        Deinit();
                        return false;
                    }
                }
            }

            return true;
        }

        public void Deinit() {
            if(myInner != null) {
                myInner?.Dispose();
                myInner = null;
            }
        }

        public bool IsValid {
            get {
                return myInner != null;
            }
        }

        public bool WasCreated {
            get {
                return IsValid ? myInner.WasCreated : false;
            }
        }

        public bool SetText(string text) {
            if(!IsValid) {
                return false;
            }

            // The counter is incremented even if the text is unchanged, so each SetText call
            // counts as one change.
            var changeCount = readChangeCount() + 1;
            writeChangeCount(changeCount);
            writeText(text);

            return true;
        }

        public string GetText() {
            if(!IsValid) {
                return null;
            }

            return readText();
        }

        public int GetChangeCount() {
            return readChangeCount();
        }

        int readCapacity() {
            return readIntAt(0);
        }

        void writeCapacity(int value) {
            writeIntAt(0, value);
        }

        int readChangeCount() {
            return readIntAt(4);
        }

        void writeChangeCount(int value) {
            writeIntAt(4, value);
        }

        string readText() {
            return readStringAt(8);
        }

        void writeText(string value) {
            // Twelve bytes are reserved for the capacity, counter and length fields, so a capacity
            // of 1024 leaves 1012 bytes for encoded text; UTF8.GetBytes throws if the text needs
            // more.
            var wrCapacity = readCapacity() - 12;
            writeStringAt(8, value, wrCapacity);
        }

        unsafe int readIntAt(int offset) {
            var p = this.myInner.IntPtr;
            byte* address = (byte*)p + offset;
            int* int_address = (int*)address;

            int result = *int_address;

            return result;
        }

        unsafe void writeIntAt(int offset, int value) {
            var p = this.myInner.IntPtr;
            byte* address = (byte*)p + offset;
            int* int_address = (int*)address;

            *int_address = value;
        }

        unsafe string readStringAt(int offset) {
            var p = this.myInner.IntPtr;
            byte* address = (byte*)p + offset;
            int* int_address = (int*)address;

            // The int just before the text holds its length in bytes, not characters, so
            // multi-byte UTF-8 characters decode correctly.
            int len = *int_address;
            address = address + 4;

            string result = System.Text.Encoding.UTF8.GetString(address, len);

            return result;
        }

        unsafe void writeStringAt(int offset, string value, int wrCapacity) {
            var p = this.myInner.IntPtr;
            // fixed pins the string so its characters can be read through a pointer while
            // encoding. The length is written after the bytes because only GetBytes reports how
            // many it produced.
            fixed(char *v = value) {
                byte* address = (byte*)p + offset;
                int* int_address = (int*)address;
                byte* address2 = address + 4;
                int len = Encoding.UTF8.GetBytes(v, value.Length, address2, wrCapacity);

                *int_address = len;
            }
        }

        MemFileByName myInner;
    }
}
