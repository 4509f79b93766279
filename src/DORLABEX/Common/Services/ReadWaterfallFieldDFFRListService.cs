/*
 * Reads a default, favorite, frequent or recent waterfall field list. Each typed parameter block
 * selects its own code, and all forms reply with a variable record view.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class ReadWaterfallFieldDFFRListService : NodeSvcT<XLReadFile,
														XLReadFileView, TVarRecordView> {

   		/// <summary>
   		/// ReadFavorite, ReadFrequent and ReadRecent reuse the codes of ReadSymbolFFRListService;
   		/// only ReadDefault, 0x17, has no counterpart there.
   		/// </summary>
   		public enum SvcType : byte {
   			ReadDefault		= 0x17,
   			ReadFavorite	= 0x10,
   			ReadFrequent	= 0x13,
   			ReadRecent		= 0x15,
   		};

		public ReadWaterfallFieldDFFRListService(SvcType svcType) : base((ushort) svcType) {}

		/// <summary>
		/// Default-list overload; it and the enum's ReadDefault both give 0x17.
		/// </summary>
		public ReadWaterfallFieldDFFRListService(XLReadDefaultWaterfallFieldListParams rqData, Action<INodeSvcT<
														XLReadFileView, TVarRecordView>>	onChanged) :
																												base(0x17, rqData, onChanged) {}
		public ReadWaterfallFieldDFFRListService(XLReadFavoriteWaterfallFieldListParams rqData, Action<INodeSvcT<
														XLReadFileView, TVarRecordView>>	onChanged) :
																												base(0x10, rqData, onChanged) {}
		public ReadWaterfallFieldDFFRListService(XLReadFrequentWaterfallFieldListParams rqData, Action<INodeSvcT<
														XLReadFileView, TVarRecordView>>	onChanged) :
																												base(0x13, rqData, onChanged) {}
		public ReadWaterfallFieldDFFRListService(XLReadRecentWaterfallFieldListParams rqData, Action<INodeSvcT<
														XLReadFileView, TVarRecordView>>	onChanged) :
																												base(0x15, rqData, onChanged) {}
	}

}
