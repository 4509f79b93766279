using Microsoft.Data.Sqlite;
using SQL.Abstracts;

namespace SQLite.NET
{
    /// <summary>
    /// A transaction on a <see cref="SqlConnection"/>; commands join it through their Transaction.
    /// </summary>
    public class SqlTransaction : AbstractTransaction
    {
        internal SqlTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        internal SqliteTransaction Inner { get; }

        public override void Commit() => Inner.Commit();

        public override void Rollback() => Inner.Rollback();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
