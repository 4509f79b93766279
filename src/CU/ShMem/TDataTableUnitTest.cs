/*
 * Smoke test that builds an int-keyed table with time, flag and name columns, merges nine rows,
 * overwrites one time cell with a boxed DateTime, and logs the table's text form.
 */
using System;

namespace CU.ShMem
{
  public class TDataTableUnitTest
  {
    public static void Execute()
    {
      // A TStringCache is created before any table; the instance itself is not kept.
      new TStringCache(false);
      var t0 = new TDataTable<int>("IntKeyTestTable");
      t0.Columns.AppendDateTime("time");
      t0.Columns.AppendBool("flag");
      t0.Columns.AppendString("name");

      for(int i = 1; i < 10; ++i)
      {
        t0.MergeCell(i, "flag", i < 5);
        t0.MergeCell(i, "name", i.ToString());
        t0.MergeCell(i, "time", DateTime.Today.AddDays(-i));
      }

      object o = DateTime.Now;
      t0.MergeCell(4, "time", o);

      var fp = TVarView.FromHandle(t0.GetHandle(false));

      CU.Logger.Log.Write("Test data table:");
      CU.Logger.Log.Write(fp.ToString());

    }

  }
}
