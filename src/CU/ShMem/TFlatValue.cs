/*
 * Describes how each supported managed value type is stored as a flat value: its FlatType tag, the
 * unmanaged view struct that reads it, and how to allocate and read a FlatPtr for it.
 * FlatValueInfoBase supplies type tests and view casts, and three subclasses cover scalars,
 * strings and blobs. FlatValueInfo registers one info per type in its static constructor and
 * indexes it by ID, managed type and FlatType. The generic FlatValueInfo<T> and FlatValueInfo<T,
 * TView> classes resolve the matching info once per type argument and forward calls to it.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem
{
    internal abstract class FlatValueInfoBase<T, TView> : IFlatValueInfo<T, TView> where TView : unmanaged
    {
        public FlatValueInfoBase(FlatType flatType)
        {
            this.ValueType = typeof(T);
            this.ViewType = typeof(TView);
            this.FlatType = flatType;
            // Each construction takes the next byte from the shared counter, so IDs follow
            // creation order.
            this.ID = getNextID();
        }

        public bool IsType(Type t)
        {
            return this.ValueType == t;
        }

        public bool IsType<TX>()
        {
            return this.ValueType == typeof(TX);
        }

        public bool IsType(Object objValue)
        {
            return objValue != null && IsType(objValue.GetType());
        }

        public bool IsFlatType(FlatType t)
        {
            return this.FlatType == t;
        }

        /// <summary>
        /// Matches on the pointer's FlatType tag only; the pointed-to bytes aren't inspected.
        /// </summary>
        public bool IsType(FlatPtr ptr)
        {
            return IsFlatType(ptr.FlatType);
        }

        public bool IsViewType<TX>() where TX : unmanaged
        {
            return typeof(TX) == typeof(TView);
        }

        public TX GetView<TX>(FlatPtr ptr) where TX : unmanaged
        {
            // When TX isn't this info's view type, default(TX) is returned instead of a
            // reinterpretation.
            if (!IsViewType<TX>()) return default(TX);

            // Reinterprets the bytes of the local copy of ptr as TX, reading sizeof(TX) bytes from
            // its address, so the view struct must fit within a FlatPtr.
            unsafe { return *(TX*)(&ptr); }
        }

        // IFlatValue
        public Type ValueType { get; private set; }
        public Type ViewType { get; private set; }

        public FlatType FlatType { get; private set; }

        public byte ID { get; private set; }

        public virtual bool IsScalar => false; // Scalar has override returning true

        public bool IsFlatHandle<TItem>()
        {
            return typeof(TItem) == typeof(FlatHandle);
        }

        public bool IsScalarType<TItem>()
        {
            // True only for scalar infos and only when TItem is exactly T; for example, the int
            // info accepts int but not long.
            return IsScalar && typeof(TItem) == typeof(T);
        }

        public bool IsArrayItemType<TItem>() where TItem : unmanaged
        {
            return IsFlatHandle<TItem>() || IsScalarType<TItem>();
        }

        public TItem GetArrayItem<TItem>(T value) where TItem : unmanaged
        {
            // The success flag is dropped, so a type mismatch yields default(TItem).
            TryGetArrayItem<TItem>(value, out var item);
            return item;
        }

        public bool TryGetArrayItem<TItem>(T value, out TItem item) where TItem : unmanaged
        {
            // The FlatHandle case is tested first and works for every info: it allocates a new
            // FlatPtr for the value and returns that pointer's handle. Otherwise only a scalar
            // whose T equals TItem is copied directly, and strings and blobs fall through to false
            // with a default item.
            if (IsFlatHandle<TItem>())
            {
                item = FlatCast.Unmanaged<TItem, FlatHandle>(this.AllocPtr(value).Handle);
                return true;
            }

            if (IsScalarType<TItem>())
            {
                item = FlatCast.Managed<TItem, T>(value);
                return true;
            }

            item = default(TItem);
            return false;
        }

        public object GetObjValue(FlatPtr ptr)
        {
            return this.GetValue(ptr);
        }

        public TView GetView(FlatPtr ptr)
        {
            return FlatValueInfoBase<T, TView>.unsafeGetView(ptr); // perf override
        }

        // IFlatValue<T>

        public abstract FlatPtr AllocPtr(T value);

        public abstract T GetValue(FlatPtr ptr);


        #region -- internal ------------------

        private static TView safeGetView(FlatPtr ptr)
        {
            return TConstructor<TView, FlatPtr>.Construct(ptr);
        }

        private unsafe static TView unsafeGetView(FlatPtr ptr)
        {
            // $unsafe $perf
            return *(TView*)(&ptr);
        }

        private static void verifyUnsafeGetView()
        {
        }

        private static byte getNextID()
        {
            // Pre-increment makes the first ID 1, and the byte wraps after 255 infos.
            return ++FlatValueInfo.LastID;
        }

        #endregion

    }

    internal class FlatScalarInfo<T> : FlatValueInfoBase<T, TScalarView<T>> where T : unmanaged
    {
        public FlatScalarInfo(FlatType flatType) : base(flatType) { }

        /// <summary>
        /// The one override that returns true, which enables the scalar branch of TryGetArrayItem.
        /// </summary>
        public override bool IsScalar => true;

        public override FlatPtr AllocPtr(T value)
        {
            return FlatPtr.AllocScalar<T>(value);
        }

        public override T GetValue(FlatPtr ptr)
        {
            return ptr.GetScalar<T>();
        }
    }

    internal class FlatStringInfo : FlatValueInfoBase<String, TStringView>
    {
        public FlatStringInfo() : base(FlatType.String) { }

        public override FlatPtr AllocPtr(String value)
        {
            return FlatPtr.AllocString(value);
        }

        public override String GetValue(FlatPtr ptr)
        {
            return ptr.GetString();
        }
    }

    internal class FlatBlobInfo : FlatValueInfoBase<byte[], TBlobView>
    {
        public FlatBlobInfo() : base(FlatType.Blob) { }

        public override FlatPtr AllocPtr(byte[] value)
        {
            return FlatPtr.AllocBlob(value);
        }

        public override byte[] GetValue(FlatPtr ptr)
        {
            return ptr.GetBlob();
        }
    }

    public class FlatValueInfo
    {
        /// <summary>
        /// One counter shared by all infos, whatever their T and TView, so each gets its own ID.
        /// The registry rejects a clashing ID.
        /// </summary>
        internal static byte LastID = 0;

        public static IFlatValueInfo FindByID(byte id)
        {
            IFlatValueInfo result;
            if (!ByID.TryGetValue(id, out result))
            {
                return null;
            }

            return result;
        }

        public static IFlatValueInfo Find(FlatType t)
        {
            IFlatValueInfo result;
            if (!ByFlatType.TryGetValue(t, out result))
            {
                return null;
            }

            return result;
        }

        public static IFlatValueInfo Find(FlatPtr ptr)
        {
            return Find(ptr.FlatType);
        }

        public static IFlatValueInfo Find(System.Type t)
        {
            IFlatValueInfo result;
            // Matches the exact runtime type, so a derived type or a nullable wrapper isn't found.
            if (!ByType.TryGetValue(t, out result))
            {
                return null;
            }

            return result;
        }

        public static IFlatValueInfo<T> Find<T>()
        {
            // Null when T isn't registered or when its info isn't an IFlatValueInfo<T>.
            return Find(typeof(T)) as IFlatValueInfo<T>;
        }

        public static IFlatValueInfo Find(Object objValue)
        {

            if (objValue != null)
            {
                return Find(objValue.GetType());
            }

            return null;
        }

        private static bool AddScalar<T>(FlatType flatType) where T : unmanaged
        {
            return Add(new FlatScalarInfo<T>(flatType));
        }

        private static bool Add(IFlatValueInfo info)
        {
            // All three keys are checked before any is written, so a clash leaves the registry
            // unchanged. The static constructor ignores the false result.
            if (ByID.ContainsKey(info.ID)) { return false; }
            if (ByType.ContainsKey(info.ValueType)) { return false; }
            if (ByFlatType.ContainsKey(info.FlatType)) { return false; }

            ByID[info.ID] = info;
            ByType[info.ValueType] = info;
            ByFlatType[info.FlatType] = info;

            return true;
        }

        /// <summary>
        /// Registration order sets the IDs, 1 for Bool up to 11 for Blob.
        /// </summary>
        static FlatValueInfo()
        {
            // Static field initializers run before this body, so the three dictionaries already
            // exist when the first Add runs.
            AddScalar<Boolean>(FlatType.Bool);
            AddScalar<Byte>(FlatType.Byte);
            AddScalar<Int16>(FlatType.Short);
            AddScalar<Int32>(FlatType.Int);
            AddScalar<Int64>(FlatType.Long);
            AddScalar<FlatType>(FlatType._FlatType);
            AddScalar<Date>(FlatType.Date);
            AddScalar<DateTime>(FlatType.DateTime);
            AddScalar<Double>(FlatType.Double);
            Add(new FlatStringInfo());
            Add(new FlatBlobInfo());
        }

        private static Dictionary<Type, IFlatValueInfo> ByType = new Dictionary<Type, IFlatValueInfo>();
        private static Dictionary<FlatType, IFlatValueInfo> ByFlatType = new Dictionary<FlatType, IFlatValueInfo>();
        private static Dictionary<Byte, IFlatValueInfo> ByID = new Dictionary<Byte, IFlatValueInfo>();
    }

    public class FlatValueInfo<T>
    {
        public static readonly IFlatValueInfo<T> Instance;
        static FlatValueInfo()
        {
            // Resolved once per closed T on first use. For an unregistered T, Instance stays null,
            // and AllocPtr and GetValue then throw NullReferenceException.
            FlatValueInfo<T>.Instance = FlatValueInfo.Find<T>();

            var instance = Instance; // fire a breakpoint hit if crashing here having been called by FlatValueInfo.Find<T>() or the Dictionary constructor
        }

        public static FlatPtr AllocPtr(T value)
        {
            return FlatValueInfo<T>.Instance.AllocPtr(value);
        }

        public static T GetValue(FlatPtr ptr)
        {
            return FlatValueInfo<T>.Instance.GetValue(ptr);
        }
    }

    public class FlatValueInfo<T, TView> where TView : unmanaged
    {
        public static readonly IFlatValueInfo<T, TView> Instance;

        static FlatValueInfo()
        {
            IFlatValueInfo<T> info = FlatValueInfo<T>.Instance;
            // Null when the registered info for T uses a different view. For example,
            // FlatValueInfo<string, TBlobView>.Instance is null because strings use TStringView.
            FlatValueInfo<T, TView>.Instance = info as IFlatValueInfo<T, TView>;
        }

        public static FlatPtr AllocPtr(T value)
        {
            return FlatValueInfo<T, TView>.Instance.AllocPtr(value);
        }

        public static T GetValue(FlatPtr ptr)
        {
            return FlatValueInfo<T, TView>.Instance.GetValue(ptr);
        }

        public static TView GetView(FlatPtr ptr)
        {
            return FlatValueInfo<T, TView>.Instance.GetView(ptr);
        }

    }
}
