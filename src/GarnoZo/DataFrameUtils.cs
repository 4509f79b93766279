/*
 * Copies Apache Arrow record batches into a two-dimensional object grid and reads single cells
 * from Arrow arrays. In the grid, row 0 holds the column names and each later row holds one
 * record. Both grid builders take column names and types from the schema and pick a typed cast per
 * column from its type id, filling one whole column at a time. Only boolean, double, string and
 * 32- and 64-bit signed and unsigned integer columns are copied; cells of any other type stay
 * null. GetValue applies the same type switch to one index and returns the value instead of
 * storing it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Apache.Arrow;
using Apache.Arrow.Types;
using System.Dynamic;
namespace GarnoZo
{
    /// <summary>
    /// Holds only static members, so GetValue can be called as an extension method on any
    /// IArrowArray.
    /// </summary>
    public static class DataFrameUtils
    {
        /// <summary>
        /// Stacks several batches into one grid, one below the next, in list order. The list must
        /// hold at least one batch, since the column count and schema come from rb[0] and are
        /// applied to every batch. Each later batch must have the same columns in the same order,
        /// or the casts below fail.
        /// </summary>
        public static object[,] RecordBatchesToArray(List<RecordBatch> rb)
        {
            int num_rbs = rb.Count;
            int num_rows = 0;
            int num_cols = rb[0].ColumnCount;
            Schema schema = rb[0].Schema;
            for (int rb_num = 0; rb_num < num_rbs; rb_num++)
            {
                num_rows += rb[rb_num].Length;
            }
            Console.WriteLine("NUM RBS {0}", num_rbs);
            Console.WriteLine("NUM ROWS {0}", num_rows);
            Console.WriteLine("NUM COLS {0}", num_cols);
            // One extra row holds the names. For example, batches of 3 and 2 rows with 4 columns
            // give a 6 by 4 grid.
            object[,] rt = new object[num_rows + 1, num_cols];
            // offset is the grid row that takes the current batch's first record; it starts at 1
            // because row 0 holds the names.
            int offset = 1;
            try
            {
                for(int c = 0; c < num_cols; c++)
                {
                    rt[0, c] = schema.GetFieldByIndex(c).Name;
                }

                    for (int rb_num = 0; rb_num < num_rbs; rb_num++)
                    {
                        // Before each later batch, the previous batch's length is added. With
                        // lengths 3 and 2, the first batch fills rows 1 to 3, and the second
                        // starts at 1 + 3 = 4 and fills rows 4 and 5.
                        if (rb_num > 0)
                        {
                            offset += rb[rb_num - 1].Length;
                        }
                        for (int c = 0; c < num_cols; c++)
                        {
                            IArrowArray arrow_arr = rb[rb_num].Column(c);
                            // The type id from the first batch's schema picks the cast. An array
                            // of another concrete type throws InvalidCastException, which the
                            // catch below logs and rethrows.
                            switch (schema.GetFieldByIndex(c).DataType.TypeId)
                            {
                                case ArrowTypeId.Boolean:
                                    {
                                        var bool_arr = (BooleanArray)arrow_arr;
                                        for (int r = 0; r < bool_arr.Length; r++)
                                        {
                                            // GetValue returns a nullable bool, and boxing a null
                                            // nullable stores null, so null entries stay null in
                                            // the grid; the integer cases below behave the same
                                            // way.
                                            rt[r + offset, c] = bool_arr.GetValue(r);
                                        }
                                    }
                                    break;
                                case ArrowTypeId.Double:
                                    {
                                        var double_arr = (DoubleArray)arrow_arr;
                                        for (int r = 0; r < arrow_arr.Length; r++)
                                        {
                                            // double.Equals treats NaN as equal to NaN, unlike ==,
                                            // so both null and NaN entries become null cells here.
                                            if (double_arr.GetValue(r) == null ||double_arr.GetValue(r).Value.Equals(Double.NaN))
                                            {
                                                rt[r + offset, c] = null; 
                                            }
                                            else
                                            {
                                                rt[r + offset, c] = double_arr.GetValue(r);
                                            }
                                        }
                                    }
                                    break;
                                case ArrowTypeId.String:
                                    {
                                        var str_arr = (StringArray)arrow_arr;
                                        for (int r = 0; r < arrow_arr.Length; r++)
                                        {
                                            rt[r + offset, c] = str_arr.GetString(r);
                                        }
                                    }
                                    break;
                                case ArrowTypeId.UInt32:
                                    {
                                        var int_arr = (UInt32Array)arrow_arr;
                                        for (int r = 0; r < arrow_arr.Length; r++)
                                        {
                                            // Unsigned values are boxed as uint and ulong, so
                                            // readers of the grid get each column's own CLR type
                                            // rather than one common numeric type.
                                            rt[r + offset, c] = int_arr.GetValue(r);
                                        }
                                    }
                                    break;
                                case ArrowTypeId.UInt64:
                                    {
                                        var int_arr = (UInt64Array)arrow_arr;
                                        for (int r = 0; r < arrow_arr.Length; r++)
                                        {
                                            rt[r + offset, c] = int_arr.GetValue(r);
                                        }
                                    }
                                    break;
                                case ArrowTypeId.Int32:
                                    {
                                        var int_arr = (Int32Array)arrow_arr;
                                        for (int r = 0; r < arrow_arr.Length; r++)
                                        {
                                            rt[r + offset, c] = int_arr.GetValue(r);
                                        }
                                    }
                                    break;
                                case ArrowTypeId.Int64:
                                    {
                                        var int_arr = (Int64Array)arrow_arr;
                                        for (int r = 0; r < arrow_arr.Length; r++)
                                        {
                                            rt[r + offset, c] = int_arr.GetValue(r);
                                        }
                                    }
                                    break;
                                // Columns of any other type keep their name in row 0 and null in
                                // every data cell.
                                default:
                                    break;

                         


                        }
                    }
                    }
            } catch(Exception e)
            {
                // Any failure is written to the console and then passed on to the caller, so a
                // partly filled grid is never returned.
                Console.WriteLine(e);
                throw;
            }

            // Writes each header name beside a cell value to the console, row by row, before the
            // grid is returned.
            for (int r = 0; r < num_rows; r++)
            {
                for (int c = 0; c < num_cols; c++)
                {
                    Console.WriteLine("{0} {1}", rt[0, c], rt[r, c]);
                }
                Console.WriteLine();
            }
            return rt;
        }

        /// <summary>
        /// Uses the same grid layout for a single batch: names in row 0 and record r at row r + 1.
        /// Unlike the list version, a failure while copying is written to the console and not
        /// rethrown. The grid is then returned with the cells filled before the failure, and the
        /// rest left null.
        /// </summary>
        public static object[,] RecordBatchToArray(RecordBatch rb)
        {
            int num_rows = rb.Length;
            int num_cols = rb.ColumnCount;
            Schema schema = rb.Schema;
            object[,] rt = new object[num_rows + 1, num_cols];
            try
            {
                for (int c = 0; c < num_cols; c++)
                {
                    rt[0, c] = schema.GetFieldByIndex(c).Name;
                }
                for (int c = 0; c < num_cols; c++)
                {
                    IArrowArray arrow_arr = rb.Column(c);
                    switch (schema.GetFieldByIndex(c).DataType.TypeId)
                    {
                        case ArrowTypeId.Boolean:
                            {
                                var bool_arr = (BooleanArray)arrow_arr;
                                for (int r = 0; r < bool_arr.Length; r++)
                                {
                                    rt[r + 1, c] = bool_arr.GetValue(r);
                                }
                            }
                            break;
                        case ArrowTypeId.Double:
                            {
                                var double_arr = (DoubleArray)arrow_arr;
                                for (int r = 0; r < arrow_arr.Length; r++)
                                {
                                    // Null and NaN both become null cells, as in the list version.
                                    if (double_arr.GetValue(r) == null || double_arr.GetValue(r).Value.Equals(Double.NaN))
                                    {
                                        rt[r + 1, c] = null;
                                    }
                                    else
                                    {
                                        rt[r + 1, c] = double_arr.GetValue(r);
                                    }
                                }
                            }
                            break;
                        case ArrowTypeId.String:
                            {
                                var str_arr = (StringArray)arrow_arr;
                                for (int r = 0; r < arrow_arr.Length; r++)
                                {
                                    rt[r + 1, c] = str_arr.GetString(r);
                                }
                            }
                            break;
                        case ArrowTypeId.UInt32:
                            {
                                var int_arr = (UInt32Array)arrow_arr;
                                for (int r = 0; r < arrow_arr.Length; r++)
                                {
                                    rt[r + 1, c] = int_arr.GetValue(r);
                                }
                            }
                            break;
                        case ArrowTypeId.UInt64:
                            {
                                var int_arr = (UInt64Array)arrow_arr;
                                for (int r = 0; r < arrow_arr.Length; r++)
                                {
                                    rt[r + 1, c] = int_arr.GetValue(r);
                                }
                            }
                            break;
                        case ArrowTypeId.Int32:
                            {
                                var int_arr = (Int32Array)arrow_arr;
                                for (int r = 0; r < arrow_arr.Length; r++)
                                {
                                    rt[r + 1, c] = int_arr.GetValue(r);
                                }
                            }
                            break;
                        case ArrowTypeId.Int64:
                            {
                                var int_arr = (Int64Array)arrow_arr;
                                for (int r = 0; r < arrow_arr.Length; r++)
                                {
                                    rt[r + 1, c] = int_arr.GetValue(r);
                                }
                            }
                            break;
                        default:
                            break;




                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return rt;
        }

        /// <summary>
        /// Reads one cell, using the given type id to choose the cast, so typeId must match the
        /// array's concrete type or the cast throws. It is called as arr.GetValue(typeId, i).
        /// </summary>
        public static object GetValue(this IArrowArray arrow_arr, ArrowTypeId typeId, int index)
        {
            switch (typeId)
            {
                case ArrowTypeId.Boolean:
                    {
                        var bool_arr = (BooleanArray)arrow_arr;
                        return bool_arr.GetValue(index);
                    }
                case ArrowTypeId.Double:
                    {
                        var double_arr = (DoubleArray)arrow_arr;
                        // Here null and NaN both come back as Double.NaN rather than null, unlike
                        // the grid builders, which store null for them.
                        if (double_arr.GetValue(index) == null || double_arr.GetValue(index).Value.Equals(Double.NaN))
                        {
                            return Double.NaN;
                        }
                        else
                        {
                            return double_arr.GetValue(index);
                        }
                    }
                case ArrowTypeId.String:
                    {
                        var str_arr = (StringArray)arrow_arr;
                        return str_arr.GetString(index);
                    }
                case ArrowTypeId.UInt32:
                    {
                        var int_arr = (UInt32Array)arrow_arr;
                            // Integer and boolean results are boxed nullables, so a null entry
                            // comes back as null.
                            return int_arr.GetValue(index);
                    }
                case ArrowTypeId.UInt64:
                    {
                        var int_arr = (UInt64Array)arrow_arr;
                            return int_arr.GetValue(index);
                    }
                case ArrowTypeId.Int32:
                    {
                        var int_arr = (Int32Array)arrow_arr;
                            return int_arr.GetValue(index);
                    }
                case ArrowTypeId.Int64:
                    {
                        var int_arr = (Int64Array)arrow_arr;
                            return int_arr.GetValue(index);
                    }
                default:
                    break;

            }
            // Unsupported type ids reach this null, the same result as a null integer or boolean
            // entry, so a caller can't tell the two apart from the return value alone.
            return null;
        }

    }

}
