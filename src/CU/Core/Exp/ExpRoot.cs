/*
 * Entry point for parsing and evaluating expression text, starting at the loosest OR level.
 * Evaluate decodes, reads the root's ObjValue, then releases the tree before returning the result.
 * Decoding stops at the first text it cannot parse, so trailing input after a valid prefix is
 * ignored. The overloads that take a function factory put it in the static FunctionFactory for the
 * duration of the call and restore the previous one in finally, even when parsing throws.
 */
namespace CU.Core.Exp
{
    using CU;
    using CU.Core.Exp;
    internal class ExpRoot
    {
        public static IExpFunctionFactory FunctionFactory { get; set; }

        public static IExpValue Decode(ref StrView sRef)
        {
            return ExpLogical.Decode(ref sRef);
        }

        public static IExpValue Decode(string s)
        {
            StrView sRef = new StrView(s);
            return Decode(ref sRef);
        }

        public static object Evaluate(string s)
        {
            IExpValue y = Decode(s);
            // Null means the text did not parse, so there is no tree to release.
            if(y == null) return null;

            object result = y.ObjValue;
            y.Release();
            return result;
        }

        public static T EvaluateT<T>(string s)
        {
            object o1 = Evaluate(s);
            // A null result or a value of another type yields default(T); e.g. a boxed double
            // requested as int gives 0.
            if(o1 is T) 
            {
                T t1 = (T)o1;
                return t1;
            }
            return default(T);
        }

        public static IExpValue Decode(string s, IExpFunctionFactory fnFactory)
        {
            var fn = FunctionFactory;
            try
            {
                FunctionFactory = fnFactory;
                return Decode(s);
            }
            finally
            {
                FunctionFactory = fn;
            }
        }

        public static object Evaluate(string s, IExpFunctionFactory fnFactory)
        {
            var fn = FunctionFactory;
            try
            {
                FunctionFactory = fnFactory;
                return Evaluate(s);
            }
            finally
            {
                FunctionFactory = fn;
            }
        }

        private static IExpFunctionFactory ourMatrixResultFnFactory = new ExpFunctionFactory_SvcResult(null);

        public static IExpValue Decode(string s, ICoreMatrixView resultMatrixView)
        {
            // The matrix is stored on the shared instance and is not reset after the call.
            ExpFunctionFactory_SvcResult.Instance.ResultMatrix = resultMatrixView;
            return Decode(s, ExpFunctionFactory_SvcResult.Instance);
        }

        public static object Evaluate(string s, ICoreMatrixView resultMatrixView)
        {
            ExpFunctionFactory_SvcResult.Instance.ResultMatrix = resultMatrixView;
            return Evaluate(s, ExpFunctionFactory_SvcResult.Instance);
        }
    }

}
