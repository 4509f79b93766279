/*
 * Adds to TRegKey the ways to re-point an existing key at another registry view or hive while
 * keeping its path, plus static starting keys for the classes-root, current-user, local-machine
 * and users hives. Every member returns a fresh TRegKey built through the constructors, so the
 * receiving key is never changed and predefined keys can be chained freely, as in
 * CU.GetChild("Software").ForceView64().
 */
using Microsoft.Win32;
using ACU = CU;
using ANBT = CU.NBits;

namespace CU.RegUtil
{
    public partial class TRegKey
    {
        #region ForceViewOrHive
        public TRegKey ForceView(RegistryView forcedView)
        {
            // Only the view changes; hive and path are copied, so LM at "Software\A" becomes the
            // same path seen through the chosen view.
            return new TRegKey(forcedView, Hive, RegPath);
        }
        public TRegKey ForceViewDefault()
        {
            return ForceView(RegistryView.Default);
        }
        public TRegKey ForceView32()
        {
            return ForceView(RegistryView.Registry32);
        }
        public TRegKey ForceView64()
        {
            return ForceView(RegistryView.Registry64);
        }
        public TRegKey ForceViewExcel()
        {
            // The view follows ANBT.Excel.Is64: true picks the 64-bit view, false the 32-bit one.
            var registryView = ANBT.Excel.Is64 ? RegistryView.Registry64 : RegistryView.Registry32;
            return ForceView(registryView);
        }
        public TRegKey ForceHive(RegistryHive forcedHive)
        {
            return new TRegKey(View, forcedHive, RegPath);
        }
        public TRegKey ForceCU()
        {
            return ForceHive(RegistryHive.CurrentUser);
        }
        public TRegKey ForceLM()
        {
            return ForceHive(RegistryHive.LocalMachine);
        }
        #endregion

        #region Predefined
        /// <summary>
        /// Each get builds a new key at the hive's root, with an empty path and the default view;
        /// the 32 and 64 variants force the view on that new key.
        /// </summary>
        public static TRegKey CR { get { return new TRegKey(RegistryHive.ClassesRoot); } }
        public static TRegKey CR32 { get { return CR.ForceView32(); } }
        public static TRegKey CR64 { get { return CR.ForceView64(); } }

        public static TRegKey CU { get { return new TRegKey(RegistryHive.CurrentUser); } }
        public static TRegKey CU32 { get { return CU.ForceView32(); } }
        public static TRegKey CU64 { get { return CU.ForceView64(); } }
        public static TRegKey CUExcel { get { return CU.ForceViewExcel(); } }

        public static TRegKey LM { get { return new TRegKey(RegistryHive.LocalMachine); } }
        public static TRegKey LM32 { get { return LM.ForceView32(); } }
        public static TRegKey LM64 { get { return LM.ForceView64(); } }
        public static TRegKey LMExcel { get { return LM.ForceViewExcel(); } }

        public static TRegKey USERS { get { return new TRegKey(RegistryHive.Users); } }
        public static TRegKey USERS32 { get { return USERS.ForceView32(); } }
        public static TRegKey USERS64 { get { return USERS.ForceView64(); } }

        /// <summary>
        /// The user entry becomes the first path segment under the users hive, in the default view.
        /// </summary>
        public static TRegKey GetUser(string userID)
        {
            return new TRegKey(RegistryHive.Users, userID);
        }
        public static TRegKey GetUser32(string userID)
        {
            return GetUser(userID).ForceView32();
        }
        public static TRegKey GetUser64(string userID)
        {
            return GetUser(userID).ForceView64();
        }
        /// <summary>
        /// Names come from directly under the users hive in the default view; a hive that can't be
        /// opened gives an empty array.
        /// </summary>
        public static string[] GetUserEntries()
        {
            return USERS.GetSubKeyNames();
        }
        #endregion
    }
}
