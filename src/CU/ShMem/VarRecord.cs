using System;
using System.Collections.Generic;
using System.Text;

namespace CU.ShMem
{
    /// <summary>
    /// A proxy of the view <see cref="TVarRecordView"/>.
    /// The flat object is identical to an instance of <see cref="TVarArray"/>
    /// that will contain exactly two elements:
    ///     element 0 = object of type <see cref="TSortedStringArray"/> that contains element names.
    ///     element 1 = object of type <see cref="TVarArray"/> that contains element values.
    ///
    /// This design allows the use of the standard view <see cref="TVarRecordView"/> which
    /// is essentially a <see cref="TVarArrayView"/>.
    /// </summary>
    public class TVarRecord : TFlatObjectProxyT<TVarRecordView>, IStrLoadSave
    {
        private TSortedStringArray myNames;
        private TVarArray myValues;
        private VarArrayBuilder myRecordData;

        /// <summary>
        /// Creates an empty instance of <see cref="TVarRecord"/>.
        /// </summary>
        public TVarRecord()
            : base(null, false)
        {
            // Names sit at element 0 and values at element 1. TVarRecordView reads them back at
            // exactly these positions, so the order of the two appends below must not change.
            myNames = new TSortedStringArray();
            myValues = new TVarArray();

            myRecordData = new VarArrayBuilder();
            myRecordData.Append(myNames);
            myRecordData.Append(myValues);

            // Hand over underlying object to the base class:
            SetInner(myRecordData, true);
        }

        /// <summary>
        /// Gets the number of the values.
        /// </summary>
        public uint Count { get { return myValues.Count; } }

        /// <summary>
        /// Sets the value of the element with given name.
        /// If the name was not found, the new element will be added.
        /// </summary>
        /// <param name="name">Name of the value to set.</param>
        /// <param name="hValue">Value to set.
        /// Only a scalar, a string, a byte block or a binary tree supported.
        /// There must be an extra reference to memory to be held by the caller.</param>
        /// <returns>True iff the operation successful.</returns>
        public bool Set(TStringParam name, FlatHandle hValue)
        {
            // Names and values are parallel arrays. The value for a name is always stored at the
            // same index as the name in the sorted list.
            int i = myNames.IndexOf(name);
            if (i < 0)
            {
                // New value:
                i = myNames.Replace(name);
                // If this insert fails, the name has already been added. In that case the two
                // arrays no longer have the same count.
                return myValues.Insert((uint)i, hValue);
            }
            // Replace an existing element:
            return myValues.Replace((uint)i, hValue);
        }

        /// <summary>
        /// Sets the value of the element with given name.
        /// If the name was not found, the new element will be added.
        /// </summary>
        /// <param name="name">Name of the value to set.</param>
        /// <param name="ptr">Value to set.
        /// Only a scalar, a string, a byte block or a binary tree supported.
        /// There must be an extra reference to memory to be held by the caller.</param>
        /// <returns>True iff the operation successful.</returns>
        public bool Set(TStringParam name, FlatPtr ptr)
        {
            return Set(name, ptr.Handle);
        }

        /// <summary>
        /// Sets the value of the element with given name.
        /// If the name was not found, the new element will be added.
        /// </summary>
        /// <param name="name">Name of the value to set.</param>
        /// <param name="blk">Value to set.
        /// Only a scalar, a string, a byte block or a binary tree supported.
        /// There must be an extra reference to memory to be held by the caller.</param>
        /// <returns>True iff the operation successful.</returns>
        public bool Set(TStringParam name, IFlatObject blk)
        {
            return Set(name, blk.GetHandle(true));
        }

        /// <summary>
        /// Adds the name with no value (a null handle), or clears the value of an existing name.
        /// </summary>
        /// <param name="name">Name to set.</param>
        /// <returns>True iff the operation successful.</returns>
        public bool Set(TStringParam name)
        {
            return Set(name, FlatHandle.Null);
        }

