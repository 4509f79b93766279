/*
 * Reads the recent list under code 0x15 and adds an extension that returns the names in the record
 * reply, ordered by rank.
 */
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using System;
using System.Collections.Generic;

namespace DORLABEX.Common.Services {
	public sealed class ReadRecentService : NodeSvcT<XLReadRecent, XLReadFileView, TVarRecordView> {

		public ReadRecentService() : base((ushort) 0x0015) {}

		public ReadRecentService(XLReadRecent rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(0x15, rqData, onChanged) {}
	}

	public static class ReadRecentServiceExtensions {

		public static IEnumerable<string> GetRecentNames(this TVarRecordView varRecordView) {

			// Names and Values are parallel columns, and the query is deferred, so they are read
			// only when it is enumerated. Ranks a=5, b=9, c=5 yield b, a, c, with ties keeping
			// index order.
			var names = varRecordView.Names; 
			var values = varRecordView.Values;
			// If either column is null the method returns an empty sequence instead of indexing
			// into it.
			if (names.IsNull || values.IsNull) {
				return Enumerable.Empty<string>();
			}

			// Sort by zRank descending.
			return
				from index in Enumerable.Range(0, (int) names.Count)
				let name = names.GetStringAt((uint) index)
				let zRank = values.GetScalarAt<long>((uint) index)
				orderby zRank descending
				select name;
		}
	}
}
