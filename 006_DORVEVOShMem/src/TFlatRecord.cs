using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CU.ShMem
{
    /// <summary>
    /// A record of flat fields stored as a var array: field i of the record is slot i. The
    /// fields are the record class's instance fields of flat object types, in declaration order
    /// (base class first); AutoInit creates the missing ones and registers them all.
    /// </summary>
    public class TFlatRecord : TFlatObjectProxy
    {
        public TFlatRecord(ushort userID = 0)
            : base(null, false)
        {
            myFields = new VarArrayBuilder(userID, true);
            SetInner(myFields, true);
        }

        public uint FieldCount => myFields.Count;

        protected void AutoInit()
        {
            foreach (var field in getFlatFields(GetType())) {
                var child = field.GetValue(this) as IFlatObject;
                if (child == null) {
                    child = (IFlatObject)Activator.CreateInstance(field.FieldType);
                    field.SetValue(this, child);
                }
                if (myRegistered.Add(child))
                    myFields.Append(child);
            }
        }

        private static IEnumerable<FieldInfo> getFlatFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(TFlatRecord); t = t.BaseType)
                chain.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            return chain.SelectMany(t => t.GetFields(flags)
                                          .Where(f => typeof(IFlatObject).IsAssignableFrom(f.FieldType))
                                          .OrderBy(f => f.MetadataToken));
        }

        private readonly VarArrayBuilder myFields;
        private readonly HashSet<IFlatObject> myRegistered = new HashSet<IFlatObject>();
    }

    /// <summary>
    /// A flat record with a typed view.
    /// </summary>
    public class TFlatRecordT<TView> : TFlatRecord, IFlatObjectT<TView>
    {
        public TFlatRecordT(ushort userID = 0)
            : base(userID)
        {
        }

        public virtual TView ConstructView(FlatHandle flatHandle) => TConstructor<TView, FlatHandle>.Construct(flatHandle);
        public virtual TView GetView() => ConstructView(GetHandle(false));
        public TView GetRecordItemView(FlatHandle rootHandle) => ConstructView(ResolveHandle(rootHandle));
    }
}
