/*
 * Shortens long strings by storing them in a per-thread TIndexedStringArray and returning an
 * encoded FlatHandle string that points at the stored copy. Decode reads the handle back through a
 * TStringView and returns any string that does not decode unchanged. The array is created on the
 * first insert and disposed by Clear, and the next insert after that starts a new one.
 */
using System;
using CU.Core;

namespace CU.ShMem {
    public class TRemoteString {
        private const int MinEncodeLength = 250;
        private TIndexedStringArray myData;
        [ThreadStatic]
        private static TRemoteString ourInstance;
        public static string Encode(string s) {
            // Strings shorter than 250 characters, or already encoded, pass through unchanged;
            // encoding the same long string twice reuses its stored ID.
            return (s.Length >= MinEncodeLength && !IsEncoded(s))
                ? FlatHandle.StrEncode(Instance.GetFlatHandle(s))
                : s;
        }
        public static String Decode(string sEncoded) {
            if (!FlatHandle.StrDecode(sEncoded, out FlatHandle fh)) {
                return sEncoded;
            }
            TStringView view = new TStringView(fh);
            return view.GetString();
        }
        public static bool IsEncoded(string s) => FlatHandle.IsStrEncoded(s);
        public static void Clear() => Instance.RemoveAll();
        public static int Count => Instance.GetCount();
        public static TStringView StringViewAt(Int32 index) => Instance.GetStringViewAt(index);
        public static String/*?*/ StringAt(Int32 index) => StringViewAt(index).GetString();
        private string GetString(int id) => myData?.GetStringAt((uint)id);
        private int GetID(string s) {
            initData();
            int id = myData.IndexOf(s);
            // A new string's ID is the count before appending, so with three stored strings it
            // gets ID 3.
            if (id < 0) {
                id = (int)myData.Count;
                myData.Append(s);
            }
            return id;
        }

        private FlatHandle GetFlatHandle(int id) => (myData != null) ? myData.GetStringViewAt((uint)id).FlatHandle : FlatHandle.Null;
        private FlatHandle GetFlatHandle(string s) => GetFlatHandle(GetID(s));

        private void RemoveAll() {
            if (myData == null) {
                return;
            }
            myData.RemoveAll();
            myData.Dispose();
            myData = null;
        }
        private Int32 GetCount() => (myData != null) ? (Int32)myData.Count : 0;
        private void initData() {
            if (myData == null) {
                myData = new TIndexedStringArray(0);
            }
        }
        /// <summary>
        /// Out-of-range indexes, and any index before the array exists, give TStringView.Null.
        /// </summary>
        private TStringView GetStringViewAt(Int32 index) => (myData == null || index < 0 || index >= (Int32)myData.Count) ? TStringView.Null : myData.GetStringViewAt((uint)index);
        private static TRemoteString getInstance() {
            if (ourInstance == null) {
                ourInstance = new TRemoteString();
            }
            return ourInstance;
        }
        public static TRemoteString Instance => getInstance();
    }
    internal class TStringDataTable {
    }
}
