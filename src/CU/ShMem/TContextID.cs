/*
 * Assigns each comparable value type a one-byte context number, which TComparerID packs above the
 * value pair ID. The static constructor fills the type table once. It puts each scalar with its
 * TScalarView, and each string or blob type with its view, under one shared number. Unregistered
 * types map to zero.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem
  {
  internal class TContextID
    {
    /// <summary>
    /// Groups a scalar, its view type and the matching family under one context number. String and
    /// Blob share a context with their views.
    /// </summary>
    private enum ID: byte
      {
      None = 0,
      //
      Bool = 1,
      Byte = 2,
      Short= 3,
      Int  = 4,
      Long = 5,
      Date = 6,
      DateTime = 7,
      FlatType = 8,
      Double = 9,
      //
      String=10,
      Blob  =11,
      }

    /// <summary>
    /// Add throws on a type that is already present, so each type belongs to exactly one context.
    /// </summary>
    private static Dictionary<Type, ID> ByType = new();

    public static byte GetID<T>()         => (byte)GetID(typeof(T));
    public static byte GetID<T1, T2>()    => (byte)GetID(typeof(T1), typeof(T2));

    //
    private static ID GetID(Type t)  => ByType.TryGetValue(t, out var id) ? id : ID.None;
    //
    private static ID GetID(Type t1, Type t2)
      {
      // Example: FlatHandle with TBlobView misses on FlatHandle and falls back to the view, giving
      // Blob (11).
      var id = GetID(t1);
      if (id != ID.None)
        return id;

      return GetID(t2);
      }
    //
    private static void Add(Type t, ID id)  => ByType.Add(t, id);
    private static void Add<T>(ID id)       => Add(typeof(T), id);
    private static void AddScalar<T>(ID id) where T: unmanaged
      {
      Add<T>       (id);
      Add<TScalarView<T>>(id);
      }
    //
    static TContextID()
      {
      AddScalar<bool>    (ID.Bool);
      AddScalar<byte>    (ID.Byte);
      AddScalar<short>   (ID.Short);
      AddScalar<int>     (ID.Int);
      AddScalar<long>    (ID.Long);
      AddScalar<Date>    (ID.Date);
      AddScalar<DateTime>(ID.DateTime);
      AddScalar<FlatType>(ID.FlatType);
      AddScalar<double>  (ID.Double);
      //
      Add<TStringView>(ID.String);
      Add<string>     (ID.String);
      //
      Add<TBlobView>(ID.Blob);
      Add<byte[]>   (ID.Blob);
      //
      }
    }
  }
