/*
 * Parses an identifier followed by an optional parenthesised parameter list, then passes the name
 * and parameters to ExpRoot.FunctionFactory. The caller's position advances only when parsing
 * succeeds.
 */
namespace CU.Core.Exp
{
  //
  // Turn something like "Fn (2,3 * 4, 1-2 , ln(5)+3 )" into
  // a function definition {Name: "Fn", Params: {IExpValue[]} 
  // 
  internal class ExpFunction
  {
    public static bool Parse(ref StrView sRef, out StrView fnName, out IExpValue[] fnParams, out string errorText)
    {
      fnName = StrView.Null;
      fnParams = null;
      errorText = null;

      var s = sRef.TrimLeft();

      // parse function name
      var nameLen = StrUtil.RIdentifier.Recognize(s);
      // When no identifier is present, errorText stays null, so Decode returns null, meaning "not
      // a function here" rather than an error.
      if (nameLen <= 0)
        return false;

      fnName = s.Left(nameLen);
      s = s.TrimLeft(nameLen);

      // If no '(' follows, this returns null without an error, so a bare identifier such as "pi"
      // still succeeds, with fnParams null.
      fnParams = ExpParamList.Decode(ref s, out errorText);

      var result = (errorText == null);
      if (result)
        sRef = s;

      return result;
    }

    public static IExpValue Decode(ref StrView sRef)
    {
      if (!Parse(ref sRef, out var name, out var pars, out string errorTxt))
      {
        return (errorTxt != null) ? Error(errorTxt) : null;
      }
      return (ExpRoot.FunctionFactory != null) ? 
        ExpRoot.FunctionFactory.Construct(name, pars) : 
        Error("Function factory not defined");
    }

    private static IExpValue Error(string errorText) => new ExpNodeError(errorText);
  }
}
