/*
 * Builds one record per quoted symbol, listing the sorted time series field names its exchange
 * offers, and returns them all as a record set. Each quote response goes through
 * GetFieldsForSymbol, which reads the symbol and exchange from the quote record and calls
 * GetAdditionalFieldsForSymbol against the flex data dictionary. Unlike the tick list, special
 * fields can expand into their children, and there is no fallback list.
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
	internal class TimeSeriesFieldListPerSymbolsSvc : SnapshotCompositeService
	{

		internal TimeSeriesFieldListPerSymbolsSvc(IEnumerable<QuoteRecordRequest> symbols, NodeSvcLink service, IClient<IELJConnector> provider) : base(symbols, service, provider)
		{
		}

		protected override IFlatObject GetValue(IList<IResponse> quotes)
		{
			return CreateValue(quotes);
		}

		private static IFlatObject CreateValue(IEnumerable<IResponse> quotes)
		{
			return SMValueFactory.Instance.ConstructRecordSet<TTimeSeriesFieldListPerSymbols, TTimeSeriesFieldListPerSymbolsView>(quotes.Select(it => GetFieldsForSymbol(it.Value)));
		}

		private static TTimeSeriesFieldListPerSymbols GetFieldsForSymbol(IFlatObject quote)
		{
			var quoteRecordView = new TVarRecordView(quote.GetHandle(false));
			string symbol = quoteRecordView.GetValue(StandardActiveFields.SYMBOL.Name).GetString();
			string exchange = quoteRecordView.GetValue(StandardActiveFields.EXCHANGE.Name).GetString();

			var view = SMValueFactory.Instance.ConstructRecord<TTimeSeriesFieldListPerSymbols>();
			view.Symbol.Set(symbol);
			// A blank exchange gives a record holding only the symbol.
			if (!string.IsNullOrWhiteSpace(exchange))
			{
				foreach (string combinedField in GetAdditionalFieldsForSymbol(symbol, exchange))
				{
					view.Fields.Append(combinedField);
				}
			}

			return view;
		}

		private static IEnumerable<string> GetAdditionalFieldsForSymbol(string symbol, string exchange)
		{
			FlexDictionaryManager instance = FlexDictionaryManager.Instance;
			FlexExchange theExchange = instance.GetExchangeFor(symbol.Trim().ToUpperInvariant(), exchange);
			// An exchange the dictionary does not know yields no field names at all.
			if (theExchange != null)
			{
				TimeSeriesField[] fields = theExchange.GetTimeSeriesFields(true);
				var fieldList = new List<TimeSeriesField>();
				for (int i = 0; i < fields.Length; i++)
				{
					// A special field mapped to close expands into every child, each mapped or
					// raw, while a plain close-mapped field becomes standard close.
					if (fields[i].MappedToField == StandardFields.close)
					{
						if (fields[i].IsSpecialField)
						{
							foreach (TimeSeriesField childs in ((SpecialTimeSeriesField)fields[i]).Children)
							{
								fieldList.Add((childs.MappedToField != null) ? childs.MappedToField : childs);
							}
						}
						else
						{
							fieldList.Add(StandardFields.close);
						}
					}
					else if (fields[i].IsSpecialField)
					{
						// Other special fields try their own mapping, then the default child's
						// mapping, and only then list all of their children.
						if (fields[i].MappedToField != null)
						{
							fieldList.Add(fields[i].MappedToField);
						}
						else if (((SpecialTimeSeriesField)fields[i]).DefaultChildField.MappedToField != null)
						{
							fieldList.Add(((SpecialTimeSeriesField)fields[i]).DefaultChildField.MappedToField);
						}
						else
						{
							foreach (TimeSeriesField childs2 in ((SpecialTimeSeriesField)fields[i]).Children)
							{
								fieldList.Add((childs2.MappedToField != null) ? childs2.MappedToField : childs2);
							}
						}
					}
					else
					{
						fieldList.Add((fields[i].MappedToField != null) ? fields[i].MappedToField : fields[i]);
					}
				}

				// The symbol field is appended only for CME symbols starting with "%". Such
				// symbols on other exchanges keep whatever the exchange lists, and symbols without
				// "%" lose it.
				TimeSeriesField timeSeriesField = FlexDictionaryManager.Instance.GetTimeSeriesFieldFor("symbol");
				// The exchange name is upper-cased before comparison, so "cme" also matches.
				if (theExchange.Name.ToUpperInvariant() == "CME" && !string.IsNullOrWhiteSpace(symbol) && symbol.StartsWith("%"))
				{
					if (timeSeriesField != null && !fieldList.Contains(timeSeriesField))
					{
						fieldList.Add(timeSeriesField);
					}
				}
				else if (!symbol.StartsWith("%") && timeSeriesField != null && fieldList.Contains(timeSeriesField))
				{
					fieldList.Remove(timeSeriesField);
				}

				// Names are sorted but not de-duplicated.
				return fieldList.Select(it => it.Name).OrderBy(it => it);
			}
			return Enumerable.Empty<string>();
		}
	}
}
