using Microsoft.Data.Sqlite;
using SQL.Abstracts;
using SQL.Interfaces;
using System;
using System.Data;

namespace SQLite.NET
{
    /// <summary>
    /// Runs SQL text on a <see cref="SqlConnection"/>; values go in as parameters ("@Name" in the text).
    /// </summary>
    public class SqlCommand : AbstractCommand
    {
        private readonly SqliteCommand myCommand;

        public SqlCommand(SqlConnection connection)
        {
            myCommand = connection.Inner.CreateCommand();
        }

        public override ITransaction Transaction
        {
            set => myCommand.Transaction = (value as SqlTransaction)?.Inner;
        }

        public override int ExecuteNonQuery(string command, params IParameter[] parameters) => Prepare(command, parameters).ExecuteNonQuery();

        public override IDataReader ExecuteReader(string command, params IParameter[] parameters) => Prepare(command, parameters).ExecuteReader();

        public override object ExecuteScalar(string command, params IParameter[] parameters) => Prepare(command, parameters).ExecuteScalar();

        private SqliteCommand Prepare(string command, IParameter[] parameters)
        {
            myCommand.CommandText = command;
            myCommand.Parameters.Clear();
            foreach (var parameter in parameters ?? Array.Empty<IParameter>())
            {
                var name = parameter.Name.StartsWith("@") ? parameter.Name : "@" + parameter.Name;
                var sqliteParameter = myCommand.Parameters.AddWithValue(name, parameter.Value ?? DBNull.Value);
                sqliteParameter.SqliteType = ToSqliteType(parameter.Type);
                sqliteParameter.Direction = parameter.Direction;
            }
            return myCommand;
        }

        private static SqliteType ToSqliteType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                case SqlDbType.Image:
                case SqlDbType.Timestamp:
                    return SqliteType.Blob;
                case SqlDbType.BigInt:
                case SqlDbType.Int:
                case SqlDbType.SmallInt:
                case SqlDbType.TinyInt:
                case SqlDbType.Bit:
                    return SqliteType.Integer;
                case SqlDbType.Float:
                case SqlDbType.Real:
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney:
                    return SqliteType.Real;
                default:
                    return SqliteType.Text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                myCommand.Dispose();
            base.Dispose(disposing);
        }
    }
}
