/*
 * Updates a favorite, frequent or recent waterfall field list, choosing the code by SvcType or by
 * parameter type. Replies are integer scalar views.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class UpdateWaterfallFieldDFFRListService : NodeSvcT<XLUpdateFile,
																XLUpdateFileView, TScalarView<int>> {

   		/// <summary>
   		/// These values repeat UpdateSymbolFFRListService exactly. There is no default entry here,
   		/// unlike the read and delete waterfall services, which carry 0x17 and 0x19.
   		/// </summary>
   		public enum SvcType : byte {
   			UpdateFavorite	= 0x11,
   			UpdateFrequent	= 0x14,
   			UpdateRecent	= 0x16,
   		};

		public UpdateWaterfallFieldDFFRListService(SvcType svcType) : base((ushort) svcType) {}

		/// <summary>
		/// Favorite overload; 0x11 matches SvcType.UpdateFavorite.
		/// </summary>
		public UpdateWaterfallFieldDFFRListService(XLUpdateFavoriteWaterfallFieldListParams rqData,
											Action<INodeSvcT<
													XLUpdateFileView,
													TScalarView<int>>>	onChanged) :
																							base(0x11, rqData, onChanged) {}
		public UpdateWaterfallFieldDFFRListService(XLUpdateFrequentWaterfallFieldListParams rqData,
											Action<INodeSvcT<
													XLUpdateFileView,
													TScalarView<int>>>	onChanged) :
																							base(0x14, rqData, onChanged) {}
		public UpdateWaterfallFieldDFFRListService(XLUpdateRecentWaterfallFieldListParams rqData,
											Action<INodeSvcT<
													XLUpdateFileView,
													TScalarView<int>>>	onChanged) :
																							base(0x16, rqData, onChanged) {}
	}

}