        /// <summary>
        /// Removes a value, if exists.
        /// </summary>
        /// <param name="name">Name of the value to remove.</param>
        /// <returns>True iff the specified was found and removed.</returns>
        public bool Remove(TStringParam name)
        {
            int i = myNames.IndexOf(name);
            if (i < 0)
                return false;

            // Both arrays are shortened at the same index, so every later name stays paired with
            // its value.
            myNames.RemoveAt((uint)i);
            myValues.Remove((uint)i);
            return true;
        }

        /// <summary>
        /// Removes all values.
        /// </summary>
        public void RemoveAll()
        {
            // Both lists are cleared together, keeping their counts equal. Count reports the
            // length of the value list.
            myNames.RemoveAll();
            myValues.RemoveAll();
        }

        /// <summary>
        /// Checks if a value with the specified name exists.
        /// </summary>
        /// <param name="name">Name of value to check.</param>
        /// <returns>True iff value with the specified exists.</returns>
        public bool Contains(TStringParam name)
        {
            return myNames.Contains(name);
        }

        /// <summary>
        /// Checks if this record contains any element whose name
        /// is present in any of the specified list of names.
        /// </summary>
        /// <param name="sList">List to check.</param>
        /// <returns>True iff there is at least one name present in both: the
        /// list and the list of names of this record.</returns>
        public bool ContainsAny(TSortedStringArrayView sList)
        {
            return myNames.ContainsAny(sList);
        }

        /// <summary>
        /// Checks if this record contains any element whose name
        /// is present in any of the specified list of names.
        /// </summary>
        /// <param name="sList">List to check.</param>
        /// <returns>True iff there is at least one name present in both: the
        /// list and the list of names of this record.</returns>
        public bool ContainsAny(TStringArrayView sList)
        {
            return myNames.ContainsAny(sList);
        }

        /// <summary>
        /// Checks if this record contains any element whose name
        /// is present in any of the specified list of names.
        /// </summary>
        /// <param name="sList">List to check.</param>
        /// <returns>True iff there is at least one name present in both: the
        /// list and the list of names of this record.</returns>
        public bool ContainsAny(IEnumerable<string> sList)
        {
            return myNames.ContainsAny(sList);
        }

        /// <summary>
        /// Checks if this record contains all elements whose name
        /// is present in any of the specified list of names.
        /// </summary>
        /// <param name="sList">List to check.</param>
        /// <returns>True iff all names present in the specified list are present in this record.</returns>
        public bool ContainsAll(TSortedStringArrayView sList)
        {
            return myNames.ContainsAll(sList);
        }

        /// <summary>
        /// Checks if this record contains all elements whose name
        /// is present in any of the specified list of names.
        /// </summary>
        /// <param name="sList">List to check.</param>
        /// <returns>True iff all names present in the specified list are present in this record.</returns>
        public bool ContainsAll(TStringArrayView sList)
        {
            return myNames.ContainsAll(sList);
        }

        /// <summary>
        /// Checks if this record contains all elements whose name
        /// is present in any of the specified list of names.
        /// </summary>
        /// <param name="sList">List to check.</param>
        /// <returns>True iff all names present in the specified list are present in this record.</returns>
        public bool ContainsAll(IEnumerable<string> sList)
        {
            return myNames.ContainsAll(sList);
        }

        /// <summary>
        /// Appends all elements of other instance to this one.
        /// </summary>
        /// <param name="other">Another instance of <see cref="TVarRecord"/> to be merged into this record.</param>
        /// <returns>True iff the operation successful.</returns>
        public bool Merge(TVarRecord other)
        {
            // Each name from the other record goes through Set. A name already present here gets
            // the other record's value, and a new name is inserted at its sorted position. The
            // loop stops at the first failure, and entries merged before that point remain.
            for (uint i = 0; i < other.Count; i += 1)
            {
                TStringView name = other.Names.GetStringViewAt(i);
                FlatHandle hValue = other.Values.GetHandleAt(i);
                // Set requires the caller to hold an extra reference. The value stays referenced
                // by the other record as well, so the reference count is raised only after a
                // successful Set.
                if (!Set(name, other.Values.GetHandleAt(i)))
                {
                    return false;
                }

                // Both the record and this record increment the reference count:
                hValue.AddRef();
            }

            return true;
        }

