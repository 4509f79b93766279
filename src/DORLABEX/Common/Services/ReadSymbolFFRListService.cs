/*
 * Reads a favorite, frequent or recent symbol list. The code comes from SvcType or from the
 * overload chosen by parameter type, and the reply is a variable record view.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
	public sealed class ReadSymbolFFRListService : NodeSvcT<XLReadFile,
														XLReadFileView, TVarRecordView> {

   		/// <summary>
   		/// These codes match those passed by the typed constructors: 0x10 favorite, 0x13 frequent,
   		/// 0x15 recent. ReadRecentService also uses 0x15.
   		/// </summary>
   		public enum SvcType : byte {
   			ReadFavorite	= 0x10,
   			ReadFrequent	= 0x13,
   			ReadRecent		= 0x15,
   		};

		public ReadSymbolFFRListService(SvcType svcType) : base((ushort) svcType) {}

		public ReadSymbolFFRListService(XLReadFavoriteSymbolListParams rqData, Action<INodeSvcT<
														XLReadFileView, TVarRecordView>>	onChanged) :
																												base(0x10, rqData, onChanged) {}
		public ReadSymbolFFRListService(XLReadFrequentSymbolListParams rqData, Action<INodeSvcT<
														XLReadFileView, TVarRecordView>>	onChanged) :
																												base(0x13, rqData, onChanged) {}
		public ReadSymbolFFRListService( XLReadRecentSymbolListParams rqData, Action<INodeSvcT<
															XLReadFileView, TVarRecordView>>	onChanged) :
																													base(0x15, rqData, onChanged) {}
	}

}
