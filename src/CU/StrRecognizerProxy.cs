/*
 * Adapts a recognizer interface, a recognize delegate or a per-character predicate into one value
 * type, with implicit conversions so delegates can be passed directly.
 */
namespace CU
{
    public struct StrRecognizerProxy : IStrRecognizer
    {
        public static implicit operator StrRecognizerProxy(DRecognize r) { return new StrRecognizerProxy(r); }

        public static implicit operator StrRecognizerProxy(DIncludeChar includeChar) { return new StrRecognizerProxy(includeChar); }

        private DRecognize myRecognize;

        public StrRecognizerProxy(IStrRecognizer r) { myRecognize = r.Recognize; }
        public StrRecognizerProxy(DRecognize r) { myRecognize = r; }
        /// <summary>
        /// The match length is the run of leading characters the predicate accepts, with no
        /// practical length limit.
        /// </summary>
        public StrRecognizerProxy(DIncludeChar includeChar) { myRecognize = s => s.LeftCount(includeChar, int.MaxValue); }

        public int Recognize(StrView s)
        {
            return myRecognize(s);
        }
    }
}
