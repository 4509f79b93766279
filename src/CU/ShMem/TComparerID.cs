/*
 * Packs a comparer ID as an 8-bit context ID above a 16-bit type-pair ID: context 2 with pair
 * 0x0809 gives 0x020809.
 */
namespace CU.ShMem
  {
  internal class TComparerID
    {
    public static int GetID<TC, TCView, T1, T2>()
      {
      var id1 = TContextID    .GetID<TC, TCView>();
      var id2 = TValueTypePairID.GetID<T1, T2>();
      return Join(id1, id2);
      }

    public static int Invert(int id)
      {
      var (id1, id2) = Split(id);
      // Keeps the context byte and swaps only the two type bytes.
      return Join(id1, TValueTypePairID.Invert(id2));
      }

    public static int Join(byte contextID, ushort valuePairID)      => contextID << 16 | valuePairID;
    public static (byte, ushort) Split(int id)
      {
      var t1 = (byte)(id >> 16);
      var t2 = (ushort)id;
      return (t1, t2);
      }
    }
  }
