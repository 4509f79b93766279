using System;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.ExtendedFunctionsCommon;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using CommonUtility;
using static DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon;

namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// The chart form of a named spread formula (SUGARARB, SPREAD, STRIP...): its single raw
	/// argument is split by the parameter-type rule it was created with, the formula text is
	/// generated from it and compiled into a chart data source with the kit and time series
	/// properties of the chart, as ExtendedRecordFunction does for records.
	/// </summary>
	public class ExtendedFunction : RawParametersFunction, Function
	{
		private readonly Kit myKit;
		private readonly TimeSeriesProperties myTimeSeriesProperties;
		private readonly string myName;
		private readonly EERFParamTypes myParamTypes;

		public ExtendedFunction(Kit kit, TimeSeriesProperties timeSeriesProperties, string name, EERFParamTypes paramTypes)
		{
			Param.NotNull(kit);
			myKit = kit;
			myTimeSeriesProperties = timeSeriesProperties;
			myName = name;
			myParamTypes = paramTypes;
		}

		public Type GetReturnType()
		{
			return typeof(ChartDataSource);
		}

		public Type[] GetParameterTypes()
		{
			return new Type[1] { typeof(string) };
		}

		public void CheckParameters(string rawParameters, InputPosition pos, SymbolValidityChecker checker)
		{
			ParseRawString(rawParameters, pos, checker, myParamTypes);
		}

		/// <summary>
		/// The parameters were checked when the expression was validated, so no checker is passed.
		/// An unknown name gives the constant 0, as for records.
		/// </summary>
		public object Call(object[] parameters)
		{
			string[] paramsResult = ParseRawString((string)parameters[0], new InputPosition(1, 1), null, myParamTypes);
			ExtendedExpressionGenerator expGenerator = new ExtendedExpressionGenerator(myName, paramsResult, false);
			string expression = expGenerator.Expression ?? "0";

			FunctionCollection functions = ChartDataSourceCreator.GetLayerObjectExpressionFunctions(myKit, myTimeSeriesProperties);
			return ChartDataSourceCreator.Create(functions, "=" + expression, myKit, myTimeSeriesProperties, true);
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
