/*
 * Constant expression values, each holding its source text and a value fixed at construction. The
 * value is either decoded from the text by an IStrDecoder or supplied directly. Number and string
 * constants each expose a static decoder whose ConstructExpValue hook builds the constant from the
 * text and value it read. ExpConst.Decoder combines those two decoders with the number decoder
 * listed first. ExpConst.Resolve wraps an already computed object in the constant type that
 * matches its runtime type.
 */
using System;

namespace CU.Core.Exp
{
  internal class ExpConstBase<T> : CoreNotRefCounted, IExpValueT<T>
  {
    protected ExpConstBase(StrView text, IStrDecoder<T> decoder)
    {
      myText = text;
      // The decoder writes straight into myValue through its out parameter, while myText keeps the
      // slice the value came from.
      decoder.Decode(text, out myValue);
    }
    protected ExpConstBase(StrView text, T value)
    {
      myText = text;
      myValue = value;
    }

    public StrView Text => myText;
    public Type ValueType => typeof(T);
    public bool IsConst => true; // no member set visible -> it's a constant
    public T Value => myValue;
    public object ObjValue => myValue;

    public event Action<IExpValue> Changed;
    /// <summary>
    /// Changed is raised only through this protected helper, and nothing in the base class calls
    /// it.
    /// </summary>
    protected void fireChanged() => Changed?.Invoke(this);

    /// <summary>
    /// Constants never report an error, so ErrorText is always null for them.
    /// </summary>
    public bool IsError => false;
    public string ErrorText => null;

    private StrView myText;
    private T myValue;
  }

  internal class ExpConstNumber : ExpConstBase<double>
  {
    public static readonly IExpDecoderT<double> Decoder = new TDecoder();
    public static IExpValue Decode(ref StrView s) => Decoder.ReadDecoded(ref s);

    public ExpConstNumber(StrView text) 
      : base(text, StrCodec.Double)
    {
    }

    public ExpConstNumber(StrView text, double value)
      : base(text, value)
    {
    }

    private class TDecoder : ExpDecoderBase<double>
    {
      public TDecoder() 
        : base(StrCodec.Double) {}
      protected override IExpValueT<double> ConstructExpValue(StrView text, double value)
      {
        return new ExpConstNumber(text, value);
      }
    }
  }

  internal class ExpConstString : ExpConstBase<string>
  {
    public static readonly IExpDecoderT<string> Decoder = new TDecoder();
    public static IExpValue Decode(ref StrView s) => Decoder.ReadDecoded(ref s);

    public ExpConstString(StrView text)
      : base(text, StrCodec.String)
    {
    }

    public ExpConstString(StrView text, string value)
      : base(text, value)
    {
    }
    
    private class TDecoder : ExpDecoderBase<string>
    {
      public TDecoder()
        : base(StrCodec.String) { }

      protected override IExpValueT<string> ConstructExpValue(StrView text, string value)
      {
        return new ExpConstString(text, value);
      }
    }
  }

  internal class ExpConstBool : ExpConstBase<bool>
  {
    public ExpConstBool(StrView text)
      : base(text, StrCodec.Bool)
    {
    }

    public ExpConstBool(StrView text, bool value)
      : base(text, value)
    {
    }
  }

  internal class ExpConst
  {
    public static readonly IExpDecoder Decoder = ExpDecoderList.First(
      ExpConstNumber.Decoder,
      ExpConstString.Decoder);

    public static IExpValue Decode(ref StrView s) => Decoder.ReadDecoded(ref s);

    /// <summary>
    /// Type tests run in order and the first match wins. For example, a boxed int 3 becomes an
    /// ExpConstNumber holding 3.0, while a boxed long matches none of the tests and falls through
    /// to the error node.
    /// </summary>
    public static IExpValue Resolve(StrView text, object value)
    {
      // A null value becomes a dedicated null constant rather than an error.
      if (value == null)
        return new ExpConstNull(text);

      if (value is bool)
      {
        bool boolValue = (bool)value;
        return new ExpConstBool(text, boolValue);
      }

      if (value is int)
      {
        int intValue = (int) value;
        return new ExpConstNumber(text, intValue);
      }

      if (value is double)
      {
        double dblValue = (double)value;
        return new ExpConstNumber(text, dblValue);
      }

      if (value is string strValue)
        return new ExpConstString(text, strValue);

      // The error node carries no source text, only a message such as "Type Int64 not supported".
      return new ExpNodeError("Type " + value.GetType().Name + " not supported");
    }
  }
}
