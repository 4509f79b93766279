/*
 * Reads one of four quote field lists (default, favorite, frequent or recent) as a variable-record
 * view. Each request parameter type has its own constructor, and that constructor fixes the
 * service code, so a caller cannot pair the wrong parameters with a code.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class ReadVallariaQuoteFieldDFFRListService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView> {
        /// <summary>
        /// The values match the time-series read enum exactly. They are byte-sized but widened to
        /// ushort for TSvcType.
        /// </summary>
        public enum SvcType : byte {
            ReadDefault = 23,
            ReadFavorite = 16,
            ReadFrequent = 19,
            ReadRecent = 21
        }

        /// <summary>
        /// Creates the service from a chosen code alone, with no request data or change callback.
        /// </summary>
        public ReadVallariaQuoteFieldDFFRListService(SvcType svcType)
            : base(new TSvcType((ushort)svcType))
        {}
        /// <summary>
        /// Default parameters always go out as code 23.
        /// </summary>
        public ReadVallariaQuoteFieldDFFRListService(XLReadDefaultVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)SvcType.ReadDefault), rqData, onChanged)
        {}
        /// <summary>
        /// Favorite parameters are sent with code 16.
        /// </summary>
        public ReadVallariaQuoteFieldDFFRListService(XLReadFavoriteVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)SvcType.ReadFavorite), rqData, onChanged)
        {}
        /// <summary>
        /// Frequent parameters use code 19.
        /// </summary>
        public ReadVallariaQuoteFieldDFFRListService(XLReadFrequentVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)SvcType.ReadFrequent), rqData, onChanged)
        {}
        /// <summary>
        /// Recent parameters use code 21.
        /// </summary>
        public ReadVallariaQuoteFieldDFFRListService(XLReadRecentVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)SvcType.ReadRecent), rqData, onChanged)
        {}
    }
}
