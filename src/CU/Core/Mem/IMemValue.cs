using System;

namespace CU.Core.Mem
{
    /// <summary>
    /// A single typed value that can be null; Clear makes it null.
    /// </summary>
    public interface IMemValue : IDisposable
    {
        bool      IsNull    { get; }
        bool      NotNull   { get; }
        void      Clear();
        object    ObjValue  { get; set; }
        IMemValueType Type     { get; }

    } // end of interface IMemValue

    public interface IMemValue<T> : IMemValue
    {
        T               Value { get; set; }
        /// <summary>
        /// This hides the untyped Type with a typed one of the same name.
        /// </summary>
        IMemValueType<T> Type  { get; }

    } // end of interface IMemValue<T>

} // end of namespace CU.Core.Mem
