using SQL.Abstracts;
using System.Data;

namespace SQLite.NET
{
    /// <summary>
    /// A named input value of a <see cref="SqlCommand"/>.
    /// </summary>
    public class SqlParameter : AbstractParameter
    {
        private readonly string myName;
        private readonly SqlDbType myType;

        public SqlParameter(string name, SqlDbType type, object value)
        {
            myName = name;
            myType = type;
            Value = value;
        }

        public override string Name => myName;

        public override object Value { get; set; }

        public override SqlDbType Type => myType;

        public override int Size => 0;

        public override ParameterDirection Direction => ParameterDirection.Input;
    }
}