        /// <summary>
        /// Sleects values for given names from this record.
        /// </summary>
        /// <param name="names">Names of the values to select</param>
        /// <param name="selectedValues">Selected values.
        /// The next element will be set to <see cref="DORVEVO.ShMem.FlatHandle.Null"/>
        /// if the specific name was not found in this record.</param>
        /// <returns>True iff the operation successful.</returns>
        public bool Select(TStringArrayView names, TVarArray selectedValues)
        {
            // Position i in selectedValues always matches position i in names, whether or not the
            // name is found here.
            for (uint i = 0; i < names.Count; i += 1)
            {
                TStringView name = names.GetStringViewAt(i);
                int k = myNames.IndexOf(name);
                // A missing name produces FlatHandle.Null in its slot, so the caller can tell
                // found from missing by position.
                FlatHandle hValue = (k >= 0) ? myValues.GetAt((uint)k) : FlatHandle.Null;

                // Both the record and the selection list will increment the reference count:
                hValue.AddRef();

                // A failure here stops the loop. Slots already filled keep their values.
                if (!selectedValues.Replace(i, hValue))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the sorted string array of element names.
        /// </summary>
        public TSortedStringArrayView Names { get { return myNames.GetView(); } }

        /// <summary>
        /// Gets the vararry array of element values.
        /// </summary>
        public TVarArrayView Values { get { return myValues.GetView(); } }

        /// <summary>
        /// Gets the string representation of this object similar to that of dictionary.
        /// </summary>
        /// <returns>String representaion.</returns>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.Append('{');
            for (uint i = 0; i < myNames.Count; i += 1)
            {
                // Produces text such as "{NBool=False;NInt=2;}". The names come out in sorted
                // order, not in the order they were set.
                b.Append(string.Format("{0}={1};", myNames.GetViewAt(i), myValues.GetVarViewAt(i)));
            }
            b.Append('}');
            return b.ToString();
        }

        #region IStrLoadSave
        /// <summary>
        /// Saves this object using current human-readable format.
        /// </summary>
        /// <param name="wr">Output.</param>
        public void Save(StrWriter wr)
        {
            // Writes the flat root array, i.e. the two-element array of names and values.
            GetVarView().Save(wr);
        }

        /// <summary>
        /// Parses human-readable data.
        /// </summary>
        /// <param name="rd">Input.</param>
        /// <returns>True iff the data successfully parsed.</returns>
        public bool Load(StrReader rd)
        {
            return false;
        }
        #endregion //IStrLoadSave
    }

    /// <summary>
    /// A view for a varying flat record.
    /// Is essentially a wrapper of the root object <see cref="TVarArrayView"/>
    /// that must contain exactly two elements:
    /// [0] - <see cref="TSortedStringArrayView"/>.
    /// [1] - <see cref="TVarArrayView"/>.
    /// </summary>
    public struct TVarRecordView
    {
        /// <summary>
        /// Memory.
        /// </summary>
        private TVarArrayView myRecordData;

        /// <summary>
        /// Creates a view by handle.
        /// </summary>
        /// <param name="h">Handle of the record data.</param>
        public TVarRecordView(FlatHandle h)
        {
            // The handle must refer to a two-element array shaped like the one TVarRecord builds:
            // names first, values second.
            myRecordData = new TVarArrayView(h);
        }

        /// <summary>
        /// Creates a view by handle.
        /// </summary>
        /// <param name="ptr">Pointer to the record data.</param>
        public TVarRecordView(FlatPtr ptr)
        {
            myRecordData = new TVarArrayView(ptr);
        }

