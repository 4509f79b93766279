using DORLABEX.Base;
using XL.Common.Params;

namespace XL.Common
{
  /// <summary>
  /// Xl Base Params and position
  /// </summary>
  /// <typeparam name="TParams"></typeparam>
  public interface IParamsAndPosition<TParams> where TParams : IXLBaseParams
  {
    /// <summary>
    /// Params and Position are paired per calculated cell.
    /// </summary>
    TParams Params { get; }
    XLPosition Position { get; }
  }
}
