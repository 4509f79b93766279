using System;
using System.Diagnostics;

using DalleZo.Avalanche.RecordSuite;

namespace DalleZo.Avalanche {
	/// <summary>
	/// Implementation of RecordProxy class that is aware of VolatileSymbol
	/// records that can be passed to it through constructor argument.
	/// 
	/// When VolatileSymbol is ready, the class gets record from RecordFacet and sets the proxy's 
	/// non-null record to it,
	/// If VolatileSymbol faces an error, the class passes information about the error to the NullRecordd 
	/// that is than installed as our non-null record.
	/// </summary>  
	public class VolatileSymbolRecordProxy: RecordProxy {
		
		/// <summary>
		/// The constructor subscribes first and then runs the handler once, so a record is
		/// installed right away for the current symbol state.
		/// </summary>
		public VolatileSymbolRecordProxy(RecordFacet recordFacet, IVolatileSymbolName symbol) {
			
			Debug.Assert(recordFacet != null && symbol != null);
			this.myRecordFacet = recordFacet;
			mySymbol = symbol;
			mySymbol.Changed += SymbolChanged;
			SymbolChanged(this, EventArgs.Empty);			
		}

		/// <summary>
		/// The proxy owns the symbol. It unsubscribes before disposing it, and nulls the field so a
		/// repeated dispose does nothing.
		/// </summary>
		protected override void dispose() {
            if (mySymbol != null) {
                mySymbol.Changed -= SymbolChanged;
                mySymbol.Dispose();
                mySymbol = null;
            }            
            base.dispose();
        }

		/// <summary>
		/// Reports the symbol as it was originally requested, not the resolved name.
		/// </summary>
		public override object ReadField(RecordField field) {
			if (field == StandardRecordFields.SYMBOL) {
				return new SymbolName(mySymbol.OriginalSymbolName);
			} else {
				return base.ReadField(field);
			}
		}

		/// <summary>
		/// The three states map to the facet's record, an error placeholder, or a downloading
		/// placeholder.
		/// </summary>
		private void SymbolChanged(object sender, EventArgs e) {
			Record tmp;
			if (mySymbol.IsReady) {
                tmp = myRecordFacet.GetRecordFor(new SymbolName(mySymbol.SymbolName));                
			} else if (mySymbol.IsError) {
				tmp = new NullRecord(mySymbol.OriginalSymbolName, StatusCode.Error);
			} else {
				tmp = new NullRecord(mySymbol.OriginalSymbolName, StatusCode.Downloading);
			}
			// SetRecord takes its own reference, so the reference received here is released right
			// after.
			SetRecord(tmp);
            tmp.DecrementRefCount();
		}

		private RecordFacet myRecordFacet;
		private IVolatileSymbolName mySymbol;
	}


	/// <summary>
	/// Follows the symbol's state with its live format definition, using a null definition until it
	/// resolves or when it fails.
	/// </summary>
	public class VolatileSymbolLiveFormatDefProxy: Avalanche.Utility.LiveFormatDefPlaceholder {

		public VolatileSymbolLiveFormatDefProxy(SymbolInfoFacet symbolInfoFacet, IVolatileSymbolName symbol) {
			Debug.Assert(symbolInfoFacet != null && symbol != null);
			this.mySymbolInfoFacet = symbolInfoFacet;
			mySymbol = symbol;
			mySymbol.Changed += SymbolChanged;
			SymbolChanged(this, EventArgs.Empty);			
		}

		protected override void dispose() {
            if (mySymbol != null) {
                mySymbol.Changed -= SymbolChanged;
                mySymbol.Dispose();
                mySymbol = null;
            }            
            base.dispose();
        }

		private void SymbolChanged(object sender, EventArgs e) {
			LiveFormatDef tmp;
			if (mySymbol.IsReady) {
                tmp = mySymbolInfoFacet.GetFormatDefFor(new SymbolName(mySymbol.SymbolName));                
			} else if (mySymbol.IsError) {
				tmp = new NullLiveFormatDef();
			} else {
				tmp = new NullLiveFormatDef();
			}
			// SetLiveFormatDef takes its own reference, so the local reference is released
			// afterwards.
			SetLiveFormatDef(tmp);
            tmp.DecrementRefCount();
		}
		
