
/*
 * Declares map writers that are read by key or by position, in three layers. The first is untyped;
 * the second fixes the key type; the third fixes both key and value types. Each typed layer adds
 * overloads beside the object-based members it inherits, and does not replace them.
 */
namespace CU.Core {
    #region (*) ICoreMapWriter

    public interface ICoreMapWriter : ICoreWriter {
        System.Type GetKeyType();
        System.Type GetValueType();

        int IndexOfKey(object objKey);
        object GetKeyAt(int index);
        object GetValueAt(int index);

        int Insert(object objKey, object objValue);
        int Replace(object objKey, object objValue);
        int Remove(object objKey);

        void RemoveAll();
        /// <summary>
        /// Unlike the array writer's Reserve, this returns a bool.
        /// </summary>
        bool Reserve(int totalCount);
    }

    public interface ICoreMapWriterT<TKey> : ICoreMapWriter, ICoreWriter {
        int IndexOfKey(TKey key);
        TKey GetKeyAt(int index);

        int Insert(TKey key, object objValue);
        int Replace(TKey key, object objValue);
        int Remove(TKey key);
    }

    public interface ICoreMapWriterTT<TKey, TValue> : ICoreMapWriterT<TKey>, ICoreMapWriter, ICoreWriter {
        TValue GetValueAt(int index);

        int Insert(TKey key, TValue value);
        int Replace(TKey key, TValue value);
    }
    #endregion
}
