/*
 * Self-test that runs sample expressions through ExpRoot and compares each result with an expected
 * number, string or bool. It covers operator precedence, unary minus, string concatenation,
 * comparison and logical operators, and a function call. Execute combines every check with the
 * non-short-circuiting &=, so all checks still run after one fails, and the method returns true
 * only if all pass.
 */
using System;

namespace CU.Core.Exp
{
  public class ExpDemo
  {
    private static bool smallEnough(double d)
    {
      // An absolute tolerance of 1e-10 absorbs floating-point rounding, so no exact equality on
      // doubles is needed.
      return Math.Abs(d) < 1e-10;
    }

    private static bool softIsEqual(double d1, double d2)
    {
      return smallEnough(d1-d2);
    }

    private static bool verify(string exp, double expectedResult)
    {
      return softIsEqual(ExpRoot.EvaluateT<double>(exp), expectedResult);
    }

    private static bool verify(string exp, string expectedResult)
    {
      return ExpRoot.EvaluateT<string>(exp) == expectedResult;
    }

    private static bool verify(string exp, bool expectedResult)
    {
      bool result = ExpRoot.EvaluateT<bool>(exp);
      return expectedResult == result;
    }

    private static bool execFunc()
    {
      // This only checks that FN(2) decodes to a non-error value, which needs
      // ExpRoot.FunctionFactory to accept FN; the result is never evaluated.
      IExpValue exp = ExpRoot.Decode("FN(2)");
      if (exp == null) return false;
      if (exp.IsError) return false;
      return true;
    }

    public static bool Execute()
    {
      string strEncode(string s) => "\"" + s + "\"";

      bool result = true;

      var exp1 = ExpRoot.Decode("2*3+4*4-10/2");
      var exp1r = exp1.ObjValue;
      // Precedence is checked here: 2*3 + 4*4 - 10/2 = 6 + 16 - 5 = 17.
      result &= verify("2*3+4*4-10/2", 17);
      result &= verify("5", 5);
      result &= verify("(2+3)*4", 20);
      result &= verify("-(2+3)*4", -20);


      var sexp = strEncode("abc") + "+" + strEncode("def");
      result &= verify(sexp, "abcdef");

      result &= verify("22==22", true);
      result &= verify("22==21", false);
      result &= verify("22!=22", false);
      result &= verify("22!=21", true);
      result &= verify("22<22", false);
      result &= verify("22<21", false);
      result &= verify("22<23", true);
      result &= verify("22<=22", true);
      result &= verify("22<=21", false);
      result &= verify("22<=23", true);
      result &= verify("22>22", false);
      result &= verify("22>21", true);
      result &= verify("22>23", false);
      result &= verify("22>=22", true);
      result &= verify("22>=21", true);
      result &= verify("22>=23", false);

      // Numbers serve as booleans in logical operators, with 0 as false and 1 as true.
      result &= verify("0 and 1", false);
      result &= verify("0 xor 1", true );
      result &= verify("0 or 1", true);
      result &= verify("not 0", true );
      result &= verify("not 1", false);

      result &= verify("(2+3)*4 == (2+3)*4", true);
      result &= verify("(2+3)*4+1 == (2+3)*4", false);

      result &= verify("\"ABC\" == \"ABC\"", true);
      result &= verify("\"ABC\" == \"abc\"", false);

      result &= execFunc();
      return result;
    }
  }
}
