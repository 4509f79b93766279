/*
 * Turns at least seven RTD arguments into XLFormulaValueParams. The argument at index 3 is decoded
 * and checked as '|'-separated items. A FormulaBuilderXL then fills builder params from the caller
 * at index 1 and every argument from index 2 on, and these are converted into the service request.
 */
using DORLABEX.Base;
using System.Linq;
using XL.Services;


namespace XL.Rtd {
	class FormulaDefCellParser : RtdTopicParser {
		public bool IsValid = true;
		bool isValidCount = true;
		bool isValidFormulas = true;
		bool isValidKey = true;

		public FormulaDefCellParser() { }

		public XLFormulaValueParams Parse(string[] args) {
			Args = args;

			// Example: six arguments fail here, and the formula check is skipped.
			isValidCount = Count >= 7;

			if (isValidCount) {
				// Decoding in place comes before the item check and before Skip(2), so both see
				// the decoded text.
				Args[3] = CU.ShMem.TRemoteString.Decode(Args[3]);
				isValidFormulas = NotNullOrEmptyItemsAt(3, '|');
			}

			IsValid = isValidCount &&
				isValidFormulas;

			if (!IsValid) {
				return null;
			}

			var rq = new XLFormulaValueParams();
			using (var fb = new FormulaBuilderXL(null)) {
				var frb = new XLFormulaBuilderParams();

				var caller = Args[1];
				var formula = Args.Skip(2).ToList();

				fb.FillParams(frb, formula, caller);
				UI.Common.Utility.ManagersSharedHelper.ConvertToSvcParams(frb, rq);
			}

			// A request whose Key comes out null or blank is dropped, and GetErrorText then
			// reports Missing Key.
			if (string.IsNullOrWhiteSpace(rq.Key?.Value)) {
				IsValid = isValidKey = false;
				return null;
			}

			return rq;
		}

		public string GetErrorText() {
			if (!isValidCount) {
				return "Unexpected RTD arguments count";
			}
			if (!isValidFormulas) {
				return "Missing Formulas";
			}
			if (!isValidKey) {
				return "Missing Key";
			}

			return "OK";
		}

	}
}
