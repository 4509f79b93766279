/*
 * Defines two enums of worksheet function names, each member carrying its function text in a
 * Description attribute. EExcelFunction has eighteen members. EFsxlExcelFunction has eight, and
 * their names and order match the first eight members of EExcelFunction, so those eight share the
 * same integer values in both enums. In each enum, eLongRTD and eLongTimeline carry the same "RTD"
 * text. Any lookup from that text back to a member therefore cannot tell those two apart.
 */
namespace DradaVo.Utility
{ 
    /// <summary>
    /// plugin excel (rtd) общие функции 
    /// </summary>
    public enum EExcelFunction
    {      
        [System.ComponentModel.Description("ICE.XL")]
        eRTDServer                ,
        [System.ComponentModel.Description("RTD")]
        eLongRTD                    ,   
        [System.ComponentModel.Description("ICERTD")]
        eShortRTD                       ,
        [System.ComponentModel.Description("RTD")]
        eLongTimeline                ,   
        [System.ComponentModel.Description("ICETimeline")]
        eShortTimeline                ,
        [System.ComponentModel.Description("ICEJoinRange")]
        eJoinRange                      ,
        [System.ComponentModel.Description("ICERangeDef")]
        eRangeDef                       ,
        [System.ComponentModel.Description("ICEFldID")]
        eFldID                          ,
        [System.ComponentModel.Description("ICECSCell")]
        eCSCell                         ,
        [System.ComponentModel.Description("ICEJoinRangeSh")]
        eJoinRangeSh                    ,
        [System.ComponentModel.Description("ICENA")]
        eNA                             ,
        [System.ComponentModel.Description("ICEQuote")]
        eQuote                          ,
        [System.ComponentModel.Description("ICEWaterfallCell")]
        eWaterfallCell                  ,
        [System.ComponentModel.Description("ICEIPABOND")]
        eIPACell                        ,
        [System.ComponentModel.Description("ICEIPARTDInput")]
        eIPAInput                       ,
        [System.ComponentModel.Description("ICEMarketDepthCell")]
        eMarketDepthCell                ,
        [System.ComponentModel.Description("ICERecognitionCell")]
        eRecognitionCell                ,
        [System.ComponentModel.Description("ICEZERO")]
        eZero
    }

    /// <summary>
    /// Several members here share the "RTD" or "ICE" text of their EExcelFunction counterparts,
    /// while the join, range and field ones use an "FS" prefix instead.
    /// </summary>
    public enum EFsxlExcelFunction
    {
        [System.ComponentModel.Description("ice.rf_test")]
        eRTDServer,
        [System.ComponentModel.Description("RTD")]
        eLongRTD,
        [System.ComponentModel.Description("ICERTD")]
        eShortRTD,
        [System.ComponentModel.Description("RTD")]
        eLongTimeline,
        [System.ComponentModel.Description("ICETimeline")]
        eShortTimeline,
        [System.ComponentModel.Description("FSJoinRange")]
        eJoinRange,
        [System.ComponentModel.Description("FSRangeDef")]
        eRangeDef,
        [System.ComponentModel.Description("FSFldID")]
        eFldID,
    }
}
