/*
 * Parses symbol names, optionally followed by a dot and a field name, on top of the Parser base. A
 * symbol starts with a letter and continues with C-symbol characters or '!'.
 */
using CommonUtility;

namespace DalleZo.Avalanche.Utility {
	/// <summary>
	/// Parser for symbol names
	/// </summary>
	/// <remarks>
	/// EXPERIMENTAL (snapshot 6/26/2006)
	/// </remarks>
	public class SymbolNameParser: Parser {
		public SymbolNameParser() {
		}
		public SymbolNameParser(string str): base(str) {
		}

		public string DefaultFieldName {
			get {
				return myDefaultFieldName;
			}
			set {
				myDefaultFieldName = value;
			}
		}


		private bool IsNextSymbolNameChar() {
			if (IsNextCSym(false)) return true;
			if (IsNextCharFromSet(mySymbolExtraSet, false)) return true;
			return false;
		}

		// parse and consume a symbol name.
		public string GetSymbolName() {
			// KeepPosition is reached only once a leading letter has been consumed; for example,
			// "A!" reads as "A!".
			using (PositionKeeper pk = new PositionKeeper(this)) {
				if (!IsNextAlpha(false)) return null;
				string s = "";
				do {
					s += GetChar().ToString();
				} while (IsNextSymbolNameChar());
				pk.KeepPosition();
				return s;
			}
		}

		public string GetSymbolAndFieldName() {
			using (PositionKeeper pk = new PositionKeeper(this)) {
				string s = GetSymbolName();
				if (s == null) return null;
				// A dot not followed by a name token returns null without KeepPosition, while no
				// dot returns the symbol alone.
				if (SkipChar('.', false, false)) {
						string f = GetNameToken(false);
						if (f != null) {
							pk.KeepPosition();
							return s + "." + f;
						}
						return null;
				} else { 
					pk.KeepPosition();
					return s;
				}
			}
		}

		/// <summary>
		/// Returns true on every path, even when no symbol is found, so callers must test symName.
		/// Without a dot, fldName falls back to DefaultFieldName.
		/// </summary>
		public bool ExtractSymbolAndFieldName(out string symName, out string fldName) {
			symName = GetSymbolName();
			if (symName != null) {
				if (SkipChar('.', false, false)) {
					fldName = GetNameToken(false);
				} else {
					fldName = myDefaultFieldName;
				}
			} else {
				fldName = null;
			}
			return true;
		}

		// state
		private string myDefaultFieldName;
		private CharacterSet mySymbolExtraSet = new CharacterSet("!");
	}
}
