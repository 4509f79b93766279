/*
 * Declares read, update, create and delete services for the default, favorite, frequent and recent
 * quote field lists. Read, update and delete each cover several list kinds with one class. A
 * nested byte enum maps each kind to its ESvcType value, and each typed-parameter constructor
 * picks the kind from its parameter type. Create has only the default kind and uses the service
 * type directly.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class ReadQuoteFieldDFFRListService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView>
    {
        /// <summary>
        /// Each member takes its value from ESvcType. The byte base lets constructors cast to byte
        /// and then to TSvcType.
        /// </summary>
        public enum SvcType : byte
        {
            ReadDefault = ESvcType.Quote_ReadDefaultQuoteFieldList,
            ReadFavorite = ESvcType.Quote_ReadFavoriteQuoteFieldList,
            ReadFrequent = ESvcType.Quote_ReadFrequentQuoteFieldList,
            ReadRecent = ESvcType.Quote_ReadRecentQuoteFieldList
        }

        #region Construction

        /// <summary>
        /// Lets a caller choose any read kind by enum without request data.
        /// </summary>
        public ReadQuoteFieldDFFRListService(SvcType svcType)
            : base((TSvcType)(byte)svcType) { }

        /// <summary>
        /// The overload is chosen by the parameter type, so passing default-list parameters always
        /// selects ReadDefault.
        /// </summary>
        public ReadQuoteFieldDFFRListService(XLReadDefaultQuoteFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base((TSvcType)(byte)SvcType.ReadDefault, rqData, onChanged) { }

        public ReadQuoteFieldDFFRListService(XLReadFavoriteQuoteFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base((TSvcType)(byte)SvcType.ReadFavorite, rqData, onChanged) { }

        public ReadQuoteFieldDFFRListService(XLReadFrequentQuoteFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base((TSvcType)(byte)SvcType.ReadFrequent, rqData, onChanged) { }

        public ReadQuoteFieldDFFRListService(XLReadRecentQuoteFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base((TSvcType)(byte)SvcType.ReadRecent, rqData, onChanged) { }

        #endregion
    }

    public class UpdateQuoteFieldDFFRListService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>>
    {
        /// <summary>
        /// Only favorite, frequent and recent can be updated; there is no default entry.
        /// </summary>
        public enum SvcType : byte
        {
            UpdateFavorite = ESvcType.Quote_UpdateFavoriteQuoteFieldList,
            UpdateFrequent = ESvcType.Quote_UpdateFrequentQuoteFieldList,
            UpdateRecent = ESvcType.Quote_UpdateRecentQuoteFieldList
        }

        #region Construction

        /// <summary>
        /// Lets a caller choose any update kind by enum without request data.
        /// </summary>
        public UpdateQuoteFieldDFFRListService(SvcType svcType)
            : base((TSvcType)(byte)svcType) { }

        /// <summary>
        /// Each overload maps its parameter type to one update kind, as in the read service.
        /// </summary>
        public UpdateQuoteFieldDFFRListService(XLUpdateFavoriteQuoteFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base((TSvcType)(byte)SvcType.UpdateFavorite, rqData, onChanged) { }

        public UpdateQuoteFieldDFFRListService(XLUpdateFrequentQuoteFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base((TSvcType)(byte)SvcType.UpdateFrequent, rqData, onChanged) { }

        public UpdateQuoteFieldDFFRListService(XLUpdateRecentQuoteFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base((TSvcType)(byte)SvcType.UpdateRecent, rqData, onChanged) { }

        #endregion
    }

    /// <summary>
    /// Only the default list has a create service, so there is no kind enum and the service type is
    /// fixed.
    /// </summary>
    public class CreateQuoteFieldDFFRListService : NodeSvcT<XLCreateDefaultQuoteFieldListParams, XLCreateFileView, TScalarView<int>>
    {
        #region Construction

        public CreateQuoteFieldDFFRListService()
            : base((TSvcType)ESvcType.Quote_CreateDefaultQuoteFieldList) { }

        public CreateQuoteFieldDFFRListService(XLCreateDefaultQuoteFieldListParams rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged)
            : base((TSvcType)ESvcType.Quote_CreateDefaultQuoteFieldList, rqData, onChanged) { }

        #endregion
    }

    public class DeleteQuoteFieldDFFRListService : NodeSvcT<XLDeleteFile, XLDeleteFileView, TScalarView<int>>
    {
        /// <summary>
        /// Only the default and favorite lists have delete kinds.
        /// </summary>
        public enum SvcType : byte
        {
            DeleteDefault = ESvcType.Quote_DeleteDefaultQuoteFieldList,
            DeleteFavorite = ESvcType.Quote_DeleteFavoriteQuoteFieldList
        }

        #region Construction

        public DeleteQuoteFieldDFFRListService(SvcType svcType)
            : base((TSvcType)(byte)svcType) { }

        /// <summary>
        /// Each overload maps its parameter type to one delete kind.
        /// </summary>
        public DeleteQuoteFieldDFFRListService(XLDeleteDefaultQuoteFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base((TSvcType)(byte)SvcType.DeleteDefault, rqData, onChanged) { }

        public DeleteQuoteFieldDFFRListService(XLDeleteFavoriteQuoteFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base((TSvcType)(byte)SvcType.DeleteFavorite, rqData, onChanged) { }

        #endregion
    }
}
