using System;
using System.Collections.Generic;
using CU;
using CU.ShMem;

namespace DORLABEX.Common.DLValues
{
    /// <summary>
    /// Builds the shared-memory values that responses and services reply with: scalars, strings,
    /// string arrays, records, record sets (flat lists), variable matrices and errors.
    /// </summary>
    public sealed class SMValueFactory
    {
        public static readonly SMValueFactory Instance = new SMValueFactory();

        private SMValueFactory() { }

        public TScalar<T> ConstructScalar<T>(T value) where T : unmanaged => new TScalar<T>(value);

        /// <summary>
        /// A string gives a TString; the other supported types give the matching scalar.
        /// </summary>
        public IFlatObject ConstructScalar(object value, Type type)
        {
            if (type == typeof(string)) return ConstructString((string)value);
            if (type == typeof(bool)) return ConstructScalar(Convert.ToBoolean(value));
            if (type == typeof(byte)) return ConstructScalar(Convert.ToByte(value));
            if (type == typeof(int)) return ConstructScalar(Convert.ToInt32(value));
            if (type == typeof(long)) return ConstructScalar(Convert.ToInt64(value));
            if (type == typeof(double)) return ConstructScalar(Convert.ToDouble(value));
            if (type == typeof(DateTime)) return ConstructScalar(Convert.ToDateTime(value));
            if (type == typeof(Date)) return ConstructScalar((Date)value);
            throw new NotSupportedException($"No shared-memory scalar for {type}");
        }

        /// <summary>
        /// The value's runtime type picks the scalar, as the Set extensions expect when they update it.
        /// </summary>
        public IFlatObject ConstructScalar(object value) => ConstructScalar(value, value.GetType());

        public TString ConstructString(string value) => new TString(value);

        public TStringArray ConstructStringArray(IEnumerable<string> values = null)
        {
            var array = new TStringArray();
            if (values != null) array.AppendRange(values);
            return array;
        }

        public T ConstructRecord<T>() where T : new() => new T();

        public TVarRecord ConstructVarRecord() => new TVarRecord();

        /// <summary>
        /// Appends the items in order; as in TFlatList.Load, each item is released once the list
        /// holds it.
        /// </summary>
        public TFlatList<TItem, TItemView> ConstructRecordSet<TItem, TItemView>(IEnumerable<TItem> items = null)
            where TItem : IFlatObjectT<TItemView>, IStrLoadSave
            where TItemView : unmanaged
        {
            var list = new TFlatList<TItem, TItemView>();
            if (items != null)
            {
                foreach (var item in items)
                {
                    list.Append(item);
                    item.Dispose();
                }
            }
            return list;
        }

        public TFlatList<TVarRecord, TVarRecordView> ConstructVarRecordSet(IEnumerable<TVarRecord> records = null) =>
            ConstructRecordSet<TVarRecord, TVarRecordView>(records);

        public TVarMatrix ConstructVarMatrix(uint nRows = 0, uint nCols = 0) => new TVarMatrix(nRows, nCols);

        public TError ConstructError(string text) => new TError(text);
    }
}
