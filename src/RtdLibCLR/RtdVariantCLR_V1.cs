/*
 * Wraps one natively allocated SfVariant per instance, reached through myInnerVariant, and reads
 * and writes it in place through pointer casts and Module1 calls. Every constructor calls
 * initInnerVariant first and then fills the variant from its argument. The numeric and bool
 * setters call Module1.csd and rewrite typeID only when the tag changes, then store the payload at
 * offset zero. The AsX getters read that offset without checking the tag, so callers test the IsX
 * methods first. Both dispose paths end in deinitInnerVariant, which frees the variant once and
 * nulls the pointer.
 */
using System;

using std;

using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using IVariantCLR = RtdLibInterfaces.IVariantCLR;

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
    public partial class RtdVariantCLR_V1 : IDisposable
    {
        // This class wraps a native RTD variant
        // and provides a subset of RTD types
        // for usage in the managed part, i.e. .NET code.

        unsafe SfVariant* myInnerVariant = null;

        /// <summary>
        /// Both dispose paths do the same work: the native variant is this class's only resource,
        /// so it is freed whether or not disposing is true.
        /// </summary>
        private void DisposeManaged()
        {
            deinitInnerVariant();
        }

        private void DisposeUnmanaged()
        {
            deinitInnerVariant();
        }

        /// <summary>
        /// Calls Module1.csd and then Module1.delete on the variant and nulls the field, so a
        /// second Dispose finds null and frees nothing more.
        /// </summary>
        void deinitInnerVariant()
        {
            unsafe
            {
                if (myInnerVariant != null)
                {
                    SfVariant* ptrv = myInnerVariant;
                    Module1.csd(ptrv);
                    Module1.delete(ptrv, 16);
                    myInnerVariant = null;
                }
            }
        }

        /// <summary>
        /// Unlike RtdClientCLR, the path with disposing false still frees the native variant.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
        {
            if (disposing)
            {
                this.DisposeManaged();
            }
            else
            {
                this.DisposeUnmanaged();
            }
        }
        /// <summary>
        /// SuppressFinalize follows the release, so the object is not finalized after its variant
        /// has been freed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        // Constructor with parameters.
        public RtdVariantCLR_V1(DateTime value)
        { // Set the value of RTD topic.
            // initInnerVariant must come before any setter, because the setters dereference
            // myInnerVariant without a null check.
            initInnerVariant();
            SetTime(value);
        }
        public RtdVariantCLR_V1(string value)
        { // Set the value of RTD topic.
            initInnerVariant();
            SetWString(value);
        }
        public RtdVariantCLR_V1([MarshalAs(UnmanagedType.U1)] bool value)
        { // Set the value of RTD topic.
            initInnerVariant();
            SetBool(value);
        }
        public RtdVariantCLR_V1(double value)
        { // Set the value of RTD topic.
            initInnerVariant();
            SetDouble(value);
        }
        public RtdVariantCLR_V1(long value)
        { // Set the value of RTD topic.
            initInnerVariant();
            SetLong(value);
        }
        public RtdVariantCLR_V1(int value)
        { // Set the value of RTD topic.
            initInnerVariant();
            SetInteger(value);
        }
        // Constructor with the native object.
        unsafe public RtdVariantCLR_V1(SfVariant* rtdVariant)
        {
            initInnerVariant();
            // myInnerVariant is passed first and rtdVariant second. SetSfVariant uses the same
            // order, and GetRtdVariant passes its two pointers the other way round.
            Module1.csc(myInnerVariant, rtdVariant);
            GC.KeepAlive(this);
        }
        public RtdVariantCLR_V1(RtdVariantCLR_V1 other)
        {
            initInnerVariant();
            SetRtdVariantCLR_V1(other);
        }
        // Default constructor.
        public RtdVariantCLR_V1()
        {
            initInnerVariant();
            Clear();
        }
        /// <summary>
        /// Keeps the allocation: only Module1.csd runs on it, and unlike deinitInnerVariant,
        /// myInnerVariant still points to the same memory afterwards.
        /// </summary>
        public virtual void Clear()
        {
            unsafe
            {
                Module1.csd(myInnerVariant);
                GC.KeepAlive(this);
            }
        }
        unsafe public void SetSfVariant(SfVariant* rtdVariant)
        {
            Module1.csc(myInnerVariant, rtdVariant);
            GC.KeepAlive(this);
        }
        unsafe public void SetRtdVariantCLR_V1(RtdVariantCLR_V1 other)
        {
            // A disposed other has a null pointer; in that case this variant gets the same
            // Module1.csd call as Clear instead of a copy. A null other throws
            // NullReferenceException when its field is read.
            SfVariant* rhs = other.myInnerVariant;
            SfVariant* lhs = myInnerVariant;
            if (rhs != null)
            {
                Module1.csc(lhs, rhs);
            }
            else
            {
                Module1.csd(lhs);
            }
            GC.KeepAlive(this);
        }

        // Sets the value of RTD topic.
        public virtual unsafe void SetInteger(int value)
        {
            SfVariant* rhs = this.myInnerVariant;
            // Module1.csd and the tag write run only on a type change. For example, a variant
            // holding RV_WString gets csd and the RV_Integer tag, then the 4-byte value at offset
            // zero; a second SetInteger only overwrites those 4 bytes.
            if (rhs->typeID != (sbyte)ERtdTypeID.RV_Integer)
            {
                Module1.csd(rhs);
                rhs->typeID = (sbyte)ERtdTypeID.RV_Integer;
            }
            *(int*)rhs = value;
            GC.KeepAlive(this);
        }
        public virtual unsafe void SetLong(long value)
        {
            // Same pattern, writing 8 bytes at offset zero.
            SfVariant* rhs = this.myInnerVariant;
            if (rhs->typeID != (sbyte)ERtdTypeID.RV_Long)
            {
                Module1.csd(rhs);
                rhs->typeID = (sbyte)ERtdTypeID.RV_Long;
            }
            *(long*)rhs = value;
            GC.KeepAlive(this);
        }
        public virtual unsafe void SetDouble(double value)
        {
             // Same pattern with an 8-byte double; the bits are stored as is, NaN included.
             SfVariant* rhs = this.myInnerVariant;
            if (rhs->typeID != (sbyte)ERtdTypeID.RV_Double)
            {
                Module1.csd(rhs);
                rhs->typeID = (sbyte)ERtdTypeID.RV_Double;
            }
            *(double*)rhs = value;
            GC.KeepAlive(this);
        }
        public virtual unsafe void SetBool([MarshalAs(UnmanagedType.U1)] bool value)
        {
             // Writes a single byte, leaving the rest of the payload as it was.
             SfVariant* rhs = this.myInnerVariant;
            if (rhs->typeID != (sbyte)ERtdTypeID.RV_Boolean)
            {
                Module1.csd(rhs);
                rhs->typeID = (sbyte)ERtdTypeID.RV_Boolean;
            }
            *(bool*)rhs = value;
            GC.KeepAlive(this);
        }
        public virtual unsafe void SetAString(string value)
        {
            // The ANSI copy is temporary and freed after Module1.crq returns. Unlike the numeric
            // setters, this method does not write typeID itself.
            IntPtr stringPointer = Marshal.StringToHGlobalAnsi(value);
            sbyte* source = (sbyte*)stringPointer.ToPointer();
            Module1.crq(this.myInnerVariant, source);
            Marshal.FreeHGlobal(stringPointer);
            GC.KeepAlive(this);
        }
        public virtual unsafe void SetWString(string value)
        {
            // Same as SetAString, but a UTF-16 copy is passed to Module1.crs.
            IntPtr stringPointer = Marshal.StringToHGlobalUni(value);
            char* source = (char*)stringPointer.ToPointer();
            Module1.crs(this.myInnerVariant, source); // Rewrite
            Marshal.FreeHGlobal(stringPointer);
            GC.KeepAlive(this);
        }

        // Determines, what type of RTD topic value is. 
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsUndefined()
        {
            // typeID is a signed byte, so each enum value is cast to sbyte before comparing. The
            // other Is... members differ only in the tag checked.
            bool tmp = (this.myInnerVariant->typeID == (sbyte)ERtdTypeID.RV_Empty) ? true : false;
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsInteger()
        {
            bool tmp = (this.myInnerVariant->typeID == (sbyte)ERtdTypeID.RV_Integer) ? true : false;
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsLong()
        {
            bool tmp = (this.myInnerVariant->typeID == (sbyte)ERtdTypeID.RV_Long) ? true : false;
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsDouble()
        {
            bool tmp = (this.myInnerVariant->typeID == (sbyte)ERtdTypeID.RV_Double) ? true : false;
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsBool()
        {
            bool tmp = (this.myInnerVariant->typeID == (sbyte)ERtdTypeID.RV_Boolean) ? true : false;
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsAString()
        {
            bool tmp = (this.myInnerVariant->typeID == (sbyte)ERtdTypeID.RV_AString) ? true : false;
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsWString()
        {
            bool tmp = (this.myInnerVariant->typeID == (sbyte)ERtdTypeID.RV_WString) ? true : false;
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsDate()
        {
            bool tmp = (this.myInnerVariant->typeID == (sbyte)ERtdTypeID.RV_Date) ? true : false;
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsTime()
        {
            bool tmp = (this.myInnerVariant->typeID == (sbyte)ERtdTypeID.RV_Time) ? true : false;
            GC.KeepAlive(this);
            return tmp;
        }

        /// <summary>
        /// If this wrapper has been disposed, rtdVariant gets the Module1.csd call that Clear uses
        /// instead of a copy.
        /// </summary>
        unsafe public void GetRtdVariant(SfVariant* rtdVariant)
        {
            SfVariant* lhs = myInnerVariant;
            if (lhs == null)
            {
                Module1.csd(rtdVariant);
            }
            else
            {
                Module1.csc(rtdVariant, lhs);
            }
            GC.KeepAlive(this);
        }

        // Gets the typed RTD topic value.
        public virtual unsafe int AsInteger()
        {
            // Reads the first four bytes whatever the tag: after SetDouble(1.5), this returns part
            // of that double's bit pattern, not 1.
            int tmp = *(int*)myInnerVariant;
            GC.KeepAlive(this);
            return tmp;
        }
        public virtual unsafe long AsLong()
        {
            // After SetInteger(7) only the low four bytes were written. The upper four keep
            // whatever the payload held before, so AsLong need not return 7.
            long tmp = *(long*)myInnerVariant;
            GC.KeepAlive(this);
            return tmp;
        }
        public virtual unsafe double AsDouble()
        {
            double tmp = *(double*)myInnerVariant;
            GC.KeepAlive(this);
            return tmp;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool AsBool()
        {
            // Reads one byte as a bool, with no tag check.
            bool tmp = *(bool*)myInnerVariant;
            GC.KeepAlive(this);
            return tmp;
        }
        public virtual unsafe string AsString()
        {
            sbyte* source;
            SfVariant* rhs = myInnerVariant;
            // The tag picks the Module1 function that yields the text pointer. Any other tag,
            // including numeric and empty, returns null rather than throwing.
            switch (rhs->typeID)
            {
                case (sbyte)ERtdTypeID.RV_AString:
                    source = Module1.dvf(rhs);
                    string tmp1 = new string(source);
                    GC.KeepAlive(this);
                    return tmp1;;
                case (sbyte)ERtdTypeID.RV_WString:
                    source = Module1.duz(rhs);
                    string tmp2 = new string(source);
                    GC.KeepAlive(this);
                    return tmp2;
                default:
                    GC.KeepAlive(this);
                    return null;
            }
        }
    }
}
