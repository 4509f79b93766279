namespace CU.Core.Exp
{
  /// <summary>
  /// Decodes text into an expression value node.
  /// </summary>
  public interface IExpDecoder : IStrDecoder<IExpValue>
  {
  }

  /// <summary>
  /// Decodes text into an expression value node of type T.
  /// </summary>
  public interface IExpDecoderT<T> : IExpDecoder, IStrDecoder<IExpValueT<T>>
  {
  }
}
