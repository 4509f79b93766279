// Stand-in for CommonUtility.StringObfuscator, the program's own string-hiding scheme that
// StudyCodeObfuscator calls and that the tree does not hold. Hidden strings are not decoded here: both
// calls refuse, so only study code that is not encoded (StudyCodeObfuscator.Decode passes it through) runs.
using System;

namespace CommonUtility
{
    public static class StringObfuscator
    {
        public static string Obfuscate(string s) { throw new NotSupportedException("The study-code encoding is not available."); }

        public static string Unobfuscate(string s) { throw new NotSupportedException("Encoded study code is not available."); }
    }
}
