/*
 * Describes a set of registry locations as a pair of a hive selection and a view selection, and
 * expands that pair into single hive-and-view roots or into TRegKey objects for a given path. Both
 * parts are read-only, so the Force methods and the set operations return new roots instead of
 * changing this one. A root is single only when both parts are single, and when either part is
 * empty the whole root is empty and expands to nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ACU = CU;

namespace CU.RegUtil
{
    public class TRegRoot
    {
        public readonly TRegHive Hive;
        public readonly TRegView View;

        public TRegRoot(TRegHive hive, TRegView view)
        {
            Hive = hive;
            View = view;
        }

        /// <summary>
        /// One empty part is enough, since pairing an empty selection with anything yields no
        /// locations.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (Hive.IsEmpty)
                    return true;

                return View.IsEmpty;
            }
        }
        /// <summary>
        /// Requires the all-users hive selection and the full view selection together.
        /// </summary>
        public bool IsAll
        {
            get
            {
                if (!Hive.IsAU)
                    return false;

                return View.IsAll;
            }
        }
        public bool IsSingle
        {
            get
            {
                if (!Hive.IsSingle)
                    return false;

                return View.IsSingle;
            }
        }
        /// <summary>
        /// Anything that is neither empty nor one pair, such as one hive with two views.
        /// </summary>
        public bool IsMulti
        {
            get { return !IsEmpty && !IsSingle; }
        }

        public bool NeedsReadAdminRights
        {
            get { return Hive.NeedsReadAdminRights; }
        }
        public bool NeedsWriteAdminRights
        {
            get { return Hive.NeedsWriteAdminRights; }
        }

        public bool VerifyIsSingle()
        {
            if (IsSingle)
                return true;

            return false;
        }

        /// <summary>
        /// A single root prints as "view:hive" and several print each single pair joined by "|".
        /// Exceptions from the parts become text, so logging a root does not throw.
        /// </summary>
        public override string ToString()
        {
            try
            {
                if (IsEmpty)
                    return "<empty>";

                if (IsSingle)
                    return View.ToString() + ":" + Hive.ToString();

                var sb = new System.Text.StringBuilder();

                int cnt = 0;

                foreach (var r in ToSingleList())
                {
                    if (cnt++ > 0)
                        sb.Append('|');

                    sb.Append(r.ToString());
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                return "Exception: " + ex.Message;
            }
        }

        //
        // Forcing
        //

        public TRegRoot Force32() { return new TRegRoot(Hive, TRegView.X32); }
        public TRegRoot Force64() { return new TRegRoot(Hive, TRegView.X64); }
        public TRegRoot Force6432() { return new TRegRoot(Hive, TRegView.X6432); }
        public TRegRoot ForceExcel() { return new TRegRoot(Hive, TRegView.Excel); }
        public TRegRoot ForceOS() { return new TRegRoot(Hive, TRegView.OS); }

        /// <summary>
        /// Each Force method swaps one part and keeps the other, returning a new root.
        /// </summary>
        public TRegRoot ForceLM() { return new TRegRoot(TRegHive.LM, this.View); }
        public TRegRoot ForceCU() { return new TRegRoot(TRegHive.CU, this.View); }
        public TRegRoot ForceAU() { return new TRegRoot(TRegHive.AU, this.View); }

        //
        // Filters
        //

        public TRegRoot ApplyFilter(TRegRoot filter) { return Intersection(this, filter); }

        //
        // Transform
        //

        public int SingleCount
        {
            // The number of single pairs is a product: two hives times two views gives four.
            get { return Hive.SingleCount * View.SingleCount; }
        }
        /// <summary>
        /// Hives are the outer loop and views the inner one, so all views of the first hive come
        /// before the next hive. A root that is already single returns itself.
        /// </summary>
        public TRegRoot[] ToSingleList()
        {
            if (IsEmpty)
                return new TRegRoot[0];

            if (IsSingle)
                return new TRegRoot[] { this };

            var list = new List<TRegRoot>();

            foreach (var hive in Hive.ToSingleList())
                foreach (var view in View.ToSingleList())
                    list.Add(new TRegRoot(hive, view));

            return list.ToArray();
        }

        public TRegKey ToRegKey(params string[] regPaths)
        {
            // A user hive is located as the subkey named by Hive.UserProfile, with the path
            // appended below it.
            if (Hive.IsUser)
                return new TRegKey(View.ToRegistryView(), Hive.ToRegistryHive(), Hive.UserProfile)
                    .GetChild(regPaths);

            return new TRegKey(View.ToRegistryView(), Hive.ToRegistryHive(), regPaths);
        }
        /// <summary>
        /// One key per single pair, in ToSingleList order.
        /// </summary>
        public TRegKey[] ToRegKeyList(params string[] regPath)
        {
            var list = new List<TRegKey>();

            foreach (var entry in ToSingleList())
                list.Add(entry.ToRegKey(regPath));

            return list.ToArray();
        }

        //
        // Sections
        //

        public static TRegRoot Union(TRegRoot r1, TRegRoot r2)
        {
            // The hive and view parts are combined separately, so the result is always the product
            // of the combined hive selection and the combined view selection; Intersection and
            // Difference work the same way.
            var hiveU = TRegHive.Union(r1.Hive, r2.Hive);
            var viewU = TRegView.Union(r1.View, r2.View);

            return new TRegRoot(hiveU, viewU);
        }
        public static TRegRoot Intersection(TRegRoot r1, TRegRoot r2)
        {
            // ApplyFilter calls this with the filter as the second root.
            var hiveI = TRegHive.Intersection(r1.Hive, r2.Hive);
            var viewI = TRegView.Intersection(r1.View, r2.View);

            return new TRegRoot(hiveI, viewI);
        }
        public static TRegRoot Difference(TRegRoot r1, TRegRoot r2)
        {
            var hiveD = TRegHive.Difference(r1.Hive, r2.Hive);
            var viewD = TRegView.Difference(r1.View, r2.View);

            return new TRegRoot(hiveD, viewD);
        }

        //
        // Predefined
        //

        public static TRegRoot Empty { get { return new TRegRoot(TRegHive.Empty, TRegView.Empty); } }
        /// <summary>
        /// Both Empty and All build a new root on every get.
        /// </summary>
        public static TRegRoot All { get { return new TRegRoot(TRegHive.All, TRegView.All); } }

        public struct CU
        {
            /// <summary>
            /// Shortcuts that fix the hive and take the view from the property name; each get
            /// builds a new root.
            /// </summary>
            public static TRegRoot Get(TRegView view) { return new TRegRoot(TRegHive.CU, view); }

            public static TRegRoot X6432 { get { return Get(TRegView.X6432); } }
            public static TRegRoot X64 { get { return Get(TRegView.X64); } }
            public static TRegRoot X32 { get { return Get(TRegView.X32); } }
            public static TRegRoot OS { get { return Get(TRegView.OS); } }
            public static TRegRoot Excel { get { return Get(TRegView.Excel); } }
        }
        public struct LM
        {
            public static TRegRoot Get(TRegView view) { return new TRegRoot(TRegHive.LM, view); }

            public static TRegRoot X6432 { get { return Get(TRegView.X6432); } }
            public static TRegRoot X64 { get { return Get(TRegView.X64); } }
            public static TRegRoot X32 { get { return Get(TRegView.X32); } }
            public static TRegRoot OS { get { return Get(TRegView.OS); } }
            public static TRegRoot Excel { get { return Get(TRegView.Excel); } }
        }
        public struct AU
        {
            public static TRegRoot Get(TRegView view) { return new TRegRoot(TRegHive.AU, view); }

            public static TRegRoot X6432 { get { return Get(TRegView.X6432); } }
            public static TRegRoot X64 { get { return Get(TRegView.X64); } }
            public static TRegRoot X32 { get { return Get(TRegView.X32); } }
            public static TRegRoot OS { get { return Get(TRegView.OS); } }
            public static TRegRoot Excel { get { return Get(TRegView.Excel); } }
        }
    }
}
