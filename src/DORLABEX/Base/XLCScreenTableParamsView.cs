/*
 * Defines the parameter record for a screen table and a view struct that reads it through a
 * FlatHandle. The record adds a title, workbook, worksheet, cell address and four string lists to
 * a shared XLBaseParams part. The view also decides whether two parameter sets describe the same
 * table. It does so by comparing the four lists item by item and the snapshot flag from the base
 * part.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLCScreenTableParamsView : IXLBaseParamsView
    {
		FlatHandle myHandle;
		static readonly XLCScreenTableParams ourRecord = new XLCScreenTableParams();

		public XLCScreenTableParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		/// <summary>
		/// Only the four lists and Base.IsSnapshot are compared. Two views with different titles,
		/// workbooks, sheets or cell addresses still count as equal when those parts match. Each
		/// &amp;= keeps the result false once any part differs.
		/// </summary>
		public bool Equals(XLCScreenTableParamsView view)
        {
			bool bResult = Equals(view.UnderlyingFilterList, UnderlyingFilterList);
			bResult &= Equals(view.StrategyFilterList, StrategyFilterList);
			bResult &= Equals(view.FieldList, FieldList);
			bResult &= Equals(view.SortOrderList, SortOrderList);
			bResult &= (view.Base.IsSnapshot.Value == Base.IsSnapshot.Value);
			return bResult;
        }

		/// <summary>
		/// Lists match only when they have the same count and equal strings at each index, so order
		/// matters: ["A","B"] and ["B","A"] differ, while two empty lists match. The two-argument
		/// Equals calls above pick this overload over object.Equals because its parameter types are
		/// more specific.
		/// </summary>
		static bool Equals(TStringArrayView fst, TStringArrayView snd)
        {
			uint lnCount = fst.Count;
			if (lnCount != snd.Count)
			{
				return false;
			}
			for (uint lnIndex = 0; lnIndex < lnCount; ++lnIndex)
			{
				string lstrFst = fst.GetStringAt(lnIndex);
				string lstrSnd = snd.GetStringAt(lnIndex);
				// String inequality here is ordinal and case-sensitive, so "abc" and "ABC" count
				// as different.
				if (lstrFst !=  lstrSnd)
				{
					return false;
				}
			}
			return true;
        }

		public XLBaseParamsView Base => ourRecord.Base.GetRecordItemView(myHandle);

		public TStringView Title => ourRecord.Title.GetRecordItemView(myHandle);

		public TStringView WorkbookName => ourRecord.WorkbookName.GetRecordItemView(myHandle);

		public TStringView Worksheet => ourRecord.Worksheet.GetRecordItemView(myHandle);

		public TStringView CellAddress => ourRecord.CellAddress.GetRecordItemView(myHandle);

		public TStringArrayView UnderlyingFilterList => ourRecord.UnderlyingFilterList.GetRecordItemView(myHandle);

		public TStringArrayView StrategyFilterList => ourRecord.StrategyFilterList.GetRecordItemView(myHandle);

		public TStringArrayView FieldList => ourRecord.FieldList.GetRecordItemView(myHandle);

		public TStringArrayView SortOrderList => ourRecord.SortOrderList.GetRecordItemView(myHandle);
    }

    public class XLCScreenTableParams : TFlatRecordT<XLCScreenTableParamsView>, IXLBaseParams
    {
		XLBaseParams myBase;
		public XLBaseParams Base => myBase;

		public TString Title;
		public TString WorkbookName;
		public TString Worksheet;
		public TString CellAddress;
		public TStringArray UnderlyingFilterList;
		public TStringArray StrategyFilterList;
		public TStringArray FieldList;
		public TStringArray SortOrderList;

        /// <summary>
        /// Defaults are written after AutoInit: the title, a precision of 3 in the base part, and
        /// one sort entry. A new record's SortOrderList therefore already has Count 1.
        /// </summary>
        public XLCScreenTableParams() : base(127)
        {
			AutoInit();
			Title.Value = "Quote Board";
        	Base.Precision.Value = 3;
            SortOrderList.Append("-Updated");
        }

		public override
		XLCScreenTableParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLCScreenTableParamsView(flatHandle);
		}

		public override
		XLCScreenTableParamsView GetView()
		{
			return new XLCScreenTableParamsView(base.GetHandle(false));
		}
    }
}
