/*
 * Defines two enums of plugin kinds, each labelled by a Description attribute. The trailing
 * comments record each member's implicit value. EPluginType inserts ePRD at 1, so the same member
 * names carry different numbers in the two enums. For example, eDataPoint is 1 in EFsxlPluginType
 * but 2 in EPluginType, so a value cast from one enum to the other lands on a different member.
 */
namespace DradaVo.Utility
{
	public enum EFsxlPluginType
	{
		[System.ComponentModel.Description("QuoteIDC")]
		eQuote			,	//0
		[System.ComponentModel.Description("RTD")]
		eDataPoint			,	//1
		[System.ComponentModel.Description("SeriesIDC")]
		eTimeSeries			,	//2
		[System.ComponentModel.Description("FormulaIDC")]
		eFormula			,	//3
		[System.ComponentModel.Description("CurvesIDC")]
		eForwardCurve			,	//4
		[System.ComponentModel.Description("TimeSalesIDC")]
		eTimeAndSales			,	//5
		[System.ComponentModel.Description("OptionsIDC")]
		eOptions			,	//6
		/// <summary>
		/// No ordinal comment is given here, but eRecognition is 7 and eNone is 8.
		/// </summary>
		[System.ComponentModel.Description("RecognitionIDC")]
		eRecognition			,
		[System.ComponentModel.Description("Unknown")]
		eNone
	}

	public enum EPluginType
	{
		[System.ComponentModel.Description("ICEQuotes")]
		eQuote			,	//0
		[System.ComponentModel.Description("ICEPRD")]
		ePRD			,	//1 
		[System.ComponentModel.Description("RTD")]
		eDataPoint			,	//2
		[System.ComponentModel.Description("ICESeries")]
		eTimeSeries			,	//3
		[System.ComponentModel.Description("ICEFormulas")]
		eFormula			,	//4
		[System.ComponentModel.Description("ICECurves")]
		eForwardCurve			,	//5
		[System.ComponentModel.Description("ICETimeSales")]
		eTimeAndSales			,	//6
		[System.ComponentModel.Description("ICEOptions")]
		eOptions			,	//7
		[System.ComponentModel.Description("ICEIPA")]
		eIPA				,   //8
        [System.ComponentModel.Description("ICEWaterfall")]
        eWaterfall          ,   //9
		[System.ComponentModel.Description("ICEQB")]
		eCScreen			,	//10
		[System.ComponentModel.Description("ICEMarketDepth")]
		eMarketDepth			,	//11
		[System.ComponentModel.Description("ICEChat")]
		eRecognition			,	//12
		[System.ComponentModel.Description("ICENA")]
		eShowNA             , //13
		/// <summary>
		/// eNone is not the last member: eShowZero (15) and eWebICERTD (16) follow it, so eNone
		/// cannot serve as a count of the real kinds.
		/// </summary>
		[System.ComponentModel.Description("Unknown")]
		eNone				, //14
		[System.ComponentModel.Description("ICEZERO")]
		eShowZero             , //15
		[System.ComponentModel.Description("WebICE RTD")]
		eWebICERTD           //16
	}
}
