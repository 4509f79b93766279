/*
 * Binds favorite-symbol delete parameters to code 0x12. The callback sees an XLDeleteFileView
 * request view and an integer scalar reply.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class DeleteSymbolFFRListService : NodeSvcT<XLDeleteFavoriteSymbolListParams,
														XLDeleteFileView, TScalarView<int>> {

		public DeleteSymbolFFRListService() : base((ushort) 0x0012) {}
		/// <summary>
		/// 0x12 here equals the ushort 0x0012 above, so both forms target one code.
		/// </summary>
		public DeleteSymbolFFRListService(XLDeleteFavoriteSymbolListParams rqData,
											Action<INodeSvcT<
																XLDeleteFileView,
																TScalarView<int>>>	onChanged) : 
																									base(0x12, rqData, onChanged) {}
	}

}
