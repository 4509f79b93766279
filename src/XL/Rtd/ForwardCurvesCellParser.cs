/*
 * Parses forward curve arguments entirely through the inherited FormulaCellParser logic.
 */
using DORLABEX.Base;


namespace XL.Rtd {
	class ForwardCurvesCellParser : FormulaCellParser {
		public ForwardCurvesCellParser() { }
	}
}
