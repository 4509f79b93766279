/*
 * Maps shared-memory service requests to kit client services. Each Provide method reads a
 * parameter view over svc.RqData, builds a request object from its values and wraps it, with the
 * link and the shared Client, in a service object. The number in each ServiceMethod attribute ties
 * a method to a service id; ProvideFuturesChain and ProvideTimeSeriesTable carry no such
 * attribute. The Client is created from the kit connector on the first read of SMClient and is
 * shared by all services of this provider.
 */
using System;
using System.Collections.Generic;

using CU.ShMem;

using DORLABEX.Base;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Kit;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Helpers;
using DORLABEX.Common.Services;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.WELSALIO.Interfaces;
using DORLABEX.Providers.Common;
using DORLABEX.Providers.KitProvider.Services;

using System.Linq;
using DORLABEX.Common;
namespace DORLABEX.Providers.KitProvider
{
	public class Provider : DORLABEX.Providers.Common.Provider
	{
		/// <summary>
		/// Lazy defers the connector lookup for the client until a service first needs it. Its
		/// default thread-safety mode also ensures that concurrent first reads produce one Client.
		/// </summary>
		private readonly System.Lazy<Client> smClient = new System.Lazy<Client>(()
			=> new Client(DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.Get<IKitConnector>()));

		public Provider() : base(DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.Get<IKitConnector>(), true) { Initialize(); }

		[ServiceMethod(135)]
		public ISMService ProvideEquityOptionStrike(NodeSvcLink svc)
		{
			var kitRqData = new XLEquityOptionStrikeParamsView(svc.RqData);
			return new OptionBoardSvc(new EquityOptionStrikeRequest(kitRqData.Symbol.Value, kitRqData.Index.Value), svc, this.SMClient);
		}

		[ServiceMethod(136)]
		public ISMService ProvideEquityOptionSymbol(NodeSvcLink svc)
		{
			var kitRqData = new XLEquityOptionSymbolParamsView(svc.RqData);
			var symbol = kitRqData.Symbol.Value;
			var type = kitRqData.Type.Value;
			var price = kitRqData.Price.Value;
			EquityOptionSymbolRequest request;

			// With no option type, a blank price becomes null; with a type, a blank price becomes
			// string.Empty instead. For example, type "C" with price " " gives price "", while an
			// empty type with the same price gives null.
			if (string.IsNullOrWhiteSpace(type))
			{
				request = new EquityOptionSymbolRequest(symbol, null, string.IsNullOrWhiteSpace(price) ? null : price);
			}
			else
			{
				request = new EquityOptionSymbolRequest(symbol, type, string.IsNullOrWhiteSpace(price) ? string.Empty : price);
			}

			return new OptionBoardSvc(request, svc, this.SMClient);
		}

		public ISMService ProvideFuturesChain(CU.ShMem.NodeSvcLink svc)
		{
			var t = new DORLABEX.Base.XLFuturesChainParamsView(svc.RqData);
			SymbolParser.ParseChain(t.Symbol.Value, out string product, out int chain);
			// The parsed chain number is passed one lower, so chain 3 reaches the request as 2.
			return new FuturesChainSvc(new FuturesChainRequest(product, t.OnlyLiveContracts.Value, chain - 1, t.ChnCount.Value), svc, this.SMClient);
		}

		[ServiceMethod(86)]
		public ISMService ProvideTimeSeriesFieldList(NodeSvcLink svc)
		{
			var t = new DORLABEX.Base.XLTimeSeriesFieldListParamsView(svc.RqData);

			Request<IKitConnector> request;
			// Flex fields use their own request; any other field type becomes a time-series field
			// list request whose flag is true only for the intraday type.
			if (t.FieldType.Value == DORLABEX.Base.Enums.EDLTimeSeriesFieldTypeID.Flex)
			{
				request = new FlexFieldListRequest(null, -1, t.IsSnapshot.Value);
			}
			else
			{
				request = new TimeSeriesFieldListRequest(t.FieldType.Value == DORLABEX.Base.Enums.EDLTimeSeriesFieldTypeID.Intraday, null, -1, t.IsSnapshot.Value);
			}
			return new TimeSeriesFieldListSvc(request, svc, this.SMClient);
		}

		[ServiceMethod(140)]
		public ISMService ProvideMarketDepthCell(NodeSvcLink svc)
		{
			var t = new DORLABEX.Base.XLMarketDepthCellParamsView(svc.RqData);
			return new MarketDepthCellSvc(new MarketDepthCellRequest(t.Symbol.Value, t.Field.Value, t.MDType.Value, t.Side.Value, t.Row.Value), svc, this.SMClient);
		}

		[ServiceMethod(141)]
		public ISMService ProvideMarketDepthTypes(NodeSvcLink svc)
		{
			var t = new DORLABEX.Base.XLMarketDepthTypesParamsView(svc.RqData);
			var request = new MarketDepthTypesRequest(t.Symbol.Value, t.IsSnapshot.Value);
			// The snapshot flag chooses the service class; the cast gives both branches of the
			// conditional the common ISMService type.
			return t.IsSnapshot.Value ? new SnapshotMarketDepthTypesSvc(request, svc, this.SMClient) : (ISMService)new MarketDepthTypesSvc(request, svc, this.SMClient);
		}

