/*
 * Declares one node service class for four reads of a field list: default, favorite, frequent and
 * recent. It picks the ServiceType either from an enum value or from the type of request data
 * passed in.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
        public class ReadIPAFieldDFFRListService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView>
    {
        /// <summary>
        /// Each member holds the byte value of a ServiceType, so the enum constructor's cast back
        /// to byte gives that service type.
        /// </summary>
        public enum SvcType : byte
        { 
            ReadDefault = (byte)ServiceType.ReadDefaultIPAFieldList,
            ReadFavorite = (byte)ServiceType.ReadFavoriteIPAFieldList,
            ReadFrequent = (byte)ServiceType.ReadFrequentIPAFieldList,
            ReadRecent = (byte)ServiceType.ReadRecentIPAFieldList,
        }
        #region constructors
        /// <summary>
        /// Sets only the service type; no request data or callback is given to the base.
        /// </summary>
        public ReadIPAFieldDFFRListService(SvcType svcType) : base(new TSvcType((byte)svcType))
        { }

        /// <summary>
        /// Each typed overload below fixes its own service type, so the request data type alone
        /// decides which list is read.
        /// </summary>
        public ReadIPAFieldDFFRListService(XLReadDefaultIPAFieldListParams rqData, System.Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType(ServiceType.ReadDefaultIPAFieldList), rqData, onChanged)
        { }

        public ReadIPAFieldDFFRListService(XLReadFavoriteIPAFieldListParams rqData, System.Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType(ServiceType.ReadFavoriteIPAFieldList), rqData, onChanged)
        { }

        public ReadIPAFieldDFFRListService(XLReadFrequentIPAFieldListParams rqData, System.Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType(ServiceType.ReadFrequentIPAFieldList), rqData, onChanged)
        { }

        public ReadIPAFieldDFFRListService(XLReadRecentIPAFieldListParams rqData, System.Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType(ServiceType.ReadRecentIPAFieldList), rqData, onChanged)
        { }
        #endregion
    }
}
