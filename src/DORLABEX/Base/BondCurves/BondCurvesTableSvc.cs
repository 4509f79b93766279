using System;
using CU;
using CU.ShMem;
using DORLABEX.Base.Enums;
using DORLABEX.Base.ProviderKit;
using DORLABEX.Base.TimeSeries;

namespace DORLABEX.Base.BondCurves
{
  /// <summary>
  /// Обеспечивает выдачу ответа, в котором в таблицу заносятся весь обьем котировок трансформированных нужным образом кривых доходности,
  /// выполняет сервис доставки одной или нескольких таблиц с котировками для ряда указанных трансформированных кривых доходности для заданного кол-ва дней.
  /// </summary>
  public class BondCurvesTableSvc : NodeSvcTT<BondCurvesTableSvc, XLForwardCurvesParams, XLForwardCurvesParamsView, TTimeSeriesReplyView, TVarRecordView>
  {
    public static readonly TSvcType SvcType = new TSvcType( 301 );
    public BondCurvesTableSvc() : base( SvcType ) { }
    public BondCurvesTableSvc( XLForwardCurvesParams rq, Action<BondCurvesTableSvc> onChanged = null, Action<BondCurvesTableSvc> onInfo = null ) : base( SvcType, rq, onChanged, onInfo ) { }

    /// <summary>
    /// Valid only once a reply is present, since it reads the reply view.
    /// </summary>
    public int RowCount { get { return (int)RpView.Data.RowCount; } }
    /// <summary>
    /// The column count comes from the request's curve and field lists, not from the reply data.
    /// </summary>
    public int ColumnCount { get { return TTimeSeriesReplyView.CalcColumnCount(RqView.CurveList, RqView.CurveFieldsList); } }

    /// <summary>
    /// Gets row data for the given row index.
    /// Returns false if no row with such index exists. 
    /// </summary>
    public bool GetRowData(uint rowIndex, object[] rowData)
    {
      var rp = RpView;
      return rp.GetRowData(rowIndex, RqView.CurveList, RqView.CurveFieldsList, rowData);
    }

    /// <summary>
    /// Gets row data optionally considering grid reverse.
    /// Returns false if no row with such index exists. 
    /// </summary>
    public bool GetRowData(uint rowIndex, object[] rowData, bool reverse)
    {
      if (!reverse)
        return GetRowData(rowIndex, rowData);

      // Row 0 maps to the last row; with RowCount 10, index 3 reads row 6. When RowCount is 0 the
      // uint subtraction wraps around.
      var rIdx = (uint)(RowCount - 1) - rowIndex;
      return GetRowData(rIdx, rowData);
    }
  }
  public class BondCurvesTableSvcLinkBase : TProviderLinkBase<XLForwardCurvesParamsView, TTimeSeriesReplyBuilder, TVarRecord>
  {
    public const string SvcLinkName = "BCTableSvcLink";
    protected BondCurvesTableSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }

    protected void MergeCell(TStringParam symbol, TStringParam field, DateTime rowTime, object objValue)
    {
      // Cells are merged by curve name, field name and row time, so repeated cells for the same
      // key go to the same place.
      ReplyBuilder.MergeCell(symbol.String, field.String, rowTime, objValue);
    }
  }
}
