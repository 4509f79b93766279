/*
 * List node of parsed expression parts. XLGenParser builds one for each DATE or TIME call, holding
 * the name and then three argument strings, and one for a whole sum of such terms.
 */
using System;
using System.Collections.Generic;

namespace XL.Common
{
  public interface IListNodeTypes : IBaseNode
  {
    // List node
    List<IBaseNode> Value { get; }
    // return date value
    bool IsDatePlusTime { get; }
    TimeSpan GetTimeValue { get; }
    DateTime GetDateValue { get; }
    DateTime GetDatePlusTimeValue { get; }

    bool IsEDate { get; }
    string[] GetRangeDefValue { get; }

    bool IsEqual(IListNodeTypes isNodeTypes);
    bool IsPartOfList(List<IBaseNode> ilNodeTypes);
    List<IBaseNode> GetDifferent(IBaseNode ilNodeTypes);
  }
}