        /// <summary>
        /// Gets the underlying flat pointer.
        /// </summary>
        public FlatPtr FlatPtr { get { return myRecordData.FlatPtr; } }

        /// <summary>
        /// Gets the underlying handle.
        /// </summary>
        public FlatHandle FlatHandle { get { return myRecordData.FlatHandle; } }

        /// <summary>
        /// Checks if reference to memory is null.
        /// </summary>
        public bool IsNull { get { return myRecordData.IsNull; } }

        /// <summary>
        /// Checks if the reference not null.
        /// </summary>
        public bool NotNull { get { return myRecordData.NotNull; } }

        /// <summary>
        /// Gets the number of the items.
        /// </summary>
        public uint Count { get { return Names.Count; } } 

        /// <summary>
        /// Gets a view of names (element 0 of the root object).
        /// </summary>
        public TSortedStringArrayView Names { get { return new TSortedStringArrayView(getNamesHandle()); } }

        /// <summary>
        /// Gets a view of values (element 1 of the root object).
        /// </summary>
        public TVarArrayView Values { get { return new TVarArrayView(getValuesHandle()); } }

        /// <summary>
        /// Gets a view of the specified element name.
        /// </summary>
        /// <param name="index">Index of element whose name to return.
        /// Must be less than <see cref="Count"/></param>
        /// <returns>View of the specified element name.</returns>
        public TStringView GetNameAt(uint index) { return Names.GetStringViewAt(index); }

        /// <summary>
        /// Returns the value handle at the given index. The index must be less than Count.
        /// </summary>
        public FlatHandle GetValueHandleAt(uint index) { return Values.GetHandleAt(index); }

        /// <summary>
        /// Gets a view of the specified element value.
        /// </summary>
        /// <param name="index">Index of element whose value to return.
        /// Must be less than <see cref="Count"/></param>
        /// <returns>View of the specified element value.</returns>
        public TVarView GetValueAt(uint index) { return Values.GetVarViewAt(index); }

        /// <summary>
        /// Gets a view of the specified element value.
        /// </summary>
        /// <param name="name">Name of the element whose value to return.</param>
        /// <returns>View of the specified element value if the element was found,
        /// or a null object otherwise.</returns>
        public FlatHandle GetValueHandle(TStringParam name)
        {
            // IndexOfName returns -1 for a missing name, and that result is turned into
            // FlatHandle.Null here.
            int i = IndexOfName(name);
            if (i < 0)
                return FlatHandle.Null;

            return GetValueHandleAt((uint)i);
        }

        /// <summary>
        /// Gets a view of the specified element value.
        /// </summary>
        /// <param name="name">Name of the element whose value to return.</param>
        /// <returns>View of the specified element value if the element was found,
        /// or a null object otherwise.</returns>
        public TVarView GetValue(TStringParam name)
        {
            return TVarView.FromHandle(GetValueHandle(name));
        }

        /// <summary>
        /// Gets a view of the specified element value.
        /// </summary>
        /// <param name="name">Name of the element whose value to return.</param>
        /// <param name="value">Value of the specified element if found.</param>
        /// <returns>True iff the value was found.</returns>
        public bool TryGetValue(TStringParam name, out TVarView value)
        {
            // A missing name gives index -1, which tryGetValueAt turns into a null view and false.
            return tryGetValueAt(IndexOfName(name), out value);
        }

        /// <summary>
        /// Gets the index of the name inside the list of names,
        /// or returns -1 if the name was not found.
        /// </summary>
        /// <param name="s">Name to look for.</param>
        /// <returns>Zero based index of the name, if found, or -1 if not found.</returns>
        public int IndexOfName(TStringParam s)
        {
            return Names.IndexOf(s);
        }

        /// <summary>
        /// Checks if the name exist in the list of arguments.
        /// </summary>
        /// <param name="s">Name to look for.</param>
        /// <returns>True iff the name was found.</returns>
        public bool ContainsName(TStringParam s)
        {
            return Names.Contains(s);
        }

