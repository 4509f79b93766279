/*
 * Key-only counterpart of a data column: an index offers lookup, Replace and removal of keys in
 * untyped (V), per-call generic (T) and, in IDataIndexT, TXKey forms. Here Replace returns an int
 * instead of a bool. Release is declared directly on the interface, which does not extend
 * IFlatObject.
 */
using System;
using System.Runtime.ConstrainedExecution;

namespace CU.ShMem
{
    public interface IDataIndex : IDataIndexDef
    {
        UInt32 Count { get; }

        /// <summary>
        /// Gives a key at a position as a TVarView, while GetKeyAtV gives a TVarValueView.
        /// </summary>
        TVarView GetKeyVarViewAt(uint index);
        TVarValueView GetKeyAtV(UInt32 index);

        bool ContainsV(TVarValueView key);
        int IndexOfV(TVarValueView key);
        int IndexOfGEV(TVarValueView key);
        int IndexOfLEV(TVarValueView key);

        int ReplaceV(TVarValueView key);
        bool RemoveV(TVarValueView key);

        bool ContainsT<TTKey>(TTKey key);
        int IndexOfT<TTKey>(TTKey key);
		int IndexOfGET<TTKey>(TTKey key);
		int IndexOfLET<TTKey>(TTKey key);

        int ReplaceT<TTKey>(TTKey key);
        bool RemoveT<TTKey>(TTKey key);

        bool RemoveAt(UInt32 index);

        void Release();
    }

    /// <summary>
    /// Declares no constraints on TKey, TKeyView or TXKey, unlike the column interfaces.
    /// </summary>
    public interface IDataIndexT<TKey, TKeyView, TXKey> : IDataIndex
    {
        /// <summary>
        /// Returns the extended TXKey form. TKeyView and per-call TTKey forms are available
        /// separately.
        /// </summary>
        TXKey GetKeyAt(UInt32 index);
        TTKey GetKeyAtT<TTKey>(UInt32 index);
        TKeyView GetKeyViewAt(UInt32 index);

        bool Contains(TXKey key);
		int IndexOf(TXKey key);
		int IndexOfGE(TXKey key);
		int IndexOfLE(TXKey key);

        int Replace(TXKey key);

        bool Remove(TXKey key);
    }
}
