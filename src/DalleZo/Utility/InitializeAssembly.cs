/*
 * Calls Init on five serializable proxy types from a static constructor, which the runtime runs
 * once, before InitializeAssembly is first used.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.RecordSuite;


namespace DalleZo.Utility
{
	public class InitializeAssembly
	{
		static InitializeAssembly()
		{
			SerializableKitLiveFormatDefProxy.Init();
			SerializableErgonomicNameProxy.Init();
			SerializableTimeZoneOffsetProxy.Init();
			SerializableKitRecordProxy.Init();
			SerializableKitTimeSeriesProxy.Init();
		}
	}

}
