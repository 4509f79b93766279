/*
 * Turns a time-series request's symbol list and per-symbol field lists into a master-detail
 * layout, with symbols as masters and fields as details, each detail spread over a number of
 * header columns (legs) given by nSeasons. The constructor decodes both lists into views, builds
 * the shared CoreMasterDetail, and copies masters, details and first-leg header labels into lists.
 * Instance accessors convert between header positions and symbol or field indexes by delegating to
 * that object. GetSeriesCount works from the request alone, without building it.
 */
using CU.Core;
using DORLABEX.Base;
using System.Collections.Generic;

namespace XL.Services
{
    internal class TimeSeriesSymbolsAndFields : ICoreMasterDetailView<string, string>
    {
        public readonly List<string> SymbolList;
        public readonly List<string> FieldList;
        public readonly List<string> SymbolHeaderList;
        public readonly List<string> FieldHeaderList;
        private CoreMasterDetail<string, string> myMasterDetail;
        public TimeSeriesSymbolsAndFields(XLTimeSeriesParamsView rqView, int nSeasons = 1)
        {
            // Symbols must be decoded in the same order as their field lists, so that position ii
            // in one matches position ii in the other.
            var symbolView = decodeSymbolList(rqView.SymbolList);
            var symbolFieldsView = decodeSymbolFieldsList(rqView.SymbolFieldsList);
            myMasterDetail = new CoreMasterDetail<string, string>(nSeasons, symbolView, symbolFieldsView);
            // GetSymbolName and GetFieldName read these lists instead of querying myMasterDetail
            // again.
            SymbolList = myMasterDetail.Masters.ToList();
            FieldList = myMasterDetail.Details.ToList();
            SymbolHeaderList = myMasterDetail.GetMasterLegs_FirstOnly(string.Empty).ToList();
            FieldHeaderList = myMasterDetail.GetDetailLegs_FirstOnly(string.Empty).ToList();
        }
        #region Overloaded Members

        public int SymbolCount => myMasterDetail.MasterCount();
        public int FieldCount => myMasterDetail.DetailCount();
        public int NSeasons => myMasterDetail.LegsPerDetail;
        public int HeaderSize => myMasterDetail.LegCount();
        #endregion
        #region External Access
        public int GetSymbolIndex(int headerIndex)
        {
            return myMasterDetail.GetMasterIndex(headerIndex);
        }
        public string GetSymbolName(int symbolIndex)
        {
            return SymbolList[symbolIndex];
        }
        public int GetSymbolHeaderPosition(int symbolIndex)
        {
            return myMasterDetail.GetMasterBeginLegIndex(symbolIndex);
        }
        public int GetSymbolHeaderEndPosition(int symbolIndex)
        {
            return myMasterDetail.GetMasterEndLegIndex(symbolIndex);
        }
        public int GetSymbolHeaderLength(int symbolIndex)
        {
            return myMasterDetail.GetMasterLegCount(symbolIndex);
        }
        public int GetFieldIndex(int headerIndex)
        {
            return myMasterDetail.GetDetailIndex(headerIndex);
        }
        public string GetFieldName(int fieldIndex)
        {
            return FieldList[fieldIndex];
        }
        public int GetFieldHeaderPosition(int fieldIndex)
        {
            return myMasterDetail.GetDetailBeginLegIndex(fieldIndex);
        }
        public int GetFieldHeaderEndPosition(int fieldIndex)
        {
            return myMasterDetail.GetDetailEndLegIndex(fieldIndex);
        }
        public int GetFieldHeaderLength(int fieldIndex)
        {
            // The fieldIndex argument is ignored because every field spans the same LegsPerDetail
            // header columns, which is the nSeasons value given to the constructor.
            return myMasterDetail.LegsPerDetail;
        }
        #endregion
        #region Static Access
        /// <summary>
        /// Adds up the field counts of the first SymbolList.Count entries of SymbolFieldsList; for
        /// example, symbols with 2 and 3 fields give 5. The total is kept in a uint, cast to int at
        /// the end, and not multiplied by the number of seasons.
        /// </summary>
        public static int GetSeriesCount(XLTimeSeriesParamsView rqView)
        {
            uint nSeries = 0;
            for (uint ii = 0; ii < rqView.SymbolList.Count; ii++)
            {
                var symbolView = rqView.SymbolFieldsList.GetViewAt(ii);
                nSeries += symbolView.Count;
            }
            return (int)nSeries;
        }
        #endregion

        /// <summary>
        /// These explicit interface members expose myMasterDetail's views directly, so callers that
        /// use the interface see the same layout as the accessors above.
        /// </summary>
        ICoreArrayViewT<string> ICoreMasterDetailView<string>.Masters => myMasterDetail.Masters;

        ICoreArrayViewT<string> ICoreMasterDetailView<string, string>.Details => myMasterDetail.Details;

        ICoreArrayView ICoreMasterDetailView.ObjMasters => myMasterDetail.ObjMasters;

        ICoreArrayView ICoreMasterDetailView.ObjDetails => myMasterDetail.ObjDetails;

        ICoreArrayViewT<int> ICoreMasterDetailView.MasterEnds => myMasterDetail.MasterEnds;

        int ICoreMasterDetailView.LegsPerDetail => myMasterDetail.LegsPerDetail;
        #region Decoding
        private static ICoreArrayViewT<string> decodeSymbolList(CU.ShMem.TStringArrayView srcSymbollist)
        {
            // Decoding here is only a cast to the core view interface.
            var symbolView =
                (ICoreArrayViewT<string>)srcSymbollist;
            return symbolView;
        }
        private static ICoreArrayViewT<ICoreArrayViewT<string>> decodeSymbolFieldsList(CU.ShMem.TFlatListView<CU.ShMem.TStringArray, CU.ShMem.TStringArrayView> srcFieldList)
        {
            var result = new CoreArray<ICoreArrayViewT<string>>();
            // Each symbol's field view is appended in order, so result index ii stays aligned with
            // symbol ii in the symbol list.
            for (uint ii = 0; ii < srcFieldList.Count; ii++)
            {
                var fieldView =
            (ICoreArrayViewT<string>)srcFieldList.GetViewAt(ii);
                result.Append(fieldView);
            }
            return result;
        }
        #endregion

    }
}
