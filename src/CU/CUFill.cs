/*
 * Follows the same pattern as the aggregation type for a fill mode: a one-byte code compared by
 * value, with parallel ALL, AllNames and AllShortNames arrays indexed by that code and two StrEnum
 * codecs built from them. It adds IsDefined and the Safe name properties so that codes outside 1
 * to 4 still render as "?" instead of indexing past the arrays.
 */
using System;
using System.Linq;

namespace CU
{
  public struct CUFill : IEquatable<CUFill>
  {
    /// <summary>
    /// <see cref="CUFill"/> enum values.
    /// Clients should use the <see cref="CUFill"/> instance properties instead.
    /// </summary>
    public enum EID : byte
    {
      /// <summary>
      /// Values are array indexes for AllNames and AllShortNames, and Interpolate is the upper
      /// bound checked by IsDefined, so a new case has to extend that check and both arrays.
      /// </summary>
      Undefined   = 0,
      Forward     = 1,
      Backward    = 2,
      End         = 3,
      Interpolate = 4
    }

    /// <summary>
    /// Init from <see cref="CUFill.EID"/>
    /// </summary>
    public static implicit operator CUFill(CUFill.EID id)
      => new CUFill(id);

    public static CUFill Undefined
      => (CUFill)(EID.Undefined);
    public static CUFill Forward
      => (CUFill)(EID.Forward);
    public static CUFill Backward
      => (CUFill)(EID.Backward);
    public static CUFill End
      => (CUFill)(EID.End);
    public static CUFill Interpolate
      => (CUFill)(EID.Interpolate);

    public static readonly CUFill[] ALL = new CUFill[]
      { Undefined, Forward, Backward, End, Interpolate };

    public static readonly string[] AllNames = new string[]
      { "?", "Forward", "Backward", "End", "Interpolate" };

    public static readonly string[] AllShortNames = new string[]
      { "?", "F", "B", "E", "I" };

      /// <summary>
      /// <see cref="StrEnum{CUFill}"/> for (long) <c>Name</c> encoding/decoding.
      /// </summary>
    public static readonly StrEnum<CUFill> LongValueCodec =
      new StrEnum<CUFill>(ALL, AllNames, true);
      /// <summary>
      /// <see cref="StrEnum{CUFill}"/> for (short) <c>ShortName</c> encoding/decoding.
      /// </summary>
    public static readonly StrEnum<CUFill> ShortValueCodec =
      new StrEnum<CUFill>(ALL, AllShortNames, true);

    private EID myID;

    public CUFill(CUFill.EID id)
    {
      myID = id;
    }

    /// <summary>
    /// Resets to code 0, the same state as default(CUFill).
    /// </summary>
    public void Clear()
    {
      myID = CUFill.EID.Undefined;
    }

    public CUFill.EID ID
      => myID;

    /// <summary>
    /// Undefined (0) counts as not defined even though it has names; a code of 7, for example,
    /// gives IsDefined false and SafeName "?", while Name would throw IndexOutOfRangeException.
    /// </summary>
    public bool IsDefined
      => (EID.Undefined < myID) && (myID <= EID.Interpolate);
    public bool IsUndefined
      => (!IsDefined);
    public string Name
      => AllNames[(byte)myID];
    public string SafeName
      => (IsDefined ? Name : Undefined.Name);

    public string ShortName
      => AllShortNames[(byte)myID];
    public String SafeShortName
      => (IsDefined ? ShortName : Undefined.ShortName);

    public bool Equals(CUFill other)
      => myID == other.myID;
    public override bool Equals(Object obj)
      => ((obj is CUFill) && Equals((CUFill)obj));
    public override int GetHashCode()
      => (byte)myID;

    public static bool operator ==(CUFill f1, CUFill f2)
      => (f1.myID == f2.myID);
    public static bool operator !=(CUFill f1, CUFill f2)
      => (f1.myID != f2.myID);
  }
}
