    //--------------------------------------------------------------------------
    using System;
    //--------------------------------------------------------------------------
    namespace CU.ShMem {
    //--------------------------------------------------------------------------
    public static class TFlatMapFill {
        private static unsafe void
        uncheckedFillForward(TRange<Date> srcKeys, TRange<double> srcValues, TRange<Date> dstKeys, TRange<double> dstValues)
            {
            uint keysCount = dstKeys.Count;
            uint srcCount = srcKeys.Count;

            for (uint i = 0; i < keysCount; i++)
                ;

            var psk = srcKeys.PtrBegin;
            var psv = srcValues.PtrBegin;
            var pdk = dstKeys.PtrBegin;
            var pdv = dstValues.PtrBegin;
            }
        //--------------------------------------------------------------------------
        public static class DateKey {
            /// <summary>
            /// Sets every key in dstKeys in dstMap to the value of the nearest source entry at or
            /// before that key, or to the first source value when the key lies before all source
            /// keys. Example: with source {Jan 1: 10, Jan 5: 20}, Jan 3 gets 10, Jan 7 gets 20 and
            /// an earlier date such as Dec 30 gets 10 through the fallback.
            /// </summary>
            public static void
            FillForward(
                TFlatMap<Date, double> dstMap,
                TSortedArrayView<Date, Date, Date> dstKeys,
                FlatMapViewTT<Date, Date, Date, double, double, double> srcMap
            ) {
                // An empty source returns before any Replace, so dstMap keeps whatever entries it
                // already had.
                if (srcMap.Count == 0)
                    return;

                for (uint i = 0; i < dstKeys.Count; ++i) {
                    var key = dstKeys.GetAt(i);
                    var val = FillForwardValue(key, srcMap);
                    dstMap.Replace(key, val);
                    }
                }
            //----------------------
            public static void
            FillBackward(
                TFlatMap<Date, double> dstMap,
                TSortedArrayView<Date, Date, Date> dstKeys,
                FlatMapViewTT<Date, Date, Date, double, double, double> srcMap
            ) {
                // Mirrors FillForward. Each destination key takes the nearest source entry at or
                // after it, falling back to the last entry before it when the key lies past all
                // source keys. Example: with source {Jan 1: 10, Jan 5: 20}, Jan 3 gets 20 and Jan
                // 7 gets 20.
                if (srcMap.Count == 0)
                    return;

                for (uint i = 0; i < dstKeys.Count; ++i) {
                    var key = dstKeys.GetAt(i);
                    var val = FillBackwardValue(key, srcMap);
                    dstMap.Replace(key, val);
                    }
                }
            //----------------------
            public static void
            FillInterpolate(
                TFlatMap<Date, double> dstMap,
                TSortedArrayView<Date, Date, Date> dstKeys,
                FlatMapViewTT<Date, Date, Date, double, double, double> srcMap
            ) {
                // Each destination key gets InterpolatedValue. Keys between two source keys get a
                // linear blend, and keys outside the source range take the value at the nearer
                // end.
                if (srcMap.Count == 0)
                    return;

                for (uint i = 0; i < dstKeys.Count; ++i) {
                    var key = dstKeys.GetAt(i);
                    var val = InterpolatedValue(key, srcMap);
                    dstMap.Replace(key, val);
                    }
                }
            //----------------------
            public static double
            FillForwardValue(
                Date dstKey,
                FlatMapViewTT<Date, Date, Date, double, double, double> srcMap
            ) {
                // findSrcIndexLE has already tried the opposite direction, so a negative id means
                // both lookups failed, and NaN marks the missing value.
                var id = findSrcIndexLE(dstKey, srcMap);
                if (id < 0)
                    return double.NaN;
                return srcMap.Values.GetAt((uint)id);
                }
            //----------------------
            public static double
            FillBackwardValue(
                Date dstKey,
                FlatMapViewTT<Date, Date, Date, double, double, double> srcMap
            ) {
                // Same as FillForwardValue with the search order reversed; NaN comes back only
                // when neither direction finds an index.
                var id = findSrcIndexGE(dstKey, srcMap);
                if (id < 0)
                    return double.NaN;
                return srcMap.Values.GetAt((uint)id);
                }
            //----------------------
            public static double
            InterpolatedValue(
                Date dstKey,
                FlatMapViewTT<Date, Date, Date, double, double, double> srcMap
            ) {
                // The LE lookup runs first, so an exact key match returns the stored value without
                // interpolation. Date.Undefined and NaN only fill the slots of a side whose lookup
                // failed; they are never used, because each use is guarded by its flag.
                var src_ltId = srcMap.IndexOfLE(dstKey);
                var src_ltOk = src_ltId >= 0;
                var src_ltKey = src_ltOk ? srcMap.GetKeyAt((uint)src_ltId) : Date.Undefined;
                var src_ltValue = src_ltOk ? srcMap.GetValueAt((uint)src_ltId) : double.NaN;
                if (src_ltOk && src_ltKey == dstKey)
                    return src_ltValue;
                var src_gtId = srcMap.IndexOfGE(dstKey);
                var src_gtOk = src_gtId >= 0;
                var src_gtKey = src_gtOk ? srcMap.GetKeyAt((uint)src_gtId) : Date.Undefined;
                var src_gtValue = src_gtOk ? srcMap.GetValueAt((uint)src_gtId) : double.NaN;
                // When both neighbours exist the value is blended. When only one exists (dstKey
                // before the first or after the last source key), that side's value is used
                // unchanged.
                if (src_ltOk && src_gtOk)
                    return calcInterpolatedValue(dstKey, src_ltKey, src_gtKey, src_ltValue, src_gtValue);
                if (src_ltOk)
                    return src_ltValue;
                if (src_gtOk)
                    return src_gtValue;
                return double.NaN;
                }
            //----------------------
            private static double
            calcInterpolatedValue(Date dstKey, Date ltKey, Date gtKey, double ltValue, double gtValue) {
                // toLt is the fraction of the way from ltKey to gtKey, so ltValue is weighted by 1
                // - toLt. Example: ltKey Jan 1 with 10, gtKey Jan 5 with 20, dstKey Jan 2: full =
                // 4, toLt = 0.25, toGt = 0.75, result 10 * 0.75 + 20 * 0.25 = 12.5.
                var full = gtKey.TotalDays - ltKey.TotalDays;
                var toLt = (dstKey.TotalDays - ltKey.TotalDays) / full;
                var toGt = 1.0 - toLt;
                return ltValue * toGt + gtValue * toLt;
                }
            //----------------------
            private static int
            findSrcIndexLE(
                Date dstKey,
                FlatMapViewTT<Date, Date, Date, double, double, double> srcMap
            ) {
                // Prefers the closest source key at or before dstKey and takes the first key after
                // it only when that lookup is negative; a negative result means both lookups
                // failed.
                var id = srcMap.IndexOfLE(dstKey);
                if (id < 0)
                    id = srcMap.IndexOfGE(dstKey);
                return id;
                }
            //----------------------
            private static int
            findSrcIndexGE(
                Date dstKey,
                FlatMapViewTT<Date, Date, Date, double, double, double> srcMap
            ) {
                // The reverse priority of findSrcIndexLE: the key at or after dstKey is tried
                // first, and the one before it is the fallback.
                var id = srcMap.IndexOfGE(dstKey);
                if (id < 0)
                    id = srcMap.IndexOfLE(dstKey);
                return id;
                }
            //----------------------
            public static void UnitTest() {
                var h2 = new TFlatMap<Date, double>();
                var k = new Date(2020, 1, 1);
                var v = 100.0;
                h2.Replace(k, v);
                }
            }
        //--------------------------------------------------------------------------
        public static class DateTimeKey {
            /// <summary>
            /// The same fill, backfill and interpolation rules as DateKey, for DateTime keys;
            /// distances for interpolation are measured in ticks instead of days.
            /// </summary>
            public static void
            FillForward(
                TFlatMap<DateTime, double> dstMap,
                TSortedArrayView<DateTime, DateTime, DateTime> dstKeys,
                FlatMapViewTT<DateTime, DateTime, DateTime, double, double, double> srcMap
            ) {
                if (srcMap.Count == 0)
                    return;

                for (uint i = 0; i < dstKeys.Count; ++i) {
                    var key = dstKeys.GetAt(i);
                    var val = FillForwardValue(key, srcMap);
                    dstMap.Replace(key, val);
                    }
                }
            //----------------------
            public static void
            FillBackward(
                TFlatMap<DateTime, double> dstMap,
                TSortedArrayView<DateTime, DateTime, DateTime> dstKeys,
                FlatMapViewTT<DateTime, DateTime, DateTime, double, double, double> srcMap
            ) {
                if (srcMap.Count == 0)
                    return;

                for (uint i = 0; i < dstKeys.Count; ++i) {
                    var key = dstKeys.GetAt(i);
                    var val = FillBackwardValue(key, srcMap);
                    dstMap.Replace(key, val);
                    }
                }
            //----------------------
            public static void
            FillInterpolate(
                TFlatMap<DateTime, double> dstMap,
                TSortedArrayView<DateTime, DateTime, DateTime> dstKeys,
                FlatMapViewTT<DateTime, DateTime, DateTime, double, double, double> srcMap
            ) {
                if (srcMap.Count == 0)
                    return;

                for (uint i = 0; i < dstKeys.Count; ++i) {
                    var key = dstKeys.GetAt(i);
                    var val = InterpolatedValue(key, srcMap);
                    dstMap.Replace(key, val);
                    }
                }
            //----------------------
            public static double
            FillForwardValue(
                DateTime dstKey,
                FlatMapViewTT<DateTime, DateTime, DateTime, double, double, double> srcMap
            ) {
                var id = findSrcIndexLE(dstKey, srcMap);
                if (id < 0)
                    return double.NaN;
                return srcMap.Values.GetAt((uint)id);
                }
            //----------------------
            public static double
            FillBackwardValue(
                DateTime dstKey,
                FlatMapViewTT<DateTime, DateTime, DateTime, double, double, double> srcMap
            ) {
                var id = findSrcIndexGE(dstKey, srcMap);
                if (id < 0)
                    return double.NaN;
                return srcMap.Values.GetAt((uint)id);
                }
            //----------------------
            public static double
            InterpolatedValue(
                DateTime dstKey,
                FlatMapViewTT<DateTime, DateTime, DateTime, double, double, double> srcMap
            ) {
                var src_ltId = srcMap.IndexOfLE(dstKey);
                var src_ltOk = src_ltId >= 0;
                // DateTime.MinValue only fills the key of a missing neighbour and is never read,
                // because each use is guarded by src_ltOk or src_gtOk.
                var src_ltKey = src_ltOk ? srcMap.GetKeyAt((uint)src_ltId) : DateTime.MinValue;
                var src_ltValue = src_ltOk ? srcMap.GetValueAt((uint)src_ltId) : double.NaN;
                if (src_ltOk && src_ltKey == dstKey)
                    return src_ltValue;
                var src_gtId = srcMap.IndexOfGE(dstKey);
                var src_gtOk = src_gtId >= 0;
                var src_gtKey = src_gtOk ? srcMap.GetKeyAt((uint)src_gtId) : DateTime.MinValue;
                var src_gtValue = src_gtOk ? srcMap.GetValueAt((uint)src_gtId) : double.NaN;
                if (src_ltOk && src_gtOk)
                    return calcInterpolatedValue(dstKey, src_ltKey, src_gtKey, src_ltValue, src_gtValue);
                if (src_ltOk)
                    return src_ltValue;
                if (src_gtOk)
                    return src_gtValue;
                return double.NaN;
                }
            //----------------------
            private static double
            calcInterpolatedValue(DateTime dstKey, DateTime ltKey, DateTime gtKey, double ltValue, double gtValue) {
                // Declaring full as double makes the division floating-point; two long tick
                // differences alone would divide as integers and truncate the fraction to 0.
                // Example: ltKey 00:00 worth 4, gtKey 06:00 worth 10, dstKey 02:00: toLt = 1/3,
                // result 4 * 2/3 + 10 * 1/3 = 6.
                double full = gtKey.Ticks - ltKey.Ticks;
                var toLt = (dstKey.Ticks - ltKey.Ticks) / full;
                var toGt = 1.0 - toLt;
                return ltValue * toGt + gtValue * toLt;
                }
            //----------------------
            private static int
            findSrcIndexLE(
                DateTime dstKey,
                FlatMapViewTT<DateTime, DateTime, DateTime, double, double, double> srcMap
            ) {
                var id = srcMap.IndexOfLE(dstKey);
                if (id < 0)
                    id = srcMap.IndexOfGE(dstKey);
                return id;
                }
            //----------------------
            private static int
            findSrcIndexGE(
                DateTime dstKey,
                FlatMapViewTT<DateTime, DateTime, DateTime, double, double, double> srcMap
            ) {
                var id = srcMap.IndexOfGE(dstKey);
                if (id < 0)
                    id = srcMap.IndexOfLE(dstKey);
                return id;
                }
            //----------------------
            }
        //--------------------------------------------------------------------------
        }
    //--------------------------------------------------------------------------
    }
