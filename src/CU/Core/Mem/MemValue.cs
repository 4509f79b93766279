/*
 * Typed and untyped wrappers that store values in MemPtr/MemHandle memory. Each wrapper asks an
 * IMemValueType for every construct, read and write. The generic wrappers resolve that type once
 * per T into a static field. MemValue picks the type at runtime from the value it is given and
 * keeps it in myType beside a MemObject that holds the stored data.
 */
namespace CU.Core.Mem
{
    public struct MemValuePtr<T>
    {
        /// <summary>
        /// Resolved once per closed generic type and shared by all instances for that T.
        /// </summary>
        private static readonly IMemValueType<T> ourType = MemType.ResolveValue<T>();
        
        /// <summary>
        /// Goes through the non-generic IMemValueType so a boxed value can be converted by the type
        /// itself.
        /// </summary>
        public static MemValuePtr<T> Construct(object objValue) => new(((IMemValueType)ourType).Construct(objValue));
        public static MemValuePtr<T> Construct(T value) => new(ourType.Construct(value));

        public MemValuePtr(MemPtr ptr)
        {
            myPtr = ptr;
        }

        public MemValuePtr(MemHandle h)
        {
            myPtr = new MemPtr(h);
        }

        public bool IsNull => myPtr.IsNull;
        public bool NotNull => myPtr.NotNull;

        public bool IsMyType => ((IMemValueType)ourType).IsValueType(myPtr);
        public bool NotMyType => !IsMyType;

        public bool TrySetValue(T value) => ourType.TryWriteValue(myPtr, value);
        public bool TrySetObjValue(object objValue) => ourType.TryWriteObjValue(myPtr, objValue);
        
        public bool TryGetValue(out T value) => ourType.TryGetValue(myPtr, out value);
        public bool TryGetObjValue(out object objValue) => ourType.TryGetObjValue(myPtr, out objValue);
        
        public T GetValue() => ourType.GetValue(myPtr);
        public object GetObjValue() => ourType.GetObjValue(myPtr);
        
        private MemPtr myPtr;
    }
    
    /// <summary>
    /// Keeps only the handle; each member builds a fresh MemValuePtr from it, so every call
    /// resolves the handle again.
    /// </summary>
    public struct MemValueHandle<T>
    {
        private static readonly IMemValueType<T> ourType = MemType.ResolveValue<T>();

        public MemValueHandle(MemHandle h)
        {
            myHandle = h;
        }

        public MemValueHandle(MemPtr ptr)
        {
            myHandle = ptr.GetHandle();
        }

        public MemValuePtr<T> MemValuePtr => new(myHandle);
        
        /// <summary>
        /// Null if either the handle itself or the pointer built from it is null.
        /// </summary>
        public bool IsNull => myHandle.IsNull || MemValuePtr.IsNull;
        public bool NotNull => myHandle.NotNull && MemValuePtr.NotNull;
        
        public bool IsMyType => ((IMemValueType)ourType).IsValueType(myHandle);
        public bool NotMyType => !IsMyType;
        
        public bool TrySetValue(T value) => MemValuePtr.TrySetValue(value);
        public bool TrySetObjValue(object objValue) => MemValuePtr.TrySetObjValue(objValue);
        
        public bool TryGetValue(out T value) => MemValuePtr.TryGetValue(out value);
        public bool TryGetObjValue(out object objValue) => MemValuePtr.TryGetObjValue(out objValue);
        
        public T GetValue() => MemValuePtr.GetValue();
        public object GetObjValue() => MemValuePtr.GetObjValue();
        
        private MemHandle myHandle;
    }

    /// <summary>
    /// Holds a value of any resolvable type. myType records how the current data was written, and
    /// later reads must use that same type.
    /// </summary>
    public class MemValue : IMemValue
    {
        public MemValue()
        {
            myPtr = new MemObject();
            myType = null;
        }
        
        public MemValue(object objValue)
        {
            myPtr = new MemObject();
            myType = MemType.ResolveValue(objValue);
            
            // If no type matches the value, nothing is constructed, and the holder stays empty
            // with a null Type.
            if (myType != null)
            {
                MemPtr p = myType.Construct(objValue);
                myPtr.Link(p);
            }
        }

