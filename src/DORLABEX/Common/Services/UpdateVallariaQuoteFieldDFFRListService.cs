/*
 * Updates the favorite, frequent or recent quote field list through the update-file view and
 * returns an integer scalar. There is no default variant here, unlike the read and delete
 * services.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class UpdateVallariaQuoteFieldDFFRListService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>> {
        /// <summary>
        /// The codes are identical to the time-series update enum. They are widened from byte to
        /// ushort when used.
        /// </summary>
        public enum SvcType : byte {
            UpdateFavorite = 17,
            UpdateFrequent = 20,
            UpdateRecent = 22
        }

        /// <summary>
        /// Builds the service for a caller-chosen code with no request data.
        /// </summary>
        public UpdateVallariaQuoteFieldDFFRListService(SvcType svcType)
            : base(new TSvcType((ushort)svcType))
        {}
        /// <summary>
        /// Favorite parameters always send code 17, frequent parameters always send 20, and recent
        /// parameters always send 22, as set by the overloads that follow.
        /// </summary>
        public UpdateVallariaQuoteFieldDFFRListService(XLUpdateFavoriteVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.UpdateFavorite), rqData, onChanged)
        {}
        public UpdateVallariaQuoteFieldDFFRListService(XLUpdateFrequentVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.UpdateFrequent), rqData, onChanged)
        {}
        public UpdateVallariaQuoteFieldDFFRListService(XLUpdateRecentVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.UpdateRecent), rqData, onChanged)
        {}
    }
}
