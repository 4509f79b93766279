/*
 * Provides the base for memory types, a registry that finds a type by id, name, stored .NET type
 * or array item type, and a static table of the built-in types. Registrations go into one locked
 * registry. Lookups use a snapshot that is rebuilt from it whenever the id counts differ and then
 * swapped in whole. MemType's static constructor registers every built-in value and array type, so
 * built-ins are found only after MemType itself has been touched.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CU.Core.Mem
{
    // IMemType stands in MemType.InterfacesAndIDs.cs.
    public abstract class MemTypeBase : IMemType
    {
        /// <summary>
        /// Stamped into every pointer through SetTypeInfo; the registry maps a pointer's stored id
        /// back to this type.
        /// </summary>
        public ushort ID { get; private set; }
        public string Name { get; private set; }

        protected void SetTypeInfo(MemPtr ptr) => ptr.SetTypeInfo(ID, HasDestructor);

        protected MemTypeBase(ushort id, string name)
        {
            ID = id;
            Name = name;
        }

        public abstract MemPtr Construct();

        /// <summary>
        /// Defaults to no destructor, with an empty Destruct.
        /// </summary>
        public virtual bool HasDestructor => false;

        public virtual void Destruct(MemPtr ptr)
        {
        }
    }

    public class MemTypeRegistry
    {
        /// <summary>
        /// Four indexes over the same types; add fills each one that applies.
        /// </summary>
        private Dictionary<ushort, IMemType> myByID = new Dictionary<ushort, IMemType>();
        private Dictionary<string, IMemType> myByName = new Dictionary<string, IMemType>();
        private Dictionary<Type, IMemValueType> myByValueType = new Dictionary<Type, IMemValueType>();
        private Dictionary<Type, IMemArrayType> myByArrayItemType = new Dictionary<Type, IMemArrayType>();

        /// <summary>
        /// A duplicate id, name, value type or item type is reported and still overwritten, so the
        /// last registration wins in that index.
        /// </summary>
        void add(IMemType t)
        {
            if (myByID.ContainsKey(t.ID))
            {
                DebugUtil.Failed($"MemTypeID {t.ID} already exists");
            }
            myByID[t.ID] = t;


            if (myByName.ContainsKey(t.Name))
            {
                DebugUtil.Failed($"MemTypeName {t.Name} already exists");
            }
            myByName[t.Name] = t;

            // Value types are also indexed by the .NET type they store, and array types by their
            // item type.
            if (t is IMemValueType vt)
            {
                if (myByValueType.ContainsKey(vt.ValueType))
                {
                    DebugUtil.Failed($"ValueType {vt.ValueType.Name} already exists");
                }
                myByValueType[vt.ValueType] = vt;
            }

            if (t is IMemArrayType at)
            {
                if (myByArrayItemType.ContainsKey(at.ItemType))
                {
                    DebugUtil.Failed($"ArrayItemType {at.ItemType.Name} already exists");
                }
                myByArrayItemType[at.ItemType] = at;
            }
        }

        private IMemType FindID(ushort id)
        {
            myByID.TryGetValue(id, out var t);
            return t;
        }

        private IMemType FindName(string name)
        {
            myByName.TryGetValue(name, out var t);
            return t;
        }

        private IMemValueType FindValueType(Type valueType)
        {
            myByValueType.TryGetValue(valueType, out var t);
            return t;
        }

        private IMemArrayType FindArrayItemType(Type itemType)
        {
            myByArrayItemType.TryGetValue(itemType, out var t);
            return t;
        }

        /// <summary>
        /// Number of registered ids; getFindRegistry compares this count between the two
        /// registries.
        /// </summary>
        public int Count => myByID.Count;
        //
        // Global Registry
        //
        private static MemTypeRegistry ourAddRegistry = new MemTypeRegistry();
        /// <summary>
        /// Lookup snapshot, built in full and then assigned in one step, so readers that skip the
        /// lock see either the old registry or the new one.
        /// </summary>
        private static MemTypeRegistry ourFindRegistry;

        /// <summary>
        /// Takes the lock on the add registry, which updateFindRegistry also takes.
        /// </summary>
        public static void Register(IMemType t)
        {
            lock (ourAddRegistry)
            {
                ourAddRegistry.add(t);
            }
        }

        public static void Register(IEnumerable<IMemType> tList)
        {
            lock (ourAddRegistry)
            {
                foreach (var t in tList)
                {
                    ourAddRegistry.add(t);
                }
            }
        }

        public static void Register(params IMemType[] tList)
        {
            Register((IEnumerable<IMemType>) tList);
        }

        /// <summary>
        /// Unknown ids or names give null.
        /// </summary>
        public static IMemType Resolve(ushort typeID) => getFindRegistry()?.FindID(typeID);

        public static IMemType Resolve(string typeName) => getFindRegistry()?.FindName(typeName);

        /// <summary>
        /// Uses the id stored in the pointer's type info.
        /// </summary>
        public static IMemType Resolve(MemPtr ptr) => Resolve(ptr.TypeID);

        public static IMemValueType ResolveValueType(Type valueType) => getFindRegistry()?.FindValueType(valueType);

        public static IMemValueType ResolveValueType(object objValue)
        {
            if (objValue == null)
            {
                return null;
            }
            return ResolveValueType(objValue.GetType());
        }

        public static IMemArrayType ResolveArrayType(Type itemType) => getFindRegistry()?.FindArrayItemType(itemType);

        /// <summary>
        /// Finds the type by the pointer's id and runs its Destruct; an unregistered id does
        /// nothing.
        /// </summary>
        public static void Destruct(MemPtr ptr) => Resolve(ptr)?.Destruct(ptr);

        /// <summary>
        /// Enumerates the snapshot's id index, refreshed first if the counts differ.
        /// </summary>
        public static IEnumerator<IMemType> GetEnumerator() => getFindRegistry().myByID.Values.GetEnumerator();

        private static void updateFindRegistry()
        {
            lock (ourAddRegistry)
            {
                var r = new MemTypeRegistry();

                // The snapshot is refilled from the id index, and add recomputes its name, value
                // and item indexes.
                foreach (var t in ourAddRegistry.myByID.Values)
                {
                    r.add(t);
                }

                ourFindRegistry = r;
            }
        }

        private static MemTypeRegistry getFindRegistry()
        {
            // Example: after three more registrations the add registry counts three more ids, so
            // the next lookup rebuilds the snapshot first.
            if (ourFindRegistry == null || ourFindRegistry.Count != ourAddRegistry.Count)
            {
                updateFindRegistry();
            }
            return ourFindRegistry;
        }
    }

    public class MemType
    {
        /// <summary>
        /// Each access goes through InitInstance with the scalar's fixed id.
        /// </summary>
        public static MemScalarType<bool> Bool => MemScalarType<bool>.InitInstance(MemTypeID.Bool);
        public static MemScalarType<byte> Byte => MemScalarType<byte>.InitInstance(MemTypeID.Byte);
        public static MemScalarType<short> Short => MemScalarType<short>.InitInstance(MemTypeID.Short);
        public static MemScalarType<int> Int => MemScalarType<int>.InitInstance(MemTypeID.Int);
        public static MemScalarType<long> Long => MemScalarType<long>.InitInstance(MemTypeID.Long);
        public static MemScalarType<double> Double => MemScalarType<double>.InitInstance(MemTypeID.Double);
        public static MemScalarType<Date> Date => MemScalarType<Date>.InitInstance(MemTypeID.Date);
        public static MemScalarType<DateTime> DateTime => MemScalarType<DateTime>.InitInstance(MemTypeID.DateTime);
        public static MemStringType String => MemStringType.Instance;

        /// <summary>
        /// Array types are plain static fields, each created once by the type initializer.
        /// </summary>
        public static MemArrayType<MemHandle> VarArray = new MemArrayType<MemHandle>(MemTypeID.VarArray);
        public static MemArrayType<bool> BoolArray = new MemArrayType<bool>(MemTypeID.BoolArray);
        public static MemArrayType<byte> ByteArray = new MemArrayType<byte>(MemTypeID.ByteArray);
        public static MemArrayType<short> ShortArray = new MemArrayType<short>(MemTypeID.ShortArray);
        public static MemArrayType<int> IntArray = new MemArrayType<int>(MemTypeID.IntArray);
        public static MemArrayType<long> LongArray = new MemArrayType<long>(MemTypeID.LongArray);
        public static MemArrayType<double> DoubleArray = new MemArrayType<double>(MemTypeID.DoubleArray);
        public static MemArrayType<Date> DateArray = new MemArrayType<Date>(MemTypeID.DateArray);
        public static MemArrayType<DateTime> DateTimeArray = new MemArrayType<DateTime>(MemTypeID.DateTimeArray);
        public static MemStringArrayType StringArray => MemStringArrayType.Instance;


        /// <summary>
        /// Field initializers run in textual order before the static constructor, so the members
        /// above are ready when these arrays are built.
        /// </summary>
        public static IMemValueType[] AllValueTypes =
        {
            Bool,
            Byte,
            Short,
            Int,
            Long,
            Double,
            Date,
            DateTime,
            String
        };

        public static IMemArrayType[] AllArrayTypes =
        {
            VarArray,
            BoolArray,
            ByteArray,
            ShortArray,
            IntArray,
            LongArray,
            DoubleArray,
            DateArray,
            DateTimeArray,
            StringArray
        };

        public static IMemType Resolve(ushort typeID) => MemTypeRegistry.Resolve(typeID);

        public static IMemType Resolve(string typeName) => MemTypeRegistry.Resolve(typeName);

        public static IMemType Resolve(MemPtr ptr) => MemTypeRegistry.Resolve(ptr);

        /// <summary>
        /// Null when the id is unknown or belongs to a type that is not a value type, such as an
        /// array.
        /// </summary>
        public static IMemValueType ResolveValue(ushort typeID) => Resolve(typeID) as IMemValueType;

        public static IMemValueType ResolveValue(Type valueType) => MemTypeRegistry.ResolveValueType(valueType);

        public static IMemValueType ResolveValue(object objValue) => MemTypeRegistry.ResolveValueType(objValue);

        /// <summary>
        /// Null when T has no registered value type, or when the type found does not implement
        /// IMemValueType&lt;T&gt;.
        /// </summary>
        public static IMemValueType<T> ResolveValue<T>() => ResolveValue(typeof(T)) as IMemValueType<T>;

        public static IMemArrayType ResolveArray(ushort typeID) => Resolve(typeID) as IMemArrayType;

        public static IMemArrayType ResolveArray(Type itemType) => MemTypeRegistry.ResolveArrayType(itemType);

        public static IMemArrayType<T> ResolveArray<T>() => ResolveArray(typeof(T)) as IMemArrayType<T>;

        static MemType()
        {
            // Array covariance lets IMemValueType[] pass as IMemType[]; value types are registered
            // before array types.
            IMemType[] aa = AllValueTypes;
            MemTypeRegistry.Register(aa);
            aa = AllArrayTypes;
            MemTypeRegistry.Register(aa);
        }
    }
}
