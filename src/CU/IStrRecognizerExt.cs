/*
 * Extension helpers that turn a recognizer's match length into peek, read and skip operations on a
 * string view. A positive length means that many leading characters matched, and only the ref
 * overloads advance the caller's view.
 */
namespace CU
{
    public static class IStrRecognizerExt
    {
        public static bool IsNext(this IStrRecognizer r, StrView s)
        {
            return r.Recognize(s) > 0;
        }

        /// <summary>
        /// On a match, result holds the matched prefix, otherwise the null view; s itself is not
        /// consumed.
        /// </summary>
        public static int Peek(this IStrRecognizer r, StrView s, out StrView result)
        {
            var len = r.Recognize(s);
            result = len > 0 ? s.Left(len) : StrView.Null;
            return len;
        }

        public static StrView Peek(this IStrRecognizer r, StrView s)
        {
            Peek(r, s, out var result);
            return result;
        }

        public static int Read(this IStrRecognizer r, ref StrView s, out StrView result)
        {
            var len = r.Recognize(s);
            result = len > 0 ? s.Left(len) : StrView.Null;
            s = s.TrimLeft(len);
            return len;
        }

        public static StrView Read(this IStrRecognizer r, ref StrView s)
        {
            Read(r, ref s, out var result);
            return result;
        }

        public static int Skip(this IStrRecognizer r, ref StrView s)
        {
            var len = r.Recognize(s);
            s = len > 0 ? s.TrimLeft(len) : s;
            return len;
        }
    }
}
