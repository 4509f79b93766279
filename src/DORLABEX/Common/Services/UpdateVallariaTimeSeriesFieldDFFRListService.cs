/*
 * Updates the favorite, frequent or recent time-series field list and returns an integer scalar
 * through the update-file view. No default update overload exists.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class UpdateVallariaTimeSeriesFieldDFFRListService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>> {
        /// <summary>
        /// The values are shared with the quote update enum, 17, 20 and 22. They are cast to ushort
        /// before TSvcType wraps them.
        /// </summary>
        public enum SvcType : byte {
            UpdateFavorite = 17,
            UpdateFrequent = 20,
            UpdateRecent = 22
        }

        /// <summary>
        /// Takes an explicit code and supplies neither request data nor a change callback.
        /// </summary>
        public UpdateVallariaTimeSeriesFieldDFFRListService(SvcType svcType)
            : base(new TSvcType((ushort)svcType))
        {}
        /// <summary>
        /// Each typed overload fixes its code: favorite sends 17, frequent sends 20, and recent
        /// sends 22.
        /// </summary>
        public UpdateVallariaTimeSeriesFieldDFFRListService(XLUpdateFavoriteVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.UpdateFavorite), rqData, onChanged)
        {}
        public UpdateVallariaTimeSeriesFieldDFFRListService(XLUpdateFrequentVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.UpdateFrequent), rqData, onChanged)
        {}
        public UpdateVallariaTimeSeriesFieldDFFRListService(XLUpdateRecentVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.UpdateRecent), rqData, onChanged)
        {}
    }
}
