using System;
using System.Collections.Generic;
using CommonUtility;
using DORLABEX.WELSALIO.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DORLABEX.WELSALIO.Data
{
	/// <summary>
	/// Stands in for a WebICE symbol until its market key is known, then mirrors a matching
	/// record's status and fields while holding a reference count on it.
	/// </summary>
	public class WELSALIORecordMidResolverProxy : WELSALIORecord
	{
		/// <summary>
		/// Starts with market key -1 so the record reads as unresolved until a mapping arrives.
		/// </summary>
		public WELSALIORecordMidResolverProxy(WELSALIODataSource dataSource, String webIceSymbol) : base(dataSource, -1)
		{
			this.myWebICESymbol = webIceSymbol;
					
			if (this.myDataSource.ConnectionStatus == EConnectionStatus.Connected && this.MarketKey < 0)
			{
				this.subscribeSymbolMapping();			
			}				
		}
		
		/// <summary>
		/// The source has created a new physical connection. We have to ensure all our requests are refreshed
		/// </summary>
		public override void DataSourceConnected()
		{
						
			this.SetStatusAsync(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));			

			if (this.MarketKey >= 0)
			{
				base.DataSourceConnected();
				return;
			}
			
			this.subscribeSymbolMapping();
		}

		/// <summary>
		/// The source has disconnected. Reset our state and wait for a new connection
		/// </summary>
		public override void DataSourceDisconnected()
		{
			// Clearing the key and releasing the underlying record forces a fresh symbol mapping
			// on the next connection.
			this.MarketKey = -1;

			if (this.myBaseRecord != null)
			{								
				this.myBaseRecord.StatusChangedEvent -= this.OnBaseRecord_StatusChangedEvent;
				this.myBaseRecord.FieldsChanged -= this.OnBaseRecord_FieldsChanged;
				this.myBaseRecord.DecrementRefCount();
				this.myBaseRecord = null;		
			}

			base.DataSourceDisconnected();
		}

		public void SetMarketKey(int marketKey)
		{
			this.MarketKey = marketKey;
			
			// Subscribes only for keys above zero, so a key of 0 is stored but never subscribed.
			if (this.myDataSource.ConnectionStatus == EConnectionStatus.Connected && this.MarketKey > 0)
			{
				this.subscribe();
			}
		}

		public void SetUnderlyingRecord(WELSALIORecord other)
		{
			this.myBaseRecord = other;
			this.myBaseRecord.IncrementRefCount();

			// A record still in progress has nothing to copy yet; its later updates arrive through
			// the handlers attached below.
			if (this.myBaseRecord.StatusCode != StatusCode.Downloading)
			{
				this.SetStatusAsync(this.myBaseRecord.StatusCode, this.myBaseRecord.StatusDescription);	
							
				this.fireFieldsChangedAsync(this.myBaseRecord.GetPopulatedFields());
			}
						
		
			this.myBaseRecord.StatusChangedEvent += this.OnBaseRecord_StatusChangedEvent;
			this.myBaseRecord.FieldsChanged += this.OnBaseRecord_FieldsChanged;	
		}

		private void OnBaseRecord_FieldsChanged(IITDSRecord record, HashSet<IITDSField> fields)
		{
			this.fireFieldsChangedAsync(fields);
		}

		private void OnBaseRecord_StatusChangedEvent(StatusSource source)
		{
			this.SetStatusAsync(source.StatusCode, source.StatusDescription);
		}

		private void subscribeSymbolMapping()
		{
			this.myDataSource.RequestSymbolMapping(this.myWebICESymbol);
		}

		#region IDispose

		/// <summary>
		/// Unsubscribes before releasing the reference so a released record cannot call back into
		/// this proxy; base disposal runs only when no underlying record is held, since that record
		/// then owns the market subscription. The WebICE mapping is always removed.
		/// </summary>
		protected override void dispose()
		{
			if(this.myBaseRecord != null)
			{
				// die in cold blood
				this.myBaseRecord.StatusChangedEvent -= this.OnBaseRecord_StatusChangedEvent;				
				this.myBaseRecord.FieldsChanged -= this.OnBaseRecord_FieldsChanged;	
				this.myBaseRecord.DecrementRefCount();
				this.myBaseRecord = null;
				this.myDataSource.RemoveWebIceSymbolMapping(this.myWebICESymbol);								
			}
			else
			{
				this.myDataSource.RemoveWebIceSymbolMapping(this.myWebICESymbol);
				base.dispose();
			}
		}
		#endregion
		

		/// <summary>
		/// Reads go to the underlying record once one is set, otherwise to this record's own
		/// values.
		/// </summary>
		public override object ReadField(IITDSField field)
		{
			if (this.myBaseRecord != null)
			{
				return this.myBaseRecord.ReadField(field);
			}
			
			return base.ReadField(field);
		}
		
		public override double ReadDoubleField(IITDSField field)
		{
			if (this.myBaseRecord != null)
			{
				return this.myBaseRecord.ReadDoubleField(field);
			}
			
			return base.ReadDoubleField(field);
		}
		
		public override int ReadIntField(IITDSField field)
		{
			if (this.myBaseRecord != null)
			{
				return this.myBaseRecord.ReadIntField(field);
			}
			
			return base.ReadIntField(field);
		}
		
		private WELSALIORecord myBaseRecord;
	}
}
