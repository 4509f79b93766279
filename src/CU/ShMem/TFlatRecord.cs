using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CU.ShMem
{
    /// <summary>
    /// A record of named flat fields stored as a var array: field i of the record is slot i. The
    /// fields are either added by hand (Add, the name given defines the slot) or found by AutoInit:
    /// the record class's instance fields of flat object types, in declaration order (base class
    /// first), each named after its field; AutoInit creates the missing ones and registers them all.
    /// </summary>
    public class TFlatRecord : TFlatParent<IFlatObject>
    {
        public TFlatRecord(ushort userID = 0)
            : base(userID, true)
        {
        }

        public uint FieldCount => Count;

        protected void AutoInit()
        {
            foreach (var field in getFlatFields(GetType())) {
                var child = field.GetValue(this) as IFlatObject;
                if (child == null) {
                    child = (IFlatObject)Activator.CreateInstance(field.FieldType);
                    field.SetValue(this, child);
                }
                if (!myRegistered.Contains(child))
                    Add(child, field.Name);
            }
        }

        /// <summary>
        /// Appends a child as the next slot, under the given name.
        /// </summary>
        public void Add(IFlatObject child, string name)
        {
            Append(child);
            myRegistered.Add(child);
            myNames.Add(name);
        }

        /// <summary>
        /// The child added under the name, or null.
        /// </summary>
        public IFlatObject GetChild(string name) => GetChildAt(IndexOfName(name));

        public int IndexOfName(string name) => name == null ? -1 : myNames.IndexOf(name);

        public string GetNameAt(int index) => 0 <= index && index < myNames.Count ? myNames[index] : null;

        /// <summary>
        /// The record's values behind a handle of this layout, as "{Name=value;...}".
        /// </summary>
        public string ToString(FlatHandle handle)
        {
            var b = new StringBuilder();
            b.Append('{');
            for (var i = 0; i < ChildrenCount; ++i) {
                var text = GetChildAt(i) is TFlatRecord record
                    ? record.ToString(handle)
                    : TVarView.FromHandle(ResolveChildHandle(handle, i)).ToString();
                b.Append(GetNameAt(i)).Append('=').Append(text).Append(';');
            }
            b.Append('}');
            return b.ToString();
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

        private readonly List<string> myNames = new List<string>();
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
