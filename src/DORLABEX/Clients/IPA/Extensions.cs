/*
 * Maps an IPA field's system value type to a flat storage identifier byte.
 */
using DORLABEX.IPA.Interfaces;
using CU.ShMem;

namespace DORLABEX.Clients.IPA
{
  internal static class Extensions
  {
    public static byte ToFlatStorageID(this IIPAField field) => FlatStorageID.FromSystemValueType(field.Type);
  }
}
