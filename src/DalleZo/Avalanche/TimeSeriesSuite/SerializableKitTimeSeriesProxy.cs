using System;
using DalleZo.Avalanche;
using DalleZo.Utility;
using CommonUtility;
using System.Reflection;
using DalleZo.Avalanche.KitSupport;
using System.Runtime.Serialization;
using System.Collections;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	/// <summary>
	/// A serializable time series returned from SerializableKit
	/// 
	/// This object is "lived" at the time series provider side of the world and is returned from
	/// GetTimeSeriesFor for SerializableKits
	/// The object lets real othe time series to be created during deserialization.
	/// </summary>
	[Serializable]
	public class SerializableKitTimeSeriesProxy : TimeSeriesProxy, ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Creates the proxy for the specified symbol, kit and time series properties.
		/// This is run at the time series provider side of the world
		/// </summary>
		/// <param name="symbol"></param>
		/// <param name="kit"></param>
		/// <param name="timeSeriesProperties"></param>
		public SerializableKitTimeSeriesProxy(SymbolName symbol, Kit kit, TimeSeriesProperties timeSeriesProperties)
		{
			// The kit must implement TimeSeriesFacet, or the cast throws InvalidCastException. The
			// reference returned by GetTimeSeriesFor is released once the series has been handed
			// to SetInnerTimeSeries.
			mySymbolName = symbol;
			myTimeSeriesProperties = timeSeriesProperties;

			TimeSeriesFacet timeSeriesFacet = (TimeSeriesFacet)kit;
			TimeSeries myTS = timeSeriesFacet.GetTimeSeriesFor(mySymbolName, myTimeSeriesProperties);
			SetInnerTimeSeries(myTS);
			myTS.DecrementRefCount();
		}

		/// <summary>
		/// Deserialization constructor, invoked by .NET serialzation on the client side of the world
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public SerializableKitTimeSeriesProxy(SerializationInfo info, StreamingContext context) : base(0)
		{
			// Only the symbol travels in the stream. StreamingContext.Context must be an
			// IDictionary holding the properties under the string name of TimeSeriesProperties,
			// and the kit wrapper under the Type object typeof(Kit).
			mySymbolName = (SymbolName)info.GetValue("mySymbolName", typeof(object));
			IDictionary dict = (IDictionary)context.Context;
			myTimeSeriesProperties = (TimeSeriesProperties)dict[typeof(TimeSeriesProperties).Name];
            SerializableKitInterface serializableKitInterface = (SerializableKitInterface)dict[typeof(Kit)];
            Kit kit = serializableKitInterface.UnderlyingKit;

			TimeSeriesFacet timeSeriesFacet = (TimeSeriesFacet)kit;
			TimeSeries myTS = timeSeriesFacet.GetTimeSeriesFor(mySymbolName, myTimeSeriesProperties);
			SetInnerTimeSeries(myTS);
			myTS.DecrementRefCount();
		}

		/// <summary>
		/// Deserialization only invokes the subscription hook, which does nothing for this class.
		/// </summary>
		protected override void OnDeserialization()
		{
			SubscribeToEventsOnDeserialization();
		}

		protected override void SubscribeToEventsOnDeserialization()
		{
			// the real time series notifies us of events :)
		}

		#region IDeserializationCallback Members
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			OnDeserialization();
		}
		#endregion

		#region ISerializable Members
		/// <summary>
		/// Writes only the symbol. The receiving side supplies properties and kit through the
		/// StreamingContext.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("mySymbolName", mySymbolName);
		}
		#endregion


		/// <summary>
		/// Run this method at the server side of the time series world to substitute our implementation
		/// of TimeSeries for the Time Series provider kit
		/// </summary>
		public static void Init()
		{
			// GetMethod by name throws AmbiguousMatchException if GetTimeSeriesFor is overloaded
			// on TimeSeriesFacet.
			SerializableKitProxyMethodRegistry.AddMethod(typeof(TimeSeriesFacet).GetMethod("GetTimeSeriesFor"),
				new HijackedMethodImplementation(MyHijackedMethodImplementation));
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="realObject"></param>
		/// <param name="proxy"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		private static object MyHijackedMethodImplementation(object realObject, object proxy, object[] parameters)
		{
			Param.NotNull(realObject, proxy);
			Param.ArrayNotNull(parameters);
			// Parameters arrive in GetTimeSeriesFor's order: symbol first, then properties.
			SymbolName symbolName = (SymbolName)parameters[0];
			TimeSeriesProperties timeSeriesProperties = (TimeSeriesProperties)parameters[1];
			Kit kit = (Kit)realObject;

			return new SerializableKitTimeSeriesProxy(symbolName, kit, timeSeriesProperties);
		}

		private SymbolName mySymbolName;
		private TimeSeriesProperties myTimeSeriesProperties;
	}
}
