/*
 * Exposes one named extended function to the expression parser as taking a single raw string
 * argument, parsed according to the parameter-type value given at construction. Both parameter
 * checking and the call use ParseRawString, and each call yields a new ExtendedRecordDataSource.
 */
using System;
using DalleZo.Avalanche.RecordFunctions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Expressions;
using DalleZo.Utility;
using CommonUtility;
using System.Diagnostics.CodeAnalysis;
using DalleZo.Avalanche.ExtendedFunctionsCommon;
using static DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon;

namespace DalleZo.Avalanche.RecordFunctions
{

	public class ExtendedRecordFunction : RawParametersFunction, Function
	{
        private readonly Kit myKit;
		private readonly string myName;
        private readonly EERFParamTypes myParamTypes;

        public ExtendedRecordFunction(Kit kit, string name, EERFParamTypes paramTypes)
		{
			Param.NotNull(kit);
			myKit = kit;
			myName = name;
            myParamTypes = paramTypes;
		}

		public Type GetReturnType()
		{
			return typeof(ExtendedRecordDataSource);
		}

		public Type[] GetParameterTypes()
		{
			// The whole argument text arrives as one string, which Call reads as parameters[0].
			return new Type[1] { typeof(string) };
		}

		public void CheckParameters(string rawParameters, InputPosition pos, SymbolValidityChecker checker)
		{
            ParseRawString(rawParameters, pos, checker, myParamTypes);
		}

		public object Call(object[] parameters)
		{
			// Parsed again without a symbol checker, and the resulting strings become the data
			// source's parameters.
			string[] paramsResult = ParseRawString((string)parameters[0], new InputPosition(1,1), null, myParamTypes);

			return new ExtendedRecordDataSource(myKit, myName, paramsResult);
		}

		public string GetName()
		{
			return myName;
		}

		public string[] GetParameterDiscriminators()
		{
			return new string[2];
		}
	}
}
