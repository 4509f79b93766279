using System.Linq;

namespace CU
{
  public static class IStrEncoderExt
  {
    public static string ToString<TValue>(this IStrEncoder<TValue> r, TValue value)
    {
      // The number of characters written is ignored here; the whole written text is returned.
      StrWriter wr = new StrWriter();
      r.Encode(wr, value);
      return wr.ToString();
    }
  }

  /// <summary>
  /// A value encoder implemented through a delegate
  /// converting the value to a string.
  /// </summary>
  public class StrEncoderProxy<TValue> : IStrEncoder<TValue>
  {
    private DToString<TValue> myCBToString;

    public StrEncoderProxy(DToString<TValue> cbToString)
    {
      myCBToString = cbToString;
    }

    public int Encode(IStrWriter wr, TValue value)
    {
      string s = myCBToString(value);
      return wr.Append(s);
    }
  }
}
