/*
 * Client-side quote table service. The request lists symbols and fields, and the reply holds one
 * column per field name, each mapping a symbol to a value. Index accessors first turn positions
 * into names from the request lists, then look the names up in the reply. The datetime helpers
 * pass looked-up values through CUDateTimeUtil for local or UTC conversion.
 */
using System;

using CU;
using CU.ShMem;



namespace DORLABEX.Base.Quotes
{
	//======================================================================
	// QuoteTableSvc
	//----------------------------------------------------------------------
	public class QuoteTableSvc : NodeSvcTT<QuoteTableSvc, XLQuoteTableParams, XLQuoteTableParamsView, TQuoteTableReplyView, TVarRecordView>
	{
		// static
		//------------------
		public static readonly TSvcType SvcType = new TSvcType((ushort) ProviderKit.ESvcTypeID.QuoteTable);

		// constructor
		//------------------
		public QuoteTableSvc() : base(SvcType)
		{
		}

		//------------------
		public QuoteTableSvc(XLQuoteTableParams rq, Action<QuoteTableSvc> onChanged = null, Action<QuoteTableSvc> onInfo = null) : base(SvcType, rq, onChanged, onInfo)
		{
		}

		// symbol names
		//------------------
		public int SymbolCount { get { return (int) RqView.SymbolList.Count; } }

		//------------------
		public TStringView GetSymbolNameViewAt(int index)
		{
			// The position is cast to uint for the request's string list.
			return RqView.SymbolList.GetStringViewAt((uint) index);
		}

		//------------------
		public string GetSymbolNameAt(int index)
		{
			return GetSymbolNameViewAt(index).GetString();
		}


		// field names
		//------------------
		public int FieldCount { get { return (int) RqView.FieldList.Count; } }

		//------------------
		public TStringView GetFieldNameViewAt(int index)
		{
			return RqView.FieldList.GetStringViewAt((uint) index);
		}

		//------------------
		public string GetFieldNameAt(int index)
		{
			return GetFieldNameViewAt(index).GetString();
		}


		// values
		//------------------
		public TVarView GetValueView(TStringParam symbolName, TStringParam fieldName)
		{
			// A field name with a ready handle is matched by its string view, otherwise by its
			// managed string. A field missing from the reply yields a null column.
			var dataCol = fieldName.IsHandleReady ? RpView.Columns.Get(fieldName.StringView) : RpView.Columns.Get(fieldName.String);
			// An unknown field gives TVarView.Null instead of failing.
			if (dataCol.IsNull) return TVarView.Null;

			if (symbolName.IsHandleReady)
			{
				// A handle-backed symbol is used as the map key through a var view built from its
				// flat handle. Otherwise the key is the managed string.
				return dataCol.Map.GetValueVarView(TVarView.FromHandle(symbolName.FlatHandle));
			}
			else
			{
				return dataCol.Map.GetValueVarView(symbolName.String);
			}
		}

		//------------------
		public TVarView GetValueViewAt(int symbolIndex, int fieldIndex)
		{
			// The request's own string views are converted to TStringParam, so positional lookups
			// use the same name objects that the request carries.
			return GetValueView((TStringParam) GetSymbolNameViewAt(symbolIndex), (TStringParam) GetFieldNameViewAt(fieldIndex));
		}

		//------------------
		public object GetObjValue(TStringParam symbolName, TStringParam fieldName)
		{
			// ToValueObject turns the shared-memory value view into a boxed managed value.
			return GetValueView(symbolName, fieldName).ToValueObject();
		}

		//------------------
		public object GetObjValueAt(int symbolIndex, int fieldIndex)
		{
			return GetValueViewAt(symbolIndex, fieldIndex).ToValueObject();
		}


		// datetime
		//------------------
		public static object EnsureLocalTime(object objValue)
		{
			// These helpers are static, so they can also be applied to values obtained elsewhere.
			return CUDateTimeUtil.ToLocalTime(objValue);
		}

		//------------------
		public static object EnsureUniversalTime(object objValue)
		{
			return CUDateTimeUtil.ToUniversalTime(objValue);
		}

		//------------------
		public object GetLocalTimeObjValue(TStringParam symbolName, TStringParam fieldName)
		{
			// The conversion is applied after the lookup, to whatever object GetObjValue returned.
			return EnsureLocalTime(GetObjValue(symbolName, fieldName));
		}

		//------------------
		public object GetLocalTimeObjValueAt(int symbolIndex, int fieldIndex)
		{
			return EnsureLocalTime(GetObjValueAt(symbolIndex, fieldIndex));
		}
	}
}
