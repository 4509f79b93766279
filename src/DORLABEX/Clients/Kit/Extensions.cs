/*
 * Maps a time-series field's declared type to a flat storage ID byte.
 */
using System;

using CU.ShMem;

using DalleZo.Avalanche.TimeSeriesSuite;
// ReSharper disable InconsistentNaming
using TCPPnshPriceConst = com.dallezo.jmaf.util.ConstPrice;

namespace DORLABEX.Clients.Kit
{
    internal static class Extensions
    {
        private static readonly Type _priceType = typeof(TCPPnshPriceConst);

        public static byte ToFlatStorageID(this TimeSeriesField field)
        {
            var fType = field.FieldType;
            // Any type assignable to the cached price type, including subclasses, yields 8 before
            // the generic system-type lookup runs.
            if (_priceType.IsAssignableFrom(fType)) return 8;
            return FlatStorageID.FromSystemValueType(fType);
        }
    }
}
