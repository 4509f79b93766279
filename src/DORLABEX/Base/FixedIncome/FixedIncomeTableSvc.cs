/*
 * Client-side handle for service type 295. Its request lists symbols and fields, and its reply
 * holds columns keyed by field name, each mapping a symbol to a value. Index accessors read names
 * from the request lists and pass them to GetValueView, which looks them up in the reply. The
 * object getters convert the result, optionally to local time.
 */
namespace DORLABEX.Base.FixedIncome {
	using System;
	using CU;
	using CU.ShMem;
	using DORLABEX.Base.Quotes;

	public class FixedIncomeTableSvc : NodeSvcTT<FixedIncomeTableSvc, XLFixedIncomeParams, XLFixedIncomeParamsView, TQuoteTableReplyView, TVarRecordView> {
		public static readonly TSvcType SvcType = new TSvcType(295);

		public FixedIncomeTableSvc() : base(SvcType) { }
		public FixedIncomeTableSvc(XLFixedIncomeParams rq, Action<FixedIncomeTableSvc>? onChanged = null, Action<FixedIncomeTableSvc>? onInfo = null) : base(SvcType, rq, onChanged, onInfo) { }

		public int SymbolCount => (int)RqView.SymbolList.Count;
		public TStringView GetSymbolNameViewAt(int index) => RqView.SymbolList.GetStringViewAt((uint)index);
		public string GetSymbolNameAt(int index) => GetSymbolNameViewAt(index).GetString();

		public int FieldCount => (int)RqView.FieldList.Count;
		public TStringView GetFieldNameViewAt(int index) => RqView.FieldList.GetStringViewAt((uint)index);
		public string GetFieldNameAt(int index) => GetFieldNameViewAt(index).GetString();

		/// <summary>
		/// Uses each name's handle view when the parameter has one ready, and its managed string
		/// otherwise. A field with no column gives TVarView.Null before any symbol lookup.
		/// </summary>
		public TVarView GetValueView(TStringParam symbolName, TStringParam fieldName) {
			var fields = fieldName.IsHandleReady ? RpView.Columns.Get(fieldName.StringView) : RpView.Columns.Get(fieldName.String);
			if (fields.IsNull) return TVarView.Null;

			if (symbolName.IsHandleReady) return fields.Map.GetValueVarView(TVarView.FromHandle(symbolName.FlatHandle));
			return fields.Map.GetValueVarView(symbolName.String);
		}
		public TVarView GetValueViewAt(int symbolIndex, int fieldIndex) => GetValueView(GetSymbolNameViewAt(symbolIndex), GetFieldNameViewAt(fieldIndex));
		public object? GetObjValue(TStringParam symbolName, TStringParam fieldName) => GetValueView(symbolName, fieldName).ToValueObject(false, false);
		public object? GetObjValueAt(int symbolIndex, int fieldIndex) => GetValueViewAt(symbolIndex, fieldIndex).ToValueObject(false, false);

		/// <summary>
		/// Both helpers are static and delegate to CUDateTimeUtil, so they also apply to values
		/// read from elsewhere.
		/// </summary>
		public static object? EnsureLocalTime(object? objValue) => CUDateTimeUtil.ToLocalTime(objValue);
		public static object? EnsureUniversalTime(object? objValue) => CUDateTimeUtil.ToUniversalTime(objValue);
		public object? GetLocalTimeObjValue(TStringParam symbolName, TStringParam fieldName) => EnsureLocalTime(GetObjValue(symbolName, fieldName));
		public object? GetLocalTimeObjValueAt(int symbolIndex, int fieldIndex) => EnsureLocalTime(GetObjValueAt(symbolIndex, fieldIndex));
	}
}