        /// <summary>
        /// Gets the string representation of this object similar to that of dictionary.
        /// </summary>
        /// <returns>String representaion.</returns>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            b.Append('{');
            for (uint i = 0; i < Count; i += 1)
            {
                b.Append(string.Format("{0}={1};", GetNameAt(i), GetValueAt(i)));
            }
            b.Append('}');
            return b.ToString();
        }

        #region Private helper functions
        /// <summary>
        /// Looks for the value recod at index.
        /// </summary>
        /// <param name="index">Index of the value record.</param>
        /// <param name="value">View of the value data if found or
        /// a null view otherwise</param>
        /// <returns>True iff successfull.</returns>
        private bool tryGetValueAt(int index, out TVarView value)
        {
            TVarArrayView vals = Values;
            // Rejects both -1 from a failed lookup and any index past the end of the values, so
            // the caller never indexes outside the array.
            if (index < 0 || index >= vals.Count)
            {
                value = TVarView.Null;
                return false;
            }

            value = vals.GetVarViewAt((uint)index);
            return true;

        }

        /// <summary>
        /// Checks if an element exists and returns its handle.
        /// </summary>
        /// <param name="index">Index of element.</param>
        /// <returns>Handle of an element is index is less than the number
        /// of elements, or <see cref="FlatHandle.Null"/> if index is too large.</returns>
        private FlatHandle safeGetHandleAt(uint index)
        {
            // If the root array has fewer than two elements, Names and Values return views over
            // FlatHandle.Null rather than indexing out of range.
            return (myRecordData.Count > index) ? myRecordData.GetHandleAt(index) : FlatHandle.Null;
        }

        /// <summary>
        /// Gets the array of names.
        /// </summary>
        /// <returns>Handle of the array of names.</returns>
        private FlatHandle getNamesHandle()
        {
            return safeGetHandleAt(0);
        }

        /// <summary>
        /// Gets the array of values.
        /// </summary>
        /// <returns>Handle of the array of values.</returns>
        private FlatHandle getValuesHandle()
        {
            return safeGetHandleAt(1);
        }
        #endregion //Private helper functions
    }

    /// <summary>
    /// Self-test. It builds a record from four scalar and string values and checks that each one
    /// reads back by name with its original content.
    /// </summary>
    public struct TVarRecordUnitTest
    {
        /// <summary>
        /// Checks that a DateTime survives being reinterpreted as 64 bits and being stored as a
        /// flat scalar. A DateTime fits in a long, so copying it through lTemp preserves all of its
        /// bits.
        /// </summary>
        private static unsafe bool testDateTimeScalar()
        {
            DateTime dtSource = DateTime.UtcNow;
            long lTemp = *(long*)&dtSource;
            DateTime dtCopy = *(DateTime*)&lTemp;
                bool b1 = dtSource == dtCopy;

            // The scalar is read back two ways, as a typed scalar and as a variant, and both must
            // equal the source.
            FlatHandle hDt = FlatHandle.AllocScalar(dtSource);
            var view = new TScalarView<DateTime>(hDt);
            var view2 = TVarView.FromHandle(hDt);
            DateTime dtPack = view.Value;
            DateTime dtVar = view2.GetScalar<DateTime>(default(DateTime));
            bool b2 = dtPack == dtSource;
            bool b3 = dtVar == dtSource;
            // Releases the only reference taken by AllocScalar.
            FlatBlock.Release(hDt);

            return b1 && b2 && b3;
        }

