namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
	/// <summary>
	/// Functions the study language offers every study (StudyChartDataSource compiles study code
	/// with this type among the types to use): its public static methods are callable by name.
	/// Mathematics comes from System.Math through "using System.Math" in the study code.
	/// </summary>
	public static class StandardStudyFunctions
	{
		/// <summary>
		/// True for a value with no data (NaN); comparisons with it are all false.
		/// </summary>
		public static bool IsUndefined(double value)
		{
			return double.IsNaN(value);
		}
	}
}
