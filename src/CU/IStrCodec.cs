namespace CU
{
	/// <summary>
	/// Reads and writes values of one type as text: a decoder and an encoder in one.
	/// </summary>
	public interface IStrCodec<TValue>	: IStrDecoder<TValue>, IStrEncoder<TValue>
	{
	}
}