        public static bool Execute()
        {
            testDateTimeScalar();
            // Create data:
            const int iInt = 2;
            const string sString = "xyz";
            DateTime dtValue = DateTime.UtcNow;
            const bool bBool = false;
            const string skInt = "NInt";
            const string skString = "NString";
            const string skDateTime = "NDateTime";
            const string skBool = "NBool";

            FlatHandle hInt = FlatHandle.AllocScalar(iInt);
            FlatHandle hString = FlatHandle.AllocString(sString);
            FlatHandle hDateTime = FlatHandle.AllocScalar(dtValue);
            FlatHandle hBool = FlatHandle.AllocScalar(bBool);

            // Load data into record:
            TVarRecord rvSource = new TVarRecord();
            // The names are set in this order, but the record stores them sorted by name.
            rvSource.Set(skInt, hInt);
            rvSource.Set(skString, hString);
            rvSource.Set(skDateTime, hDateTime);
            rvSource.Set(skBool, hBool);

            // Get access views:
            TSortedStringArrayView ssNames = rvSource.Names;

            int iIndexInt = ssNames.IndexOf(skInt);
            int iIndexStr = ssNames.IndexOf(skString);
            int iIndexDt = ssNames.IndexOf(skDateTime);
            int iIndexBool = ssNames.IndexOf(skBool);
            
            TVarArrayView varValues = rvSource.Values;
            TVarView varInt = varValues.GetVarViewAt(0);
            TVarView varStr = varValues.GetVarViewAt(1);
            TVarView varDt = varValues.GetVarViewAt(2);
            TVarView varBool = varValues.GetVarViewAt(3);

            // These lookups go by name, so they do not depend on where each name lands in the
            // sorted order.
            TVarRecordView recSource = rvSource.GetView();
            TVarView varInt2 = recSource.GetValue(skInt);
            TVarView varStr2 = recSource.GetValue(skString);
            TVarView varDt2 = recSource.GetValue(skDateTime);
            TVarView varBool2 = recSource.GetValue(skBool);
            bool bCheck = varInt2.GetScalar<int>(0) == iInt;
            bool bCheckStr = varStr2.GetString() == sString;
            // DateTime equality compares ticks. The stored value round-trips only if all 64 bits
            // are kept.
            bool bCheckDt = varDt2.GetScalar<DateTime>(default(DateTime)) == dtValue;
            bool bCheckBool = varBool2.GetScalar<bool>(false) == bBool;
            return bCheck && bCheckStr && bCheckDt && bCheckBool;
        }
    }

    /// <summary>
    /// Holds any variant payload in a single 64-bit field. It can be a long, the bit pattern of a
    /// double, a flat pointer, or another unmanaged value of at most eight bytes.
    /// </summary>
    internal struct TVarUnion
    {
        public long AsLong;

        public TVarUnion(long value)
        {
            AsLong = value;
        }

        public unsafe TVarUnion(double value)
        {
            // Copies the bits of the double, not its numeric value. For example, 1.0 is not stored
            // as the long 1.
            AsLong = *(long*)&value;
        }

        public TVarUnion(FlatPtr ptr)
        {
            AsLong = ptr.LongPtr;
        }

        public double AsDouble
        {
            get { return GetUnmanaged<double>(); }
            set { SetUnmanaged(value); }
        }

        public FlatPtr AsPtr
        {
            get { return GetUnmanaged<FlatPtr>(); }
            set { SetUnmanaged(value); }
        }

        /// <summary>
        /// T must be no larger than eight bytes. The read takes its bits from a local copy of
        /// AsLong.
        /// </summary>
        public unsafe T GetUnmanaged<T>() where T : unmanaged
        {
            long lTemp = AsLong;
            return *(T*)&lTemp;
        }

        public unsafe void SetUnmanaged<T>(T value) where T : unmanaged
        {
            // Starting from zero means a type narrower than eight bytes leaves the remaining bytes
            // zero. For example, a bool true stored this way gives AsLong == 1 on a little-endian
            // machine.
            long lTemp = 0;
            *(T*)&lTemp = value;
            AsLong = lTemp;
        }

        public void Set(IFlatObject flatObject)
        {
            // Stores only the object's current pointer bits. No reference is taken here.
            AsLong = flatObject.PeekPtr().LongPtr;
        }

        public void Set(string s)
        {
            // Allocates a new flat string and keeps only its pointer bits in AsLong.
            AsLong = FlatPtr.AllocString(s).LongPtr;
        }
    }
}
