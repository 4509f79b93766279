/*
 * Reads and writes an item made of a list-begin token, an integer, a list separator, a string and
 * a list-end token, using the token and value helpers from StrUtil.
 */
using System.Linq;
using System.Text;


namespace CU.Core {
public class StrListItem_IntStr {
    /// <summary>
    /// The two Add steps mark the slots SplitInto fills, in order: the integer first, the string
    /// second.
    /// </summary>
    public static readonly StrSplitter Splitter = StrSplitter.Begin()
        .Skip(StrUtil.TListBegin)
        .Add(StrUtil.VInteger)
        .Skip(StrUtil.TListSeparator)
        .Add(StrUtil.VString)
        .Skip(StrUtil.TListEnd);


    public int Int;
    public string Str;
    public StrListItem_IntStr(int iValue, string sValue) { Int = iValue; Str = sValue; }

    public static bool TryParse(StrView s, out StrListItem_IntStr value) {
        // value stays null on any failure, whether the split, the integer or the string does not
        // parse.
        value = null;
        StrView sInt, sStr;
        if (!Split(s, out sInt, out sStr)) { return false; }

        int iValue;
        if (!VInteger.PeekValue(sInt, out iValue)) { return false; }

        string sValue;
        if (!VString.PeekValue(sStr, out sValue)) { return false; }

        value = new StrListItem_IntStr(iValue, sValue);
        return true;
    }

    /// <summary>
    /// Emits the tokens in the order Splitter expects when parsing.
    /// </summary>
    public static void Write(StringBuilder sb, StrListItem_IntStr value) {
        // no comma separation with following list item record
        StrUtil.TListBegin.Write(sb);
        StrUtil.Write(sb, value.Int);
        StrUtil.TListSeparator.Write(sb);
        StrUtil.Write(sb, value.Str);
        StrUtil.TListEnd.Write(sb);
    }

    private static bool Split(StrView s, out StrView sInt, out StrView sStr) {
        StrView[] header = new StrView[2];
        bool rc = Splitter.SplitInto(s, header, 0);

        sInt = header[0];
        sStr = header[1];

        return rc;
    }

    private static IStrValue<int> VInteger { get { return StrUtil.VInteger; } }
    private static IStrValue<string> VString { get { return StrUtil.VString; } }
}

} // namespace CU.Core
