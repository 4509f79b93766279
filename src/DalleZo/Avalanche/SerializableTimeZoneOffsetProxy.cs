using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche
{
   [Serializable]
   public class SerializableTimeZoneOffsetProxy : TimeZoneOffsetPlaceholder,
      System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback
   {
      /// <summary>
      /// The kit is cast through object to SymbolInfoFacet, so it must implement that interface or
      /// the cast throws.
      /// </summary>
      public SerializableTimeZoneOffsetProxy(SymbolName symbol, Kit kit)
      {
         this.mySymbolName = symbol;
         SymbolInfoFacet symbolProvider = (SymbolInfoFacet) (object) kit;
         TimeZoneOffset timeZoneOffset = symbolProvider.GetTimeZoneOffsetFor(symbol);
         this.SetTimeZoneOffset(timeZoneOffset);
         timeZoneOffset.DecrementRefCount();
      }

      /// <summary>
      /// The streaming context's Context must be an IDictionary holding a SerializableKitInterface
      /// under typeof(Kit); the offset is looked up on its UnderlyingKit.
      /// </summary>
      public SerializableTimeZoneOffsetProxy(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
         :
            base(0)
      {
         this.mySymbolName = (SymbolName) info.GetValue("mySymbolName", typeof (object));

         System.Collections.IDictionary idict = (System.Collections.IDictionary) context.Context;
         Kit realKit = ((SerializableKitInterface) (idict[typeof (Kit)])).UnderlyingKit;
         SymbolInfoFacet symbolProvider = (SymbolInfoFacet) (object) realKit;
         TimeZoneOffset timeZoneOffset = symbolProvider.GetTimeZoneOffsetFor(this.mySymbolName);
         this.SetTimeZoneOffset(timeZoneOffset);
         timeZoneOffset.DecrementRefCount();
      }

      protected override void OnDeserialization()
      {
         this.SubscribeToEventsOnDeserialization();
      }

      /// <summary>
      /// Empty, so the deserialization callback adds no subscriptions for this type.
      /// </summary>
      protected override void SubscribeToEventsOnDeserialization()
      {
      }

      void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
      {
         this.OnDeserialization();
      }

      /// <summary>
      /// Only the symbol is written; the offset itself is rebuilt from the kit when read.
      /// </summary>
      public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      {
         info.AddValue("mySymbolName", this.mySymbolName);
      }

      private SymbolName mySymbolName;

      public static void Init()
      {
         // The registry entry is keyed by the GetTimeZoneOffsetFor overload that takes a single
         // SymbolName.
         SerializableKitProxyMethodRegistry.AddMethod(
            typeof (SymbolInfoFacet).GetMethod("GetTimeZoneOffsetFor",
                                               new System.Type[] {typeof (SymbolName)}),
            new DalleZo.Utility.HijackedMethodImplementation(MyHijackedMethodImplementation));
      }

      /// <summary>
      /// The first parameter is the symbol, and realObject is the kit; the proxy argument is only
      /// null-checked.
      /// </summary>
      private static object MyHijackedMethodImplementation(object realObject, object proxy, object[] parameters)
      {
         CommonUtility.Param.NotNull(realObject, proxy);
         CommonUtility.Param.ArrayNotNull(parameters);
         SymbolName symbol = (SymbolName) (parameters[0]);
         Kit kit = (Kit) (realObject);
         return new SerializableTimeZoneOffsetProxy(symbol, kit);
      }
   } //End Of Class: SerializableTimeZoneOffsetProxy
} //End Of Namespace: DalleZo.Avalanche
