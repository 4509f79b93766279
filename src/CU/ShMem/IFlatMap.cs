/*
 * Key-to-value map interfaces in three layers. IFlatMap gives untyped TVarValueView (V) and
 * per-call generic (T) access. IFlatMapT adds the extended TXKey key form (X). IFlatMapTT adds the
 * extended TXValue value form. Suffixes name the key form first and then the value form:
 * GetValueXT takes an X key and returns a T value. The IndexOf methods return signed int, while
 * positions passed in are unsigned.
 */
using System;

namespace CU.ShMem
{
    public interface IFlatMap
    {
        UInt32 Count { get; }

        bool ContainsV(TVarValueView key);
        int IndexOfV(TVarValueView key);
        int IndexOfGEV(TVarValueView key);
        int IndexOfLEV(TVarValueView key);
        TVarValueView GetKeyAtV(UInt32 index); /* key value does not have "=" prefix */
        TVarValueView GetValueAtV(UInt32 index); /* value may have "=" prefix to indicate errors */
        TVarValueView GetValueVV(TVarValueView key);
        bool RemoveV(TVarValueView key);
        /// <summary>
        /// Replaces by position, while ReplaceVV replaces by key.
        /// </summary>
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

        bool ReplaceAtT<TTValue>(UInt32 index, TTValue value);
        bool ReplaceTT<TTKey, TTValue>(TTKey key, TTValue value);
    }

    /// <summary>
    /// Adds the TXKey key form on top of IFlatMap, with values still read or written in per-call T
    /// form.
    /// </summary>
    public interface IFlatMapT<TKey, TKeyView, TXKey> : IFlatMap
        where TKey : unmanaged where TKeyView : unmanaged
    {
        bool ContainsX(TXKey key);
        int IndexOfX(TXKey key);
        int IndexOfGEX(TXKey key);
        int IndexOfLEX(TXKey key);
        TXKey GetKeyAtX(UInt32 index);

        TTValue GetValueXT<TTValue>(TXKey key);
        bool ReplaceXT<TTValue>(TXKey key, TTValue value);
    }

    /// <summary>
    /// Fixes the value types too, adding TXValue reads by position or key and writes by key or
    /// position.
    /// </summary>
    public interface IFlatMapTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> : 
        IFlatMapT<TKey, TKeyView, TXKey>, IFlatMap
        where TKey : unmanaged where TKeyView : unmanaged
        where TValue : unmanaged where TValueView : unmanaged
    {
        TXValue GetValueAtX(UInt32 index);

        TXValue GetValueXX(TXKey key);
        bool ReplaceXX(TXKey key, TXValue value);
        bool ReplaceAtX(UInt32 key, TXValue value);
    }
}
