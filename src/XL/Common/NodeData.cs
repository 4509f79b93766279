/*
 * Represents values as a tree of nodes. A StringNode holds one text token, and a ListNode holds an
 * ordered list of child nodes, which may themselves be lists. ListNode builds and recognises fixed
 * shapes: four-element DATE and TIME lists, a date list joined to a time list by a "+" token, an
 * EDATE list and a seven-element range definition, and it reads typed values back out of them.
 * Equality is recursive, and IsArray decides whether two nodes are compared as tokens or as lists.
 * IsPartOfList and GetDifferent compare two lists over their common prefix and return the elements
 * beyond it.
 */
namespace XL.Common
{
  using System.Collections.Generic;
  using System;
  using XL.Common.Enums;

  /// <summary>
  /// A leaf node. Count is fixed at 1 and IsArray at false, so list code treats it as a single
  /// token.
  /// </summary>
  public class StringNode
    : IStringNodeTypes, IBaseNode
  {
    private string myValue;
    public StringNode(string value)
    {
      myValue = value;
    }
    public string Value
    {
      get { return myValue; }
      set { myValue = value; }
    }
    public int Count { get { return 1; } }
    public bool IsArray { get { return false; } }
    public bool IsTime { get { return false; } }
    public bool IsDate { get { return false; } }
    /// <summary>
    /// A list never equals a token. Otherwise the two Values are compared with ordinal,
    /// case-sensitive string equality, so "abc" and "ABC" differ.
    /// </summary>
    public bool IsEqual(IBaseNode ibNode)
    {
      if (ibNode.IsArray)
        return false;
      return IsEqual(ibNode as IStringNodeTypes);
    }

    /// <summary>
    /// Only the exact one-character tokens "+" and "-" count as symbols.
    /// </summary>
    public bool IsSymbol { get { return this.myValue == "+" || this.myValue == "-"; } }
    /// <summary>
    /// Uses int.TryParse and discards the parsed value. For example, "12" and "-3" are numeric,
    /// while "1.5" and "" are not.
    /// </summary>
    public bool IsNumeric { get { int d; return int.TryParse(this.myValue, out d); } }

    public bool IsRangeDef { get { return false; } }

    public IBaseNode BaseValue { get { return this; } }

    /// <summary>
    /// The comparison ignores case through ToUpper, so "now()" matches, but "NOW ()" with a space
    /// does not.
    /// </summary>
    public bool IsNow { get { return this.myValue.ToUpper() == "NOW()"; } }
    public bool IsToday { get { return this.myValue.ToUpper() == "TODAY()"; } }

    #region IStringNodeTypes implementation

    /// <summary>
    /// Check if two string nodes are equal.
    /// </summary>
    /// <param name="isNodeTypes">The string node to compare agains.</param>
    /// <returns>true if in fact they are equal.</returns>
    public bool IsEqual(IStringNodeTypes isNodeTypes) { return myValue == isNodeTypes.Value; }


    #endregion
  }

