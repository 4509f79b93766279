using System.Collections.Generic;

namespace CU
{
  /// <summary>
  /// Decodes a single enum constant in a sequentialy-checked
  /// chain of single-value codecs of the same enum type.
  /// Encodes the enum constant using a specific codec.
  /// </summary>
  /// <typeparam name="TEnum">The enum constant value type</typeparam>
  public class StrEnumChain<TEnum> : IStrCodec<TEnum>
  {
    private IStrCodec<TEnum> myEncoder;
    private IEnumerable<IStrCodec<TEnum>> myDecoderList;

    public StrEnumChain(IStrCodec<TEnum> encoder, IEnumerable<IStrCodec<TEnum>> decoderList)
    {
      // Both lists are stored by reference, so later changes to a passed collection affect
      // decoding.
      SetEncoder(encoder).SetDecoderList(decoderList);
    }

    public StrEnumChain(IStrCodec<TEnum> encoder, params IStrCodec<TEnum>[] decoderList)
    {
      SetEncoder(encoder).SetDecoderList(decoderList);
    }


    public StrEnumChain<TEnum> SetEncoder(IStrCodec<TEnum> encoder)
    {
      this.myEncoder = encoder; return this;
    }
    public StrEnumChain<TEnum> SetDecoderList(IEnumerable<IStrCodec<TEnum>> decoders)
    {
      this.myDecoderList = decoders; return this;
    }
    public StrEnumChain<TEnum> SetDecoderList(params IStrCodec<TEnum>[] decoders)
    {
      this.myDecoderList = decoders; return this;
    }

    public int Recognize(StrView s)
    {
      int n;
      // The first decoder that matches wins, even if a later one would match more characters, so
      // the list order matters.
      foreach (IStrCodec<TEnum> codec in myDecoderList)
      {
        n = codec.Recognize(s);
        if (n > 0) return n;
      }
      return 0;
    }

    public int Decode(StrView s, out TEnum value)
    {
      TEnum tval; int n;

      foreach (IStrCodec<TEnum> codec in myDecoderList)
      {
        n = codec.Decode(s, out tval);
        if (n > 0) { value = tval; return n; }
      }

      value = default(TEnum); return 0;
    }

    public int Encode(IStrWriter wr, TEnum value)
    {
      // Encoding uses only the one encoder, so the decoders in the list can accept forms that are
      // never written.
      return myEncoder.Encode(wr, value);
    }


  }//class
}