        public void Dispose()
        {
            myPtr.Release();
        }
        
        public bool IsNull => myPtr.IsNull;
        public bool NotNull => myPtr.NotNull;

        public void Clear()
        {
            myPtr.Release();
            myType = null;
        }
        
        public object ObjValue
        {
            get => GetObj();
            set => SetObj(value);
        }

        public IMemValueType Type => myType;

        /// <summary>
        /// A T with no registered type releases the stored data, and myType becomes null, so later
        /// reads return default or null.
        /// </summary>
        public void Set<T>(T value)
        {
            IMemValueType<T> type = MemType.ResolveValue<T>();
            if (type == null)
                myPtr.Release();
            else
                type.SetValue(myPtr, value);

            myType = type;
        }
        
        /// <summary>
        /// Succeeds only when the stored type is the one for the requested T; asking for a
        /// different type gives false and default.
        /// </summary>
        public bool TryGet<T>(out T value)
        {
            if (myType is IMemValueType<T> type)
                return type.TryGetValue(myPtr, out value);

            value = default;
            return false;
        }

        /// <summary>
        /// Hides failure: a missing value and a stored default look the same to the caller.
        /// </summary>
        public T Get<T>()
        {
            if (TryGet(out T value))
                return value;
            return default;
        }
        
        
        /// <summary>
        /// Same rule as Set&lt;T&gt;, but the type comes from the runtime type of objValue.
        /// </summary>
        public void SetObj(object objValue)
        {
            IMemValueType type = MemType.ResolveValue(objValue);
            if (type == null)
                myPtr.Release();
            else
                type.SetObjValue(myPtr, objValue);

            myType = type;
        }

        public object GetObj()
        {
            if (myType == null)
                return null;
            return myType.GetObjValue(myPtr);
        }

        private MemObject myPtr;
        private IMemValueType myType;
    }


    /// <summary>
    /// Strongly typed holder: reads and writes always go through the static type resolved for T,
    /// not a per-instance one.
    /// </summary>
    public class MemValue<T> : IMemValue<T>
    {
        public MemValue()
        {
            myPtr = new MemObject();
        }

        public MemValue(T value)
        {
            myPtr = new MemObject();
            
            MemPtr p = ourType.Construct(value);
            myPtr.Link(p);
        }

        public MemValue(object objValue)
        {
            myPtr = new MemObject();
            
            MemPtr p = ((IMemValueType)ourType).Construct(objValue);
            myPtr.Link(p);
        }


        /// <summary>
        /// Releases the data and drops the MemObject reference, so the instance isn't meant to be
        /// used after this.
        /// </summary>
        public void Dispose()
        {
            myPtr.Release();
            myPtr = null;
        }

        /// <summary>
        /// Unlike Dispose, keeps the MemObject, so the holder can take a new value.
        /// </summary>
        public void Clear()
        {
            myPtr.Release();
        }


        public bool IsNull => myPtr.IsNull;
        public bool NotNull => myPtr.NotNull;
        
        public T Value
        {
            get => Get();
            set => Set(value);
        }
        public object ObjValue
        {
            get => GetObj();
            set => SetObj(value);
        }

        public IMemValueType<T> Type => ourType;
        IMemValueType IMemValue.Type => ourType;

        public void Set(T value) => ourType.SetValue(myPtr, value);
        public bool TryGet(out T value) => ourType.TryGetValue(myPtr, out value);
        public T Get() => ourType.GetValue(myPtr);

        public void SetObj(object objValue) => ourType.SetObjValue(myPtr, objValue);
        public object GetObj() => ourType.GetObjValue(myPtr);
        
        private MemObject myPtr;
        
        private static readonly IMemValueType<T> ourType = MemType.ResolveValue<T>();
    }

    /// <summary>
    /// Looks up the value type from the TypeID stored with the pointer, so the view doesn't need to
    /// know T.
    /// </summary>
    public struct MemValueView
    {
        public MemValueView(MemHandle h)
        {
            myPtr = new MemPtr(h);
            myType = MemType.ResolveValue(myPtr.TypeID);
        }
        
        
        private MemPtr myPtr;
        private IMemValueType myType;
    }
}