  /// <summary>
  /// An ordered list of child nodes. Its shape, meaning its element count and leading token,
  /// decides which of the Is... checks below apply.
  /// </summary>
  public class ListNode
    : IListNodeTypes, IBaseNode
  {
    private List<IBaseNode> myValue;
    public ListNode(List<IBaseNode> value)
    {
      myValue = value;
    }
    public List<IBaseNode> Value
    {
      get { return myValue; }
      set { myValue = value; }
    }
    /// <summary>
    /// When isIntraday is true the result is the three-part date-plus-time list; otherwise it is
    /// the four-element date list alone.
    /// </summary>
    static public ListNode CreateListNodeFromDateTime(DateTime dt, bool isIntraday)
    {
      ListNode retVal;
      if (isIntraday)
        retVal = CreateDateTime(dt);
      else
        retVal = CreateDate(dt);
      return retVal;
    }
    /// <summary>
    /// Components come from plain ToString with no padding, so month 3 is stored as "3", not "03".
    /// </summary>
    static public ListNode CreateDate(DateTime dt)
    {
      return new ListNode(new List<IBaseNode>()
      {
        new StringNode("DATE")
        ,new StringNode(dt.Year.ToString())
        ,new StringNode(dt.Month.ToString())
        ,new StringNode(dt.Day.ToString())
      });
    }

    static public ListNode CreateTime(DateTime dt)
    {
      return new ListNode(new List<IBaseNode>()
      {
        new StringNode("TIME")
        ,new StringNode(dt.Hour.ToString())
        ,new StringNode(dt.Minute.ToString())
        ,new StringNode(dt.Second.ToString())
      });
    }

    /// <summary>
    /// Produces [[DATE y m d] [+] [TIME h m s]], which is the exact shape IsDatePlusTime accepts
    /// and GetDatePlusTimeValue reads.
    /// </summary>
    static public ListNode CreateDateTime(DateTime dt)
    {
      ListNode dateList = CreateDate(dt);
      StringNode plusSymbol = new StringNode("+");
      ListNode timeList = CreateTime(dt);
      return new ListNode(new List<IBaseNode>()
      {
        dateList, plusSymbol, timeList
      });
    }

    public int Count { get { return myValue.Count; } }

    public bool IsArray { get { return true; } }

    #region IListNodeTypes implementation

    /// <summary>
    /// The IsArray test runs first, so a token is rejected before the list comparison is attempted.
    /// </summary>
    public bool IsEqual(IBaseNode ibNode) { return ibNode.IsArray && IsEqual(ibNode as IListNodeTypes); }
    public bool IsSymbol { get { return false; } }
    public bool IsNumeric { get { return false; } }
    public bool IsToday { get { return false; } }
    public bool IsNow { get { return false; } }
    public IBaseNode BaseValue { get { return this; } }
    public bool IsTime
    {
      get
      {
        if (Count != 4)
          return false;
        bool first = true;
        foreach (IBaseNode node in myValue)
        {
          if (first)
          {
            // Only the first element is inspected. It must be a StringNode, or the list is not a
            // TIME entry. The other three elements are not checked here.
            if (!node.IsArray && (node as StringNode).Value == "TIME")
              first = false;
            else
              return false;
          }
        }
        return true;
      }
    }
    /// <summary>
    /// Like IsTime, this checks only the count and the leading "DATE" token. GetDateValue still
    /// relies on the other three elements parsing as integers.
    /// </summary>
    public bool IsDate
    {
      get
      {
        if (Count != 4)
          return false;
        bool first = true;
        foreach (IBaseNode node in myValue)
        {
          if (first)
          {
            if (!node.IsArray && (node as StringNode).Value == "DATE")
              first = false;
            else
              return false;
          }
        }
        return true;
      }
    }
    public bool IsDatePlusTime
    {
      get
      {
        // The middle element must be a token and the outer two must be lists. Only then are the
        // casts below made.
        if (Count != 3)
          return false;
        //Must be A2 + B2 => [[DATE ...][+][TIME ...]]
        if (!myValue[0].IsArray || myValue[1].IsArray || !myValue[2].IsArray)
          return false;
        if (((myValue[0] as IListNodeTypes).IsDate && (myValue[1] as IStringNodeTypes).Value == "+" && (myValue[2] as IListNodeTypes).IsTime))
          return true;
        return false;
      }
    }
    public TimeSpan GetTimeValue
    {
      get
      {
        if (IsTime)
        {
          // An empty component is read as 0. For example, ["TIME","","30",""] gives 00:30:00. A
          // list that is not a TIME list returns TimeSpan.MinValue.
          return new TimeSpan(int.Parse((myValue[1] as StringNode).Value == "" ? "0" : (myValue[1] as StringNode).Value), // hour
                              int.Parse((myValue[2] as StringNode).Value == "" ? "0" : (myValue[2] as StringNode).Value), // minute
                              int.Parse((myValue[3] as StringNode).Value == "" ? "0" : (myValue[3] as StringNode).Value)); // second
        }
        return TimeSpan.MinValue;
      }
    }
    public DateTime GetDateValue
    {
      get
      {
        if (IsDate)
        {
          // Unlike the time fields, empty strings are not defaulted here, so int.Parse throws a
          // FormatException on "".
          return new DateTime(int.Parse((myValue[1] as StringNode).Value), // year
                              int.Parse((myValue[2] as StringNode).Value), // month
                              int.Parse((myValue[3] as StringNode).Value));// day
        }
        return DateTime.MinValue;
      }
    }

    public DateTime GetDatePlusTimeValue
    {
      get
      {
        if (IsDatePlusTime)
        {
          // The date is at midnight, so adding the time span sets the clock. For example, a date
          // plus 01:30:00 gives 1:30 on that day.
          return (this.myValue[0] as IListNodeTypes).GetDateValue + (this.myValue[2] as IListNodeTypes).GetTimeValue;
        }
        return DateTime.MinValue;
      }
    }

    /// <summary>
    /// Checks only for three elements led by the token "EDATE". The other two elements are not
    /// inspected.
    /// </summary>
    public bool IsEDate
    {
      get
      {
        if (Count != 3)
          return false;
        bool first = true;
        foreach (IBaseNode node in myValue)
        {
          if (first)
          {
            if (node.IsArray)
              return false;
            if ((node as StringNode).Value == "EDATE")
              first = false;
            else
              return false;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// A range definition has exactly seven elements. The first must equal the upper-cased
    /// description of eRangeDef from either enum, and every later element must be a token, not a
    /// list.
    /// </summary>
    public bool IsRangeDef
    {
      get
      {
        if (Count != 7)
          return false;
        bool first = true;
        foreach (IBaseNode node in myValue)
        {
          if (first)
          {
            if (!node.IsArray && ((node as StringNode).Value == (Helpers.GetEnumDescription(EExcelFunction.eRangeDef)).ToUpper() || (node as StringNode).Value == Helpers.GetEnumDescription(EFsxlExcelFunction.eRangeDef).ToUpper()))
              first = false;
            else
              return false;
          }
          else
          {
            if (node.IsArray)
              return false;
          }
        }
        return true;
      }
    }

    public string[] GetRangeDefValue
    {
      get
      {
        string[] retVal = new string[2];
        if (IsRangeDef)
        {
          // Joins element 2, trimmed of whitespace, with element 3, stripped of double quotes and
          // whitespace. For example, " A " and "\"B\"" give "AB". Elements 1, 5 and 6 are never
          // read.
          retVal[0] = (myValue[2] as StringNode).Value.Trim() + (myValue[3] as StringNode).Value.Trim(new char[] { '"' }).Trim();
          retVal[1] = (myValue[4] as StringNode).Value.Trim(new char[] { '"' }).Trim();
          return retVal;
        }
        // Returns null rather than an empty array when the list is not a range definition.
        return null;
      }
    }

    public bool IsEqual(IListNodeTypes ilNodeTypes)
    {
      //Have to check if array of one element! List can not be null
      IListNodeTypes two;
      // A list wrapping a single list element is compared through that element, unless this list
      // also wraps a single list. A single string element is compared as it stands.
      if (ilNodeTypes.Value.Count == 1 && ilNodeTypes.Value[0].IsArray && !(myValue.Count == 1 && myValue[0].IsArray))
        two = ilNodeTypes.Value[0] as IListNodeTypes;
      else
        two = ilNodeTypes;
      // Elements are compared pairwise. Both elements must be tokens or both lists; a token paired
      // with a list makes the lists unequal. For example, [a,b] against [[a,b]] unwraps and is
      // equal.
      if (myValue.Count != two.Value.Count)
        return false;
      for (int ind = 0; ind < myValue.Count; ind++)
      {
        if (myValue[ind] is StringNode && two.Value[ind] is StringNode)
        {
          if (!myValue[ind].IsEqual(two.Value[ind]))
            return false;
        }
        else if (myValue[ind] is ListNode && two.Value[ind] is ListNode)
        {
          if (!myValue[ind].IsEqual(two.Value[ind]))
            return false;
        }
        else
          return false;
      }
      return true;
    } // IsEqual(IListNodeTypes ilNodeTypes)

    public bool IsPartOfList(List<IBaseNode> iBaseNodeTypes)
    {
      // Only the first min(count) elements are compared. A list that matches the head of a longer
      // one returns true, and an empty list on either side returns true.
      int lengthToCmpare = 0;
      lengthToCmpare = Math.Min(myValue.Count, iBaseNodeTypes.Count);
      for (int ind = 0; ind < lengthToCmpare; ind++)
      {
        if (!myValue[ind].IsEqual(iBaseNodeTypes[ind]))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Find the remainder after checking IsPartOfList
    /// </summary>
    /// <param name="iBaseNodeTypes">List to compare against</param>
    /// <returns>The elements of the longer list beyond the size of the smaller list.</returns>
    public List<IBaseNode> GetDifferent(IBaseNode iBaseNodeTypes)
    {
      // Reads only the tail past the shorter length and does not recheck the prefix. For example,
      // with counts 5 and 3 it returns elements 3 and 4 of the longer list, and with equal counts
      // it returns an empty list.
      List<IBaseNode> retVal = new List<IBaseNode>();
      int lengthMatched = Math.Min(myValue.Count, iBaseNodeTypes.Count);
      int lengthMax = Math.Max(myValue.Count, iBaseNodeTypes.Count);
      for (int ind = lengthMatched; ind < lengthMax; ind++)
      {
        retVal.Add((myValue.Count > iBaseNodeTypes.Count) ? myValue[ind] : (iBaseNodeTypes as IListNodeTypes).Value[ind]);
      }
      return retVal;
    }
    #endregion
  }
}
