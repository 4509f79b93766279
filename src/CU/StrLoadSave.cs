/*
 * Converts values to and from a compact text form. Each nested class pairs a Save that writes
 * through a StrWriter with a Load that parses from a StrReader and reports success as a bool.
 * Numeric loaders peek their token first and advance the reader only once the value is accepted.
 * Composite loaders (dates, times, lists, errors, named lists) open a reader transaction with
 * Begin and call Commit only on their success paths. SaveAny/LoadAny variants put a short type tag
 * such as "int:" before most types, and TAny tries them in a fixed order so untyped objects can be
 * written and read back. The static helpers at the end write and skip the list delimiters used by
 * TList and TNamedList.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CU.Core;
using static CU.Core.CoreUtil;

namespace CU {

public partial class StrLoadSave {
    readonly static CultureInfo ourCulture = CultureInfo.InvariantCulture;

    /// <summary>
    /// Returns default(TItem) when TryConstructItem fails, so for reference types a null result is
    /// the only sign of failure; the stricter IStrLoadSave constraint still satisfies
    /// TryConstructItem's IStrLoad constraint.
    /// </summary>
    public static TItem ConstructItem<TItem>(StrReader rd) where TItem : IStrLoadSave {
        return TryConstructItem<TItem>(out var item, rd) ? item : default(TItem);
    }

    /// <summary>
    /// Tries two ways to get an item. First TConstructor&lt;TItem, StrReader&gt; is handed the
    /// reader itself; if that yields nothing, a parameterless construction through
    /// TConstructor&lt;TItem&gt; is followed by the item's own Load. Returns false with item set to
    /// default when neither construction works or Load rejects the input.
    /// </summary>
    public static bool TryConstructItem<TItem>(out TItem item, StrReader rd) where TItem : IStrLoad {
        if (TConstructor<TItem, StrReader>.TryConstruct(out item, rd)) {
            return true;
        } else if (TConstructor<TItem>.TryConstruct(out item)) {
            if (item.Load(rd)) {
                return true;
            } else {
                (item as IDisposable)?.Dispose();
                item = default(TItem);
                return false;
            }
        } else {
            return false;
        }
    }

    /// <summary>
    /// Saves item, parses the text back with a fresh reader and returns whether a new item could be
    /// constructed from it; the loaded copy is not compared with the original, and text left over
    /// after the load does not count as failure.
    /// </summary>
    public static bool RoundTripTest<T>(T item) where T : IStrLoadSave {
        var wr = new StrWriter();
        item.Save(wr);
        var rd = new CU.StrReader(wr.ToString());
        return TryConstructItem<T>(out var newItem, rd);
    }

    public class TNull {
        public static void Save(StrWriter wr) {
            // Writes the StrUtil null literal; TString, TDate, TDateTime and TAny reuse it for
            // null strings, undefined dates and unsupported objects.
            wr.Write(StrUtil.LNull);
        }

        public static bool Load(StrReader rd) {
            // Succeeds only when the null literal is next, which lets TString.Load, TDate.Load and
            // TAny.Load test for null before trying other formats.
            return rd.Skip(StrUtil.LNull);
        }

        public static void SaveTI(StrWriter wr) {
            Save(wr);
        }

        public static bool LoadTI(StrReader rd) {
            return Load(rd);
        }

        /// <summary>
        /// Handles only a null object; any other value returns false so TAny can try the next type.
        /// Null is written without a type tag.
        /// </summary>
        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue==null) {
                Save(wr);
                return true;
            }
            return false;
        }

        /// <summary>
        /// objValue is null on both paths; only the return value tells whether the null literal was
        /// read.
        /// </summary>
        public static bool LoadAny(StrReader rd, out object objValue) {
            if (Load(rd)) {
                objValue = null;
                return true;
            } else {
                objValue=null;
                return false;
            }
        }
    }

    public class TBool {
        /// <summary>
        /// Returns the same text that Save writes, as a plain string.
        /// </summary>
        public static string ToString(bool value) {
            return value?StrUtil.LTrue.AsString:StrUtil.LFalse.AsString;
        }

        public static void Save(StrWriter wr, bool value) {
            wr.Write(value ? StrUtil.LTrue : StrUtil.LFalse);
        }

        /// <summary>
        /// Accepts the true literal first, then the false literal; if neither is next, nothing is
        /// skipped and value is false.
        /// </summary>
        public static bool Load(StrReader rd, out bool value) {
            if (rd.Skip(StrUtil.LTrue)) {
                value=true;
                return true;
            } else if (rd.Skip(StrUtil.LFalse)) {
                value=false;
                return true;
            } else {
                value=false;
                return false;
            }
        }

        /// <summary>
        /// Generic entry point for callers that only know T: SafeCast converts the T to bool before
        /// the plain Save runs. The SaveT/LoadT pairs in the other classes follow the same shape
        /// with their own value type.
        /// </summary>
        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value=SafeCast<bool,T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, bool>(value);
            return ret;
        }

        /// <summary>
        /// Booleans are written without a type tag, unlike the integer types below.
        /// </summary>
        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is bool) {
                var value=(bool)objValue;
                Save(wr, value);
                return true;
            }
            return false;
        }
        public static bool LoadAny(StrReader rd, out object objValue) {
            if (Load(rd, out var value)) {
                objValue = value;
                return true;
            } else {
                objValue=null;
                return false;
            }
        }
    }

    public class TSign {
        /// <summary>
        /// Writes the minus literal for negative values and the plus literal for zero and positive
        /// ones.
        /// </summary>
        public static void Save(StrWriter wr, long value) {
            wr.Write(value<0 ? StrUtil.LMinus : StrUtil.LPlus);
        }

        /// <summary>
        /// Always returns true: a minus literal gives -1; otherwise an optional plus literal is
        /// skipped and the sign is 1, so text with no sign at all reads as positive.
        /// </summary>
        public static bool Load(StrReader rd, out long value) {
            if (rd.Skip(StrUtil.LMinus)) {
                value = -1;
                return true;
            }
            rd.Skip(StrUtil.LPlus);
            value = 1;
            return true;
        }

        /// <summary>
        /// Writes the minus literal only, for fixed-width output where positive values carry no
        /// sign.
        /// </summary>
        public static void StrWriteIfNegative(StrWriter wr, long value) {
            if (value<0) { wr.Write(StrUtil.LMinus); }
        }
    }

    public class TULong {
        /// <summary>
        /// Overflow guard for decimal parsing: MaxPrevValue is ulong.MaxValue/10 =
        /// 1844674407370955161 and MaxLastDigit is 5, so value*10+digit stays in range only when
        /// value is below MaxPrevValue, or equal to it with a digit of at most 5.
        /// </summary>
        const ulong MaxPrevValue = ulong.MaxValue/10;
        const ulong MaxLastDigit = ulong.MaxValue%10;
        /// <summary>
        /// Character code of '0', subtracted from each digit character to get its numeric value and
        /// added back when writing.
        /// </summary>
        const ulong zeroDigitValue=(byte)'0';
        /// <summary>
        /// Tag written before the digits by SaveAny and required by LoadAny.
        /// </summary>
        const string StrTypeID = "ulong:";

        public static void Save(StrWriter wr, ulong value) {
            wr.Write(value);
        }

        /// <summary>
        /// Parses the run of leading digits reported by Peek(StrUtil.TDigits) without consuming it,
        /// and skips those digits only after the whole run fits in a ulong; no sign is accepted.
        /// Example: "18446744073709551615" loads as ulong.MaxValue, while "18446744073709551616"
        /// trips the guard on its last digit, returns false with value ulong.MaxValue and leaves
        /// the reader unmoved.
        /// </summary>
        public static bool Load(StrReader rd, out ulong value) {
            var view=rd.Peek(StrUtil.TDigits);
            if (view.IsEmpty) {
                value = 0;
                return false;
            }
            var nDigits=view.Length;
            value=0;
            // Each pass drops the front digit of the local view, not of the reader.
            for (; view.NotEmpty; view=view.TrimLeft(1)) {
                var dv=(ulong)(view.Front-zeroDigitValue);
                if (value>MaxPrevValue || (value==MaxPrevValue && dv>MaxLastDigit)) {
                    value=ulong.MaxValue;
                    return false;
                }
                value=value*10+dv;
            }
            rd.Skip(nDigits);
            return true;
        }

        /// <summary>
        /// Reads a ulong and also rejects values above maxValue, restoring the reader to where it
        /// started and clamping value to maxValue. Example: with maxValue 255, "300" gives false,
        /// value 255 and no input consumed. When Load itself fails the reader has not moved, so no
        /// restore is needed there.
        /// </summary>
        internal static bool StrReadLimited(StrReader rd, out ulong value, ulong maxValue) {
            var savePoint=rd.Content;
            if (!Load(rd, out value)) {
                return false;
            }
            if (value>maxValue) {
                rd.Set(savePoint);
                value=maxValue;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes exactly nDigits decimal digits, filling the buffer from the right: missing high
        /// digits become leading zeros and digits above nDigits are not written. Example: value 7
        /// with nDigits 2 gives "07"; value 1234 with nDigits 2 gives "34".
        /// </summary>
        internal static void StrWriteNDigits(StrWriter wr, ulong value, int nDigits) {
            char[] digits=new char[nDigits];
            for (int digitIx=nDigits-1; digitIx>=0; --digitIx) {
                var digitValue=value%10;
                value/=10;
                digits[digitIx]=(char)(zeroDigitValue+digitValue);
            }
            for (int i=0;i<nDigits;++i) {
                wr.Write(digits[i]);
            }
        }

        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value=SafeCast<ulong,T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, ulong>(value);
            return ret;
        }

        /// <summary>
        /// Only a boxed ulong matches; the tag keeps it apart from the other integer types when
        /// TAny reads it back.
        /// </summary>
        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is ulong) {
                var value=(ulong)objValue;
                wr.WriteLiteral(StrTypeID);
                Save(wr, value);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            // The tag must be present before the digits are parsed.
            if (rd.Skip(StrTypeID,false) && Load(rd, out var value)) {
                objValue = value;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    public class TLong {
        /// <summary>
        /// Magnitude limits by sign: 9223372036854775807 for positive text and 9223372036854775808
        /// for negative text, the magnitude of long.MinValue.
        /// </summary>
        const ulong MaxPositive = (ulong)long.MaxValue;
        const ulong MaxNegative = (ulong)long.MaxValue+1;
        const string StrTypeID="long:";

        public static void Save(StrWriter wr, long value) {
            wr.Write(value);
        }

        /// <summary>
        /// Reads a sign and then an unsigned magnitude limited by that sign, restoring the reader
        /// to its starting point if the magnitude is missing or too large. Example: "-42" gives
        /// sign -1 and magnitude 42, so value -42.
        /// </summary>
        public static bool Load(StrReader rd, out long value) {
            var savePoint = rd.Content;
            if (!TSign.Load(rd, out var sign)) {
                value=0;
                return false;
            }
            ulong maxAbs=sign<0 ? MaxNegative : MaxPositive;
            bool ret=TULong.StrReadLimited(rd, out var absValue, maxAbs);
            if (!ret) {
                rd.Set(savePoint);
            }
            // For "-9223372036854775808" the magnitude 2^63 converts to long.MinValue in an
            // unchecked context, and multiplying by -1 wraps back to long.MinValue, the value the
            // text denotes.
            value=sign*(long)absValue;
            return ret;
        }

        /// <summary>
        /// Parses a full long and then checks it against [minValue, maxValue]; well-formed but
        /// out-of-range text is un-read, and value is always clamped into the range. Example:
        /// bounds -32768..32767 and text "40000" give false, value 32767 and the reader back at its
        /// start. Returns true only when the text is a long and in range.
        /// </summary>
        public static bool StrReadLimited(StrReader rd, out long value, 
                long minValue, long maxValue) 
        {
            var savePoint = rd.Content;
            bool inFormat=Load(rd, out value);
            var inRange=minValue<=value && value<=maxValue;
            if (inFormat&&!inRange) {
                rd.Set(savePoint);
            }
            value=Math.Max(Math.Min(value, maxValue), minValue);
            return inFormat&&inRange;
        }

        /// <summary>
        /// Writes the minus literal for negatives and then the magnitude in nDigits digits, so the
        /// sign is not counted in the width: -5 with nDigits 2 gives the minus literal followed by
        /// 05.
        /// </summary>
        public static void StrWriteNDigits(StrWriter wr, long value, int nDigits) {
            TSign.StrWriteIfNegative(wr, value);
            TULong.StrWriteNDigits(wr, (ulong)Math.Abs(value), nDigits);
        }

        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value = SafeCast<long, T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret=Load(rd, out var value);
            tvalue = SafeCast<T, long>(value);
            return ret;
        }

        /// <summary>
        /// Only a boxed long matches; a boxed int or short is not a long and is handled by its own
        /// class.
        /// </summary>
        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is long) {
                var value=(long)objValue;
                wr.WriteLiteral(StrTypeID);
                Save(wr, value);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (rd.Skip(StrTypeID,false) && Load(rd, out var value)) {
                objValue = value;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    public class TByte {
        const string StrTypeID = "byte:";

        public static void Save(StrWriter wr, byte value) {
            // The byte is widened to int so the writer emits its decimal digits rather than a
            // character.
            wr.Write((int)value);
        }

        public static bool Load(StrReader rd, out byte value) {
            // Unsigned decimal up to 255; larger numbers are rejected without consuming input, and
            // the clamped 255 is what the cast receives.
            bool ret = TULong.StrReadLimited(rd, out var extvalue, (ulong)byte.MaxValue);
            value = (byte)extvalue;
            return ret;
        }

        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value=SafeCast<byte,T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, byte>(value);
            return ret;
        }

        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is byte) {
                var value=(byte)objValue;
                wr.WriteLiteral(StrTypeID);
                Save(wr, value);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (rd.Skip(StrTypeID,false) && Load(rd, out var value)) {
                objValue = value;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    public class THexByte {
        /// <summary>
        /// Upper-case digits; the index into this string is the nibble value 0 to 15.
        /// </summary>
        const string hexDigits="0123456789ABCDEF";

        /// <summary>
        /// Writes exactly two characters, high nibble first: 200 is 12*16+8, giving 'C' then '8'.
        /// </summary>
        public static void Save(StrWriter wr, byte value) {
            char hi=hexDigits[value/16];
            char lo=hexDigits[value%16];
            wr.Write(hi);
            wr.Write(lo);
        }

        /// <summary>
        /// Checks that two hex characters are next before reading either, so a lone or missing hex
        /// digit consumes nothing. Uri.IsHexDigit and Uri.FromHex accept upper and lower case, so
        /// "c8" loads as (12&lt;&lt;4)+8 = 200.
        /// </summary>
        public static bool Load(StrReader rd, out byte value) {
            if (rd.Content.LeftCount(c=>System.Uri.IsHexDigit(c),2)!=2) {
                value=0;
                return false;
            }
            char hi=rd.ReadChar();
            char lo=rd.ReadChar();
            value=(byte)((System.Uri.FromHex(hi)<<4)+System.Uri.FromHex(lo));
            return true;
        }

        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value = SafeCast<byte, T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, byte>(value);
            return ret;
        }
    }

    public class TBlob {
        const string StrTypeID = "blob:";

        /// <summary>
        /// Writes each byte as two hex characters with no separator or length prefix; an empty
        /// sequence writes nothing.
        /// </summary>
        public static void Save(StrWriter wr, IEnumerable<byte> bytes) {
            foreach (var b in bytes) {
                THexByte.Save(wr, b);
            }
        }

        /// <summary>
        /// Reads hex pairs until the next two characters are not both hex digits, passing each byte
        /// to callback as it is read. Returns true if at least one byte was read; a trailing odd
        /// hex digit is left in the reader.
        /// </summary>
        public static bool Load(StrReader rd, Action<byte> callback) {
            int count=0;
            while (THexByte.Load(rd, out var b)) {
                callback(b);
                ++count;
            }
            return count>0;
        }

        /// <summary>
        /// Same loop as the callback overload, appending each byte to byteList; returns false only
        /// when no pair was found.
        /// </summary>
        public static bool Load(StrReader rd, IList<byte> byteList) {
            int count = 0;
            while (THexByte.Load(rd, out var b)) {
                byteList.Add(b);
                ++count;
            }
            return count > 0;
        }
        
        /// <summary>
        /// Counts the leading run of hex characters first to size the array, then reads that many
        /// pairs; an odd count leaves the last digit unread. Example: "0A1F3" has 5 hex characters,
        /// so n is 2, the bytes are 0x0A and 0x1F, and "3" stays in the reader. No hex characters
        /// gives a null array and false.
        /// </summary>
        public static bool Load(StrReader rd, out byte[] byteArray) {
            int n=rd.Content.LeftCount(c=>System.Uri.IsHexDigit(c), int.MaxValue)/2;
            if (n==0) {
                byteArray=null;
                return false;
            }
            var bytes=new byte[n];
            for (int i=0;i<n;++i) {
                // The count above guarantees two hex characters for each of the n pairs, so every
                // call here reads a byte.
                THexByte.Load(rd, out var b);
                bytes[i]=b;
            }
            byteArray=bytes;
            return true;
        }

        public static bool SaveAny(StrWriter wr, object objValue) {
            // Matches only byte[]; other byte collections fall through in TAny.
            if (objValue is byte[] array) {
                wr.WriteLiteral(StrTypeID);
                Save(wr, array);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (rd.Skip(StrTypeID,false) && Load(rd, out var array)) {
                objValue=array;
                return true;
            }
            objValue=null;
            return false;
        }
    }

    public class TShort {
        const string StrTypeID="short:";
        public static void Save(StrWriter wr, short value) {
            // Widened to int so the writer emits the same decimal form it gives ints.
            wr.Write((int)value);
        }
        public static bool Load(StrReader rd, out short value) {
            // Signed read clamped to short's range by TLong.StrReadLimited, so the cast below
            // cannot overflow.
            bool ret=TLong.StrReadLimited(rd, out var extValue, short.MinValue, short.MaxValue);
            value=(short)extValue;
            return ret;
        }
        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value=SafeCast<short,T>(tvalue);
            Save(wr, value);
        }
        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, short>(value);
            return ret;
        }
        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is short) {
                var value=(short)objValue;
                wr.WriteLiteral(StrTypeID);
                Save(wr, value);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (rd.Skip(StrTypeID,false) && Load(rd, out var value)) {
                objValue = value;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    public class TInt {
        const string StrTypeID="int:";

        public static void Save(StrWriter wr, int value) {
            wr.Write(value);
        }

        public static bool Load(StrReader rd, out int value) {
            return StrReadLimited(rd, out value, int.MinValue, int.MaxValue);
        }

        /// <summary>
        /// Delegates to the long reader with int bounds; the returned value is already clamped into
        /// [minValue, maxValue], which makes the narrowing cast exact.
        /// </summary>
        public static bool StrReadLimited(StrReader rd, out int value, int minValue, int maxValue) {
            bool ret=TLong.StrReadLimited(rd, out var extValue, minValue, maxValue);
            value = (int)extValue;
            return ret;
        }

        /// <summary>
        /// Used by TDate and TTimeSpan for zero-padded fixed-width fields.
        /// </summary>
        public static void StrWriteNDigits(StrWriter wr, int value, int nDigits) {
            TLong.StrWriteNDigits(wr, value, nDigits);
        }

        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value=SafeCast<int,T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, int>(value);
            return ret;
        }

        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is int) {
                var value=(int)objValue;
                wr.WriteLiteral(StrTypeID);
                Save(wr, value);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (rd.Skip(StrTypeID,false) && Load(rd, out var value)) {
                objValue = value;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    /// <summary>
    /// Reads and writes an enum value by its name, as produced by ToString and accepted by
    /// Enum.Parse.
    /// </summary>
    public class TEnum<T> {
        static T EnumParse(string s){
            return (T)Enum.Parse(typeof(T), s);
        }

        static string EnumToString(T value){
            return value.ToString();
        }

        public static void Save(StrWriter wr, T value){
            wr.WriteLiteral(EnumToString(value));
        }
        /// <summary>
        /// Reads one identifier token and parses it as a member name of T. Any exception, such as
        /// Enum.Parse rejecting a name T does not define, is caught and reported as false with
        /// value set to default(T).
        /// </summary>
        public static bool Load(StrReader rd, out T value){
            try {
                if (!rd.TryRead(StrUtil.TIdentifier, out var id)) {
                    value=default(T);
                    return false;
                }
                value=EnumParse(id.ToString());
                return true; 
            } catch {
                value=default(T);
                return false;
            }
        }

        static T FromInt(int value) { return (T)(object)value; }
        static int ToInt(T value) { return (int)(object)value; }

        public static void SaveT<TX>(StrWriter wr, TX tvalue) {
            var value = SafeCast<T, TX>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<TX>(StrReader rd, out TX tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<TX, T>(value);
            return ret;
        }
    }

    public class TDouble {
        /// <summary>
        /// Writes the number as the writer formats a double, without a type tag, so TAny recognizes
        /// doubles by their shape rather than by a prefix.
        /// </summary>
        public static void Save(StrWriter wr, double value) {
            wr.Write(value);
        }
        /// <summary>
        /// Peeks the numeric token, parses it with the invariant culture and NumberStyles.Any, and
        /// skips the token only when parsing succeeds; a token that is not a valid double leaves
        /// the reader unmoved.
        /// </summary>
        public static bool Load(StrReader rd, out double value) {
            var view=rd.Peek(StrUtil.TNumber);
            if (view.IsEmpty) { value=0; return false; }
            bool ret = double.TryParse(
                    view.ToString(), 
                    System.Globalization.NumberStyles.Any,
                    CultureInfo.InvariantCulture,
                    out value);
            if (!ret) return false;
            rd.Skip(view.Length);
            return true;
        }
        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value=SafeCast<double,T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, double>(value);
            return ret;
        }

        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is double) {
                var value=(double)objValue;
                Save(wr, value);
                return true;
            }
            return false;
        }
        public static bool LoadAny(StrReader rd, out object objValue) {
            if (Load(rd, out var value)) {
                objValue = value;
                return true;
            }
            objValue=null;
            return false;
        }
    }

    public class TDate {
        const string StrTypeID = "d:";

        /// <summary>
        /// Undefined dates are written as the null literal; any other date becomes a four-digit
        /// year, two-digit month and two-digit day joined by the dash literal, so year 5 becomes
        /// 0005 and month 3 becomes 03.
        /// </summary>
        public static void Save(StrWriter wr, Date date) {
            if (date.IsUndefined) {
                TNull.Save(wr);
                return;
            }
            TInt.StrWriteNDigits(wr, date.Year, 4);
            wr.Write(StrUtil.LDash);
            TInt.StrWriteNDigits(wr, date.Month, 2);
            wr.Write(StrUtil.LDash);
            TInt.StrWriteNDigits(wr, date.Day, 2);
        }

        /// <summary>
        /// Parses inside a reader transaction that is committed only on the two success paths. Each
        /// field is range-checked on its own (year 1-9999, month 1-12, day 1-31), so the day is not
        /// checked against the month here. The null literal yields Date.Undefined with true.
        /// </summary>
        public static bool Load(StrReader rd, out Date date) {
            using (var trans=rd.Begin()) {
                // Set first so every early return leaves date as Date.Undefined.
                date = Date.Undefined;
                if (TNull.Load(rd)) {
                    trans.Commit();
                    return true;
                }
                if (!TInt.StrReadLimited(rd, out var year,  1,9999)) {
                    return false;
                }
                if (!rd.Skip(StrUtil.LDash)) {
                    return false;
                }
                if (!TInt.StrReadLimited(rd, out var month, 1,12)) {
                    return false;
                }
                if (!rd.Skip(StrUtil.LDash)) {
                    return false;
                }
                if (!TInt.StrReadLimited(rd, out var day,   1,31)) {
                    return false;
                }
                date=new Date(year, month, day);
                trans.Commit();
                return true;
            }
        }

        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value=SafeCast<Date,T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, Date>(value);
            return ret;
        }

        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is Date) {
                var value=(Date)objValue;
                wr.WriteLiteral(StrTypeID);
                Save(wr, value);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (rd.Skip(StrTypeID,false) && Load(rd, out var value)) {
                objValue = value;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    public class TTimeSpan {
        const string StrTypeID="ts:";

        /// <summary>
        /// Writes a day count in parentheses only when Days is nonzero, then hours, minutes and
        /// seconds as two-digit fields separated by the colon literal; fractions of a second are
        /// not written. Example: 1 day, 2 h, 3 min, 4 s gives "(1)" followed by 02, 03 and 04.
        /// </summary>
        public static void Save(StrWriter wr, TimeSpan timeSpan) {
            int days=timeSpan.Days;
            if (days!=0) {
                wr.Write('(');
                TInt.Save(wr, days);
                wr.Write(')');
            }
            TInt.StrWriteNDigits(wr, timeSpan.Hours, 2);
            wr.Write(StrUtil.LColon);
            TInt.StrWriteNDigits(wr, timeSpan.Minutes, 2);
            wr.Write(StrUtil.LColon);
            TInt.StrWriteNDigits(wr, timeSpan.Seconds, 2);
        }

        /// <summary>
        /// Passes allowDays false, so this overload, which LoadT, LoadAny and TDateTime use, reads
        /// only the hours, minutes and seconds form.
        /// </summary>
        public static bool Load(StrReader rd, out TimeSpan timeSpan) {
            return Load(rd, out timeSpan, false);
        }

        /// <summary>
        /// With allowDays set, a parenthesized day count may precede the time. Fields are read as
        /// unbounded ints and the TimeSpan constructor folds overflowing parts into larger units,
        /// so "00:90:00" with colon literals loads as one hour thirty minutes. Any missing part
        /// returns before Commit.
        /// </summary>
        public static bool Load(StrReader rd, out TimeSpan timeSpan, 
                                bool allowDays) 
        {
            timeSpan = TimeSpan.Zero;
            using (var trans=rd.Begin()) {
                int days=0;
                if (allowDays && rd.Skip('(', false)) {
                    if (!TInt.Load(rd, out days)) return false;
                    if (!rd.Skip(')', false)) return false;
                }
                if (!TInt.Load(rd, out var hours)) return false;
                if (!rd.Skip(StrUtil.LColon)) return false;
                if (!TInt.Load(rd, out var minutes)) return false;
                if (!rd.Skip(StrUtil.LColon)) return false;
                if (!TInt.Load(rd, out var seconds)) return false;
                timeSpan = new TimeSpan(days, hours, minutes, seconds);
                trans.Commit();
                return true;
            }
        }

        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value=SafeCast<TimeSpan,T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, TimeSpan>(value);
            return ret;
        }

        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is TimeSpan) {
                var value=(TimeSpan)objValue;
                wr.WriteLiteral(StrTypeID);
                Save(wr, value);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (rd.Skip(StrTypeID,false) && Load(rd, out var value)) {
                objValue = value;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    public class TDateTime {
        const string StrTypeID="dt:";

        /// <summary>
        /// Date.Split gives the date part and the time of day; an undefined date is written as the
        /// null literal alone, otherwise the date, a 'T' and the time follow one another.
        /// </summary>
        public static void Save(StrWriter wr, DateTime dateTime) {
            Date.Split(dateTime, out var date, out var timeOfDay);
            if (date.IsUndefined) {
                TNull.Save(wr);
                return;
            }
            TDate.Save(wr, date);
            wr.Write('T');
            TTimeSpan.Save(wr, timeOfDay);
        }

        /// <summary>
        /// Reads the date first; the null literal gives an undefined date, which is returned as
        /// DateTime.MinValue with true and no time part. Otherwise a 'T' and a time of day without
        /// days must follow, and Date.Join combines them.
        /// </summary>
        public static bool Load(StrReader rd, out DateTime dateTime) {
            dateTime = DateTime.MinValue;
            using (var trans=rd.Begin()) {
                if (!TDate.Load(rd, out var date)) return false;
                if (date.IsUndefined) {
                    trans.Commit();
                    return true;
                }
                if (!rd.Skip('T', true)) return false;
                if (!TTimeSpan.Load(rd, out var timeOfDay)) return false;
                dateTime=Date.Join(date, timeOfDay);
                trans.Commit();
                return true;
            }
        }

        public static void SaveT<T>(StrWriter wr, T tvalue) {
            var value=SafeCast<DateTime,T>(tvalue);
            Save(wr, value);
        }

        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            var ret = Load(rd, out var value);
            tvalue = SafeCast<T, DateTime>(value);
            return ret;
        }

        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is DateTime) {
                var value=(DateTime)objValue;
                wr.WriteLiteral(StrTypeID);
                Save(wr, value);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (rd.Skip(StrTypeID,false) && Load(rd, out var value)) {
                objValue = value;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    public class TString {
        const char escapeChar='\\';
        const char quoteChar='"';

        /// <summary>
        /// A null view becomes the null literal; any other value is wrapped in double quotes, with
        /// a backslash put before each quote or backslash inside it. Example: a"b is written as
        /// "a\"b".
        /// </summary>
        public static void Save(StrWriter wr, StrView value) {
            if (value.IsNull) {
                TNull.Save(wr);
                return;
            }
            wr.Write(quoteChar);
            foreach (var ch in value) {
                if (shouldEncodeChar(ch)) wr.Write(escapeChar);
                wr.Write(ch);
            }
            wr.Write(quoteChar);
        }

        /// <summary>
        /// Tries the null literal first, then peeks the whole quoted token. Text without any
        /// backslash needs no decoding, so its unquoted view is returned directly; otherwise
        /// StrUtil.decodeStringValue builds the decoded text. The reader is advanced past the token
        /// only on success.
        /// </summary>
        public static bool Load(StrReader rd, out StrView value) {
            if (TNull.Load(rd)) {
                value = StrView.Null;
                return true;
            }
            var view=StrUtil.TString.Peek(rd.Content);
            if (view.IsEmpty) {
                value = StrView.Null;
                return false;
            }
            if (!view.Contains(escapeChar, false)) {
                rd.Skip(view.Length);
                value = view.Unquoted;
                return true;
            }
            var builder=new System.Text.StringBuilder();
#pragma warning disable 0618
            if (!StrUtil.decodeStringValue(builder, view)) {
                value = StrView.Null;
                return false;
            }
#pragma warning restore 0618
            rd.Skip(view.Length);
            value = new StrView(builder.ToString());
            return true;
        }

        /// <summary>
        /// Converts the loaded view to a string whatever the result, so value is assigned even when
        /// loading fails.
        /// </summary>
        public static bool Load(StrReader rd, out string value) {
            var ret = Load(rd, out StrView v);
            value = v.ToString();
            return ret;
        }

        static bool shouldEncodeChar(char ch) {
            return ch==quoteChar || ch==escapeChar;
        }

        static bool isEscapeChar(char ch) {
            return ch==escapeChar;
        }

        /// <summary>
        /// Only string and StrView targets are supported; any other T returns false with default(T)
        /// and reads nothing.
        /// </summary>
        public static bool LoadT<T>(StrReader rd, out T tvalue) {
            if (typeof(T)==typeof(string)) {
                bool ret = Load(rd, out string value);
                tvalue = SafeCast<T, string>(value);
                return ret;
            }
            if (typeof(T)==typeof(StrView)) {
                bool ret = Load(rd, out StrView value);
                tvalue = SafeCast<T, StrView>(value);
                return ret;
            }
            tvalue=default(T);
            return false;
        }

        /// <summary>
        /// Only a string matches, and it is written without a type tag; TAny relies on the quoted
        /// form to recognize it on load.
        /// </summary>
        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is string value) {
                Save(wr, value);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (Load(rd, out string value)) {
                objValue = value;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    public class TError {
        /// <summary>
        /// Writes '#' followed by the error text as a quoted string.
        /// </summary>
        public static void Save(StrWriter wr, Error err) {
            wr.Write('#');
            TString.Save(wr, err.Text);
        }

        /// <summary>
        /// err starts as an error with null text so it is assigned on every failure path; the
        /// transaction is committed only after both the '#' and the quoted text are read.
        /// </summary>
        public static bool Load(StrReader rd, out Error err) {
            err=new Error((string)null);
            using (var trans=rd.Begin()) {
                if (!rd.Skip('#', false)) return false;
                if (!TString.Load(rd, out StrView text)) return false;
                trans.Commit();
                err = new Error(text.ToString());
                return true;
            }
        }

        public static bool SaveAny(StrWriter wr, object objValue) {
            if (objValue is Error err) {
                Save(wr, err);
                return true;
            }
            return false;
        }

        public static bool LoadAny(StrReader rd, out object objValue) {
            if (Load(rd, out Error err)) {
                objValue = err;
                return true;
            }
            objValue = null;
            return false;
        }
    }

    public class TAny {
        /// <summary>
        /// Tries each type's SaveAny in turn and stops at the first that accepts the object. Null
        /// is handled first, so the final branch never calls GetType on null. An unsupported type
        /// is reported through DebugUtil.Failed and then written as the null literal, so it loads
        /// back as null.
        /// </summary>
        public static void Save(StrWriter wr, object value) {
            if (TNull.SaveAny(wr, value)) {
                return;
            } else if (TString.SaveAny(wr, value)) {
                return;
            } else if (TDouble.SaveAny(wr, value)) {
                return;
            } else if (TInt.SaveAny(wr, value)) {
                return;
            } else if (TDateTime.SaveAny(wr, value)) {
                return;
            } else if (TDate.SaveAny(wr, value)) {
                return;
            } else if (TTimeSpan.SaveAny(wr, value)) {
                return;
            } else if (TBool.SaveAny(wr, value)) {
                return;
            } else if (TULong.SaveAny(wr, value)) {
                return;
            } else if (TLong.SaveAny(wr, value)) {
                return;
            } else if (TByte.SaveAny(wr, value)) {
                return;
            } else if (TBlob.SaveAny(wr, value)) {
                return;
            } else if (TShort.SaveAny(wr, value)) {
                return;
            } else if (TError.SaveAny(wr, value)) {
                return;
            } else {
                string typeName = value.GetType().Name;
                DebugUtil.Failed($"Type {typeName} not supported");
                TNull.Save(wr);
            }
        }

        /// <summary>
        /// Tries the loaders in the same order as Save: null literal, quoted string and untagged
        /// double first, then int, the date and time forms, bool, the remaining integer types,
        /// blob, short and error. Each LoadAny sets value to null when it does not match, so value
        /// is null when this returns false.
        /// </summary>
        public static bool Load(StrReader rd, out object value) {
            if (TNull.LoadAny(rd, out value)) {
                return true;
            } else if (TString.LoadAny(rd, out value)) {
                return true;
            } else if (TDouble.LoadAny(rd, out value)) {
                return true;
            } else if (TInt.LoadAny(rd, out value)) {
                return true;
            } else if (TDateTime.LoadAny(rd, out value)) {
                return true;
            } else if (TDate.LoadAny(rd, out value)) {
                return true;
            } else if (TTimeSpan.LoadAny(rd, out value)) {
                return true;
            } else if (TBool.LoadAny(rd, out value)) {
                return true;
            } else if (TULong.LoadAny(rd, out value)) {
                return true;
            } else if (TLong.LoadAny(rd, out value)) {
                return true;
            } else if (TByte.LoadAny(rd, out value)) {
                return true;
            } else if (TBlob.LoadAny(rd, out value)) {
                return true;
            } else if (TShort.LoadAny(rd, out value)) {
                return true;
            } else if (TError.LoadAny(rd, out value)) {
                return true;
            } else {
                DebugUtil.Failed("Load failed");
                return false;
            }
        }
    }

    public class TList<TItem> where TItem: IStrLoadSave {
        /// <summary>
        /// Writes the list-begin literal, each item's own Save output with a separator before every
        /// item after the first, and the list-end literal; an empty sequence gives just begin and
        /// end.
        /// </summary>
        public static void Save(StrWriter wr, IEnumerable<TItem> items) {
            BeginList(wr);
            int itemIndex=0;
            foreach (var item in items) {
                BeginListItem(wr, ref itemIndex);
                item.Save(wr);
            }
            EndList(wr);
        }

        /// <summary>
        /// Same layout for indexed sources: cbGetItem is called once per index from 0 to count-1,
        /// and index 0 gets no separator.
        /// </summary>
        public static void Save(StrWriter wr, 
                                int count, Func<int, TItem> cbGetItem) {
            BeginList(wr);
            for (int i=0; i<count; ++i) {
                var item=cbGetItem(i);
                BeginListItem(wr, i);
                item.Save(wr);
            }
            EndList(wr);
        }

        /// <summary>
        /// Loads into items that already exist, in enumeration order, so the text must hold exactly
        /// as many entries as items yields; a missing separator or end marker returns false. The
        /// transaction is committed only when all succeed, but items whose Load already ran keep
        /// their new state after a later failure.
        /// </summary>
        public static bool LoadExistingItems(StrReader rd, 
                                           IEnumerable<TItem> items) {
            using (var trans=rd.Begin()) {
                if (!rd.Skip(StrUtil.TListBegin)) { return false; }
                var isFirstItem=true;
                foreach (var item in items) {
                    var litem=(IStrLoadSave)item;
                    if (isFirstItem) {
                        isFirstItem=false;
                    } else {
                        if (!rd.Skip(StrUtil.TListSeparator)) { return false; }
                    }
                    if (!litem.Load(rd)) { return false; }
                }
                if (!rd.Skip(StrUtil.TListEnd)) { return false; }
                trans.Commit();
                return true;
            }
        }


        /// <summary>
        /// Reads entries until the list-end token, constructing each through TryConstructItem and
        /// handing it to cbOnNewItem at once. An empty list returns true with no callbacks; on
        /// failure the callback has already run for the entries before the bad one.
        /// </summary>
        public static bool LoadNewItems(StrReader rd, 
                                        Action<TItem> cbOnNewItem) {
            using (var trans=rd.Begin()) {
                if (!rd.Skip(StrUtil.TListBegin)) { return false; }
                var isFirstItem=true;
                while (!rd.Skip(StrUtil.TListEnd)) {
                    if (isFirstItem) {
                        isFirstItem=false;
                    } else {
                        if (!rd.Skip(StrUtil.TListSeparator)) { return false; }
                    }
                    if (!TryConstructItem<TItem>(out var item, rd)) {
                        return false;
                    }
                    cbOnNewItem(item);
                }
                trans.Commit();
                return true;
            }
        }

        /// <summary>
        /// Appends to loadedItems; entries loaded before a failure remain in the list.
        /// </summary>
        public static bool LoadNewItems(StrReader rd,
                                        List<TItem> loadedItems) {
            return LoadNewItems(rd, delegate(TItem item) { loadedItems.Add(item); });
        }

        /// <summary>
        /// Collects into its own list, so the caller gets either every item as an array or null
        /// with false.
        /// </summary>
        public static bool LoadNewItems(StrReader rd, 
                                        out TItem[] loadedItems) {
            var itemList=new List<TItem>();
            if (!LoadNewItems(rd, itemList)) {
                loadedItems=null;
                return false;
            }
            loadedItems=itemList.ToArray();
            return true;
        }
    }

    /// <summary>
    /// A record is a list whose entries are the fields' own Save/Load output, matched by position
    /// rather than by name.
    /// </summary>
    public class TRecord {
        public static void Save(StrWriter wr, IEnumerable<IStrLoadSave> items) {
            TList<IStrLoadSave>.Save(wr, items);
        }

        public static bool Load(StrReader rd, IEnumerable<IStrLoadSave> items) {
            return TList<IStrLoadSave>.LoadExistingItems(rd, items);
        }
    }

    public class TNamedList {
        static void catchDebugName(StrView name) {
#pragma warning disable 0168
            bool debugTimeLoaded=name.IsEqualTo("Time",true);
#pragma warning restore 0168
        }

        /// <summary>
        /// Writes a separator unless this is the first item, then the name, '=', and the value's
        /// own Save output; itemIndex is advanced for the next call.
        /// </summary>
        public static void SaveItem(StrWriter wr, ref int itemIndex, StrView name,
                                    IStrLoadSave value) {
            catchDebugName(name);
            BeginListItem(wr, ref itemIndex);
            wr.Write(name);
            wr.Write('=');
            value.Save(wr);
        }

        /// <summary>
        /// Same layout, but the value is written as a literal instead of through IStrLoadSave.Save.
        /// </summary>
        public static void SaveItem(StrWriter wr, ref int itemIndex, StrView name,
                                    StrView value) {
            catchDebugName(name);
            BeginListItem(wr, ref itemIndex);
            wr.Write(name);
            wr.Write('=');
            wr.WriteLiteral(value);
        }

        /// <summary>
        /// Entries are written in the dictionary's enumeration order.
        /// </summary>
        public static void Save(StrWriter wr, IDictionary<string, IStrLoadSave> items) {
            BeginList(wr);
            int itemIndex=0;
            foreach (var kvp in items) {
                SaveItem(wr, ref itemIndex, kvp.Key, kvp.Value);
            }
            EndList(wr);
        }

        /// <summary>
        /// Reads name=value entries until the list-end literal. Each name is read as a quoted
        /// string, and cbLoadItem must consume the value that follows and return true; any false
        /// from it ends the load before Commit.
        /// </summary>
        public static bool Load(StrReader rd, DLoadListItem cbLoadItem) {
            using (var trans=rd.Begin()) {
                if (!SkipBeginList(rd)) { return false; }
                var itemIndex=0;
                while (!rd.Skip(StrUtil.LListEnd)) {
                    if (!SkipBeginListItem(rd, ref itemIndex)) { return false; }
                    if (!TString.Load(rd, out StrView itemName)) { return false; }
                    if (!rd.Skip('=', false)) { return false; }
                    if (!cbLoadItem(rd, itemName)) { return false; }
                }
                trans.Commit();
                return true;
            }
        }

        public static bool Load(StrReader rd, IDictionary<string, IStrLoadSave> items) {
            return Load(rd, delegate(StrReader itemReader, StrView name)
                { return loadItem(itemReader, items, name); });
        }

        /// <summary>
        /// An unknown name fails the whole load, since no loader is available to consume its value.
        /// </summary>
        static bool loadItem(StrReader rd, IDictionary<string, IStrLoadSave> items,
                             StrView itemName) {
            if (!items.TryGetValue(itemName.ToString(), out var item)) {
                return false;
            }
            return item.Load(rd);
        }

        /// <summary>
        /// Callback for one entry: rd is positioned just after '=' and name is the decoded entry
        /// name.
        /// </summary>
        public delegate bool DLoadListItem(StrReader rd, StrView name);
    }

    public static void BeginList(StrWriter wr) {
        wr.Write(StrUtil.LListBegin);
    }

    /// <summary>
    /// isFirstItem suppresses the separator, so only items after the first are preceded by it.
    /// </summary>
    public static void BeginListItem(StrWriter wr, bool isFirstItem) {
        if (!isFirstItem) {
            wr.Write(StrUtil.LListSeparator);
        }
    }

    public static void BeginListItem(StrWriter wr, int itemIndex) {
        BeginListItem(wr, itemIndex==0);
    }


    /// <summary>
    /// Post-increment: the call with itemIndex 0 writes no separator and leaves 1, so indices 0, 1,
    /// 2 produce nothing, a separator, a separator.
    /// </summary>
    public static void BeginListItem(StrWriter wr, ref int itemIndex) {
        BeginListItem(wr, itemIndex++==0);
    }

    public static void EndList(StrWriter wr) {
        wr.Write(StrUtil.LListEnd);
    }

    /// <summary>
    /// isFirstItem defaults to false, so by default a separator is written before the value.
    /// </summary>
    public static void SaveListItem(StrWriter wr, string value, 
                                    bool isFirstItem=false) {
        BeginListItem(wr, isFirstItem);
        TString.Save(wr, value);
    }

    public static void SaveListItem(StrWriter wr, bool value, 
                                    bool isFirstItem=false) {
        BeginListItem(wr, isFirstItem);
        TBool.Save(wr, value);
    }

    public static bool SkipBeginList(StrReader rd) {
        return rd.Skip(StrUtil.LListBegin);
    }

    /// <summary>
    /// The first item needs no separator and always succeeds here; later items require one.
    /// </summary>
    public static bool SkipBeginListItem(StrReader rd, bool isFirstItem) {
        return isFirstItem || rd.Skip(StrUtil.LListSeparator);
    }

    /// <summary>
    /// Reader-side counterpart of BeginListItem(ref int): index 0 skips nothing, and every later
    /// index needs a separator.
    /// </summary>
    public static bool SkipBeginListItem(StrReader rd, ref int itemIndex) {
        return SkipBeginListItem(rd, itemIndex++==0);
    }

    public static bool SkipEndList(StrReader rd) {
        return rd.Skip(StrUtil.LListEnd);
    }

    /// <summary>
    /// Returns false with null when the expected separator is absent; otherwise the string loader
    /// decides the result.
    /// </summary>
    public static bool LoadListItem(StrReader rd, out string value, 
                                    bool isFirstItem=false) {
        if(!SkipBeginListItem(rd, isFirstItem)) { value=null; return false; }
        return TString.Load(rd, out value);
    }

    public static bool LoadListItem(StrReader rd, out bool value, 
                                    bool isFirstItem=false) {
        if(!SkipBeginListItem(rd, isFirstItem)) { value=false; return false; }
        return TBool.Load(rd, out value);
    }
}

} // end of DORVEVO namespace
