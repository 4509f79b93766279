/*
 * Accepts exactly three arguments and copies index 1 as the caller and index 2 as the title.
 * Neither is checked for emptiness, so an empty title still yields a cell.
 */
using DORLABEX.Base;


namespace XL.Rtd {
	class ForwardCurvesDefCellParser : RtdTopicParser {
		public bool IsValid = true;
		bool isValidCount = true;

		public ForwardCurvesDefCellParser() { }

		public ForwardCurvesDefCellRtdParams Parse(string[] args) {
			Args = args;

			isValidCount = Count==3;

			if (!isValidCount) {
				return null;
			}

			return new ForwardCurvesDefCellRtdParams() {
				CallerStr = Args[1],
				Title = Args[2],
			};
		}

		public string GetErrorText() {
			if (!isValidCount) {
				return "Unexpected RTD arguments count";
			}

			return "OK";
		}

	}
}
