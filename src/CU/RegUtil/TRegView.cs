/*
 * Describes which registry views an operation covers as a pair of 32-bit and 64-bit flags, with
 * set operations to combine them and conversions to RegistryView. Named views come from the
 * bitness of Excel, the OS and the current process. A view with both flags is expanded into single
 * views, 64-bit first, by ToSingleList and ToRegistryViewList.
 */
using Microsoft.Win32;

namespace CU.RegUtil
{
  public struct TRegView
  {
    public readonly bool Is32;
    public readonly bool Is64;

    //////////////////////////////////////////////////

    public TRegView(bool is32, bool is64)
    {
      Is32 = is32;
      Is64 = is64;
    }

    /// <summary>
    /// Is6432, IsAll and IsMulti all mean both flags are set.
    /// </summary>
    public bool Is6432 => (Is32 && Is64);

    public bool IsEmpty => !Is32 && !Is64;

    public bool IsAll => Is32 && Is64;

    public bool IsSingle => Is32 ^ Is64;

    public bool IsMulti => IsAll;

    public int SingleCount
    {
      get
      {
        if (IsEmpty)
          return 0;
        if (IsSingle)
          return 1;
        return 2;
      }
    }

    public TRegView LimitToExcel()
        => Intersection(this, Excel);

    public TRegView LimitToOS()
        => Intersection(this, OS);

    public TRegView[] ToSingleList()
    {
      if (IsMulti)
        return new TRegView[] { X64, X32 };
      if (Is32)
        return new TRegView[] { X32 };
      if (Is64)
        return new TRegView[] { X64 };
      return new TRegView[] { };
    }

    public RegistryView ToRegistryView()
    {
      // Empty and combined views both map to RegistryView.Default, so the implicit conversion
      // loses the difference.
      if (!IsSingle)
        return RegistryView.Default;
      if (!Is32)
        return RegistryView.Registry64;
      return RegistryView.Registry32;
   }

    public RegistryView[] ToRegistryViewList()
    {
      if (IsMulti)
        return new RegistryView[] { RegistryView.Registry64, RegistryView.Registry32 };
      if (Is32)
        return new RegistryView[] { RegistryView.Registry32 };
      if (Is64)
        return new RegistryView[] { RegistryView.Registry64 };
      return new RegistryView[] { };
    }

    public override string ToString()
    {
      if (Is6432)
        return "6432";
      if (Is64)
        return "64";
      if (Is32)
        return "32";
      return "<empty>";
    }

    public static TRegView Empty => new TRegView(false, false);

    public static TRegView All => new TRegView(true, true);

    public static TRegView X32 => new TRegView(true, false);

    public static TRegView X64 => new TRegView(false, true);

    /// <summary>
    /// Always includes 32-bit; 64-bit is added only on a 64-bit OS.
    /// </summary>
    public static TRegView X6432 => new TRegView(true, NBits.OS.Is64);

    public static TRegView Excel => NBits.Excel.Is32 ? X32 : X64;

    public static TRegView OS => NBits.OS.Is32 ? X32 : X64;

    public static TRegView Default => NBits.Process.Is32 ? X32 : X64;

    public static implicit operator RegistryView(TRegView regView)
        => regView.ToRegistryView();

    public static TRegView Union(TRegView v1, TRegView v2)
    {
      bool is32 = v1.Is32 || v2.Is32;
      bool is64 = v1.Is64 || v2.Is64;
      return new TRegView(is32, is64);
    }

    public static TRegView Intersection(TRegView v1, TRegView v2)
    {
      bool is32 = v1.Is32 && v2.Is32;
      bool is64 = v1.Is64 && v2.Is64;
      return new TRegView(is32, is64);
    }

    public static TRegView Difference(TRegView v1, TRegView v2)
    {
      // Example: Difference(All, X32) clears the 32-bit flag and gives X64.
      bool is32 = v1.Is32 && !v2.Is32;
      bool is64 = v1.Is64 && !v2.Is64;
      return new TRegView(is32, is64);
    }
  }
}
