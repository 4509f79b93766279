/*
 * Converts a CScreen field's Type into a flat storage byte code through
 * FlatStorageID.FromSystemValueType.
 */
using System;

namespace DORLABEX.Clients.CScreen
{
    using CU.ShMem;
    using DORLABEX.CScreen.Interfaces;

    internal static class Extensions
    {
        public static byte ToFlatStorageID(this ICSField field) => FlatStorageID.FromSystemValueType(field.Type);
    }
}
