/*
 * Service that updates favorite, frequent or recent fixed-income field lists as XLUpdateFile
 * requests and replies with an integer scalar view. Its SvcType values match those of
 * UpdateFIIdentifierFFRListService. The data constructors pick the number from SvcNumbers by
 * parameter type.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class UpdateFixedIncomeFieldDFFRListService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>>
    {
        public enum SvcType : byte
        {
            UpdateFavorite = 17,
            UpdateFrequent = 20,
            UpdateRecent = 22
        }

        /// <summary>
        /// Casts the chosen enum value to byte, so UpdateFavorite gives 17.
        /// </summary>
        public UpdateFixedIncomeFieldDFFRListService(SvcType svcType) : base(new TSvcType((byte)svcType))
        {
        }

        public UpdateFixedIncomeFieldDFFRListService(XLUpdateFavoriteFIFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.UpdateFavorite), (XLUpdateFile)rqData, onChanged)
        {
        }

        public UpdateFixedIncomeFieldDFFRListService(XLUpdateFrequentFIFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.UpdateFrequent), (XLUpdateFile)rqData, onChanged)
        {
        }

        /// <summary>
        /// Recent list parameters go to SvcNumbers.UpdateRecent, cast to XLUpdateFile.
        /// </summary>
        public UpdateFixedIncomeFieldDFFRListService(XLUpdateRecentFIFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.UpdateRecent), (XLUpdateFile)rqData, onChanged)
        {
        }
    }
}
