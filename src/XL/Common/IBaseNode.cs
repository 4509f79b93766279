/*
 * Node contract for parsed time parameters; GetTimeParams returns a lone node directly when it is
 * a date, time or range definition.
 */
namespace XL.Common
{
  public interface IBaseNode
  {
    int Count { get; }
    bool IsArray { get; }
    bool IsTime { get; }
    bool IsDate { get; }
    bool IsRangeDef { get; }
    bool IsSymbol { get; }
    bool IsNumeric { get; }
    bool IsToday { get; }
    bool IsNow { get; }

    bool IsEqual(IBaseNode ibNode);
    IBaseNode BaseValue { get; }
  }
}
