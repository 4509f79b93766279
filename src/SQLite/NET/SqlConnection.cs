using Microsoft.Data.Sqlite;
using SQL.Abstracts;
using SQL.Interfaces;
using System.Data.Common;

namespace SQLite.NET
{
    /// <summary>
    /// A connection to one SQLite file through Microsoft.Data.Sqlite (the system's libsqlite3 underneath).
    /// The connection string is read for its "Data Source"; other keys of the classic form ("Version=3") are left out.
    /// </summary>
    public class SqlConnection : AbstractConnection
    {
        private readonly string myConnectionString;
        private readonly string myDataSource;

        public SqlConnection(string connectionString)
        {
            myConnectionString = connectionString;
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            myDataSource = builder.TryGetValue("Data Source", out var source) ? source as string : null;
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = myDataSource }.ToString());
        }

        internal SqliteConnection Inner { get; }

        public override string ConnectionString => myConnectionString;

        public override string Database => myDataSource;

        public override bool IsConnected => Inner.State == System.Data.ConnectionState.Open;

        /// <summary>
        /// Opening a connection on a file that is not there creates it as an empty database.
        /// </summary>
        public override void CreateDatabase(string database)
        {
            using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = database, Mode = SqliteOpenMode.ReadWriteCreate }.ToString()))
                connection.Open();
        }

        public override void Connect() => Inner.Open();

        public override void Disconnect() => Inner.Close();

        public override ITransaction BeginTransaction() => new SqlTransaction(Inner.BeginTransaction());

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
