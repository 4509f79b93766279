/*
 * Holds the registered comparers in one static dictionary keyed by comparer ID. The static
 * constructor runs each registrar, and each one calls back into Add, so the first use of the class
 * triggers all registration. The field initializer runs before that constructor body, so the
 * dictionary exists when Add is first called.
 */
using System.Collections.Generic;

namespace CU.ShMem
  {
  internal class TValueComparerRepository
    {
    private static Dictionary<int, IFlatValueComparer> ByID = new Dictionary<int, IFlatValueComparer>();

    static TValueComparerRepository()
      {
      ScalarComparer<bool>           .AddToRepository();
      ScalarComparer<byte>           .AddToRepository();
      ScalarComparer<short>          .AddToRepository();
      ScalarComparer<int>            .AddToRepository();
      ScalarComparer<long>           .AddToRepository();
      ScalarComparer<double>         .AddToRepository();
      ScalarComparer<Date>           .AddToRepository();
      ScalarComparer<System.DateTime>.AddToRepository();
      ScalarComparer<FlatType>       .AddToRepository();
      StringComparerCI               .AddToRepository();
      BlobComparer                   .AddToRepository();
      }

    internal static void Add(IFlatValueComparer comparer)
      {
      // Dictionary.Add throws ArgumentException when an ID is already present, so each context and
      // type pair can be registered only once.
      ByID.Add(comparer.ID, comparer);          
      }

    public static IFlatValueComparer Get(int comparerID) => ByID.TryGetValue(comparerID, out var comparer) ? comparer : null;
    public static IFlatValueComparer<T1, T2> Get<TC, TCView, T1, T2>()
      {
      int comparerID = TComparerID.GetID<TC, TCView, T1, T2>();
      // Yields null both when the ID is missing and when the stored comparer is not for (T1, T2).
      return Get(comparerID) as IFlatValueComparer<T1, T2>;
      }

    public static IFlatValueComparer<T1, T2> GetComparer<T1, T2>()
      {
      var comparerID = TValueTypePairID.GetID<T1, T2>();
      // The key here is the bare type-pair ID with no context byte, so it matches only entries
      // whose context part is zero.
      return ByID.TryGetValue(comparerID, out var iComparer) ? iComparer as IFlatValueComparer<T1, T2> : null;
      }

    }
  }
