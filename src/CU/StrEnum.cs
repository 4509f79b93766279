/*
 * Maps enum values to text names in both directions through two dictionaries that Add keeps filled
 * together. Decoding chooses the longest registered name that the input starts with, and encoding
 * writes the name stored for a value. The ignoreCase flag sets both the dictionary comparer and
 * the prefix matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU
{
  /// <summary>
  /// Supports parsing/writing named constants of
  /// an arbitrary enum type.
  /// </summary>
  /// <remarks>
  /// Can recognize its encoded names either in the 
  /// case-insensitive or in the case-sensitive manner.
  /// The type TEnum should not overload equality comparison.
  /// </remarks>

  public class StrEnum<TEnum> : IStrCodec<TEnum>
  {
    private Dictionary<TEnum, string> EnumToStr;
    private Dictionary<string, TEnum> StrToEnum;
    private bool myIgnoreCase;

    public StrEnum(bool ignoreCase = false)
    {
      myIgnoreCase = ignoreCase;
      var comparer = (myIgnoreCase) ? StringComparer.InvariantCultureIgnoreCase : StringComparer.InvariantCulture;
      this.StrToEnum = new Dictionary<string, TEnum>(comparer);
      this.EnumToStr = new Dictionary<TEnum, string>();
    }

    public StrEnum(TEnum[] values, string[] strs, bool ignoreCase = false)
      : this(ignoreCase)
    {
      // Only matching pairs are registered: with 3 values and 2 strings, the third value is
      // skipped.
      int n = Math.Min(values.Length, strs.Length);
      for (int i = 0; i < n; i++)
        Add(values[i], strs[i]);
    }

    public void Clear()
    {
      EnumToStr.Clear();
      StrToEnum.Clear();
    }
    /// <summary>
    /// An existing entry is overwritten. If two names share one value, both still decode, but
    /// Encode writes the name added last.
    /// </summary>
    public void Add(TEnum value, string strValue)
    {
      StrToEnum[strValue] = value;
      EnumToStr[value] = strValue;
    }

    public int Recognize(StrView s)
    {
      int n = 0;
      foreach (string key in StrToEnum.Keys)
      {
        if (key.Length > n && s.StartsWith(key, myIgnoreCase))
          n = key.Length;
      }
      return n;
    }

    /// <summary>
    /// The longest match wins: with "Jan" and "January" both registered, the input "January 5"
    /// yields the value for "January" and returns 7. With no match, it returns 0 and the default
    /// value.
    /// </summary>
    public int Decode(StrView s, out TEnum value)
    {
      int n = 0; TEnum v = default(TEnum);
      foreach (var kvp in StrToEnum)
      {
        if (kvp.Key.Length > n && s.StartsWith(kvp.Key, myIgnoreCase))
        {
          n = kvp.Key.Length;
          v = kvp.Value;
        }
      }

      value = v;
      return n;
    }

    public int Encode(IStrWriter wr, TEnum value)
    {
      string s;
      if (!this.EnumToStr.TryGetValue(value, out s)) return 0;
      return wr.Append(s);
    }
  }//class

}
