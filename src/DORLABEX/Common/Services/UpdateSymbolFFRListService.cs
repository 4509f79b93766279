/*
 * Updates a favorite, frequent or recent symbol list. The code comes from SvcType or from the
 * overload matched to the parameter type, and every form replies with an integer scalar view.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class UpdateSymbolFFRListService : NodeSvcT<XLUpdateFile,
																XLUpdateFileView, TScalarView<int>> {

   		/// <summary>
   		/// Each value is the matching read code plus one: 0x10 becomes 0x11, 0x13 becomes 0x14, and
   		/// 0x15 becomes 0x16.
   		/// </summary>
   		public enum SvcType : byte {
   			UpdateFavorite	= 0x11,
   			UpdateFrequent	= 0x14,
   			UpdateRecent	= 0x16,
   		};

		public UpdateSymbolFFRListService(SvcType svcType) : base((ushort) svcType) {}

		public UpdateSymbolFFRListService(XLUpdateFavoriteSymbolListParams rqData,
											Action<INodeSvcT<
													XLUpdateFileView,
													TScalarView<int>>>	onChanged) :
																							base(0x11, rqData, onChanged) {}
		public UpdateSymbolFFRListService(XLUpdateFrequentSymbolListParams rqData,
											Action<INodeSvcT<
													XLUpdateFileView,
													TScalarView<int>>>	onChanged) :
																							base(0x14, rqData, onChanged) {}
		public UpdateSymbolFFRListService(XLUpdateRecentSymbolListParams rqData,
											Action<INodeSvcT<
													XLUpdateFileView,
													TScalarView<int>>>	onChanged) :
																							base(0x16, rqData, onChanged) {}
	}

}
