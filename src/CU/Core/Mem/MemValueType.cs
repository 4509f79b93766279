/*
 * Moves values between CLR objects and typed memory blocks. MemValueTypeBase<T> leaves Construct,
 * TryWriteValue and TryGetValue abstract, and its other methods route through them; the object
 * overloads first test that the argument is a T. The extension methods check a type by comparing
 * its ID with the type ID that a pointer or handle carries. MemVarView looks up a handle's type
 * from its pointer through MemTypeRegistry.
 */
using System;

namespace CU.Core.Mem
{
    public static class MemValueTypeExt
    {
        /// <summary>
        /// The ?. makes a null type compare null with typeof(T), so the result is false.
        /// </summary>
        public static bool IsValueType<T>(this IMemValueType t) => t?.ValueType == typeof(T);
        public static bool IsValueType(this IMemValueType t, ushort typeID) => t != null && t.ID == typeID;
        public static bool IsValueType(this IMemValueType t, MemPtr ptr) => IsValueType(t, ptr.TypeID);
        /// <summary>
        /// The handle is turned into a pointer so that its type ID can be read and compared.
        /// </summary>
        public static bool IsValueType(this IMemValueType t, MemHandle h) => IsValueType(t, new MemPtr(h));
    }

    public abstract class MemValueTypeBase<T> : MemTypeBase, IMemValueType<T>
    {
        public Type ValueType => typeof(T);

        /// <summary>
        /// Overwrites the value in place when it fits. Otherwise it allocates a new block and links
        /// dst to it.
        /// </summary>
        public void SetValue(MemObject dst, T value)
        {
            // The in-place write is tried first, and only its failure leads to a new block. For
            // MemStringType, the write fails when the value is null or does not fit the block's
            // capacity, so the value is constructed fresh and linked instead.
            if (!TryWriteValue(dst, value))
            {
                var ptr = Construct(value);
                dst.Link(ptr);
            }
        }

        public virtual T GetValue(MemPtr src)
        {
            // The returned flag is ignored, so a failed read gives default(T), such as null for
            // string or 0 for int.
            TryGetValue(src, out T value);
            return value;
        }

        public MemPtr Construct(object objValue)
        {
            // A null objValue never matches this pattern, even when T is a reference type, so it
            // goes to OnTypeMismatch.
            if (objValue is T value)
            {
                return Construct(value);
            }
            OnTypeMismatch(objValue);
            return MemPtr.Null;
        }

        public bool TryWriteObjValue(MemPtr dstPtr, object objValue)
        {
            if (objValue is T value)
            {
                return TryWriteValue(dstPtr, value);
            }
            // Unlike Construct and SetObjValue, a wrong type here fails quietly without calling
            // OnTypeMismatch.
            return false;
        }

        public void SetObjValue(MemObject dst, object objValue)
        {
            if (objValue is T value)
            {
                SetValue(dst, value);
            }
            else
            {
                OnTypeMismatch(objValue);
            }
        }

        /// <summary>
        /// On failure objValue is default(T) boxed, not necessarily null.
        /// </summary>
        public bool TryGetObjValue(MemPtr src, out object objValue)
        {
            bool res = TryGetValue(src, out T value);
            objValue = value;
            return res;
        }

        public object GetObjValue(MemPtr src) => GetValue(src);

        protected MemValueTypeBase(ushort id, string name) : base(id, name)
        {
        }

        /// <summary>
        /// The default name is the CLR type name, for example "Int32" for int.
        /// </summary>
        protected MemValueTypeBase(ushort id) : base(id, typeof(T).Name)
        {
        }

        protected void OnTypeMismatch(object objValue)
        {
            // Null gets its own label because GetType cannot be called on it.
            string actualType = objValue == null ? "null" : objValue.GetType().Name;
            string message = $"Argument type mismatch: {actualType} instead of {ValueType.Name}";
            DebugUtil.Failed(message);
        }

        public abstract MemPtr Construct(T value);

        public abstract bool TryWriteValue(MemPtr dstPtr, T value);

        public abstract bool TryGetValue(MemPtr src, out T value);
    }

    public class MemVar
    {
        private MemObject myPtr;
        private IMemType myType;

        public MemVar()
        {
            myPtr = new MemObject();
            myType = null;
        }

        private void SetT<T>(IMemValueType<T> t, T value)
        {
            myPtr.Release();
            myType = t;
        }

        public void Set(bool value)
        {
        }
    }

    public struct MemVarView
    {
        private MemPtr myPtr;
        private IMemType myType;

        public MemVarView(MemHandle h)
        {
            myPtr = new MemPtr(h);
            // The type is resolved once, here, and stored in the view.
            myType = MemTypeRegistry.Resolve(myPtr);
        }
    }
}
