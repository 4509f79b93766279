/*
 * Data column interfaces in three layers. IDataColumn gives untyped access through TVarValueView
 * (the V methods) and per-call generic access (the T methods). IDataColumnT adds fixed key types:
 * stored TKey and extended TXKey (the X methods). IDataColumnTT adds fixed value types with a map
 * and a value array view. Where a name ends in two letters, such as VV, TT, XT or XX, the first is
 * the key form and the second is the value form.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem
{
    public interface IDataColumn : IDataColumnDef, IFlatObject
    {
        bool IsKeyType(Type t);
        bool IsValueType(Type t);
        /// <summary>
        /// Unsigned, unlike the int positions that the IndexOf methods return.
        /// </summary>
        UInt32 Count { get; }

        bool ContainsV(TVarValueView key);
        int IndexOfV(TVarValueView key);
        int IndexOfGEV(TVarValueView key);
        int IndexOfLEV(TVarValueView key);
        TVarValueView GetKeyAtV(UInt32 index);
        TVarValueView GetValueAtV(UInt32 index);
        TVarValueView GetValueVV(TVarValueView key);
        /// <summary>
        /// Keys can be removed in the untyped form, but only replaced with a value, by position or
        /// by key.
        /// </summary>
        bool RemoveV(TVarValueView key);
        bool ReplaceAtV(UInt32 index, TVarValueView value);
        bool ReplaceVV(TVarValueView key, TVarValueView value);

        bool ContainsT<TTKey>(TTKey key);
        int IndexOfT<TTKey>(TTKey key);
        int IndexOfGET<TTKey>(TTKey key);
        int IndexOfLET<TTKey>(TTKey key);
        TTKey GetKeyAtT<TTKey>(UInt32 index);

        TTValue GetValueAtT<TTValue>(UInt32 index);
        TTValue GetValueTT<TTKey, TTValue>(TTKey key);
        bool RemoveAt(UInt32 index);
        /// <summary>
        /// Removes count entries starting at position index.
        /// </summary>
        bool RemoveRange(UInt32 index, UInt32 count);
        void RemoveAll();
        bool RemoveT<TTKey>(TTKey key);
        /// <summary>
        /// Bulk removal over a sequence of keys, returning an int rather than a bool.
        /// </summary>
        int RemoveListT<TTKey>(IEnumerable<TTKey> keys);

        bool ReplaceAtT<TTValue>(UInt32 index, TTValue value);
        bool ReplaceTT<TTKey, TTValue>(TTKey key, TTValue value);
        /// <summary>
        /// Keys and values come as two separate sequences, and an int is returned.
        /// </summary>
        int ReplaceListTT<TTKey, TTValue>(IEnumerable<TTKey> keys, IEnumerable<TTValue> values);

        /// <summary>
        /// Takes the value as a boxed object while the key stays generic.
        /// </summary>
        bool ReplaceObj<TTKey>(TTKey key, object value);
        /// <summary>
        /// Takes the total entry count wanted, not an increment.
        /// </summary>
        bool Reserve(uint totalCount);
    }

    /// <summary>
    /// Typed keys. Each lookup and edit exists for the stored TKey and again with an X suffix for
    /// TXKey.
    /// </summary>
    public interface IDataColumnT<TKey, TKeyView, TXKey> : IDataColumn 
        where TKey : unmanaged 
        where TKeyView : unmanaged
    {
        /// <summary>
        /// Read-only style access to the key storage as a sorted array view over TKey, TKeyView and
        /// TXKey.
        /// </summary>
        TSortedArrayView<TKey, TKeyView, TXKey> Keys { get; }

        bool Contains(TKey key);
		int IndexOf(TKey key);
		int IndexOfGE(TKey key);
		int IndexOfLE(TKey key);
        TKey GetKeyAt(UInt32 index);
        bool Remove(TKey key);
        bool ReplaceT<TTValue>(TKey key, TTValue value);
        int RemoveList(IEnumerable<TKey> keys);
        int ReplaceListT<TTValue>(IEnumerable<TKey> keys, IEnumerable<TTValue> values);

        bool ContainsX(TXKey key);
        int IndexOfX(TXKey key);
        int IndexOfGEX(TXKey key);
        int IndexOfLEX(TXKey key);
        TXKey GetXKeyAt(UInt32 index);
        bool RemoveX(TXKey key);
        bool ReplaceXT<TTValue>(TXKey key, TTValue value);
        int RemoveListX(IEnumerable<TXKey> keys);
        int ReplaceListXT<TTValue>(IEnumerable<TXKey> keys, IEnumerable<TTValue> values);
    }

    /// <summary>
    /// Fixes the value type too, adding a map view, a value array view and value-typed replace
    /// calls.
    /// </summary>
    public interface IDataColumnTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> : 
        IDataColumnT<TKey, TKeyView, TXKey>, IDataColumn
        where TKey : unmanaged where TKeyView : unmanaged
        where TValue : unmanaged where TValueView : unmanaged
    {
        FlatMapViewTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> Map { get; }
        TFlatArrayView<TValue, TValueView, TXValue> Values { get; }
        bool Replace(TKey key, TValue value);

        bool ReplaceXX(TXKey key, TXValue value);
        TXValue GetValueAtX(UInt32 index);
        int ReplaceListXX(IEnumerable<TXKey> keys, IEnumerable<TXValue> values);
    }
}
