/*
 * A filtered view over a source array view. It holds an index array that maps each filtered
 * position to a source position, and every read goes through that map. The map is either built
 * once from a predicate in the constructor or supplied by the caller. The unit tests run
 * CoreArrayView.Select on integers, strings and dates and compare the results with expected
 * arrays.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
  public class CoreArrayViewFilter<T> : ICoreArrayViewT<T>
  {
    public CoreArrayViewFilter(ICoreArrayViewT<T> src, Func<T,Boolean> dInclude)
    {
      mySrc = src;
      // mySrc must be set before reindex, which reads from it.
      reindex(dInclude);
    }

    public CoreArrayViewFilter(ICoreArrayViewT<T> src, ICoreArrayViewT<Int32> indexer)
    {
      mySrc = src;
      // The supplied indexer is used as it is, so every entry must be a valid source index.
      myIndexer = indexer;
    }

    public Type GetItemType()
    {
      return mySrc.GetItemType();
    }

    public Int32 Count
    {
      // Count is the number of selected items, not the size of the source.
      get { return myIndexer.Count; }
    }

    public T GetAt(Int32 index)
    {
      return mySrc.GetAt(srcIndex(index));
    }

    public Object GetObjAt(Int32 index)
    {
      // The source's own untyped accessor is used at the mapped position.
      return mySrc.GetObjAt(srcIndex(index));
    }

    private Int32 srcIndex(Int32 index)
    {
      return myIndexer.GetAt(index);
    }

    /// <summary>
    /// The predicate runs once per source item in source order, so the indexer is ascending and
    /// later changes to the source are not picked up. For source {1..10} and range [3..5] the
    /// indexer is {2,3,4}.
    /// </summary>
    private void reindex(Func<T,Boolean> dInclude)
    {
      CoreArray<Int32> cArray = new CoreArray<Int32>();
      for (Int32 i = 0; i < mySrc.Count; ++i)
      {
        if (!dInclude(mySrc.GetAt(i)))
          continue;
        cArray.Append(i);
      }
      myIndexer = cArray;
    }

    private ICoreArrayViewT<T> mySrc;
    private ICoreArrayViewT<Int32> myIndexer;
  }

  public static class CoreArrayViewFilter
  {
    static void VerifyFilter<T>(T[] input, Func<T,Boolean> dSelect, T[] expectedResult)
    {
      ICoreArrayViewT<T> cInput = new CoreArray<T>(input);
      var cResult = CoreArrayView.Select(cInput, dSelect);
      CoreArrayView.IsEqualTo(cResult, expectedResult, (IComparer<T>)null);
    }

    public static void UnitTest()
    {
      // select numbers in range [3..5]
      Func<Int32,Boolean> dSelect1 = (Int32 value) => { return value >= 3 && value <= 5; };

      // select strings of length 2
      Func<String,Boolean> dSelect2 = (String value) => { return value.Length == 2; };

      // select Fridays
      Func<DateTime,Boolean> dSelect3 = (DateTime value) => { return value.DayOfWeek == DayOfWeek.Friday; };

      // filter integers
      Int32[] iInput = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
      Int32[] iExpectedResult = { 3, 4, 5 };
      VerifyFilter(iInput, dSelect1, iExpectedResult);

      // filter strings
      String[] sInput = { "A", "BB", "C", "DD", "EEE", "F" };
      String[] sExpectedResult = { "BB", "DD" };
      VerifyFilter(sInput, dSelect2, sExpectedResult);

      // filter dates
      List<DateTime> dtInputList = new List<DateTime>();
      DateTime dtBase = new DateTime(2000, 1, 1);
      List<DateTime> dtExpectedResult = new List<DateTime>();
      // 366 consecutive days starting at dtBase are generated, and the expected Fridays are
      // collected with the same test the predicate uses.
      for (Int32 i = 0; i < 366; ++i)
      {
        DateTime dtInput = dtBase.AddDays(i);
        dtInputList.Add(dtInput);
        if (dtInput.DayOfWeek == DayOfWeek.Friday)
          dtExpectedResult.Add(dtInput);
      }
      VerifyFilter(dtInputList.ToArray(), dSelect3, dtExpectedResult.ToArray());
    }
  }
}
