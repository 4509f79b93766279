/*
 * Expression decoders that turn the start of a text into value nodes and report how many
 * characters they used, with zero and a null value meaning no match. ExpDecoderBase wraps a plain
 * string decoder and builds a node from each decoded value. ExpDecoderList picks one decoder from
 * several by first or longest recognition, then asks only that decoder to decode. ExpDecoderListT
 * gives the same selection a typed interface by wrapping an untyped list. IExpDecoderExt lets both
 * interfaces be read through IStrDecoderExt.ReadDecoded with the node type fixed.
 */
namespace CU.Core.Exp
{
  public static class IExpDecoderExt
  {
    public static IExpValue ReadDecoded(this IExpDecoder d, ref StrView s) => IStrDecoderExt.ReadDecoded<IExpValue>(d, ref s);
    public static IExpValueT<T> ReadDecoded<T>(this IExpDecoderT<T> d, ref StrView s) => IStrDecoderExt.ReadDecoded<IExpValueT<T>>(d, ref s);
  }

  public abstract class ExpDecoderBase<T> : IExpDecoderT<T>
  {
    protected ExpDecoderBase(IStrDecoder<T> basedOn)
    {
      myBasedOn = basedOn;
    }
    protected abstract IExpValueT<T> ConstructExpValue(StrView text, T value);

    /// <summary>
    /// Recognition goes straight to the wrapped decoder, so it measures text without building a
    /// node.
    /// </summary>
    public int Recognize(StrView s) => myBasedOn.Recognize(s);
    public int Decode(StrView s, out IExpValueT<T> value)
    {
      var result = decodeExpValue(s);
      value = result.Item2;
      return result.Item1;
    }

    /// <summary>
    /// Both Decode overloads share decodeExpValue, so typed and untyped callers get the same kind
    /// of node and length.
    /// </summary>
    public int Decode(StrView s, out IExpValue value)
    {
      var result = decodeExpValue(s);
      value = result.Item2;
      return result.Item1;
    }
    
    private (int, IExpValueT<T>) decodeExpValue(StrView s)
    {
      var recognized = myBasedOn.Decode(s, out var value);
      // A value node is built only if the text was recognized; otherwise null is returned with a
      // zero length.
      var eval = (recognized > 0) ? ConstructExpValue(s, value) : null;
      return (recognized, eval);
    }

    /// <summary>
    /// The string decoder that does the actual parsing; it is set once in the constructor.
    /// </summary>
    private IStrDecoder<T> myBasedOn;
  }

  public class ExpDecoderList : IExpDecoder
  {
    /// <summary>
    /// First picks the first decoder that recognizes anything; Longest picks the one that
    /// recognizes the most characters, earliest on ties.
    /// </summary>
    public static ExpDecoderList First(params IExpDecoder[] list) => new ExpDecoderList(true, list);
    public static ExpDecoderList Longest(params IExpDecoder[] list) => new ExpDecoderList(false, list);

    protected ExpDecoderList(bool selectFirst, IExpDecoder[] list)
    {
      myList = list;
      mySelectFirst = selectFirst;
    }

    public int Recognize(StrView s)
    {
      // The mode is fixed at construction, so every call on one list uses the same rule.
      return mySelectFirst ? RecognizeFirst(s) : RecognizeLongest(s);
    }
    public int Decode(StrView s, out IExpValue value)
    {
      return mySelectFirst ? DecodeFirst(s, out value) : DecodeLongest(s, out value);
    }
    public int Decode<T>(StrView s, out IExpValueT<T> value)
    {
      return mySelectFirst ? DecodeFirst(s, out value) : DecodeLongest(s, out value);
    }
    
    /// <summary>
    /// Returns (index, length); for decoders recognizing 0, 3 and 5 characters this gives (1, 3),
    /// and (-1, 0) when none recognizes anything.
    /// </summary>
    protected (int,int) FindFirst(StrView s)
    {
      for (var i = 0; i < myList.Length; i++)
      {
        var recognized = myList[i].Recognize(s);
        if (recognized > 0)
          return (i, recognized);
      }
      return (-1, 0);
    }

