/*
 * Consumes text from the front of a StrView, its only state: every skip, read and commit narrows
 * that view from the left, while peeks leave it unchanged. Chars and literals are compared
 * directly. Longer tokens are measured by recognizers, callbacks or decoders that report how many
 * leading chars match, and that count then goes through Skip, Peek or Read. Lookahead works on a
 * copy of the view: SplitList scans a copy and commits it back only on success, and PeekAll
 * restores the saved view afterwards. The token and value properties bind StrUtil patterns to this
 * same reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU {
  public class StrReader : IStrReader {

    /// <summary>
    /// Unread remainder of the input; its BeginPosition is the reader's current position within the
    /// source.
    /// </summary>
    private StrView myView;
    
    /// <summary>
    /// Lets a string or view be passed wherever a reader is expected; each conversion creates a
    /// new, independent reader.
    /// </summary>
    public static implicit operator StrReader(string s) => new StrReader(s);
    public static implicit operator StrReader(StrView s) => new StrReader(s);

    #region Construction

    public StrReader() {
      Clear();
    }

    public StrReader(StrView s) {
      Set(s);
    }

    public void Clear() {
      myView = StrView.Null;
    }

    public void Set(StrView s) {
      myView = s;
    }

    #endregion

    #region Buffering

    public StrView Content {
      get {
        return myView;
      }
    }

    public StrReaderTransaction Begin() {
      return new StrReaderTransaction(this);
    }

    /// <summary>
    /// Moves the reader to the start of a view scanned ahead on a copy of Content. Views that
    /// IsCommonSource reports as not sharing a source are rejected without changing the reader.
    /// </summary>
    public bool Commit(StrView s) {
      if (!myView.IsCommonSource(s)) {
        return false;
      }

      return Commit(s.BeginPosition);
    }

    public bool Commit(int position) {
      // Distance from the current position to the target. A target behind the reader gives a
      // negative count and is refused; otherwise Skip applies its own limits.
      int count = position - myView.BeginPosition;
      if (count < 0) {
        return false;
      }

      return Skip(count);
    }

    #endregion

    #region Access information

    public bool IsEOS {
      get {
        return myView.IsEmpty;
      }
    }

    public int Length {
      get {
        return myView.Length;
      }
    }

    #endregion

    #region Elementary operations

    /// <summary>
    /// Uses a fresh Blanks token reader bound to this reader, so the skip advances this reader's
    /// view.
    /// </summary>
    public bool SkipBlanks() {
      return Blanks.Skip();
    }

    public bool SkipChar() {
      if (myView.IsEmpty) {
        return false;
      }
      myView = myView.TrimLeft(1);
      return true;
    }

    public char PeekChar() {
      return myView.Front;
    }

    public char ReadChar() {
      char result = myView.Front;
      SkipChar();
      return result;
    }

    public bool TryPeekChar(out char ch) {
      // The return value, not ch, tells whether a char exists: ch is taken before the
      // end-of-stream check.
      ch = PeekChar();
      return !IsEOS;
    }

    public bool TryReadChar(out char ch) {
      // Peeks before skipping; SkipChar returns false at end of stream, so the caller must not use
      // ch then.
      ch = PeekChar();
      return SkipChar();
    }

    #endregion

    #region Skip/Peek/Read (char, substring)

    public bool Skip(char ch, bool ignoreCase = false) {
      // IsFront decides the match, case-insensitively when asked, and only one char is consumed.
      if (!myView.IsFront(ch, ignoreCase)) {
        return false;
      }
      return SkipChar();
    }

    public bool Skip(StrView s, bool ignoreCase = false) {
      if (!myView.StartsWith(s, ignoreCase)) {
        return false;
      }
      return Skip(s.Length);
    }

    public bool Skip(int count) {
      // A zero count counts as failure, so a recognizer that matches nothing makes every Skip
      // overload return false. A count past the end is refused outright rather than clipped.
      if (count == 0 || count > myView.Length) {
        return false;
      }

      myView = myView.TrimLeft(count);

      return true;
    }

    public StrView Peek(int count) {
      return myView.Left(count);
    }

    public StrView Read(int count) {
      StrView s = myView.Left(count);
      // Advances by the length of the view actually returned, not by the requested count.
      myView = myView.TrimLeft(s.Length);
      return s;
    }

    public bool TryPeek(int count, out StrView s) {
      s = Peek(count);
      return s.NotNull;
    }

    public bool TryRead(int count, out StrView s) {
      s = Read(count);
      return s.NotNull;
    }

    #endregion

    #region Skip/Peek/Read (to regular expression)


    /// <summary>
    /// A recognizer reporting zero matched chars leads to Skip(0) and returns false with nothing
    /// consumed.
    /// </summary>
    public bool Skip(IStrRecognizer r) {
      return Skip(r.Recognize(myView));
    }

    /// <summary>
    /// Null when the recognizer matches nothing (as IStrRecognizerExt.Peek/Read give), so TryPeek,
    /// TryRead and the callers' IsNull checks see a failed match.
    /// </summary>
    public StrView Peek(IStrRecognizer r) {
      int count = r.Recognize(myView);
      return count > 0 ? Peek(count) : StrView.Null;
    }

    public StrView Read(IStrRecognizer r) {
      int count = r.Recognize(myView);
      return count > 0 ? Read(count) : StrView.Null;
    }

    public bool TryPeek(IStrRecognizer r, out StrView s) {
      s = Peek(r);
      return s.NotNull;
    }

    public bool TryRead(IStrRecognizer r, out StrView s) {
      s = Read(r);
      return s.NotNull;
    }

    /// <summary>
    /// Unlike the recognizer overloads, these callback forms pass the count straight to the
    /// count-based methods, with no special case for zero.
    /// </summary>
    public bool Skip(Func<StrView, int> cbRecognize) {
      return Skip(cbRecognize(myView));
    }

    public StrView Peek(Func<StrView, int> cbRecognize) {
      return Peek(cbRecognize(myView));
    }

    public StrView Read(Func<StrView, int> cbRecognize) {
      return Read(cbRecognize(myView));
    }

    public bool TryPeek(Func<StrView, int> cbRecognize, out StrView s) {
      return TryPeek(cbRecognize(myView), out s);
    }

    public bool TryRead(Func<StrView, int> cbRecognize, out StrView s) {
      return TryRead(cbRecognize(myView), out s);
    }


    #endregion

    #region Skip/Peek/Read (to char, substring)

    /// <summary>
    /// TEndsWith recognizers decide where the "to" operations stop and how much they consume; the
    /// case-insensitive char variant is chosen only when ignoreCase is set.
    /// </summary>
    private static IStrRecognizer endsWithRecognizer(char ch, bool ignoreCase) {
      return ignoreCase ? StrRecognizer.TEndsWith.CharCI(ch) : StrRecognizer.TEndsWith.Char(ch);
    }

    public bool SkipTo(char ch, bool ignoreCase = false) {
      return Skip(endsWithRecognizer(ch, ignoreCase));
    }

    public StrView PeekTo(char ch, bool ignoreCase = false) {
      return Peek(endsWithRecognizer(ch, ignoreCase));
    }

    public StrView ReadTo(char ch, bool ignoreCase = false) {
      return Read(endsWithRecognizer(ch, ignoreCase));
    }

    private static IStrRecognizer endsWithRecognizer(string s, bool ignoreCase) {
      return StrRecognizer.TEndsWith.Literal(s, ignoreCase);
    }

    public bool SkipTo(string s, bool ignoreCase = false) {
      return Skip(endsWithRecognizer(s, ignoreCase));
    }

    public StrView PeekTo(string s, bool ignoreCase = false) {
      return Peek(endsWithRecognizer(s, ignoreCase));
    }

    public StrView ReadTo(string s, bool ignoreCase = false) {
      return Read(endsWithRecognizer(s, ignoreCase));
    }

    #endregion

    #region Skip/Peek/Read (to end)

    public bool SkipToEnd() {
      // On an already empty reader the count is zero, so this returns false.
      return Skip(myView.Length);
    }

    public StrView PeekToEnd() {
      return myView;
    }

    public StrView ReadToEnd() {
      // The view is copied before skipping so the consumed remainder can still be returned.
      StrView st = myView;
      SkipToEnd();
      return st;
    }

    #endregion

    #region Skip/Peek/Read  (to all matching instances)

    public bool SkipAll(IStrRecognizer toSkip) {
      int ret = 0;
      // Ends because each successful Skip consumes at least one char and a zero-length match
      // fails.
      while (Skip(toSkip)) {
        ++ret;
      }
      return ret > 0;
    }

    public IList<StrView> ReadAll(IStrRecognizer toRead, IStrRecognizer toIgnore = null) {
      List<StrView> ret = new List<StrView>();
      // Before each item the optional separators are skipped. Reading stops at end of input or
      // when toRead yields an empty view, and the items read up to that point are returned.
      while (!IsEOS) {
        if (toIgnore != null) {
          SkipAll(toIgnore);
        }
        StrView s = Read(toRead);
        if (s.IsEmpty) {
          break;
        }
        ret.Add(s);
      }
      return ret;
    }

    public IList<StrView> PeekAll(IStrRecognizer toPeek, IStrRecognizer toIgnore = null) {
      // Runs the full ReadAll and then restores the saved view, so the reader's position is
      // unchanged afterwards.
      StrView save = myView;
      IList<StrView> ret = ReadAll(toPeek, toIgnore);
      myView = save;
      return ret;
    }

    #endregion

    #region Special-purpose string operations

    public bool Read<T>(IStrDecoder<T> decoder, out T value) {
      // The decoder reports how many chars it consumed. Zero means failure and leaves the reader
      // untouched; otherwise exactly that many chars are skipped.
      int read = decoder.Decode(myView, out value);
      if (read == 0) {
        return false;
      }
      Skip(read);
      return true;
    }

    #endregion

    #region Token readers - string tokens

    /// <summary>
    /// Each access builds a new token reader over this reader; the readers hold no separate
    /// position.
    /// </summary>
    public IStrTokenReader Blanks => new StrTokenReader(StrUtil.TBlanks, this);

    public IStrTokenReader NonBlanks => new StrTokenReader(StrUtil.TNonBlanks, this);

    public IStrTokenReader Digits   => new StrTokenReader(StrUtil.TDigits, this);

    public IStrTokenReader DigitCount(int maxCount, int minCount = 1) => new StrTokenReader(StrUtil.TDigitCount(maxCount, minCount), this);

    public IStrTokenReader HexDigits => new StrTokenReader(StrUtil.THexDigits, this);

    public IStrTokenReader Letters => new StrTokenReader(StrUtil.TLetters, this);

    public IStrTokenReader LettersOrDigits => new StrTokenReader(StrUtil.TLettersOrDigits, this);

    public IStrTokenReader Identifier => new StrTokenReader(StrUtil.TIdentifier, this);

    public IStrTokenReader ListBegin => new StrTokenReader(StrUtil.TListBegin, this);

    public IStrTokenReader ListEnd => new StrTokenReader(StrUtil.TListEnd, this);

    public IStrTokenReader ListSeparator => new StrTokenReader(StrUtil.TListSeparator, this);

    public IStrTokenReader ListNext => new StrTokenReader(StrUtil.TListNext, this);

    public IStrTokenReader List => new StrTokenReader(StrUtil.TList, this);

    public IStrTokenReader Null => new StrTokenReader(StrUtil.TNull, this);

    public IStrTokenReader Line => new StrTokenReader(StrUtil.TLine, this);

    //---

    public delegate bool DAcceptListItem(StrView item);

    /// <summary>
    /// Advances sList past a whole list and calls the callback once per trimmed item. A list with
    /// no items returns true without any callback. Any malformed part or rejected item returns
    /// false and leaves sList partly advanced.
    /// </summary>
    public static bool SplitList(ref StrView sList, DAcceptListItem cbAcceptListItem) {
      if (sList.IsNull) {
        return false;
      }

      // 1) '('

      if (!StrUtil.TListBegin.Skip(ref sList)) {
        return false;
      }

      // 2) [ <blanks> ]

      StrUtil.TBlanks.Skip(ref sList);

      if (StrUtil.TListEnd.Skip(ref sList)) { // the list is empty
        return true;
      }

      // 3) at least one item

      StrView item;
      bool lastItem;
      do {
        item = StrUtil.TListNext.Read(ref sList);
        if (item.IsNull) {
          return false;
        }

        // Every item read keeps its terminator, so a trailing list-end char marks the last item.
        // For example, an item read as " b)" is flagged last and passed on as "b".
        lastItem = item.IsBack(StrUtil.TListEnd.AsChar);

        // 4) trim outermost right part - ')' or ',' - and
        // trim blanks

        StrView itemTrimmed = item.TrimRight(1).Trim();

        // 5) pass item to the given function

        if (!cbAcceptListItem(itemTrimmed)) {
          return false;
        }

      } while (!lastItem);

      return true;
    } // SplitList

    public bool SplitList(DAcceptListItem cbAcceptListItem) {
      // Parses on a copy and commits only on success, so a failed parse leaves the reader where it
      // was. Callbacks for earlier items may still have run.
      StrView save = Content;
      if (!SplitList(ref save, cbAcceptListItem)) {
        return false;
      }

      return Commit(save);
    }

    public IList<StrView> SplitList() {
      List<StrView> result = new List<StrView>();
      DAcceptListItem cb = (s) => { result.Add(s); return true; };
      // Returns null on failure, discarding any items collected before it.
      if (!SplitList(cb)) {
        return null;
      }
      return result;
    }

    public IList<T> ParseList<T>(DTryParse<T> tryParse) {
      T valueItem;
      List<T> result = new List<T>();
      // A single item that tryParse rejects aborts the whole list, and the method returns null
      // instead of a partial result.
      DAcceptListItem cb = (s) => {
        if (!tryParse(s, out valueItem)) {
          return false;
        }
        result.Add(valueItem);
        return true;
      };
      if (!SplitList(cb)) {
        return null;
      }
      return result;
    }

    #endregion

    #region Token readers - value tokens

    /// <summary>
    /// Each value reader pairs a StrUtil decoder with this reader and is rebuilt on every access.
    /// </summary>
    public IStrValueReader<bool> Bool       => new StrValueReader<bool>(StrUtil.VBool, this);

    public IStrValueReader<byte> Byte       => new StrValueReader<byte>(StrUtil.VByte, this);

    public IStrValueReader<int> Integer     => new StrValueReader<int>(StrUtil.VInteger, this);

    public IStrValueReader<long> Long       => new StrValueReader<long>(StrUtil.VLong, this);

    public IStrValueReader<decimal> Decimal => new StrValueReader<decimal>(StrUtil.VDecimal, this);

    public IStrValueReader<double> Double   => new StrValueReader<double>(StrUtil.VDouble, this);

    public IStrValueReader<string> String   => new StrValueReader<string>(StrUtil.VString, this);

    public IStrValueReader<Date> Date => new StrValueReader<Date>(StrUtil.VDate, this);

    public IStrValueReader<DateTime> DateTime => new StrValueReader<DateTime>(StrUtil.VDateTime, this);

    public IStrValueReader <Error> Error => new StrValueReader<Error>(StrUtil.VError, this);


    #endregion

    #region Misc

    public override string ToString() {
      // Shows only the unread remainder, not the text already consumed.
      return myView.ToString();
    }

    #endregion

  } // StrReader

} // DORVEVO
