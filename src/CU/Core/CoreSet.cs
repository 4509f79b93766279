
/*
 * Declares writers for named sets of columns and of tables. The typed variants redeclare Add and
 * GetOrAdd with new, so a call through the typed interface returns a typed column or table writer.
 * The untyped members are still inherited, so an implementing class must supply both forms.
 */
namespace CU.Core {

    #region (*) ICoreDataTableSetWriter

    public interface ICoreDataColumnSetWriter : ICoreWriter, ICoreNamedSet<ICoreDataColumnWriter> {
        System.Type GetKeyType();
        ICoreDataColumnWriter Add(string colName, System.Type valueType);
        ICoreDataColumnWriter GetOrAdd(string colName, System.Type valueType);
    }

    public interface ICoreDataColumnSetWriterT<TKey> : ICoreDataColumnSetWriter, ICoreWriter, ICoreNamedSet<ICoreDataColumnWriter>, ICoreNamedSet<ICoreDataColumnWriterT<TKey>> {
        new ICoreDataColumnWriterT<TKey> Add(string colName, System.Type valueType);
        new ICoreDataColumnWriterT<TKey> GetOrAdd(string colName, System.Type valueType);
    }
    #endregion

    #region (*) ICoreDataTableSetWriter

    public interface ICoreDataTableSetWriter : ICoreWriter, ICoreNamedSet<ICoreDataTableWriter> {
        System.Type GetKeyType();
        ICoreDataTableWriter Add(string tableName);
        ICoreDataTableWriter GetOrAdd(string tableName);
    }

    public interface ICoreDataTableSetWriterT<TKey> : ICoreDataTableSetWriter, ICoreWriter, ICoreNamedSet<ICoreDataTableWriter>, ICoreNamedSet<ICoreDataTableWriterT<TKey>> {
        new ICoreDataTableWriterT<TKey> Add(string tableName);
        new ICoreDataTableWriterT<TKey> GetOrAdd(string tableName);
    }
    #endregion
}
