using System;
using System.Linq;

namespace CU
{
  public static class IStrDecoderExt
  {
    /// <summary>
    /// Decodes value from the text, but never returns the rest of the input view.
    /// Returns the number of chars consumed, or 0 if the text can't be decoded.
    /// </summary>
    public static int PeekDecoded<TValue>(this IStrDecoder<TValue> r, StrView s, out TValue value)
    {
      // The view is passed by value, so the caller's view is never moved forward.
      return r.Decode(s, out value);
    }

    /// <summary>
    /// Decodes value from the current front of the view without removing
    /// the decoded part from the front.
    /// <remarks>
    /// Returns the default value if decoding isn't possible
    /// </remarks>
    /// </summary>
    public static TValue PeekDecoded<TValue>(this IStrDecoder<TValue> r, ref StrView s)
    {
      TValue value; r.Decode(s, out value); return value;
    }

    /// <summary>
    /// Decodes value from the front of the view, and removes
    /// the decoded part from the front.
    /// Returns the number of chars consumed, or 0 if the text can't be decoded.
    /// </summary>
    public static int ReadDecoded<TValue>(this IStrDecoder<TValue> r, ref StrView s, out TValue value)
    {
      int n = r.Decode(s, out value);
      // The view moves forward only on success, so a failed read leaves s as it was.
      if (n > 0) s = s.TrimLeft(n);
      return n;
    }

    public static TValue ReadDecoded<TValue>(this IStrDecoder<TValue> r, ref StrView s)
    {
      TValue value; r.ReadDecoded(ref s, out value); return value;
    }

    public static bool TryPeek<TValue>(this IStrDecoder<TValue> decoder, StrReader rd, out TValue value)
    {
      StrView sv = rd.PeekToEnd(); return decoder.Decode(sv, out value) > 0;
    }

    public static bool TryRead<TValue>(this IStrDecoder<TValue> decoder, StrReader rd, out TValue value)
    {
      StrView sv = rd.PeekToEnd();
      int n = decoder.Decode(sv, out value);
      if (n == 0) return false;
      // The reader moves forward only after a successful decode; the result of Skip is returned.
      return rd.Skip(n);
    }

    public static bool TryParse<TValue>(this IStrDecoder<TValue> r, StrView s, out TValue value)
    {
      int n = r.ReadDecoded(ref s, out value);
      // Parsing is strict: after the value only whitespace may remain, otherwise the value is
      // reset to default and the call fails.
      bool parseErr = (n > 0 && !s.Trim().IsEmpty);
      if (parseErr) value = default(TValue);
      return ((n > 0) && (!parseErr));
    }

    public static TValue Parse<TValue>(this IStrDecoder<TValue> r, StrView s)
    {
      TValue value; TryParse(r, s, out value); return value;
    }
  }

  /// <summary>
  /// A specific character set decoder implemented through
  /// an IStrRecognizer and a delegate to invoke when the string
  /// has been recognized as part of the character set.
  /// </summary>
  public class StrDecoderProxy<TValue> : IStrDecoder<TValue>
  {
    private StrRecognizerProxy myRecognizeProxy;
    private DTryParseString<TValue> myCBTryParse;

    public StrDecoderProxy(IStrRecognizer r, DTryParseString<TValue> cbTryParse)
    {
      myRecognizeProxy = new StrRecognizerProxy(r);
      myCBTryParse = cbTryParse;
    }

    public StrDecoderProxy(DRecognize cbRecognize, DTryParseString<TValue> cbTryParse)
    {
      myRecognizeProxy = new StrRecognizerProxy(cbRecognize);
      myCBTryParse = cbTryParse;
    }

    public StrDecoderProxy(DIncludeChar cbIncludeChar, DTryParseString<TValue> cbTryParse)
    {
      myRecognizeProxy = new StrRecognizerProxy(cbIncludeChar);
      myCBTryParse = cbTryParse;
    }

    public int Recognize(StrView s)
    {
      return myRecognizeProxy.Recognize(s);
    }

    public int Decode(StrView s, out TValue value)
    {
      // The recognizer decides the token length, and the delegate then parses exactly that slice;
      // if the delegate fails, the result is 0 even though the text was recognized.
      int n = this.Recognize(s);
      if (n == 0)
      {
        value = default(TValue);
        return 0;
      }

      StrView token = s.Left(n);
      // If the delegate fails, value is whatever it left behind, not necessarily default.
      if (!myCBTryParse(token.ToString(), out value))
        return 0;

      return n;
    }
  }
}
