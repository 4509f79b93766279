/*
 * Declares the type descriptors of the Mem layer and their numeric IDs. IMemType constructs and
 * destructs storage at a MemPtr. IMemValueType adds reads and writes of object values, and
 * IMemValueType<T> adds typed ones. Try methods report failure by bool and pass results through
 * out parameters. Set methods write to a MemObject, while TryWrite methods write to a raw MemPtr.
 */
using System;
using System.CodeDom;

namespace CU.Core.Mem
{
    public interface IMemType
    {
        ushort ID { get; }
        string Name { get; }
        MemPtr Construct();

        bool HasDestructor { get; }
        void Destruct(MemPtr ptr);

    } // end of interface IMemType

    public interface IMemValueType : IMemType
    {
        Type ValueType { get; }

        MemPtr Construct(object objValue);

        bool TryWriteObjValue(MemPtr dstPtr, object objValue);
        void SetObjValue(MemObject dst, object objValue);

        bool TryGetObjValue(MemPtr src, out object objValue);
        object GetObjValue(MemPtr src);

    } // end of interface IMemValueType

    public interface IMemValueType<T> : IMemValueType
    {
        MemPtr Construct(T value);

        bool TryWriteValue(MemPtr dstPtr, T value);
        void SetValue(MemObject dst, T value);
        
        bool TryGetValue(MemPtr src, out T value);
        T GetValue(MemPtr src);

    } // end of interface IMemValueType<T>

    public static class MemTypeID
    {
        public const ushort None          = 0;
        public const ushort Bool          = 1;
        public const ushort Byte          = 2;
        public const ushort Short         = 3;
        public const ushort Int           = 4;
        public const ushort Long          = 5;
        public const ushort Double        = 6;
        public const ushort Date          = 7;
        public const ushort DateTime      = 8;
        public const ushort String        = 9;

        /// <summary>
        /// This is the base for array IDs. Each scalar ID from 1 to 9 plus 0x10 gives its array ID:
        /// for example, IntArray is 0x10 + 4 = 0x14. Subtracting 0x10 gives the item ID back.
        /// </summary>
        const ushort Array           = 0x10;

        /// <summary>
        /// Equals Array, so the bare base value 0x10, with no item ID added, names VarArray.
        /// </summary>
        public const ushort VarArray      = 0x10;
        public const ushort BoolArray     = Array + Bool;
        public const ushort ByteArray     = Array + Byte;
        public const ushort ShortArray    = Array + Short;
        public const ushort IntArray      = Array + Int;
        public const ushort LongArray     = Array + Long;
        public const ushort DoubleArray   = Array + Double;
        public const ushort DateArray     = Array + Date;
        public const ushort DateTimeArray = Array + DateTime;
        public const ushort StringArray   = Array + String;

    } // end of class MemTypeID

} // end of namespace CU.Core.Mem
