/*
 * Sends symbol taxonomy parameters. The reply is a flat list of TSymbolTaxonomy items read through
 * TSymbolTaxonomyView.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class SymbolTaxonomyService : NodeSvcT<
													XLSymbolTaxonomyParams,
													XLSymbolTaxonomyParamsView,
													TFlatListView<TSymbolTaxonomy,
																	TSymbolTaxonomyView>> {

		/// <summary>
		/// Decimal 35 and the 0x0023 below are the same code.
		/// </summary>
		public SymbolTaxonomyService() : base((ushort) 35) {
		}

		public SymbolTaxonomyService(XLSymbolTaxonomyParams rqData,
					Action<INodeSvcT<XLSymbolTaxonomyParamsView, TFlatListView<TSymbolTaxonomy,
						TSymbolTaxonomyView>>>		onChanged) :
																		base(0x0023, rqData, onChanged) {}

	}
}
