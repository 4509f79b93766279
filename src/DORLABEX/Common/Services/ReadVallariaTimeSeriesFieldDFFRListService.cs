/*
 * Reads the default, favorite, frequent or recent time-series field list, returning a
 * variable-record view. Choosing a constructor overload by request parameter type also sets the
 * service code, so parameters and code always agree.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class ReadVallariaTimeSeriesFieldDFFRListService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView> {
        /// <summary>
        /// These are the same four numbers as the quote read enum. Each value is converted from
        /// byte to ushort before it is wrapped.
        /// </summary>
        public enum SvcType : byte {
            ReadDefault = 23,
            ReadFavorite = 16,
            ReadFrequent = 19,
            ReadRecent = 21
        }

        /// <summary>
        /// Accepts an explicit code and leaves out the request data and the onChanged callback.
        /// </summary>
        public ReadVallariaTimeSeriesFieldDFFRListService(SvcType svcType)
            : base(new TSvcType((ushort)svcType))
        {}
        /// <summary>
        /// Maps default parameters to ReadDefault, code 23.
        /// </summary>
        public ReadVallariaTimeSeriesFieldDFFRListService(XLReadDefaultVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)SvcType.ReadDefault), rqData, onChanged)
        {}
        /// <summary>
        /// Maps favorite parameters to ReadFavorite, code 16.
        /// </summary>
        public ReadVallariaTimeSeriesFieldDFFRListService(XLReadFavoriteVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)SvcType.ReadFavorite), rqData, onChanged)
        {}
        /// <summary>
        /// Maps frequent parameters to ReadFrequent, code 19.
        /// </summary>
        public ReadVallariaTimeSeriesFieldDFFRListService(XLReadFrequentVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)SvcType.ReadFrequent), rqData, onChanged)
        {}
        /// <summary>
        /// Maps recent parameters to ReadRecent, code 21.
        /// </summary>
        public ReadVallariaTimeSeriesFieldDFFRListService(XLReadRecentVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)SvcType.ReadRecent), rqData, onChanged)
        {}
    }
}
