using System.Data;
using System.Xml;

namespace CU.ShMem
{
    /// <summary>
    /// Field names as ADO consumers see them: characters a column name cannot hold are escaped the
    /// way ADO.NET escapes them (_xHHHH_), and decoded back on lookup.
    /// </summary>
    public static class AdoUtil
    {
        public static string EncodeName(string name)
        {
            return XmlConvert.EncodeLocalName(name);
        }

        public static string DecodeName(string name)
        {
            return XmlConvert.DecodeName(name);
        }

        /// <summary>
        /// Copies a table into a DataTable of that name: one column per table column (encoded
        /// name, values as objects), one row per table row. Blank cells become DBNull.
        /// </summary>
        public static DataTable CreateDataTable(string tableName, ITableReader table)
        {
            var result = new DataTable(tableName);
            for (var c = 0; c < table.ColumnCount; ++c)
                result.Columns.Add(EncodeName(table.GetColumnNameAt(c)), typeof(object));

            var values = new object[table.ColumnCount];
            for (var r = 0; r < table.RowCount; ++r) {
                for (var c = 0; c < values.Length; ++c)
                    values[c] = table.GetCellAt(r, c).ToValueObject() ?? System.DBNull.Value;
                result.Rows.Add(values);
            }
            return result;
        }
    }
}
