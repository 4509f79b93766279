/*
 * Packs two type IDs into a ushort, with the first type in the high byte: int (8) with
 * TScalarView<int> (9) gives 0x0809, and Invert gives 0x0908.
 */
namespace CU.ShMem
  {
  internal class TValueTypePairID
    {
    public static ushort GetID<T1, T2>()
      {
      var id1 = TValueTypeID.GetID<T1>();
      var id2 = TValueTypeID.GetID<T2>();
      return Join(id1, id2);
      }

    public static ushort Invert(ushort id)
      {
      var (id1, id2) = Split(id);
      return Join(id2, id1);
      }

    public static ushort Join(byte t1, byte t2)             => (ushort)((t1 << 8) | t2);
    public static (byte t1, byte t2) Split(ushort id)
      {
      byte t1 = (byte)(id >> 8);
      byte t2 = (byte)id;
      return (t1, t2);
      }
    }
  }