		private SymbolInfoFacet mySymbolInfoFacet;
		private IVolatileSymbolName mySymbol;

	}

	/// <summary>
	/// Like VolatileSymbolLiveFormatDefProxy but much simpler because it doesn't handle possible errors for the ErgonomicName
	/// is such errors are not ever expected, and a default name would look fine if error happen somehow for whatever resons.
	/// </summary>
	public class VolatileSymbolErgonomicNameProxy: Avalanche.Utility.ErgonomicNamePlaceholder {

		public VolatileSymbolErgonomicNameProxy(SymbolInfoFacet symbolInfoFacet, IVolatileSymbolName symbol) {
			Debug.Assert(symbolInfoFacet != null && symbol != null);
			this.mySymbolInfoFacet = symbolInfoFacet;
			mySymbol = symbol;
			mySymbol.Changed += SymbolChanged;
			SymbolChanged(this, EventArgs.Empty);			
		}

		protected override void dispose() {
            if (mySymbol != null) {
                mySymbol.Changed -= SymbolChanged;
                mySymbol.Dispose();
                mySymbol = null;
            }            

            base.dispose();
        }
	
		private void SymbolChanged(object sender, EventArgs e) {
			ErgonomicName tmp;
			if (mySymbol.IsReady) {
                tmp = mySymbolInfoFacet.GetErgonomicNameFor(new SymbolName(mySymbol.SymbolName));                
			} else if (mySymbol.IsError) {
				// Both name parts fall back to the original symbol text.
				tmp = new Avalanche.Utility.SimpleErgonomicName(mySymbol.OriginalSymbolName, mySymbol.OriginalSymbolName);
			} else {
				tmp = new Avalanche.Utility.SimpleErgonomicName(mySymbol.OriginalSymbolName, mySymbol.OriginalSymbolName);
			}
			// SetErgonomicName takes its own reference, so the local reference is released
			// afterwards.
			SetErgonomicName(tmp);
            tmp.DecrementRefCount();
		}
		
		private SymbolInfoFacet mySymbolInfoFacet;
		private IVolatileSymbolName mySymbol;

	}

	/// <summary>
	/// Like VolatileSymbolLiveFormatDefProxy but much simpler because it doesn't handle possible errors for the TimeZoneOffset
	/// is such errors are not ever expected, and a default time zone offset old look fine if error happen somehow for whatever resons.
	/// </summary>
	public class VolatileSymbolTimeZoneOffsetProxy : Avalanche.Utility.TimeZoneOffsetPlaceholder {
		
		/// <summary>
		/// The constructor subscribes and then runs the handler once, so an offset is installed
		/// immediately.
		/// </summary>
		public VolatileSymbolTimeZoneOffsetProxy(SymbolInfoFacet symbolInfoFacet, IVolatileSymbolName symbol) {
			Debug.Assert(symbolInfoFacet != null && symbol != null);
			this.mySymbolInfoFacet = symbolInfoFacet;
			mySymbol = symbol;
			mySymbol.Changed += SymbolChanged;
			SymbolChanged(this, EventArgs.Empty);
		}
		
		protected override void dispose() {
            if (mySymbol != null) {
                mySymbol.Changed -= SymbolChanged;
                mySymbol.Dispose();
                mySymbol = null;
            }            
            base.dispose();
        }
		
		private void SymbolChanged(object sender, EventArgs e) {
			TimeZoneOffset tmp;
			if (mySymbol.IsReady) {
                tmp = mySymbolInfoFacet.GetTimeZoneOffsetFor(new SymbolName(mySymbol.SymbolName));                
			} else if (mySymbol.IsError) {
				tmp = new NullTimeZoneOffset();
			} else {
				tmp = new NullTimeZoneOffset();
			}
			// SetTimeZoneOffset takes its own reference, so the local reference is released
			// afterwards.
			SetTimeZoneOffset(tmp);
            tmp.DecrementRefCount();
		}
		
		private SymbolInfoFacet mySymbolInfoFacet;
		private IVolatileSymbolName mySymbol;

	}
}
