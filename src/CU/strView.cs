/*
 * Provides StrView, a struct that views the slice from myBegin up to myEnd of a string without
 * copying it, plus a token wrapper and a reader adapter that consume such views. Nearly every
 * slicing operation goes through Mid, which returns the Null view on a bad range. Searches that
 * fail with -1 therefore turn into Null results instead of exceptions. The three-argument
 * constructor and merging views of different strings throw StringViewException instead. Views
 * taken from one another share one source string, and the child, next and merge checks compare
 * that string by reference. StrToken turns a recognizer, a function giving how many leading
 * characters it accepts, into peek, skip and read steps on a view; StrTokenReader applies those
 * steps to an IStrReader's Content and commits the remainder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Globalization;

namespace CU
{
  //=====================================================================================================================
  // StrView

  [DebuggerDisplay("{ToString()}")]
  public struct StrView : IEnumerable<char>
  {
    /// <summary>
    /// CharAt, Front, Back and AsChar return this character when there is no character to give, so
    /// through those members a real NUL in the text looks the same as an out-of-range position.
    /// </summary>
    public const char EOS = '\0';
    public const char SQuoteChar = '\'';
    public const char DQuoteChar = '\"';

    /// <summary>
    /// Lets a string be passed wherever a StrView is expected; a null string gives the Null view
    /// rather than an exception.
    /// </summary>
    public static implicit operator StrView(string s) { return new StrView(s); }

    public StrView(StrView other)
    {
      myString = other.myString;
      myBegin = other.myBegin;
      myEnd = other.myEnd;
    }
    /// <summary>
    /// Throws StringViewException through verfyParams when the positions don't fit the string; a
    /// null string is accepted only with begin and end both 0.
    /// </summary>
    public StrView(string s, int begin, int end)
    {
      verfyParams(s, begin, end);
      myString = s;
      myBegin = begin;
      myEnd = end;
    }
    public StrView(string s)
    {
      myString = s;
      myBegin = 0;
      myEnd = s == null ? 0 : s.Length;
    }
    /// <summary>
    /// The EOS character yields the Null view rather than a one-character string, matching how
    /// CharAt reports a missing character.
    /// </summary>
    public StrView(char ch)
    {
      if (IsEOS(ch)) {
        myString = null;
        myBegin = 0;
        myEnd = 0;
      } else {
        myString = ch.ToString();
        myBegin = 0;
        myEnd = 1;
      }
    }
    /// <summary>
    /// The Null view has no source string and Length 0, so it is also empty; IsNull tells it apart
    /// from an empty slice of a real string, such as Mid(3, 0) of a three-character view.
    /// </summary>
    public static StrView Null { get { return new StrView(null); } }

    public static Boolean IsEOS(Char ch) { return ch == StrView.EOS; }
    public static Boolean NotEOS(Char ch) { return ch != StrView.EOS; }

    public Boolean IsNull { get { return myString == null; } }
    public Boolean NotNull { get { return myString != null; } }
    public Boolean IsEmpty { get { return myBegin == myEnd; } }
    public Boolean NotEmpty { get { return myBegin < myEnd; } }

    public Int32 Length { get { return myEnd - myBegin; } }

    public Boolean IsValidIndex(int index) { return 0 <= index && index < Length; }
    /// <summary>
    /// Checks a slice given as characters to skip and characters to keep; for Length 5, (2, 3) is
    /// valid and (3, 3) is not.
    /// </summary>
    public Boolean IsValidRange(int skipCnt, int remCnt) { return skipCnt >= 0 && remCnt >= 0 && skipCnt + remCnt <= Length; }

    // ............................................ Common #1 .............................................................

    private StrView uncheckedMid(int skipCnt, int remCnt)
    {
      // Positions are relative to the view, so they are shifted by myBegin onto the source; the
      // constructor still checks the result against the whole string.
      var b = myBegin + skipCnt;
      var e = b + remCnt;
      return new StrView(myString, b, e);
    }
    public StrView Mid(int skipCnt, int remCnt)
    {
      // An invalid range yields Null instead of throwing; the Find, Before, Left and Right helpers
      // rely on this to turn a -1 index into a Null result.
      if (!IsValidRange(skipCnt, remCnt)) return StrView.Null;
      return uncheckedMid(skipCnt, remCnt);
    }
    public StrView Mid(int skipCnt)
    {
      // A skip beyond Length makes remCnt negative, and a negative skip fails the range check, so
      // both give Null.
      int remCnt = Length - skipCnt;
      return Mid(skipCnt, remCnt);
    }
    public StrView Left(int count) { return Mid(0, count); }
    /// <summary>
    /// Right(2) on a view of length 5 becomes Mid(3), the last two characters; a count above Length
    /// gives Null.
    /// </summary>
    public StrView Right(int count) { return Mid(Length - count); }

    /// <summary>
    /// Counts the run of leading characters the callback accepts, stopping at the first rejected
    /// one or at maxCount.
    /// </summary>
    public int LeftCount(DIncludeChar cbIncludeChar, int maxCount = int.MaxValue)
    {
      int i = 0, cnt = Math.Min(maxCount, Length);
      while (i < cnt && cbIncludeChar(charAt(i))) i++;
      return i;
    }
    /// <summary>
    /// Mirror of LeftCount that walks back from the last character; maxCount lets Trim stop before
    /// characters already counted from the left.
    /// </summary>
    public int RightCount(DIncludeChar cbIncludeChar, int maxCount = int.MaxValue)
    {
      int i = 0, cnt = Math.Min(maxCount, Length);
      while (i < cnt && cbIncludeChar(charAt(Length - 1 - i))) i++;
      return i;
    }

    public StrView Left(DIncludeChar cbIncludeChar) { return Left(LeftCount(cbIncludeChar)); }
    public StrView Right(DIncludeChar cbIncludeChar) { return Right(RightCount(cbIncludeChar)); }

    /// <summary>
    /// TrimLeft keeps the last Length - trimCount characters; trimming more than Length gives Null,
    /// not an empty view.
    /// </summary>
    public StrView TrimLeft(int trimCount) { int remCnt = Length - trimCount; return Right(remCnt); }
    public StrView TrimRight(int trimCount) { int cnt = Length - trimCount; return Left(cnt); }

    public StrView TrimLeft(DIncludeChar cbIncludeChar) { return TrimLeft(LeftCount(cbIncludeChar)); }
    public StrView TrimRight(DIncludeChar cbIncludeChar) { return TrimRight(RightCount(cbIncludeChar)); }

    /// <summary>
    /// The right count stops where the left count ended. For "  ab " left is 2, right is 1, and Mid(2,
    /// 2) gives "ab".
    /// </summary>
    public StrView Trim(DIncludeChar cbIncludeChar)
    {
      int left = LeftCount(cbIncludeChar);
      // Capping the right count at what the left scan left over keeps the two counts from
      // overlapping: for an all-whitespace view of length 3, left is 3, right is capped at 0, and
      // Mid(3, 0) gives an empty view rather than Null.
      int right = RightCount(cbIncludeChar, Length - left);
      int remCnt = Length - left - right;
      return Mid(left, remCnt);
    }

    public StrView TrimLeft() { return TrimLeft(Char.IsWhiteSpace); }
    public StrView TrimRight() { return TrimRight(Char.IsWhiteSpace); }
    public StrView Trim() { return Trim(Char.IsWhiteSpace); }

    public char CharAt(int index)
    {
      // Out-of-range indexes, including any index on an empty or Null view, return EOS instead of
      // throwing.
      if (!IsValidIndex(index)) return EOS;
      return charAt(index);
    }
    public char Front { get { return CharAt(0); } }
    public char Back { get { return CharAt(Length - 1); } }

    public char this[int index] { get { return CharAt(index); } }

    /// <summary>
    /// The index is not checked against the view here, because charAt reads the source string
    /// directly; the search and comparison members in this struct call it only with indexes inside
    /// 0..Length-1.
    /// </summary>
    public Boolean IsCharAt(int index, Char ch, Boolean ignoreCase = false)
    {
      if (!ignoreCase) return isCharAtCS(index, ch);
      return isCharAtCI(index, ch);
    }
    /// <summary>
    /// True when the character at index equals any member of chAny; an empty chAny gives false.
    /// </summary>
    public Boolean IsCharAt(int index, IEnumerable<Char> chAny, Boolean ignoreCase = false)
    {
      foreach (var ch in chAny) {
        if (IsCharAt(index, ch, ignoreCase)) return true;
      }
      return false;
    }

    public Boolean IsFront(char ch, Boolean ignoreCase = false)
    {
      return NotEmpty && IsCharAt(0, ch, ignoreCase);
    }
    public Boolean IsBack(char ch, Boolean ignoreCase = false)
    {
      return NotEmpty && IsCharAt(Length - 1, ch, ignoreCase);
    }
    public Boolean IsFront(IEnumerable<Char> chAny, Boolean ignoreCase = false)
    {
      if (IsEmpty) return false;
      foreach (var ch in chAny) {
        if (IsCharAt(0, ch, ignoreCase)) return true;
      }
      return false;
    }
    public Boolean IsBack(IEnumerable<Char> chAny, Boolean ignoreCase = false)
    {
      if (IsEmpty) return false;
      foreach (var ch in chAny) {
        if (IsCharAt(Length - 1, ch, ignoreCase)) return true;
      }
      return false;
    }

    /// <summary>
    /// Front and Back already return EOS on an empty view; the NotEmpty test keeps the callback
    /// from being asked about that EOS.
    /// </summary>
    public Boolean IsFront(DIncludeChar cbIncludeChar)
    {
      return NotEmpty && cbIncludeChar(Front);
    }
    public Boolean IsBack(DIncludeChar cbIncludeChar)
    {
      return NotEmpty && cbIncludeChar(Back);
    }

    public Boolean IsEqualTo(StrView s, Boolean ignoreCase = false)
    {
      // Compares character by character through IsCharAt, so ignoreCase lowers each pair with
      // char.ToLower; views with different sources or offsets are equal whenever their text
      // matches.
      if (Length != s.Length) return false;
      for (int i = 0; i < Length; ++i) {
        if (!IsCharAt(i, s.charAt(i), ignoreCase)) return false;
      }
      return true;
    }
    public Boolean StartsWith(StrView s, Boolean ignoreCase = false)
    {
      if (s.Length > Length) return false;
      // The length test above ensures Left returns a real slice, so a longer s gives false rather
      // than a comparison against Null.
      return Left(s.Length).IsEqualTo(s, ignoreCase);
    }
    public Boolean EndsWith(StrView s, Boolean ignoreCase = false)
    {
      if (s.Length > Length) return false;
      return Right(s.Length).IsEqualTo(s, ignoreCase);
    }
    public Boolean IsStringAt(int index, StrView s, Boolean ignoreCase = false)
    {
      // Unlike IsCharAt, this checks the range first, so an s that would run past the end is
      // simply not a match.
      if (!IsValidRange(index, s.Length)) return false;
      return uncheckedMid(index, s.Length).IsEqualTo(s, ignoreCase);
    }

    public int IndexOf(char ch, Boolean ignoreCase = false)
    {
      int limit = Length - 1;
      for (int index = 0; index <= limit; index++) {
        if (IsCharAt(index, ch, ignoreCase)) return index;
      }
      return -1;
    }
    public int IndexOf(StrView s, Boolean ignoreCase = false)
    {
      // The last start where s still fits is Length - s.Length; for "abc" and "bc" the loop tries
      // 0 and finds it at 1. An empty s matches at 0, and an s longer than the view makes limit
      // negative, so the loop never runs.
      int limit = Length - s.Length;
      for (int index = 0; index <= limit; index++) {
        if (IsStringAt(index, s, ignoreCase)) return index;
      }
      return -1;
    }
    public int IndexOf(DIncludeChar cbIncludeChar)
    {
      int limit = Length - 1;
      for (int index = 0; index <= limit; index++) {
        if (cbIncludeChar(CharAt(index))) return index;
      }
      return -1;
    }
    public int IndexOfAny(IEnumerable<char> chAny, Boolean ignoreCase = false)
    {
      int limit = Length - 1;
      for (int index = 0; index <= limit; index++) {
        if (IsCharAt(index, chAny, ignoreCase)) return index;
      }
      return -1;
    }

    public int LastIndexOf(char ch, Boolean ignoreCase = false)
    {
      for (int index = Length - 1; index >= 0; index--) {
        if (IsCharAt(index, ch, ignoreCase)) return index;
      }
      return -1;
    }
    public int LastIndexOf(StrView s, Boolean ignoreCase = false)
    {
      // Starts at the last position where s fits and walks left, so for "abab" and "ab" it returns
      // 2.
      for (int index = Length - s.Length; index >= 0; index--) {
        if (IsStringAt(index, s, ignoreCase)) return index;
      }
      return -1;
    }
    public int LastIndexOf(DIncludeChar cbIncludeChar)
    {
      for (int index = Length - 1; index >= 0; index--) {
        if (cbIncludeChar(CharAt(index))) return index;
      }
      return -1;
    }
    public int LastIndexOfAny(IEnumerable<char> chAny, Boolean ignoreCase = false)
    {
      for (int index = Length - 1; index >= 0; index--) {
        if (IsCharAt(index, chAny, ignoreCase)) return index;
      }
      return -1;
    }

    public Boolean Contains(char ch, Boolean ignoreCase = false) { return IndexOf(ch, ignoreCase) >= 0; }
    public Boolean Contains(StrView s, Boolean ignoreCase = false) { return IndexOf(s, ignoreCase) >= 0; }
    public Boolean Contains(DIncludeChar cbIncludeChar) { return IndexOf(cbIncludeChar) >= 0; }
    public Boolean ContainsAny(IEnumerable<char> chAny, Boolean ignoreCase = false) { return IndexOfAny(chAny, ignoreCase) >= 0; }

    /// <summary>
    /// A missing character makes IndexOf return -1, and Mid(-1, 1) fails the range check, so the
    /// result is Null; a hit gives a one-character view into the same source.
    /// </summary>
    public StrView FindFirst(char ch, Boolean ignoreCase = false) { return Mid(IndexOf(ch, ignoreCase), 1); }
    public StrView FindFirst(StrView s, Boolean ignoreCase = false) { return Mid(IndexOf(s, ignoreCase), s.Length); }
    public StrView FindFirst(string s, Boolean ignoreCase = false) { return Mid(IndexOf(s, ignoreCase), s.Length); }

    public StrView FindFirstOf(IEnumerable<char> anyOf, Boolean ignoreCase = false) { return Mid(IndexOfAny(anyOf, ignoreCase), 1); }
    /// <summary>
    /// Scans positions left to right and tries the candidates in list order at each one, so the
    /// leftmost match wins and ties go to the earlier candidate: for "abc" with {"bc", "ab"} the
    /// result is "ab". An empty view never matches because the position loop does not run.
    /// </summary>
    public StrView FindFirstOf(IEnumerable<StrView> anyOf, Boolean ignoreCase = false)
    {
      int limit = Length - 1;
      for (int begIndex = 0; begIndex <= limit; begIndex++) {
        foreach (var s in anyOf) {
          if (IsStringAt(begIndex, s, ignoreCase)) return uncheckedMid(begIndex, s.Length);
        }
      }
      return StrView.Null;
    }
    public StrView FindFirstOf(IEnumerable<string> anyOf, Boolean ignoreCase = false)
    {
      int limit = Length - 1;
      for (int begIndex = 0; begIndex <= limit; begIndex++) {
        foreach (var str in anyOf) {
          StrView s = str;
          if (IsStringAt(begIndex, s, ignoreCase)) return uncheckedMid(begIndex, s.Length);
        }
      }
      return StrView.Null;
    }

    public StrView FindLast(char ch, Boolean ignoreCase = false) { return Mid(LastIndexOf(ch, ignoreCase), 1); }
    public StrView FindLast(StrView s, Boolean ignoreCase = false) { return Mid(LastIndexOf(s, ignoreCase), s.Length); }
    public StrView FindLast(string s, Boolean ignoreCase = false) { return Mid(LastIndexOf(s, ignoreCase), s.Length); }

    public StrView FindLastOf(IEnumerable<char> anyOf, Boolean ignoreCase = false) { return Mid(LastIndexOfAny(anyOf, ignoreCase), 1); }
    /// <summary>
    /// Same as FindFirstOf but scanning from the last position backwards, so the rightmost start
    /// wins; IsStringAt rejects candidates that would overrun the end.
    /// </summary>
    public StrView FindLastOf(IEnumerable<StrView> anyOf, Boolean ignoreCase = false)
    {
      for (int begIndex = Length - 1; begIndex >= 0; begIndex--) {
        foreach (var s in anyOf) {
          if (IsStringAt(begIndex, s, ignoreCase)) return uncheckedMid(begIndex, s.Length);
        }
      }
      return StrView.Null;
    }
    public StrView FindLastOf(IEnumerable<string> anyOf, Boolean ignoreCase = false)
    {
      for (int begIndex = Length - 1; begIndex >= 0; begIndex--) {
        foreach (var str in anyOf) {
          StrView s = str;
          if (IsStringAt(begIndex, s, ignoreCase)) return uncheckedMid(begIndex, s.Length);
        }
      }
      return StrView.Null;
    }

    /// <summary>
    /// A missing character gives Left(-1), which is Null; a hit keeps the text before it, without
    /// the character itself.
    /// </summary>
    public StrView BeforeFirst(char ch, Boolean ignoreCase = false) { int count = IndexOf(ch, ignoreCase); return Left(count); }
    public StrView AfterFirst(char ch, Boolean ignoreCase = false) { int skipCnt = IndexOf(ch, ignoreCase); return Mid(skipCnt + 1); }

    public StrView BeforeLast(char ch, Boolean ignoreCase = false) { int count = LastIndexOf(ch, ignoreCase); return Left(count); }
    public StrView AfterLast(char ch, Boolean ignoreCase = false) { int skipCnt = LastIndexOf(ch, ignoreCase); return Mid(skipCnt + 1); }

    /// <summary>
    /// Both ends must hold ch; a one-character view holding ch passes because Front and Back read
    /// the same character.
    /// </summary>
    private Boolean isBeginEndChar(Char ch)
    {
      return NotEmpty && Front == ch && Back == ch;
    }
    private Boolean isBeginEndChar(string anyOf)
    {
      foreach (Char ch in anyOf) {
        if (isBeginEndChar(ch)) return true;
      }
      return false;
    }
    /// <summary>
    /// Strips one pair of either quote kind before wrapping, so a double-quoted "ab" comes out as
    /// 'ab' rather than nested quotes; DQuote works the same way the other direction.
    /// </summary>
    public static string SQuote(StrView s) { return String.Format("{0}{1}{0}", SQuoteChar, s.Unquoted); }
    public static string DQuote(StrView s) { return String.Format("{0}{1}{0}", DQuoteChar, s.Unquoted); }
    public static StrView SUnquote(StrView s) { return s.IsSQuoted ? s.Unquoted : s; }
    public static StrView DUnquote(StrView s) { return s.IsDQuoted ? s.Unquoted : s; }
    public static StrView Unquote(StrView s) { return s.IsQuoted ? s.Unquoted : s; }
    public Boolean IsSQuoted { get { return isBeginEndChar(SQuoteChar); } }
    public Boolean IsDQuoted { get { return isBeginEndChar(DQuoteChar); } }
    public Boolean IsQuoted { get { return IsSQuoted || IsDQuoted; } }
    /// <summary>
    /// Removes one character from each end only when both are the same quote; for 'ab' in single
    /// quotes, TrimLeft(1) gives ab' and TrimRight(1) gives ab. Inner quotes are left alone.
    /// </summary>
    public StrView Unquoted { get { return IsQuoted ? TrimLeft(1).TrimRight(1) : this; } }

    internal
    string Source { get { return myString; } }
    internal
    int BeginPosition { get { return myBegin; } }
    internal
    int EndPosition { get { return myEnd; } }

    /// <summary>
    /// Compares source strings by reference, not by content, so views of two equal but separate
    /// strings are not related.
    /// </summary>
    internal
    Boolean IsSource(string s) { return ReferenceEquals(myString, s); }

    // ............................................ Common #2 .............................................................

    public Boolean IsCommonSource(StrView s) { return IsSource(s.myString); }
    /// <summary>
    /// A child shares the source reference and lies within this view's positions; a view counts as
    /// its own child.
    /// </summary>
    public Boolean IsMyChild(StrView s) { return IsCommonSource(s) && myBegin <= s.myBegin && s.myEnd <= myEnd; }
    public Boolean IsMyParent(StrView s) { return s.IsMyChild(this); }
    public Boolean IsMyLeftChild(StrView s) { return IsMyChild(s) && myBegin == s.myBegin; }
    public Boolean IsMyRightChild(StrView s) { return IsMyChild(s) && myEnd == s.myEnd; }
    /// <summary>
    /// Next means s starts exactly where this view ends in the same source, with no gap between
    /// them.
    /// </summary>
    public Boolean IsMyNext(StrView s) { return IsCommonSource(s) && myEnd == s.myBegin; }
    public Boolean IsMyPrev(StrView s) { return s.IsMyNext(this); }

    private StrView mergeWith(StrView s)
    {
      // Null on either side acts as identity, so Merge can start from Null; views of different
      // sources make verify throw StringViewException. The union runs from the smaller begin to
      // the larger end.
      if (IsNull) return s;
      else if (s.IsNull) return this;
      else if (!verify(IsCommonSource(s))) return StrView.Null;
      else return new StrView(myString, Math.Min(myBegin, s.myBegin), Math.Max(myEnd, s.myEnd));
    }
    /// <summary>
    /// Folds mergeWith over the list: views at positions 2..4 and 7..9 of one string merge to 2..9,
    /// including the characters between them; an empty list gives Null.
    /// </summary>
    public static StrView Merge(IEnumerable<StrView> sList)
    {
      StrView m = StrView.Null;
      foreach (StrView s in sList) {
        m = m.mergeWith(s);
      }
      return m;
    }
    public static StrView Merge(params StrView[] sList)
    { return Merge((IEnumerable<StrView>)sList); }
    /// <summary>
    /// Copies the text of each view, in order, into one new string; the views need not share a
    /// source.
    /// </summary>
    public static string Join(IEnumerable<StrView> toJoin)
    {
      StringBuilder res = new StringBuilder();
      foreach (var s in toJoin) {
        res.Append(s.myString, s.myBegin, s.Length);
      }
      return res.ToString();
    }
    public static string Join(params StrView[] sList)
    { return Join((IEnumerable<StrView>)sList); }

    /// <summary>
    /// Each separator is consumed and marks a boundary, so n separators give n + 1 parts: "a,,b"
    /// split on ',' yields "a", an empty view and "b". A view without separators, even an empty
    /// one, yields itself as the only part.
    /// </summary>
    public StrView[] Split(IEnumerable<Char> separators)
    {
      List<StrView> result = new List<StrView>();
      StrView rest = this;
      for (; ; ) {
        int index = rest.IndexOfAny(separators);
        if (index < 0) {
          break;
        }
        // Parts are views into the same source; no text is copied.
        result.Add(rest.Left(index));
        rest = rest.Mid(index + 1);
      }
      result.Add(rest);
      return result.ToArray();
    }
    public StrView[] Split(params char[] separators)
    { return Split((IEnumerable<char>)separators); }

    /// <summary>
    /// index is the separator's position, and the separator belongs to neither part: "key=val" at 3
    /// gives "key" and "val". An index past the end puts everything on the left and a Null right
    /// part, through the string conversion of null. A negative index puts everything on the right.
    /// Both of these return false.
    /// </summary>
    public Boolean SplitAt(int index, out StrView leftPart, out StrView rightPart)
    {
      if (index < 0) {
        leftPart = StrView.Null;
        rightPart = this;
        return false;
      } else if (index >= Length) {
        leftPart = this;
        rightPart = null;
        return false;
      } else {
        // When the separator is the last character, Mid(Length) is an empty view, not Null, and
        // the split still succeeds.
        StrView rest = Mid(index + 1);
        leftPart = Left(index);
        rightPart = rest;
        return true;
      }
    }
    public Boolean SplitLeftmost(out StrView leftPart, out StrView rightPart, DIncludeChar cbIsSeparator)
    {
      // A missing separator makes IndexOf return -1, so SplitAt returns false with the whole view
      // on the right.
      var index = IndexOf(cbIsSeparator);
      return SplitAt(index, out leftPart, out rightPart);
    }
    public Boolean SplitLeftmost(out StrView leftPart, out StrView rightPart, Char separatorChar)
    {
      var index = IndexOf(separatorChar);
      return SplitAt(index, out leftPart, out rightPart);
    }
    public Boolean SplitRightmost(out StrView leftPart, out StrView rightPart, DIncludeChar cbIsSeparator)
    {
      // When no separator is found, -1 also takes SplitAt's negative branch, so the whole view
      // lands on the right here too.
      var index = LastIndexOf(cbIsSeparator);
      return SplitAt(index, out leftPart, out rightPart);
    }
    public Boolean SplitRightmost(out StrView leftPart, out StrView rightPart, Char separatorChar)
    {
      var index = LastIndexOf(separatorChar);
      return SplitAt(index, out leftPart, out rightPart);
    }

    public void AppendTo(StringBuilder sb)
    {
      sb.Append(myString, myBegin, Length);
    }
    public void AppendEncodedTo(StringBuilder sb)
    {
      // The encoded and decoded forms come from StrUtil; AppendDecodedTo passes on its success
      // flag, which ToDecodedString drops.
      StrUtil.encodeStringValue(sb, this);
    }
    public Boolean AppendDecodedTo(StringBuilder sb)
    {
      return StrUtil.decodeStringValue(sb, this);
    }
    public override string ToString()
    {
      if (IsNull) return null;
      // A view that covers its whole source returns that source instance instead of a copy; a Null
      // view returns null.
      if (myBegin == 0 && myEnd == myString.Length) return myString;
      return myString.Substring(myBegin, myEnd - myBegin);
    }
    public string ToSafeString()
    {
      return ToString() ?? String.Empty;
    }
    public string ToEncodedString()
    {
      StringBuilder sb = new StringBuilder();
      AppendEncodedTo(sb);
      return sb.ToString();
    }
    public string ToDecodedString()
    {
      StringBuilder sb = new StringBuilder();
      AppendDecodedTo(sb);
      return sb.ToString();
    }

    /// <summary>
    /// Each property names the recognizer for one value kind, but the TryParse overloads below
    /// don't go through them: the bool overload tests BoolTrue and BoolFalse, and the numeric ones
    /// call the framework parsers directly.
    /// </summary>
    public static IStrRecognizer NullValueRecognizer { get { return StrRecognizer.Null; } }
    public static IStrRecognizer StringValueRecognizer { get { return StrRecognizer.SimpleStringDQ; } }
    public static IStrRecognizer BoolValueRecognizer { get { return StrRecognizer.Bool; } }
    public static IStrRecognizer IntValueRecognizer { get { return StrRecognizer.Integer; } }
    public static IStrRecognizer UIntValueRecognizer { get { return StrRecognizer.Digits; } }
    public static IStrRecognizer DoubleValueRecognizer { get { return StrRecognizer.Number; } }
    public static IStrRecognizer DateValueRecognizer { get { return StrRecognizer.DateOnly; } }
    public static IStrRecognizer DateTimeValueRecognizer { get { return StrRecognizer.DateTime; } }

    public Boolean IsMatch(IStrRecognizer r)
    {
      // A match requires the recognizer to consume the entire view; an empty view, or a recognizer
      // that stops early, is no match.
      return NotEmpty && r.Recognize(this) == Length;
    }
    public Boolean TryParse(out string value)
    {
      // Only a view that the double-quoted string recognizer accepts in full is decoded; anything
      // else leaves value null.
      if (!IsMatch(StrRecognizer.SimpleStringDQ)) {
        value = null;
        return false;
      } else {
        value = ToDecodedString();
        return true;
      }
    }
    public Boolean TryParse(out Boolean value)
    {
      if (IsMatch(StrRecognizer.BoolTrue)) {
        value = true;
        return true;
      } else if (IsMatch(StrRecognizer.BoolFalse)) {
        value = false;
        return true;
      } else {
        value = false;
        return false;
      }
    }
    public Boolean TryParse(out byte value)
    {
      // Parses a copied string; a Null view passes null, which the framework TryParse reports as
      // false. The Integer style allows surrounding whitespace and a leading sign, read with
      // invariant culture.
      return Byte.TryParse(ToString(),
        NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }
    public Boolean TryParse(out int value)
    {
      return Int32.TryParse(ToString(),
        NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }
    public Boolean TryParse(out long value)
    {
      return Int64.TryParse(ToString(),
        NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }
    public Boolean TryParse(out double value)
    {
      // NumberStyles.Any also admits thousands separators, exponents and currency symbols;
      // invariant culture fixes '.' as the decimal point, matching AppendValueTo(double).
      return Double.TryParse(ToString(),
        NumberStyles.Any, CultureInfo.InvariantCulture, out value);
    }
    public Boolean TryParse(out Date value)
    {
      return Date.TryParse(ToString(), out value);
    }
    public Boolean TryParse(out DateTime value)
    {
      value = DateTime.MinValue;
      // The text must first match the DateTime recognizer in full and then split on '.', 'T' and
      // ':' into exactly six numbers, the layout that AppendValueTo(DateTime) writes.
      if (!IsMatch(StrRecognizer.DateTime)) return false;
      var parts = Split(".T:");
      if (parts.Length != 6) return false;
      int year, month, day, hour, min, sec;
      // These parse without an explicit culture, unlike the numeric overloads above.
      if (!int.TryParse(parts[0].ToString(), out year)) return false;
      if (!int.TryParse(parts[1].ToString(), out month)) return false;
      if (!int.TryParse(parts[2].ToString(), out day)) return false;
      if (!int.TryParse(parts[3].ToString(), out hour)) return false;
      if (!int.TryParse(parts[4].ToString(), out min)) return false;
      if (!int.TryParse(parts[5].ToString(), out sec)) return false;
      // The recognizer does not limit the ranges, so a month or day outside the calendar makes the
      // DateTime constructor throw, and that is reported as false.
      try {
        value = new DateTime(year, month, day, hour, min, sec);
      } catch (ArgumentOutOfRangeException) {
        value = DateTime.MinValue;
        return false;
      }
      return true;
    }
    public Boolean TryParse(out Error value)
    {
      string txt;
      var res = TryParse(out txt);
      // value is assigned even on failure, built from the decoded text, which is null when the
      // view isn't a matching quoted string.
      value = new Error(txt);
      return res;
    }

    public static void AppendValueTo(StringBuilder sb, StrView value)
    {
      value.AppendEncodedTo(sb);
    }
    public static void AppendValueTo(StringBuilder sb, Boolean value)
    {
      sb.Append(value ? '1' : '0');
    }
    public static void AppendValueTo(StringBuilder sb, Byte value)
    {
      sb.Append((int)value);
    }
    public static void AppendValueTo(StringBuilder sb, int value)
    {
      sb.Append(value);
    }
    public static void AppendValueTo(StringBuilder sb, long value)
    {
      sb.Append(value);
    }
    public static void AppendValueTo(StringBuilder sb, double value)
    {
      // Invariant culture keeps '.' as the decimal point, so TryParse(out double) can read the
      // value back.
      sb.Append(value.ToString(CultureInfo.InvariantCulture));
    }
    public static void AppendValueTo(StringBuilder sb, Date value)
    {
      sb.Append($"{value.Year}.{value.Month}.{value.Day}");
    }
    public static void AppendValueTo(StringBuilder sb, DateTime value)
    {
      // Fields are written without zero padding, in the order TryParse(out DateTime) splits them;
      // seconds are the finest unit kept.
      sb.Append($"{value.Year}.{value.Month}.{value.Day}T{value.Hour}:{value.Minute}:{value.Second}");
    }
    public static void AppendValueTo(StringBuilder sb, Error value)
    {
      AppendValueTo(sb, value.Text);
    }

    // Private ................................................................

    private Boolean isCharAtCI(int index, char ch) { return char.ToLower(charAt(index)) == char.ToLower(ch); }
    private Boolean isCharAtCS(int index, char ch) { return charAt(index) == ch; }
    /// <summary>
    /// The index is relative to the view and unchecked; callers keep it inside 0..Length-1.
    /// </summary>
    private char charAt(int index) { return myString[myBegin + index]; }

    private Boolean IsConsecutive(StrView s, Boolean allowGap)
    {
      if (IsCommonParent(s)) {
        return allowGap ? myEnd <= s.myBegin : myEnd == s.myBegin;
      }
      return false;
    }
    /// <summary>
    /// Unlike IsCommonSource, this needs both views to be non-null, so two Null views do not count
    /// as sharing a parent.
    /// </summary>
    private Boolean IsCommonParent(StrView s)
    { return s.NotNull && NotNull && ReferenceEquals(s.myString, myString); }
    private Boolean verifyIndex(int index) { return verify(IsValidIndex(index)); }
    private Boolean verifyRange(int begin, int count) { return verify(IsValidRange(begin, count)); }
    private static Boolean verfyParams(string s, int begin, int end)
    {
      if (s == null) return verify(begin == 0 && end == 0);
      else return verify(begin <= end && end <= s.Length);
    }
    /// <summary>
    /// Throws on a false condition, so any value it returns is true; callers use the bool only to
    /// fit the check into an expression.
    /// </summary>
    private static Boolean verify(bool condition)
    {
      if (!condition) throw new StringViewException();
      return condition;
    }

    // Implement IEnumerable<char> ................................................................

    public IEnumerator<Char> GetEnumerator() { return new Enumerator(this); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

    // ............................................ Interna Enumerator ..............................................

    private class Enumerator : IEnumerator<Char>
    {
      /// <summary>
      /// The view is a struct, so it is copied apart from the caller's variable; the index starts
      /// before the first character, so the first MoveNext lands on 0.
      /// </summary>
      public Enumerator(StrView sw)
      {
        myStringView = new StrView(sw);
        myCurrentIndex = -1;
      }
      public Enumerator(string s)
      {
        myStringView = new StrView(s);
        myCurrentIndex = -1;
      }

      public char Current { get { return myStringView.CharAt(myCurrentIndex); } }
      object System.Collections.IEnumerator.Current { get { return Current; } }
      /// <summary>
      /// Setting the view to Null makes any later MoveNext return false, since Null has length 0.
      /// </summary>
      public void Dispose() { myStringView = StrView.Null; }
      /// <summary>
      /// Pre-increments, then reports whether the new index is inside the view; Current outside the
      /// view returns EOS.
      /// </summary>
      public Boolean MoveNext() { return myStringView.IsValidIndex(++myCurrentIndex); }
      public void Reset() { myCurrentIndex = -1; }

      private StrView myStringView;
      private int myCurrentIndex;
    }

    // ............................................ Internal data members ..............................................

    private string myString;
    /// <summary>
    /// myBegin and myEnd are positions in myString with begin not after end; Length and every
    /// view-relative index are measured from myBegin.
    /// </summary>
    private int myBegin;
    private int myEnd;

    // ............................................ Interna ..............................................

    internal string InnerString { get { return myString; } }
    internal int InnerBegin { get { return myBegin; } }
    internal int InnerEnd { get { return myEnd; } }

    // ............................................ Nested Types ..............................................
    public class StringViewException : Exception { internal StringViewException() { } }

  }

  //=====================================================================================================================
  // StrToken

  public class StrToken : IStrToken, IStrLiteral
  {
    /// <summary>
    /// Keeps only the recognizer's method, and keeps the literal side only when the recognizer is
    /// also a literal that can write; otherwise CanWrite, IsChar, AsChar and AsString fall back to
    /// false, false, EOS and null.
    /// </summary>
    public StrToken(IStrRecognizer r)
    {
      myRecognize = r.Recognize;
      if (r is IStrLiteral lit) {
        myLiteral = lit.CanWrite() ? lit : null;
      } else {
        myLiteral = null;
      }
    }
    public StrToken(DRecognize r)
    {
      myRecognize = r;
      myLiteral = null;
    }
    public StrToken(DIncludeChar includeChar)
    {
      // A character-class token accepts the longest leading run of matching characters; a zero
      // length means it is not next.
      myRecognize = s => s.LeftCount(includeChar);
      myLiteral = null;
    }
    public Int32 Recognize(StrView s)
    {
      return myRecognize(s);
    }
    public Boolean IsNext(StrView s)
    {
      var len = Recognize(s);
      return len > 0;
    }
    public Boolean Skip(ref StrView s)
    {
      // A zero length leaves s untouched and reports failure; otherwise s advances past the
      // recognized text.
      var len = myRecognize(s);
      if (len == 0) return false;
      s = s.Mid(len);
      return true;
    }
    public StrView Peek(StrView s)
    {
      var len = Recognize(s);
      // With no match this is an empty view, not Null, unlike Read.
      return s.Left(len);
    }
    public StrView Read(ref StrView s)
    {
      var len = myRecognize(s);
      // Read returns Null and leaves s unchanged when nothing matches, so callers test NotNull.
      if (len == 0) return StrView.Null;
      var ret = s.Left(len);
      s = s.Mid(len);
      return ret;
    }
    public Boolean CanWrite()
    {
      return myLiteral != null;
    }
    public void Write(StringBuilder sb)
    {
      if (CanWrite()) myLiteral.Write(sb);
    }

    public Boolean IsChar { get { return myLiteral != null && myLiteral.IsChar; } }
    public char AsChar { get { return myLiteral == null ? StrView.EOS : myLiteral.AsChar; } }
    public string AsString { get { return myLiteral == null ? null : myLiteral.AsString; } }


    private DRecognize myRecognize;
    private IStrLiteral myLiteral;
  }

  /// <summary>
  /// Binds one token to an IStrReader; each step works on a copy of the reader's Content and hands
  /// the remainder back through Commit.
  /// </summary>
  struct StrTokenReader: IStrTokenReader
  {
    public StrTokenReader(IStrToken token, IStrReader reader)
    {
      myToken = token;
      myReader = reader;
    }
    public Boolean IsNext => myToken.IsNext(myReader.Content);
    public Boolean Skip()
    {
      var s = myReader.Content;
      if (!myToken.Skip(ref s)) return false;
      // Skip returns what Commit returns, so a rejected commit reports false even though the token
      // matched.
      return myReader.Commit(s);
    }
    public StrView Peek => myToken.Peek(myReader.Content);
    public StrView Read()
    {
      var s = myReader.Content;
      var v = myToken.Read(ref s);
      // Commits only when the token matched; the read text is returned whatever Commit reports.
      if (v.NotNull) myReader.Commit(s);
      return v;
    }

    private IStrToken myToken;
    private IStrReader myReader;
  }
}
