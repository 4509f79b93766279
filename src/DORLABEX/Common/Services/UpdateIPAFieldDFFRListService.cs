/*
 * Declares one node service class for three updates of a field list: favorite, frequent and
 * recent. It picks the ServiceType either from an enum value or from the type of request data
 * passed in.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class UpdateIPAFieldDFFRListService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>>
    {
        /// <summary>
        /// Unlike the read and delete services, this enum has no default-list member, so no default
        /// update can be chosen through it.
        /// </summary>
        public enum SvcType : byte
        { 
            UpdateFavorite = (byte)ServiceType.UpdateFavoriteIPAFieldList,
            UpdateFrequent = (byte)ServiceType.UpdateFrequentIPAFieldList,
            UpdateRecent = (byte)ServiceType.UpdateRecentIPAFieldList,
        }
        #region constructors
        /// <summary>
        /// The cast back to byte gives the ServiceType that the chosen member holds; no request
        /// data or callback is given to the base.
        /// </summary>
        public UpdateIPAFieldDFFRListService(SvcType svcType) : base(new TSvcType((byte)svcType))
        { }

        public UpdateIPAFieldDFFRListService(XLUpdateFavoriteIPAFieldListParams rqData, System.Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(ServiceType.UpdateFavoriteIPAFieldList), rqData, onChanged)
        { }

        public UpdateIPAFieldDFFRListService(XLUpdateFrequentIPAFieldListParams rqData, System.Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(ServiceType.UpdateFrequentIPAFieldList), rqData, onChanged)
        { }

        public UpdateIPAFieldDFFRListService(XLUpdateRecentIPAFieldListParams rqData, System.Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(ServiceType.UpdateRecentIPAFieldList), rqData, onChanged)
        { }
        #endregion
    }
}
