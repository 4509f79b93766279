/*
 * Targets one of two delete codes, picked either by SvcType or by which parameter type is passed.
 * Every form replies with an integer scalar view.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class DeleteWaterfallFieldDFFRListService : NodeSvcT<XLDeleteFile,
																XLDeleteFileView, TScalarView<int>> {

   		/// <summary>
   		/// Values go to the base as ushort, so 0x19 passes through unchanged as 25. DeleteFavorite
   		/// shares 0x12 with DeleteSymbolFFRListService.
   		/// </summary>
   		public enum SvcType : byte {
   			DeleteDefault	= 0x19,
   			DeleteFavorite	= 0x12,
   		};

		public DeleteWaterfallFieldDFFRListService(SvcType svcType) : base((ushort) svcType) {}

		/// <summary>
		/// Default-list overload; it and SvcType.DeleteDefault both give 0x19.
		/// </summary>
		public DeleteWaterfallFieldDFFRListService(XLDeleteDefaultWaterfallFieldListParams rqData,
											Action<INodeSvcT<
													XLDeleteFileView,
													TScalarView<int>>>	onChanged) :
																							base(0x19, rqData, onChanged) {}
		public DeleteWaterfallFieldDFFRListService(XLDeleteFavoriteWaterfallFieldListParams rqData,
											Action<INodeSvcT<
													XLDeleteFileView,
													TScalarView<int>>>	onChanged) :
																							base(0x12, rqData, onChanged) {}
	}

}
