/*
 * Connects an RTD publisher to a record set built from an Avalanche kit. The publisher's
 * subscribe, unsubscribe, refresh and disconnect requests are passed on to the record set. Each
 * value the record set reports changed is converted by PreprocessValue and sent back under its
 * subscription handle. One shared instance is built by InitInstance and torn down by
 * DeinitInstance, since the constructor is private.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using RtdLibCLR;

namespace WeldeFen
{
   public class RtdDataProvider : IDisposable
   {
	   private RtdLibCLR.IRtdActivePublisherCLR myRtd;
	   private RtdDataRecordSet myData;
	   /// <summary>
	   /// Set at the start of Dispose and never cleared; every handler checks it first, so events
	   /// arriving during teardown never reach objects being disposed or already nulled.
	   /// </summary>
	   private bool myIsDisposing;
	   private System.Windows.Forms.Form myForm;
	   
      private static RtdDataProvider ourInstance = null;

      private RtdDataProvider( Kit kitToUse )
      {
	  	myData = new RtdDataRecordSet( kitToUse );
		myForm = new System.Windows.Forms.Form();
		myForm.ShowInTaskbar = false;
		myForm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
		myForm.Text = "RTD Helper Window";
		// Showing and then hiding the form makes WinForms create its window handle, while
		// minimizing and leaving it off the taskbar keep it out of sight.
		myForm.Show();
		myForm.Hide();
		// The publisher side of the RTD bus; its events are raised on the helper window's thread.
		myRtd = RtdLibProxy.Factory.CreateActiveClient(false, "FSP", "FSP Data Provider", true, myForm) as IRtdActivePublisherCLR;
		// Runs after both fields are assigned; if the "as" cast above yields null, only the
		// publisher subscriptions are skipped.
		linkEvents();
      }

      public void Dispose()
      {
	  	// Raised before anything is released, so handlers that fire while unlinking or disposing
	  	// return at once; the record set is disposed before the publisher.
	  	myIsDisposing = true;
		unlinkEvents();
		if ( myData != null )
		{
			myData.Dispose();
			myData = null;
		}
		if ( myRtd != null )
		{
			((IDisposable)myRtd).Dispose();
			myRtd = null;
		}
	  }
	  
      public static void InitInstance( Kit kit )
      {
		 // A repeat call while an instance exists is ignored, even with a different kit; call
		 // DeinitInstance first to rebuild.
		 if ( ourInstance == null )
		 {
			 ourInstance = new RtdDataProvider( kit );
		 }
      }

      public static void DeinitInstance()
      {
		 if ( ourInstance != null )
		 {
			 ourInstance.Dispose();
			 // Cleared after disposal so the next InitInstance builds a fresh provider.
			 ourInstance = null;
		 }
      }	  
      #region Events
      private void linkEvents()
      {
		if ( myRtd != null ) 
		{
			((IRtdActiveClientCLR)myRtd).EvConnected += myRtd_EvConnected;
			((IRtdActiveClientCLR)myRtd).EvDisconnected += myRtd_EvDisconnected;
			// Connection events live on the client interface and need the cast above; request
			// events come straight from the publisher interface.
			myRtd.EvSubscribeRq += myRtd_EvSubscribeRq;
			myRtd.EvUnsubscribeRq += myRtd_EvUnsubscribeRq;
			myRtd.EvUnsubscribeAllRq += myRtd_EvUnsubscribeAllRq;
			myRtd.EvRefreshRq += myRtd_EvRefreshRq;
		}
		if ( myData != null )
		{
			myData.EvValueChanged += myData_EvValueChanged;
		}
      }
      /// <summary>
      /// Mirrors linkEvents handler for handler, so every subscription made there is removed here.
      /// </summary>
      private void unlinkEvents()
      {
		if ( myRtd != null ) 
		{
			((IRtdActiveClientCLR)myRtd).EvConnected -= myRtd_EvConnected;
			((IRtdActiveClientCLR)myRtd).EvDisconnected -= myRtd_EvDisconnected;
			myRtd.EvSubscribeRq -= myRtd_EvSubscribeRq;
			myRtd.EvUnsubscribeRq -= myRtd_EvUnsubscribeRq;
			myRtd.EvUnsubscribeAllRq -= myRtd_EvUnsubscribeAllRq;
			myRtd.EvRefreshRq -= myRtd_EvRefreshRq;
		}
		if ( myData != null )
		{
			myData.EvValueChanged -= myData_EvValueChanged;
		}
      }

      private void myRtd_EvConnected(IRtdActiveClientCLR source)
      {
	  }
      
      private void myRtd_EvDisconnected(IRtdActiveClientCLR source, string reason)
      {
		 if ( myIsDisposing )
			return;		
		 // A lost connection drops every record, just as an unsubscribe-all request does.
		 myData.RemoveAll();
      }
      
      private void myRtd_EvSubscribeRq(IRtdActiveClientCLR source, UInt32 subsHandle, string topic)
      {
		 if ( myIsDisposing )
			return;
		
		// The publisher's handle is stored with the topic and comes back in myData_EvValueChanged,
		// which routes updates to that subscription.
		myData.Add( topic, subsHandle );
      }
      
      private void myRtd_EvUnsubscribeRq(IRtdActiveClientCLR source, UInt32 subsHandle)
      {
		 if ( myIsDisposing )
			return;
		 
		 myData.Remove( subsHandle );
      }
      
      private void myRtd_EvUnsubscribeAllRq(IRtdActiveClientCLR source)
      {
		 if ( myIsDisposing )
			return;
		
		 myData.RemoveAll();
      }
      
      private void myRtd_EvRefreshRq(IRtdActiveClientCLR source, UInt32[] subsHandleArray)
      {
		 if ( myIsDisposing )
			return;
		
		 myData.Refresh( subsHandleArray );
      }
      
      private void myData_EvValueChanged(uint handle, object value)
      {
		 if ( myIsDisposing )
			return;
		
		// Every outgoing value goes through PreprocessValue, so the publisher only receives the
		// plain types it yields.
		myRtd.SendValue( handle, PreprocessValue( value ) );
      }
	  
      #endregion
      /// <summary>
      /// This method MAY be difficult to understand, but only it knows Avalanche pure data types and knows
      /// which and how to convert to be passed to Excel.
      /// </summary>
      internal static object PreprocessValue( object value )
      {
		 // There are some custom types in Avalanche that must be converted to another representation
		 //  so that Excel can use them 		 
		 if ( value == null )
			return null;
		 
         // Each defined-check branch returns the plain value or a null of the matching nullable
         // type; boxing a null nullable gives a null reference, so an undefined Int32 reaches the
         // caller as null, while 42 stays a boxed 42.
         if ( value is Int32 )
         {
            Int32 tmp = (Int32)value;
            return Value.IsDefined( tmp ) ? tmp : (Int32?)null;
         }
         
         if ( value is Int64 )
         {
            Int64 tmp = (Int64)value;
            return Value.IsDefined( tmp ) ? tmp : (Int64?)null;
         }
         
         if ( value is Double )
         {
            Double tmp = (Double)value;
            return Value.IsDefined( tmp ) ? tmp : (Double?)null;
         }
         
         // Booleans and strings need no conversion and pass through unchanged.
         if ( value is Boolean )
         {
            return value;
         }
         
         if ( value is String )
         {
            return value;
         }
         
         if ( value is DateTime )
         {
            DateTime tmp = (DateTime)value;
            return Value.IsDefined( tmp ) ? tmp : (DateTime?)null;
         }
         
         if ( value is DateOrDateTime )
         {
            DateOrDateTime tmp = (DateOrDateTime)value;
            // DateOrDateTime carries its own IsUndefined flag instead of going through
            // Value.IsDefined.
            return !tmp.IsUndefined ? tmp.DateTime : (DateTime?)null;
         }
         
         // Dates are widened to DateTime so every date kind leaves as the same type.
         if ( value is Date )
         {
            Date tmp = (Date)value;
            return Value.IsDefined( tmp ) ? tmp.ToDateTime() : (DateTime?)null;
         }
         
         // Prices, volatilities, greeks and currencies all leave as doubles, or null when
         // undefined.
         if ( value is Price )
         {
            Price tmp = (Price)value;
            return tmp.IsDefined() ? tmp.AsDouble : (Double?)null;
         }

         // Sent as its Decoded form, with no definedness check.
         if ( value is SymbolName )
         {
            return ((SymbolName)value).Decoded;
         }

         if ( value is TVolatility )
         {
            TVolatility tmp = (TVolatility)value;
            return tmp.IsDefined() ? tmp.DoubleValue : (Double?)null;
         }

         if ( value is TGreek )
         {  
            TGreek tmp = (TGreek)value;
            return tmp.IsDefined() ? tmp.DoubleValue : (Double?)null;
         }

         if ( value is TCurrency )
         {
            TCurrency tmp = (TCurrency)value;
            return tmp.IsDefined() ? tmp.DoubleValue : (Double?)null;
         }
         
         // Sent as its string name, or null when undefined.
         if ( value is InstrumentType )
         {
            InstrumentType tmp = (InstrumentType)value;
            return tmp.IsDefined() ? tmp.ToString() : null;
         }		 

         if ( value is StatusDescription )
         {
            return ((StatusDescription)value).ToString();
         }
         
         if ( value is Error )
         {
            // An error becomes a single string, code then description: code 5 with description
            // "Timeout" gives "5|Timeout".
            return (value as Error).Code.ToString() + "|" + (value as Error).Description;
         }         
		 
		 // Any type not matched above is returned unchanged.
		 return value;
      }
   }
}
