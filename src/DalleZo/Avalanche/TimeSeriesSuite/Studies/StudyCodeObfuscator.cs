using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	public class StudyCodeObfuscator {
		// IMPORTANT - Do NOT change this string - we need to be able to recognize obfuscated and
		// unobfuscated code.
		private const string OBFUSCATION_PREFIX = "1212967710130";
		public static bool IsEncoded(string s) {
			// Null or empty input counts as not encoded, so Decode returns it unchanged.
			if (s == null || s.Length == 0)
				return false;

			return s.StartsWith(StudyCodeObfuscator.OBFUSCATION_PREFIX);
		}

        public static string Encode(string s) {
			// Obfuscate then prepend prefix
			return StudyCodeObfuscator.OBFUSCATION_PREFIX + CommonUtility.StringObfuscator.Obfuscate(s);
        }

		// If prefix exists, strip it and then unobfuscate
		public static string Decode(string s) {
			// Text without the prefix is returned as is, so Decode can take plain or encoded code.
			if (IsEncoded(s))
				return StringObfuscator.Unobfuscate(s.Substring(StudyCodeObfuscator.OBFUSCATION_PREFIX.Length));
			return s;
		}
	}
}
