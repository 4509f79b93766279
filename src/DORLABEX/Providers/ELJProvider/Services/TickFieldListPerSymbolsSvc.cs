/*
 * Builds one record per quoted symbol, listing the sorted tick field names its exchange supports,
 * and returns them all as a record set. GetValue passes each quote response to GetFieldsForSymbol.
 * That method reads the symbol and exchange from the quote record and asks GetTickFieldsForSymbol
 * for names from the flex data dictionary. Fields are mapped to standard fields where possible and
 * hybrid extras are merged in. Open, high, low, settlement and open interest are then dropped, and
 * a fixed four-field list is used when nothing remains.
 */
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Providers.Common.Services;

using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;

namespace DORLABEX.Providers.ELJProvider.Services
{
	/// <summary>
	/// TickFieldListPerSymbolsSvc - provides list of valid tick fields per symbol.
	/// Implements Snapshot Service.
	/// </summary>
	internal class TickFieldListPerSymbolsSvc : SnapshotCompositeService
	{

		internal TickFieldListPerSymbolsSvc(IEnumerable<QuoteRecordRequest> symbols, NodeSvcLink service, IClient<IELJConnector> provider)
			: base(symbols, service, provider)
		{
		}

		protected override IFlatObject GetValue(IList<IResponse> quotes)
		{
			return CreateValue(quotes);
		}

		private static IFlatObject CreateValue(IEnumerable<IResponse> quotes)
		{
			return SMValueFactory.Instance.ConstructRecordSet<TTickFieldListPerSymbols, TTickFieldListPerSymbolsView>(quotes.Select(it => GetFieldsForSymbol(it.Value)));
		}

		private static TTickFieldListPerSymbols GetFieldsForSymbol(IFlatObject quote)
		{
			var quoteRecordView = new TVarRecordView(quote.GetHandle(false));
			string symbol = quoteRecordView.GetValue(StandardActiveFields.SYMBOL.Name).GetString();
			string exchange = quoteRecordView.GetValue(StandardActiveFields.EXCHANGE.Name).GetString();

			var view = SMValueFactory.Instance.ConstructRecord<TTickFieldListPerSymbols>();
			view.Symbol.Set(symbol);
			// A blank exchange gives a record holding only the symbol with no fields, because the
			// fallback list below is never reached.
			if (!string.IsNullOrWhiteSpace(exchange))
			{
				foreach (string tickField in GetTickFieldsForSymbol(symbol, exchange))
				{
					view.Fields.Append(tickField);
				}
			}

			return view;
		}

		private static IEnumerable<string> GetTickFieldsForSymbol(string symbol, string exchange)
		{
			// The symbol is trimmed and upper-cased before the lookup. An unknown exchange skips
			// all mapping, so the list stays empty and the fallback applies.
			FlexExchange theExchange = FlexDictionaryManager.Instance.GetExchangeFor(symbol.Trim().ToUpperInvariant(), exchange);
			// The set keeps hybrid extras that several fields ask for from being added twice. Its
			// order does not matter because the names are sorted at the end.
			var closeSet = new HashSet<TimeSeriesField>();
			var list = new List<TimeSeriesField>();

			if (theExchange != null)
			{
				TimeSeriesField[] canHave = theExchange.GetTimeSeriesFields(true);
				for (int i = 0; i < canHave.Length; i++)
				{
					// The symbol field itself is never offered as a tick field.
					if (!canHave[i].InternalName.Equals("symbol", System.StringComparison.OrdinalIgnoreCase))
					{
						// Close is checked before the special-field branch, so a special field
						// mapped to close still yields plain close.
						if (canHave[i].MappedToField == StandardFields.close)
						{
							list.Add(StandardFields.close);
						}
						else if (canHave[i].IsSpecialField)
						{
							// For a special field, its own mapping wins, then its default child's
							// mapping, and only then the raw field.
							if (canHave[i].MappedToField != null)
							{
								list.Add(canHave[i].MappedToField);
							}
							else if (((SpecialTimeSeriesField)canHave[i]).DefaultChildField.MappedToField != null)
							{
								list.Add(((SpecialTimeSeriesField)canHave[i]).DefaultChildField.MappedToField);
							}
							else
							{
								list.Add(canHave[i]);
							}
						}
						else
						{
							// An ordinary field contributes its mapped standard field if it has
							// one, otherwise the field itself.
							list.Add((canHave[i].MappedToField != null) ? canHave[i].MappedToField : canHave[i]);
						}

						// Extras are gathered only for fields that passed the symbol filter above.
						if (theExchange.HasFlexHybridAdditionalInfo())
						{
							FlexHybridAdditionalInfo flexHybridAdditionalInfo = theExchange.FlexHybridAdditionalInfo;
							if (flexHybridAdditionalInfo.HasStandardTickFieldsToAdd(canHave[i]))
							{
								closeSet.UnionWith(flexHybridAdditionalInfo.GetStandardTickFieldsToAdd(canHave[i]));
							}
						}
					}
				}

				if (closeSet.Count > 0)
				{
					list.AddRange(closeSet);
				}

				// These removals run after the extras are merged, so they also strip any of these
				// fields that the hybrid info supplied.
				list.Remove(StandardFields.open);
				list.Remove(StandardFields.high);
				list.Remove(StandardFields.low);
				list.Remove(StandardFields.settlement);
				list.Remove(StandardFields.openInterest);
			}

			// If the exchange is unknown or everything was filtered out, close, volume, ask and
			// bid are used.
			if (list.Count == 0)
			{
				list.Add(StandardFields.close);
				list.Add(StandardFields.volume);
				list.Add(StandardFields.ask);
				list.Add(StandardFields.bid);
			}

			// Only names are returned, sorted with the default string comparer, so the output
			// order does not depend on dictionary order.
			return list.Select(it => it.Name).OrderBy(it => it);
		}
	}
}