    protected (int,int) FindLongest(StrView s)
    {
      int bestIndex = -1;
      // Starting at zero means a decoder that recognizes nothing is never chosen; with lengths 0,
      // 3 and 5 this returns (2, 5).
      int bestLength = 0;

      for (var i = 0; i < myList.Length; i++)
      {
        var recognized = myList[i].Recognize(s);
        if (recognized > bestLength)
        {
          bestIndex = i;
          bestLength = recognized;
        }
      }
      return (bestIndex, bestLength);
    }
    
    protected int RecognizeFirst(StrView s) => FindFirst(s).Item2;
    protected int RecognizeLongest(StrView s) => FindLongest(s).Item2;
    /// <summary>
    /// The chosen decoder runs Recognize first and then Decode, and the length returned is whatever
    /// its Decode reports.
    /// </summary>
    protected int DecodeFirst(StrView s, out IExpValue value) => DecodeAt(s, FindFirst(s).Item1, out value);
    protected int DecodeLongest(StrView s, out IExpValue value) => DecodeAt(s, FindLongest(s).Item1, out value);
    protected int DecodeFirst<T>(StrView s, out IExpValueT<T> value) => DecodeAt(s, FindFirst(s).Item1, out value);
    protected int DecodeLongest<T>(StrView s, out IExpValueT<T> value) => DecodeAt(s, FindLongest(s).Item1, out value);

    private int DecodeAt(StrView s, int index, out IExpValue value)
    {
      // Index -1 comes from FindFirst or FindLongest when no decoder matched.
      if (index < 0)
      {
        value = null;
        return 0;
      }
      return myList[index].Decode(s, out value);
    }

    private int DecodeAt<T>(StrView s, int index, out IExpValueT<T> value)
    {
      if (index < 0)
      {
        value = null;
        return 0;
      }
      // The list is type-erased, so the chosen decoder may not produce T; a mismatch returns zero
      // rather than throwing.
      var target = myList[index] as IExpDecoderT<T>;
      if (target == null)
      {
        DebugUtil.Failed("Decoder type mismatch");
        value = null;
        return 0;
      }
      return target.Decode(s, out value);
    }
      
    /// <summary>
    /// The array order is the priority for First and the tie-break for Longest.
    /// </summary>
    private IExpDecoder[] myList;
    private bool mySelectFirst;
  }

  public class ExpDecoderListT<T> : IExpDecoderT<T>
  {
    public static IExpDecoderT<T> First(params IExpDecoderT<T>[] list)
    {
      // Copied into a base-typed array so the shared ExpDecoderList logic can be reused.
      var typeErasedList = new IExpDecoder[list.Length];
      for (var i = 0; i < list.Length; i++)
        typeErasedList[i] = list[i];

      // Every element is an IExpDecoderT<T>, so the cast in the inner DecodeAt succeeds when
      // decoding with the same T.
      return new ExpDecoderListT<T>(ExpDecoderList.First(typeErasedList));
    }
    public static IExpDecoderT<T> Longest(params IExpDecoderT<T>[] list)
    {
      var typeErasedList = new IExpDecoder[list.Length];
      for (var i = 0; i < list.Length; i++)
        typeErasedList[i] = list[i];

      return new ExpDecoderListT<T>(ExpDecoderList.Longest(typeErasedList));
    }

    public int Recognize(StrView s) => myInner.Recognize(s);
    public int Decode(StrView s, out IExpValue value) => myInner.Decode(s, out value);
    public int Decode(StrView s, out IExpValueT<T> value) => myInner.Decode(s, out value);
    /// <summary>
    /// The constructor is private, so instances are built only through First and Longest.
    /// </summary>
    private ExpDecoderListT(ExpDecoderList inner) => myInner = inner;

    private ExpDecoderList myInner;
  }
}
