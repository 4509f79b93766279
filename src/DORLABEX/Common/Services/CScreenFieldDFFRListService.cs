/*
 * Groups the read, update, create and delete services for the default, favorite, frequent and
 * recent screen-field lists. Read, update and delete each sit on a shared file request type with
 * list-specific parameter classes, while create takes XLCreateDefaultCScreenFieldListParams
 * directly and covers only the default list. A service can be built from a SvcType value, which
 * picks the list by its service type code, or from a typed parameter object, where the chosen
 * constructor overload alone fixes the code. Reads answer with a variant record; the other
 * services use an Int32 scalar view.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class ReadCScreenFieldDFFRListService : NodeSvcT<XLReadFile,
			 XLReadFileView,
			 TVarRecordView> // Response Type is "TVarRecord"
	{
		/// <summary>
		/// Each member's value is the BsType code of one list, so casting a member to Byte yields
		/// the service type code. Because the enum is backed by a byte, every such BsType constant
		/// must fit in 0..255 or the enum would not compile.
		/// </summary>
		public enum SvcType : byte
		{
			ReadDefault   = BsType.XLReadDefaultCScreenFieldList,
			ReadFavorite  = BsType.XLReadFavoriteCScreenFieldList,
			ReadFrequent  = BsType.XLReadFrequentCScreenFieldList,
			ReadRecent    = BsType.XLReadRecentCScreenFieldList
		}

		/// <summary>
		/// Builds a service with no request data. The enum argument is cast back to its byte code,
		/// so only the four listed codes can be chosen without an explicit cast.
		/// </summary>
		public ReadCScreenFieldDFFRListService(SvcType svcType) : base(new TSvcType((Byte)svcType))
		{ }

		/// <summary>
		/// The compiler picks the overload from the declared type of rqData, so a favorite
		/// parameter object always reaches the favorite code below and the caller never passes the
		/// code itself.
		/// </summary>
		public ReadCScreenFieldDFFRListService(XLReadDefaultCScreenFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
		: base(new TSvcType(BsType.XLReadDefaultCScreenFieldList), rqData, onChanged, null)
		{ }

		public ReadCScreenFieldDFFRListService(XLReadFavoriteCScreenFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
		: base(new TSvcType(BsType.XLReadFavoriteCScreenFieldList), rqData, onChanged, null)
		{ }

		public ReadCScreenFieldDFFRListService(XLReadFrequentCScreenFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
		: base(new TSvcType(BsType.XLReadFrequentCScreenFieldList), rqData, onChanged, null)
		{ }

		public ReadCScreenFieldDFFRListService(XLReadRecentCScreenFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
		: base(new TSvcType(BsType.XLReadRecentCScreenFieldList), rqData, onChanged, null)
		{ }
	}

	public class UpdateCScreenFieldDFFRListService : NodeSvcT<XLUpdateFile,
			 XLUpdateFileView,
			 TScalarView<Int32>> // Response Type is "null"
	{
		/// <summary>
		/// Lists only the favorite, frequent and recent codes; with no default member, the enum
		/// constructor cannot target an update of the default list.
		/// </summary>
		public enum SvcType : byte
		{
			UpdateFavorite = BsType.XLUpdateFavoriteCScreenFieldList,
			UpdateFrequent = BsType.XLUpdateFrequentCScreenFieldList,
			UpdateRecent   = BsType.XLUpdateRecentCScreenFieldList
		}

		public UpdateCScreenFieldDFFRListService(SvcType svcType) : base(new TSvcType((Byte)svcType))
		{ }

		public UpdateCScreenFieldDFFRListService(XLUpdateFavoriteCScreenFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLUpdateFavoriteCScreenFieldList), rqData, onChanged, null)
		{ }

		public UpdateCScreenFieldDFFRListService(XLUpdateFrequentCScreenFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLUpdateFrequentCScreenFieldList), rqData, onChanged, null)
		{ }

		public UpdateCScreenFieldDFFRListService(XLUpdateRecentCScreenFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLUpdateRecentCScreenFieldList), rqData, onChanged, null)
		{ }
	}

	/// <summary>
	/// Has no enum or type selector: both constructors use the default-list create code, and the
	/// request type is the specific parameter class rather than a shared file request.
	/// </summary>
	public class CreateCScreenFieldDFFRListService : NodeSvcT<XLCreateDefaultCScreenFieldListParams,
			 XLCreateFileView,
			 TScalarView<Int32>> // Response Type is "null"
	{
		public CreateCScreenFieldDFFRListService() : base(new TSvcType(BsType.XLCreateDefaultCScreenFieldList))
		{ }

		public CreateCScreenFieldDFFRListService(XLCreateDefaultCScreenFieldListParams rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLCreateDefaultCScreenFieldList), rqData, onChanged, null)
		{ }
	}

	public class DeleteCScreenFieldDFFRListService : NodeSvcT<XLDeleteFile,
			 XLDeleteFileView,
			 TScalarView<Int32>> // Response Type is "null"
	{
		/// <summary>
		/// Only the default and favorite lists have delete codes here, matching the two typed
		/// constructors below.
		/// </summary>
		public enum SvcType : byte
		{
			DeleteDefault  = BsType.XLDeleteDefaultCScreenFieldList,
			DeleteFavorite = BsType.XLDeleteFavoriteCScreenFieldList
		}

		public DeleteCScreenFieldDFFRListService(SvcType svcType) : base(new TSvcType((Byte)svcType))
		{ }

		public DeleteCScreenFieldDFFRListService(XLDeleteDefaultCScreenFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLDeleteDefaultCScreenFieldList), rqData, onChanged, null)
		{ }

		public DeleteCScreenFieldDFFRListService(XLDeleteFavoriteCScreenFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLDeleteFavoriteCScreenFieldList), rqData, onChanged, null)
		{ }
	}
}
