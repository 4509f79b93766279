/*
 * Pairs a decoder proxy with an encoder proxy so that delegates can be used as one codec. Decoding
 * finds a recognized prefix, then hands that text as a string to the parse callback. Encoding
 * appends the string produced by the to-string callback. The three constructors differ only in how
 * recognition is supplied.
 */
namespace CU
{
  public class StrCodecProxy<TValue> : IStrCodec<TValue>
  {
    private StrDecoderProxy<TValue> myDecoderProxy;
    private StrEncoderProxy<TValue> myEncoderProxy;

    public StrCodecProxy(IStrRecognizer r, DTryParseString<TValue> cbTryParse, DToString<TValue> cbToString)
    {
      myDecoderProxy = new StrDecoderProxy<TValue>(r, cbTryParse);
      myEncoderProxy = new StrEncoderProxy<TValue>(cbToString);
    }

    public StrCodecProxy(DRecognize cbRecognize, DTryParseString<TValue> cbTryParse, DToString<TValue> cbToString)
    {
      myDecoderProxy = new StrDecoderProxy<TValue>(cbRecognize, cbTryParse);
      myEncoderProxy = new StrEncoderProxy<TValue>(cbToString);
    }

    public StrCodecProxy(DIncludeChar cbIncludeChar, DTryParseString<TValue> cbTryParse, DToString<TValue> cbToString)
    {
      myDecoderProxy = new StrDecoderProxy<TValue>(cbIncludeChar, cbTryParse);
      myEncoderProxy = new StrEncoderProxy<TValue>(cbToString);
    }

    public int Recognize(StrView s)
    {
      return myDecoderProxy.Recognize(s);
    }

    /// <summary>
    /// Returns 0 when nothing is recognized or when the parse callback rejects the token. Otherwise
    /// it returns the recognized length, not a count reported by the callback.
    /// </summary>
    public int Decode(StrView s, out TValue value)
    {
      return myDecoderProxy.Decode(s, out value);
    }

    public int Encode(IStrWriter wr, TValue value)
    {
      return myEncoderProxy.Encode(wr, value);
    }
  }
}
