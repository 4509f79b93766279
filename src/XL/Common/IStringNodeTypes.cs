/*
 * Leaf node holding a single token, such as a number or sign.
 */
namespace XL.Common
{
  public interface IStringNodeTypes : IBaseNode
  {
    // String node
    string Value { get; }
    bool IsEqual(IStringNodeTypes isNodeTypes);
  }
}
