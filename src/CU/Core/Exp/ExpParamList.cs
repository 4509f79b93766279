/*
 * Reads "(a, b, ...)" and decodes each parameter with ExpRoot.Decode. On any failure, the
 * parameters decoded so far are released and the method returns null with errorText set. The
 * caller's position moves only after the closing ')' has been consumed.
 */
using System.Collections.Generic;

namespace CU.Core.Exp
{
  //
  // Turn string into list of expression params: "(<Exp1>, <Exp2>, ..., <ExpN>)" -> {Exp1..ExpN} 
  //
  internal class ExpParamList
  {
    public static IExpValue[] Decode(ref StrView sRef, out string errorText)
    {
      errorText = null;

      var s = sRef.TrimLeft();
      // A missing '(' returns null with errorText still null, which tells "no list" apart from a
      // malformed one.
      if (!s.IsFront('('))
        return null;

      s = s.TrimLeft(1); // skip '('
      s = s.TrimLeft();

      var exps = new List<IExpValue>();

      for (; ; )
      {
        // An immediate ')' yields an empty array, as for "()".
        if (s.IsFront(')'))
        {
          s = s.TrimLeft(1);
          sRef = s; // write out trimmed version
          break;
        }

        // A comma is required before every parameter after the first. So "(1 2)" fails with
        // "Missing ',' after parameter 1", and so does the unterminated "(1".
        if (exps.Count > 0)
        {
          if (!s.IsFront(','))
          {
            errorText = $"Missing ',' after parameter {exps.Count}";
            releaseList(exps);
            return null;
          }
          s = s.TrimLeft(1);
          s = s.TrimLeft();
        }
        
        var param = ExpRoot.Decode(ref s);

        if (param == null)
        {
          // Parameter numbers in messages count from 0, equal to how many were decoded
          // successfully before the failure.
          errorText = $"Error decoding parameter {exps.Count}";
          releaseList(exps);
          return null;
        }

        if (param.IsError)
        {
          errorText = $"Error in parameter {exps.Count}: {param.ErrorText}";
          releaseList(exps);
          return null;
        }

        exps.Add(param);
        s = s.TrimLeft();
      }

      return exps.ToArray();
    }

    private static void releaseList(IEnumerable<IExpValue> values)
    {
      foreach (var v in values)
        v?.Release();
    }
  }
}
