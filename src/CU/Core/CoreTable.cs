
namespace CU.Core {

    #region (*) ICoreDataTableWriter

    /// <summary>
    /// A named column: a map from row key to value, written between BeginWrite and EndWrite.
    /// </summary>
    public interface ICoreDataColumnWriter : ICoreMapWriter, ICoreWriter, ICoreNamed {
    }

    public interface ICoreDataColumnWriterT<TKey> : ICoreDataColumnWriter, ICoreMapWriterT<TKey>, ICoreMapWriter, ICoreWriter, ICoreNamed {
    }

    /// <summary>
    /// A named table: a set of columns over one key.
    /// </summary>
    public interface ICoreDataTableWriter : ICoreDataColumnSetWriter, ICoreWriter, ICoreNamed {
    }

    public interface ICoreDataTableWriterT<TKey> : ICoreDataTableWriter, ICoreDataColumnSetWriterT<TKey>, ICoreDataColumnSetWriter, ICoreWriter, ICoreNamed {
    }
    #endregion
}
