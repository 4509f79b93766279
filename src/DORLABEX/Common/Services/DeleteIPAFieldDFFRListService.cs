/*
 * Declares one node service class for two delete requests, one on the default list and one on the
 * favorite list. It picks the ServiceType either from an enum value or from the type of request
 * data passed in.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class DeleteIPAFieldDFFRListService : NodeSvcT<XLDeleteFile, XLDeleteFileView, TScalarView<int>>
    {
        /// <summary>
        /// Each member holds the byte value of a ServiceType, so casting it back to byte in the
        /// constructor gives that same service type.
        /// </summary>
        public enum SvcType : byte
        { 
            DeleteDefault = (byte)ServiceType.DeleteDefaultIPAFieldList,
            DeleteFavorite = (byte)ServiceType.DeleteFavoriteeIPAFieldList,
        }
        #region constructors
        public DeleteIPAFieldDFFRListService(SvcType svcType) : base(new TSvcType((byte)svcType))
        { }

        /// <summary>
        /// The type of the request data decides the service type, so this overload always sends a
        /// default-list delete.
        /// </summary>
        public DeleteIPAFieldDFFRListService(XLDeleteDefaultIPAFieldListParams rqData, System.Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(ServiceType.DeleteDefaultIPAFieldList), rqData, onChanged)
        { }

        public DeleteIPAFieldDFFRListService(XLDeleteFavoriteIPAFieldListParams rqData, System.Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(ServiceType.DeleteFavoriteeIPAFieldList), rqData, onChanged)
        { }
        #endregion
    }
}