		[ServiceMethod(137)]
		public ISMService ProvideOptionChain(CU.ShMem.NodeSvcLink svc)
		{
			var t = new DORLABEX.Base.XLOptionChainParamsView(svc.RqData);
			return new OptionBoardSvc(new OptionChainRequest(t.SearchString.Value, t.Type.Value), svc, this.SMClient);
		}

		[ServiceMethod(138)]
		public ISMService ProvideOptionStrike(CU.ShMem.NodeSvcLink svc)
		{
			var kitRqData = new DORLABEX.Base.XLOptionStrikeParamsView(svc.RqData);
			return new OptionBoardSvc(new OptionStrikeRequest(kitRqData.Symbol.Value, kitRqData.Index.Value), svc, this.SMClient);
		}

		[ServiceMethod(139)]
		public ISMService ProvideOptionSymbol(CU.ShMem.NodeSvcLink svc)
		{
			var kitRqData = new DORLABEX.Base.XLOptionSymbolParamsView(svc.RqData);
			var symbol = kitRqData.Symbol.Value;
			var type = kitRqData.Type.Value;
			var price = kitRqData.Price.Value;
			OptionSymbolRequest request;

			// Applies the same blank type and price rules as ProvideEquityOptionSymbol.
			if (string.IsNullOrWhiteSpace(type))
			{
				request = new OptionSymbolRequest(symbol, null, string.IsNullOrWhiteSpace(price) ? null : price);
			}
			else
			{
				request = new OptionSymbolRequest(symbol, type, string.IsNullOrWhiteSpace(price) ? string.Empty : price);
			}

			return new OptionBoardSvc(request, svc, this.SMClient);
		}

		/// <summary>
		/// The first read creates the Client through smClient; later reads return that same
		/// instance.
		/// </summary>
		protected internal Client SMClient => this.smClient.Value;

		[ServiceMethod(89)]
		public ISMService ProvideTimeAndSales(NodeSvcLink svc)
		{
			var t = new DORLABEX.Base.XLTimeAndSalesParamsView(svc.RqData);

			var symbols = t.SymbolList.GetStringArray();
			var fieldLists = t.SymbolFieldsList.AsEnumerable();
			// Pairs symbols with field lists by position through a join on index, so unmatched
			// entries are dropped: three symbols with two field lists yield two pairs. The join is
			// deferred and runs only when the request enumerates it.
			var symbol_fields = symbols.Select((symbol, index) => new { Name = symbol, Index = index })
								  .Join(fieldLists.Select((field, index) => new { Names = field, Index = index }), symbol => symbol.Index, fields => fields.Index, (symbol, fields) => new KeyValuePair<string, string[]>(symbol.Name, fields.Names.GetStringArray()));

			return new TimeAndSalesSvc(new TimeAndSalesRequest(t.View.Value,symbol_fields, t.Start.Value, t.End.Value, t.Count.Value, t.PriceFilter.Value,
				t.ValueFilter.Value, t.SizeFilter.Value, t.BrokerID.Value, t.TypeFilter.Value, t.ConditionsFilter.Value, t.ConditionsLogic.Value, t.ClientID.Value), svc, this.SMClient);
		}


		/// <summary>
		/// Returns null in every case, so a time series table request gets no service object.
		/// </summary>
		public ISMService ProvideTimeSeriesTable(NodeSvcLink svc)
		{
			var t = new DORLABEX.Base.XLTimeSeriesParamsView(svc.RqData);
			var aggregation = t.Aggregation.Value;

			var symbols = t.SymbolList.GetStringArray();
			var fieldLists = t.SymbolFieldsList.AsEnumerable();
			var symbol_fields = symbols.Select((symbol, index) => new { Name = symbol, Index = index })
								  .Join(fieldLists.Select((field, index) => new { Names = field, Index = index }), symbol => symbol.Index, fields => fields.Index, (symbol, fields) => new { Symbol = symbol.Name, Fields = fields.Names.GetStringArray() });

			return null;
		}

		[ServiceMethod(142)]
		public ISMService ProvideWaterfallCell(NodeSvcLink svc)
		{
			var t = new DORLABEX.Base.XLWaterfallCellParamsView(svc.RqData);
			// Symbols and conditions filter are read as string arrays, and the single field and
			// row pick one cell. Unlike time and sales, no per-symbol field lists are paired here.
			return new WaterfallCellSvc(new WaterfallCellRequest(t.Symbols.GetStringArray(), t.Field.Value, t.Row.Value, t.PriceFilter.Value,
												t.ValueFilter.Value, t.SizeFilter.Value, t.BrokerIDFilter.Value,
												t.TypeFilter.Value, t.ConditionsFilter.GetStringArray(), t.ConditionsLogic.Value), svc, this.SMClient);
		}
	}
}
