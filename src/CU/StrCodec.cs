using System;

namespace CU
{
  public class StrCodec
  {
    #region Signed decimal numbers

    public static StrCodec_SLong Long = StrCodec_SLong.Instance;
    /// <summary>
    /// These static fields run in declaration order, so StrCodec members used in these initializers
    /// must already be set.
    /// </summary>
    public static IStrCodec<Byte> Byte = StrCodec.GetUnsigned<Byte>(byte.MinValue, byte.MaxValue);
    public static IStrCodec<Int16> Short = StrCodec.GetSigned<Int16>(Int16.MinValue, Int16.MaxValue);
    public static IStrCodec<UInt16> UShort = StrCodec.GetUnsigned<UInt16>(UInt16.MinValue, UInt16.MaxValue);
    public static IStrCodec<Int32> Int = StrCodec.GetSigned<Int32>(Int32.MinValue, Int32.MaxValue);

    public static StrCodec_Sign Sign { get { return StrCodec_Sign.Instance; } }

    #endregion



    #region unsigned decimal integer numbers

    public static StrCodec_ULong ULong { get { return StrCodec_ULong.Instance; } }

    public static IStrCodec<T> GetUnsigned<T>(UInt64 minValue, UInt64 maxValue)
      where T : unmanaged
    { return new StrCodec_Unsigned<T>(minValue, maxValue); }

    public static IStrCodec<T> GetSigned<T>(Int64 minValue, Int64 maxValue)
      where T : unmanaged
    {
      return new StrCodec_Signed<T>(minValue, maxValue);
    }
    #endregion


    #region Floating point numbers
    /// <summary>
    /// A double-precision floating point decoder encoder
    /// can serialize/deserialize values of type double
    /// </summary>
    public static StrCodec_Double Double { get { return StrCodec_Double.Instance; } }
    #endregion


    #region Date and Time codecs for value types

    /// <summary>
    /// A calendar date decoder encoder can 
    /// serialize/deserialize values of type Date
    /// </summary>
    public static IStrCodec<Date> DateOnly { get { return Date.Codec; } }

    /// <summary>
    /// A time of day decoder encoder can 
    /// serialize/deserialize values of type TimeOfDay
    /// </summary>
    public static IStrCodec<CUTimeOfDay> TimeOnly { get { return CUTimeOfDay.Codec; } }

    /// <summary>
    /// A decoder-encoder pair responsible for converting
    /// DateTime values to strings and back.
    /// </summary>
    /// <remarks>
    /// The format is as following
    ///   YYYY-MM-DD HH:MM:SS.fff
    /// With date/time components as 2-4 digit integers,
    /// and milliseconds as 3 decimal digits with trailing 0s.
    /// </remarks>
    public static IStrCodec<DateTime> DateTime { get { return StrCodec_DateTime.Instance; } }

    /// <summary>
    /// A decoder-encoder pair responsible for converting
    /// DateTimeKind values to strings and back.
    /// </summary>
    public static IStrCodec<DateTimeKind> DateTimeKind { get { return StrCodec_DateTimeKind.Instance; } }

    /// <summary>
    /// A decoder-encoder pair responsible for converting
    /// TimeSpan values to strings and back.
    /// </summary>
    /// <remarks>
    /// The format is like the following examples
    ///   " 1hr 20m"
    ///   " 2d 3h 15m 20s"
    ///   " 4d 10 ms"
    ///       
    /// </remarks> 
    public static IStrCodec<TimeSpan> TimeSpan { get { return StrCodec_TimeSpan.Instance; } }

    #endregion



    #region String utilities
    /// <summary>
    /// A decoder-encoder pair responsible for converting
    /// string values to character strings and back.
    /// </summary>
    /// <remarks>
    /// Handles only double quote escape sequences for now.
    /// </remarks>
    public static IStrCodec<string> String { get { return StrCodec_String.Instance; } }

    /// <summary>
    /// Bool-Value decoder-encoder pair
    /// </summary>
    public static IStrCodec<bool> Bool { get { return StrCodec_Bool.Instance; } }

    /// <summary>
    /// Named-Value decoder-encoder pair
    /// </summary>
    public static IStrCodec<TValue> GetNamedValue<TValue>(IStrCodec<TValue> valueCodec, string name, bool ignoreCase = false)
    {
      // EFormat selects the layout, either name=value or a bracketed name with its value.
      return new StrNamedValueCodec<TValue>(valueCodec, StrNamedValueCodec<TValue>.EFormat.NameEqValue, name, ignoreCase);
    }

    /// <summary>
    /// Named-Value decoder-encoder pair
    /// </summary>
    public static IStrCodec<TValue> GetEncodedNamedValue<TValue>(IStrCodec<TValue> valueCodec, string name, bool ignoreCase = false)
    {
      return new StrNamedValueCodec<TValue>(valueCodec, StrNamedValueCodec<TValue>.EFormat.BracketedNameValue, name, ignoreCase);
    }
    #endregion


    #region int and Date components
    /// <summary>
    /// The bounds are limits for digit parsing only; a day of 31 is accepted for every month.
    /// </summary>
    public static readonly IStrCodec<Int32> YearInt = StrCodec.GetUnsigned<Int32>(1, 9999);
    public static readonly IStrCodec<Int32> MonthInt = StrCodec.GetUnsigned<Int32>(1, 12);
    public static readonly IStrCodec<Int32> DayInt = StrCodec.GetUnsigned<Int32>(1, 31);

    /// <summary>
    /// 24 is allowed so that an end-of-day hour can be given.
    /// </summary>
    public static readonly IStrCodec<Int32> HourInt = StrCodec.GetUnsigned<Int32>(0, 24);
    public static readonly IStrCodec<Int32> MinuteInt = StrCodec.GetUnsigned<Int32>(0, 59);
    public static readonly IStrCodec<Int32> SecondInt = StrCodec.GetUnsigned<Int32>(0, 59);
    /// <summary>
    /// The upper bound lets four digits through, not just 0..999.
    /// </summary>
    public static readonly IStrCodec<Int32> MillisecondInt = StrCodec.GetUnsigned<Int32>(0, 9999);
    #endregion


  }

}
