/*
 * Builds the list of tick fields available for a requested symbol once the kit is connected.
 * KitConnected normalizes the symbol and decides whether the symbol's exchange, and on one path
 * its datasets, must be resolved first. It then either replies at once or waits for the dataset
 * callback or the record's status and field events. GenerateFieldListReply asks the ELJ kit for
 * fields by symbol and exchange, adds any dataset fields, and fills the reply; myReplyGenerated
 * keeps this from running twice. The subscribed record is held in myRecord and released through
 * ReleaseRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using CommonUtility;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base.TimeSeries;
using EvbeRix;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.RecordSuite;
using com.dallezo.jmafkit.marketcenter.liberator;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
	public class TickSymbolFieldsSvcLink : TickSymbolFieldsSvcLinkBase, KitListener
	{
		private ELJKit myKit;
		private string mySymbol = "";
		private string myExchange = "";
		private Record myRecord;
		private bool myIsExtId;
		/// <summary>
		/// Datasets from the resolve callback; the fields for these datasets are appended to the
		/// symbol's fields.
		/// </summary>
		private string[] myCQDatasets;
		/// <summary>
		/// Set after the first reply so that later record events add no duplicate rows.
		/// </summary>
		private bool myReplyGenerated;
		public TickSymbolFieldsSvcLink (NodeSvcLink link) : base (link)
		{
			KitProvider.Instance.AddListener (this);
		}

		public void KitConnected()
		{
			DalleZo.Avalanche.KitSupport.Kit kit = KitProvider.Instance.Kit as DalleZo.Avalanche.KitSupport.Kit;
			if (((IConnectionStatus)kit).ConnectionStatus != EConnectionStatus.Connected)
				return;

			// Proxy kits are unwrapped down to the base kit, an ELJKit, or with ZE the kit collection,
			// whose ELJ kit is the provider's.
			while (kit is ProxyKit)
				kit = (kit as ProxyKit).BaseKit;
			myKit = kit as ELJKit ?? KitProvider.Instance.ELJKit;
			string symbol = this.RqView.Symbol.Value;

			mySymbol = "";

			if (!String.IsNullOrWhiteSpace(this.RqView.Symbol.Value))
				mySymbol = this.RqView.Symbol.Value.Trim();

			ItemWithUnitOfMeasure item = new ItemWithUnitOfMeasure (mySymbol);
			// Only the item part of the symbol is kept, trimmed and uppercased.
			mySymbol = item.item.Trim().ToUpperInvariant();

			bool isAgg = mySymbol.StartsWith ("AGG@", StringComparison.InvariantCultureIgnoreCase);
			bool isFactset = (mySymbol == "$FACTSET_FIELDS$");

			// Except for AGG@ symbols, an '=' whose next character is 1, 2, 3 or 4 cuts the symbol
			// there: ABC=2 becomes ABC. The symbol is kept when the '=' is first (index 0) or
			// last, as in ABC=.
			int index = isAgg ? -1 : mySymbol.LastIndexOf ('=');
			if (index > 0 && index < mySymbol.Length - 1 && "1234".IndexOf (mySymbol[index + 1]) >= 0)
				mySymbol = mySymbol.Substring (0, index);

			// myExchange is filled only from a record, so resolution is wanted unless an earlier
			// record supplied an exchange.
			bool isToResolveDatasets = string.IsNullOrEmpty (myExchange);
			
			if (string.IsNullOrWhiteSpace (mySymbol) || isFactset)
				isToResolveDatasets = false;

			// A symbol starting with "?" that contains the marker checked below is replaced by a
			// fixed symbol and not resolved. Any other "?" symbol sets myIsExtId, so the record's
			// display symbol later replaces mySymbol.
			if (mySymbol.StartsWith ("?"))
			{
				if (mySymbol.ToUpperInvariant().Contains ("(S:IDC)"))
				{
					mySymbol = "X-IDC";
					isToResolveDatasets = false;
				}
				else
				{
					myIsExtId = true;
				}
			}

			if (mySymbol.EndsWith (":"))
				isToResolveDatasets = false;

			// Empty, DEFAULT, and cq^ or cq@ symbols (in any case) skip resolution.
			if (mySymbol == "" || mySymbol == "DEFAULT" ||
          mySymbol.StartsWith ("cq^", StringComparison.OrdinalIgnoreCase) || 
					mySymbol.StartsWith ("cq@", StringComparison.OrdinalIgnoreCase))
				isToResolveDatasets = false;

			// With LiberatorService enabled and initialized, datasets are resolved first, and
			// onCQDatasetsResolved continues with the record.
			if (LiberatorService.Enabled && LiberatorService.Instance.Initialized && isToResolveDatasets)
			{
				myKit.ResolveCQDatasets (mySymbol, onCQDatasetsResolved);
				return;
			}

			if (isToResolveDatasets)
			{
				ReleaseRecord();
				// The record is read for LAST. While it is downloading, the link waits for the
				// record's events; otherwise the exchange is read now and the reply is built
				// below.
				myRecord = ((RecordFacet)kit).GetRecordFor (new SymbolName (mySymbol), true);
				myRecord.ReadField (StandardRecordFields.LAST);
				if (myRecord.StatusCode == StatusCode.Downloading)
				{
					myRecord.StatusChangedEvent += OnRecordStatusChanged;
					myRecord.FieldsChangedEvent += OnRecordFieldsChanged;
				}
				else
				{
					myExchange = myRecord.ReadField (StandardRecordFields.EXCHANGE) as string;
					isToResolveDatasets = false;
				}
			}

			// Still waiting on the record, so the reply will come from an event handler.
			if (isToResolveDatasets)
				return;

			GenerateFieldListReply();
			FlushReply();
		}

		private void onCQDatasetsResolved (string[] datasets)
		{
			myCQDatasets = datasets;
			// Always true, so the dataset path always goes through the record to get the exchange.
			bool isToResolveDatasets = true;

			if (isToResolveDatasets)
			{
				ReleaseRecord();
				myRecord = ((RecordFacet)myKit).GetRecordFor (new SymbolName (mySymbol), true);
				myRecord.ReadField (StandardRecordFields.LAST);
				if (myRecord.StatusCode == StatusCode.Downloading)
				{
					myRecord.StatusChangedEvent += OnRecordStatusChanged;
					myRecord.FieldsChangedEvent += OnRecordFieldsChanged;
				}
				else
				{
					myExchange = myRecord.ReadField (StandardRecordFields.EXCHANGE) as string;
					isToResolveDatasets = false;
				}
			}

			if (isToResolveDatasets)
				return;

			GenerateFieldListReply();
			FlushReply();
		}

		private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
		{
			// Events from any record other than the current one are ignored.
			if (myRecord != record)
				return;

			// For an external id, a non-blank display symbol replaces the requested symbol before
			// the fields are looked up.
			if (myIsExtId && Array.IndexOf (changedFields, StandardRecordFields.DISPSYMBOL) >= 0)
			{
				object displaySymbolObj = myRecord.ReadField(StandardRecordFields.DISPSYMBOL);
				SymbolName displaySymbol = displaySymbolObj is SymbolName ? (SymbolName)displaySymbolObj : new SymbolName("");
				if (!string.IsNullOrWhiteSpace (displaySymbol.Decoded))
					mySymbol = displaySymbol.Decoded;
			}

			myExchange = myRecord.ReadField (StandardRecordFields.EXCHANGE) as string;
			GenerateFieldListReply();
			FlushReply();
		}

		private void OnRecordStatusChanged (StatusSource source)
		{
			// Replies once the record reaches Ok; any other status keeps waiting.
			if (myRecord.StatusCode == StatusCode.Ok)
			{
				GenerateFieldListReply();
				FlushReply();
			}
		}

		void GenerateFieldListReply()
		{
			if (myReplyGenerated) return;
			bool hasFactSetFields = false;
			// The kit's out flag is sent back as the HasFactSetFields property below.
			List<ITimeSeriesFieldInfo> fieldList = myKit.GetTickFieldsListForSymbol (mySymbol, myExchange, out hasFactSetFields);

			if (myCQDatasets != null && myCQDatasets.Length > 0) { 
				fieldList.AddRange (myKit.GetCQTickFieldsForDatasets (myCQDatasets));
			}

			foreach (ITimeSeriesFieldInfo fieldInfo in fieldList)
			{
				this.ReplyBuilder.AddNew(); //fill in values

				this.ReplyBuilder.SetName (fieldInfo.Name);
				this.ReplyBuilder.SetCaption (fieldInfo.Caption);
				this.ReplyBuilder.SetDescription (fieldInfo.Description);
				this.ReplyBuilder.SetFieldType (fieldInfo.FieldType);
				this.ReplyBuilder.SetDisplayType (fieldInfo.DisplayType);
				this.ReplyBuilder.SetExcSuffixes (fieldInfo.ExcSuffixes);
				this.ReplyBuilder.SetTargetsAndExchanges (fieldInfo.TargetsAndExchanges);
				this.ReplyBuilder.SetParentName (fieldInfo.ParentName);
				
				// The unit is set only when it is non-empty; every other value is set as it comes.
				if (!string.IsNullOrEmpty (fieldInfo.Unit))
				{ 
					this.ReplyBuilder.SetUnit (fieldInfo.Unit);
				}

				this.ReplyBuilder.SetIsUnitConvertible (fieldInfo.IsUnitConvertible);
				this.ReplyBuilder.SetIsForexConvertible (fieldInfo.IsForexConvertible);
				
				this.ReplyBuilder.SetTargets (fieldInfo.Targets);
				this.ReplyBuilder.SetTreePath (fieldInfo.TreePath);
			}

			ReplyBuilder.Properties.Set ("HasFactSetFields", new TScalar<bool> (hasFactSetFields));
			myReplyGenerated = true;
		}

		public void KitDisconnected()
		{
		}

		public override void Release()
		{
			ReleaseRecord();

			KitProvider.Instance.RemoveListener (this);
			base.Release ();
		}

		private void ReleaseRecord()
		{
			if (myRecord != null)
			{
				// Detaching the handlers before dropping the record keeps its events from reaching
				// this link after release.
				myRecord.StatusChangedEvent -= OnRecordStatusChanged;
				myRecord.FieldsChangedEvent -= OnRecordFieldsChanged;
				myRecord.DecrementRefCount();
				myRecord = null;
			}
		}
	}

}
