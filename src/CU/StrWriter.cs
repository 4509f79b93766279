/*
 * Collects text in one StringBuilder and hands typed values, literals and lists to StrUtil
 * helpers, which format them into that builder. List output is framed by BeginList, BeginListItem
 * and EndList. These share the myIsListStart flag so that a separator goes before every item
 * except the first. WriteList and the IEnumerable overloads run that sequence for whole
 * collections. A per-thread instance, reached through ThrInstance, is cleared and reused by
 * ThrToString to turn an IStrLoadSave object into a string.
 */
using System;
using System.Text;
using System.Collections.Generic;



namespace CU
  {
  //────────────────────────────────────────────────────────────────

public class StrWriter : IStrWriter
  {
  /// <summary>
  /// There is no initializer because a ThreadStatic initializer runs only on the thread that runs
  /// the static constructor. getThrInstance therefore creates the writer on first use in each
  /// thread.
  /// </summary>
  [ThreadStatic]
  private static StrWriter ourInstance;

  /// <summary>
  /// Callback that WriteList calls once per element, after BeginListItem has written any separator.
  /// </summary>
  public delegate void DWriteListItem<T>(T listItem);

  /// <summary>
  /// Returns the inner builder itself, so text appended through it lands in this writer but leaves
  /// myIsListStart untouched.
  /// </summary>
  public static implicit operator StringBuilder(StrWriter writer)
    {
    return writer.myStringBuilder;
    }

//────────────────────────────────
  public StrWriter()
    {
    }

//────────────────────────────────
  public int Length
    {
    get{ return myStringBuilder.Length; }
    }

//────────────────────────────────
  public override string ToString()
    {
    return myStringBuilder.ToString();
    }

//────────────────────────────────
  public void Clear()
    {
    myStringBuilder.Clear();
    // Dropping the flag means text written after Clear starts with no list in progress.
    myIsListStart = false;
    }

//────────────────────────────────
  public int Append(char ch)
    {
    // A NUL char is not appended. The return value is the number of chars added, 0 or 1.
    if (ch == 0)
      return 0;
    myStringBuilder.Append(ch);
    return 1;
    }

//────────────────────────────────
  public int Append(StrView s)
    {
    int len = s.Length;
    // Appends the view's range straight from its underlying string, so no substring is created. An
    // empty view adds nothing and returns 0.
    if (len > 0)
      myStringBuilder.Append(s.InnerString, s.InnerBegin, len);
    return len;
    }

//────────────────────────────────
  public int Append(string s)
    {
    myStringBuilder.Append(s);
    return s.Length;
    }

//────────────────────────────────
  public void WriteLine()
    {
    StrUtil.WriteLine(myStringBuilder);
    }

//────────────────────────────────
  public void WriteLiteral(StrView s)
    {
    StrUtil.WriteLiteral(myStringBuilder, s);
    }

//────────────────────────────────
  public void SafeWriteLiteral(StrView s)
    {
    StrUtil.SafeWriteLiteral(myStringBuilder, s);
    }

//────────────────────────────────
  public void WriteNull()
    {
    StrUtil.WriteNull(myStringBuilder);
    }

//────────────────────────────────
  public void Write(IStrLiteral lit)
    {
    lit.Write(myStringBuilder);
    }
  
//────────────────────────────────
  public void Write(StrView s)
    {
    // Unlike Append(StrView), the view is first turned into a string and then formatted by
    // StrUtil.Write.
    StrUtil.Write(myStringBuilder, s.ToString());
    }

//────────────────────────────────
  public void Write(string s)
    {
    StrUtil.Write(myStringBuilder, s);
    }

//────────────────────────────────
  public void Write(bool value)
    {
    StrUtil.Write(myStringBuilder, value);
    }
  
//────────────────────────────────
  public void Write(byte value)
    {
    StrUtil.Write(myStringBuilder, value);
    }

//────────────────────────────────
  public void Write(char ch)
    {
    StrUtil.WriteChar(myStringBuilder, ch);
    }

//────────────────────────────────
  public void Write(int value)
    {
    StrUtil.Write(myStringBuilder, value);
    }

//────────────────────────────────
  public void Write(long value)
    {
    StrUtil.Write(myStringBuilder, value);
    }

//────────────────────────────────
  public void Write(double value)
    {
    StrUtil.Write(myStringBuilder, value);
    }

//────────────────────────────────
  public void Write(Date value)
    {
    StrUtil.Write(myStringBuilder, value);
    }

//────────────────────────────────
  public void Write(DateTime value)
    {
    StrUtil.Write(myStringBuilder, value);
    }

//────────────────────────────────
  public void Write(Error error)
    {
    // Only the error's Text is written, through the same path as a plain string.
    StrUtil.Write(myStringBuilder, error.Text);
    }

//────────────────────────────────
  public void BeginList()
    {
    StrUtil.TListBegin.Write(myStringBuilder);
    // The flag is set after the opening token so that the next BeginListItem writes no separator.
    myIsListStart = true;
    }

//────────────────────────────────
  public void BeginListItem()
    {
    // The first item after BeginList consumes the flag instead of writing a separator, and every
    // later item gets TListSeparator. Three items give: begin, item, separator, item, separator,
    // item.
    if (myIsListStart)
      {
      myIsListStart = false;
      return;
      }

    StrUtil.TListSeparator.Write(myStringBuilder);
    }

//────────────────────────────────
  public void EndList()
    {
    StrUtil.TListEnd.Write(myStringBuilder);
    // Once the flag is cleared, an enclosing list whose flag was already consumed keeps writing
    // separators after this nested list ends.
    myIsListStart = false;
    }

//────────────────────────────────
  public void WriteList<T>(IEnumerable<T> items, DWriteListItem<T> dWriteListItem)
    {
    // An empty sequence produces only the opening and closing tokens.
    BeginList();
    foreach (var item in items)
      {
      BeginListItem();
      dWriteListItem(item);
      }
    EndList();
    }

//────────────────────────────────
  public void Write(IEnumerable<StrView> items)
    {
    // The method group resolves to the scalar Write overload for the element type, so each element
    // is formatted as that single value would be. The same holds for the overloads below.
    WriteList(items, Write);
    }

//────────────────────────────────
  public void Write(IEnumerable<string> items)
    {
    WriteList(items, Write);
    }

//────────────────────────────────
  public void Write(IEnumerable<bool> items)
    {
    WriteList(items, Write);
    }

//────────────────────────────────
  public void Write(IEnumerable<byte> items)
    {
    WriteList(items, Write);
    }

//────────────────────────────────
  public void Write(IEnumerable<int> items)
    {
    WriteList(items, Write);
    }

//────────────────────────────────────────────────────────────────
  public void Write(IEnumerable<long> items)
    {
    WriteList(items, Write);
    }

//────────────────────────────────
  public void Write(IEnumerable<double> items)
    {
    WriteList(items, Write);
    }

//────────────────────────────────
  public void Write(IEnumerable<Date> items)
    {
    WriteList(items, Write);
    }

//────────────────────────────────
  public void Write(IEnumerable<DateTime> items)
    {
    WriteList(items, Write);
    }

//────────────────────────────────
  public void Write(IEnumerable<Error> items)
    {
    WriteList(items, Write);
    }

//────────────────────────────────
  public void WriteList(IEnumerable<string> values)
    {
    // Formatting of the whole list is left to StrUtil.VString, apart from the BeginList path used
    // by Write(IEnumerable<string>). The overloads below follow the same pattern.
    StrUtil.VString.WriteList(myStringBuilder, values);
    }

//────────────────────────────────
  public void WriteList(IEnumerable<bool> values)
    {
    StrUtil.VBool.WriteList(myStringBuilder, values);
    }

//────────────────────────────────
  public void WriteList(IEnumerable<byte> values)
    {
    StrUtil.VByte.WriteList(myStringBuilder, values);
    }

//────────────────────────────────
  public void WriteList(IEnumerable<int> values)
    {
    StrUtil.VInteger.WriteList(myStringBuilder, values);
    }

//────────────────────────────────
  public void WriteList(IEnumerable<long> values)
    {
    StrUtil.VLong.WriteList(myStringBuilder, values);
    }

//────────────────────────────────
  public void WriteList(IEnumerable<double> values)
    {
    StrUtil.VDouble.WriteList(myStringBuilder, values);
    }

//────────────────────────────────
  public void WriteList(IEnumerable<Date> values)
    {
    StrUtil.VDate.WriteList(myStringBuilder, values);
    }

//────────────────────────────────
  public void WriteList(IEnumerable<DateTime> values)
    {
    StrUtil.VDateTime.WriteList(myStringBuilder, values);
    }

//────────────────────────────────
  public void WriteList(IEnumerable<Error> values)
    {
    StrUtil.VError.WriteList(myStringBuilder, values);
    }

//────────────────────────────────
  private bool isBeginList
    {
    get
      {
      return isLastChar(StrUtil.TListBegin.AsChar);
      }
    }

//────────────────────────────────
  private bool isLastChar(char ch)
    {
    // An empty builder gives index -1, so the check returns false instead of indexing out of
    // range.
    int index = myStringBuilder.Length - 1;
    return index >= 0 && myStringBuilder[index] == ch;
    }

//────────────────────────────────
// static
//────────────────────────────────
  public static string ThrToString(IStrLoadSave strLoadSave)
    {
    // Clears the shared per-thread writer and lets the object save into it. Save must not call
    // ThrToString on the same thread, because that would clear the text written so far. The
    // returned string stays valid after the writer is reused.
    var writer = ThrInstance;
    writer.Clear();
    strLoadSave.Save(writer);
    return writer.ToString();
    }


//────────────────────────────────
  public static StrWriter ThrInstance
    {
    get{ return getThrInstance(); }
    }

//────────────────────────────────
  private static StrWriter getThrInstance()
    {
    // Each thread gets its own writer on first access; no locking is involved because the field is
    // per thread.
    if (ourInstance == null)
      ourInstance = new StrWriter();
    return ourInstance;
    }


//────────────────────────────────
  private StringBuilder myStringBuilder = new StringBuilder();
  private bool myIsListStart;
  }
  //────────────────────────────────


//────────────────────────────────────────────────────────────────
  }
