/*
 * Assigns each value type used by the comparers a small byte ID, in the order the static
 * constructor registers them, and keeps lookups in both directions. Reordering or inserting
 * registrations shifts the IDs of every later type, and with them every comparer ID built from
 * those types.
 */
using System.Collections.Generic;

namespace CU.ShMem
  {
  internal class TValueTypeID
    {
    private static byte                 LastID  = 0;
    private static Dictionary<byte, System.Type> ByID    = new Dictionary<byte, System.Type>();
    private static Dictionary<System.Type, byte> ByType  = new Dictionary<System.Type, byte>();
    //
    static TValueTypeID()
      {
      Add<FlatHandle>();
      //
      AddScalar<bool>();
      AddScalar<byte>();
      AddScalar<short>();
      AddScalar<int>();
      AddScalar<long>();
      AddScalar<Date>();
      AddScalar<System.DateTime>();
      AddScalar<FlatType>();
      AddScalar<double>();
      //
      Add<string,  TStringView>();
      Add<byte[] , TBlobView>();
      }
    //
    public static void AddScalar<T>() where T: unmanaged  => Add<T, TScalarView<T>>();
    public static void Add<T1, T2>()    { Add<T1>(); Add<T2>(); }
    public static void Add<T>()         { Add(typeof(T)); }
    //
    public static void Add(System.Type t)
      {
      // Pre-increment makes the first ID 1, which leaves 0 as GetID's result for an unregistered
      // type.
      var id = ++LastID;
      ByID.Add(id, t);
      ByType.Add(t, id);
      }
    //
    public static bool ContainsID(byte id) => ByID.ContainsKey(id);
    //
    public static bool ContainsType(System.Type t) => ByType.ContainsKey(t);
    //
    public static byte GetID(System.Type t) => ByType.TryGetValue(t, out var id) ? id : (byte)0;
    public static byte GetID<T>()           => GetID(typeof(T));
    //
    public static System.Type GetType(byte id)  => ByID.TryGetValue(id, out var t) ? t : null;
    //
    }
  }
