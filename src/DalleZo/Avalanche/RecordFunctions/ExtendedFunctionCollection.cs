/*
 * Builds the collection of named extended record functions for a kit. Each entry is an
 * ExtendedRecordFunction pairing a name with a parameter-type value, which decides how its raw
 * argument string is parsed. An ExtendedRecordDataSource is then built from the name and the
 * parsed parameters.
 */
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.ExtendedFunctionsCommon;
using DalleZo.Avalanche.KitSupport;
using System.Diagnostics.CodeAnalysis;
using static DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon;

namespace DalleZo.Avalanche.RecordFunctions 
{

    public class ExtendedFunctionCollection
    {
		/// <summary>
		/// A new collection is built on every call; RecordExpressionCreator caches the per-kit
		/// collection that includes it.
		/// </summary>
		public static FunctionCollection Create(Kit kit)
		{
			FunctionCollection collection = new FunctionCollection();
			collection.Add(new ExtendedRecordFunction(kit, "SUGARARB", EERFParamTypes.EERFPTMYOPTMY));
			collection.Add(new ExtendedRecordFunction(kit, "COFFEEARB", EERFParamTypes.EERFPTMYOPTMY));
			collection.Add(new ExtendedRecordFunction(kit, "COCOAARB", EERFParamTypes.EERFPTMYOPTMY));
			collection.Add(new ExtendedRecordFunction(kit, "HEATCRACK", EERFParamTypes.EERFPTMYOPTMY));
			collection.Add(new ExtendedRecordFunction(kit, "GASCRACK", EERFParamTypes.EERFPTMYOPTMY));
			collection.Add(new ExtendedRecordFunction(kit, "GASOILCRACK", EERFParamTypes.EERFPTMYOPTMY));
			collection.Add(new ExtendedRecordFunction(kit, "HOGO", EERFParamTypes.EERFPTMYOPTMY));
			collection.Add(new ExtendedRecordFunction(kit, "BRENTWTI", EERFParamTypes.EERFPTMYOPTMY));
			// Names sharing one EERFParamTypes value are parsed alike, so adding a function needs
			// only a name and the matching value.
			collection.Add(new ExtendedRecordFunction(kit, "SPREAD", EERFParamTypes.EERFPTSYMSYM));
			collection.Add(new ExtendedRecordFunction(kit, "RATIO", EERFParamTypes.EERFPTSYMSYM));
			
			collection.Add(new ExtendedRecordFunction(kit, "STRIP", EERFParamTypes.EERFPTROOTMYList));
			collection.Add(new ExtendedRecordFunction(kit, "AVG", EERFParamTypes.EERFPTSYMList));
			
			collection.Add(new ExtendedRecordFunction(kit, "OILSHARE", EERFParamTypes.EERFPTSYMSYM));
			collection.Add(new ExtendedRecordFunction(kit, "SOYCRUSH", EERFParamTypes.EERFPTSYMSYMSYM));
			collection.Add(new ExtendedRecordFunction(kit, "CORNCRUSH", EERFParamTypes.EERFPTSYMSYM));
			collection.Add(new ExtendedRecordFunction(kit, "BTUSPREAD", EERFParamTypes.EERFPTSYMSYM));
			return collection;
		}

		/// <summary>
		/// Create is static, and instances hold no state.
		/// </summary>
		public ExtendedFunctionCollection()
		{			
		}

    }
}
