/*
 * Describes which registry roots an operation targets: local machine, current user, every other
 * user profile, or one profile by SID, as flags that can be combined. The SIDs of other profiles
 * are read once by the static constructor and drive the counts, so AU alone with three profiles
 * counts as three roots. ToSingleList expands a combination into single-root values for per-root
 * work. ToString and the admin-right checks build on that count, and the set operations combine
 * only the three flags.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Microsoft.Win32;

namespace CU.RegUtil
{
  /// <summary>
  /// Registry Root. Enum-like struct, has known possible values.
  /// </summary>
  public struct TRegHive
  {
    public readonly bool IsLM;
    public readonly bool IsCU;
    public readonly bool IsAU;
    public readonly string UserProfile;
    /// <summary>
    /// Filled once when the type is first used, so profiles that appear later are not counted.
    /// </summary>
    private static string[] ourOtherUserSidList;

    public TRegHive(bool isLM, bool isCU, bool isAU) { IsLM = isLM; IsCU = isCU; IsAU = isAU; UserProfile = null; }
    public TRegHive(string userSid)                  { IsLM = false; IsCU = false; IsAU = false; UserProfile = userSid; }

    public Boolean IsUser { get { return UserProfile != null; } }
    public Boolean IsEmpty { get { return !IsLM && !IsCU && !IsAU && !IsUser; } }
    public Boolean IsAll { get { return IsLM && IsCU && IsAU; } }
    public Boolean IsSingle { get { return getCount() == 1; } }
    public Boolean IsMulti { get { return getCount() > 1; } }

    public int SingleCount { get { return getCount(); } }
    /// <summary>
    /// A specific profile needs admin rights unless it belongs to the current user. Otherwise only
    /// AU with at least one other profile needs them, so LM or CU alone reads without them.
    /// </summary>
    public Boolean NeedsReadAdminRights {
      get {
        if (IsUser)
          return !WindowsProfile.IsCurrentUserSid(UserProfile);
        else
          return IsAU && OtherUsersCount > 0;
      }
    }
    public Boolean NeedsWriteAdminRights {
      get { 
        // Writing to LM needs admin rights even though reading it does not.
        return IsLM || NeedsReadAdminRights;
      }
    }

    private int getCount() { 
      var sz = 0;
      if (IsLM) ++sz;
      if (IsCU) ++sz;
      // Example: LM plus AU with two other profiles gives 1 + 2 = 3, so the value is multi.
      if (IsAU) sz += OtherUsersCount;
      if (IsUser) ++sz;
      return sz;
    }

    public TRegHive[] ToSingleList() {
      var list = new List<TRegHive>();
      if (IsLM) list.Add(LM);
      if (IsCU) list.Add(CU);
      if (IsAU) {
        // AU expands to one HKU entry per profile SID, fetched afresh here rather than taken from
        // the cached list.
        foreach(var userSid in WindowsProfile.GetProfileKeys(true))
          list.Add(User(userSid));
      }
      if (IsUser) list.Add(User(UserProfile));
      return list.ToArray();
    }

    override public string ToString() {
      if (IsEmpty)  return "<empty>";
      if (IsSingle) {
        if (IsLM)   return "LM";
        if (IsCU)   return "CU";
        if (IsUser) return @"HKU\" + UserProfile;
        return "?"; // should not happen
      }
      // Multi roots are joined with '|', e.g. "LM|CU|HKU\<sid>".
      var sb = new StringBuilder();
      // Counts the parts already appended, so the separator goes only between entries.
      int key = 0;
      foreach(var single in ToSingleList()) { 
        if (key++ > 0) sb.Append('|');
        sb.Append(single.ToString());
      }
      return sb.ToString();
    }

    static public TRegHive Empty { get { return new TRegHive(false, false, false); } }
    static public TRegHive All   { get { return new TRegHive(true, true, true); } }
    static public TRegHive CU    { get { return new TRegHive(false, true, false); } }
    static public TRegHive LM    { get { return new TRegHive(true, false, false); } }
    static public TRegHive AU    { get { return new TRegHive(false, false, true); } }
    static public TRegHive User(string userSid) { return new TRegHive(userSid); }
    static public int OtherUsersCount { get { return ourOtherUserSidList.Length; } }
    static public string[] OtherUserProfiles { get { return ourOtherUserSidList; } }

    public RegistryHive ToRegistryHive() {
      // Multi combinations have no single native root and fall back to CurrentUser.
      if (!IsSingle) return RegistryHive.CurrentUser;
      if (IsLM) return RegistryHive.LocalMachine;
      if (IsCU) return RegistryHive.CurrentUser;
      if (IsUser) return RegistryHive.Users; // We use HKU\<UserSid> on "single combinations"
      return RegistryHive.CurrentUser;
    }
    static public implicit operator RegistryHive(TRegHive regHive) { return regHive.ToRegistryHive(); }

    /// <summary>
    /// Union, Intersection and Difference work flag by flag on LM, CU and AU. The result never
    /// carries a UserProfile, so a specific-profile operand contributes nothing. Example:
    /// Difference(All, CU) gives LM and AU.
    /// </summary>
    public static TRegHive Union(TRegHive h1, TRegHive h2) {
      var lm = h1.IsLM || h2.IsLM;
      var cu = h1.IsCU || h2.IsCU;
      var au = h1.IsAU || h2.IsAU;
      return new TRegHive(lm, cu, au);
    }
    public static TRegHive Intersection(TRegHive h1, TRegHive h2) {
      var lm = h1.IsLM && h2.IsLM;
      var cu = h1.IsCU && h2.IsCU;
      var au = h1.IsAU && h2.IsAU;
      return new TRegHive(lm, cu, au);
    }
    public static TRegHive Difference(TRegHive h1, TRegHive h2) {
      var lm = h1.IsLM && !h2.IsLM;
      var cu = h1.IsCU && !h2.IsCU;
      var au = h1.IsAU && !h2.IsAU;
      return new TRegHive(lm, cu, au);
    }

    /// <summary>
    /// Accessing OtherUsersCount triggers this first, so the list is set before any count reads it.
    /// </summary>
    static TRegHive() {
      ourOtherUserSidList = WindowsProfile.GetProfileKeys(true);
    }
  }
}
