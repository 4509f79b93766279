/*
 * Registers season average functions with the expression interpreter. SeasonAverageRecordFunction
 * takes a symbol token and an integer year, and each Call creates a new
 * SeasonAverageRecordDataSource using the function's fixed season and expired-contract flag.
 * SeasonAverageFunctionCollection.Create builds a FunctionCollection of ten such functions under
 * fixed upper-case names, all with expired contracts excluded.
 */
using System;

using DalleZo.Avalanche.Expressions;
using System.Windows.Forms;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
using DalleZo.Avalanche.KitSupport;
using CommonUtility;

namespace DalleZo.Avalanche.RecordFunctions
{
	/// <summary>
	/// A SeasonAverageRecordFunction object makes a season average data source available to the expression Interpreter.
	/// </summary>
	public class SeasonAverageRecordFunction : Function
	{
		private readonly Kit myKit;
		private readonly string myName;
		private readonly ESeason mySeason;
		private readonly bool myIncludeExpired;

        public SeasonAverageRecordFunction(Kit kit, string name, ESeason season, bool includeExpired)
        {
			Param.NotNull(kit);

            myKit = kit;
			myName = name;
			mySeason = season;
			myIncludeExpired = includeExpired;
        }

        #region Function Members

        /// <summary>
        /// The declared return type is the data source, not a value, so the interpreter can treat
        /// the result as a data source.
        /// </summary>
        public Type GetReturnType()
        {
            // this is a RecordDataSource object because we want the Interpreter to treat us as a data source
			return typeof(SeasonAverageRecordDataSource);
        }

        public Type[] GetParameterTypes()
        {
            // Declares a root symbol token followed by an integer year, which is the order Call
            // reads them in.
            return new Type[] { typeof(SymbolToken), typeof(int) };
        }

        /// <summary>
        /// Relies on the interpreter passing arguments that match GetParameterTypes. Each call
        /// creates a separate data source with its own resolver, and nothing is cached between
        /// calls.
        /// </summary>
        public object Call(object[] parameters)
        {
            string root = (parameters[0] as SymbolToken).Value;
            int year = (System.Int32)parameters[1];

            return new SeasonAverageRecordDataSource(myKit, root, year, mySeason, myIncludeExpired);
        }

		public string GetName()
		{
			return myName;
		}

		public string[] GetParameterDiscriminators()
		{
			// Returns one null entry per parameter.
			return new string[2];
		}

		#endregion
	}

	/// <summary>
	/// SeasonAverageFunctionCollection is a convenience class which contains all the built-in season average price functions
	/// </summary>
	public class SeasonAverageFunctionCollection
	{
		static public FunctionCollection Create(Kit kit)
		{
			FunctionCollection d = new FunctionCollection();
			// Every function here averages live contracts only. A season whose contracts have all
			// expired ends with the "All symbols have expired" error status.
			bool includeExpired = false;

			d.Add(new SeasonAverageRecordFunction(kit, "SUMMER", ESeason.ESSummer, includeExpired));
			d.Add(new SeasonAverageRecordFunction(kit, "WINTER", ESeason.ESWinter, includeExpired));
			d.Add(new SeasonAverageRecordFunction(kit, "ANNUAL", ESeason.ESWholeYear, includeExpired));
			// CAL uses its own season value, separate from the one ANNUAL uses.
			d.Add(new SeasonAverageRecordFunction(kit, "CAL", ESeason.ESWholeYearAlt, includeExpired));
			d.Add(new SeasonAverageRecordFunction(kit, "QUARTER1", ESeason.ESQuarter1, includeExpired));
			d.Add(new SeasonAverageRecordFunction(kit, "QUARTER2", ESeason.ESQuarter2, includeExpired));
			d.Add(new SeasonAverageRecordFunction(kit, "QUARTER3", ESeason.ESQuarter3, includeExpired));
			d.Add(new SeasonAverageRecordFunction(kit, "QUARTER4", ESeason.ESQuarter4, includeExpired));
			d.Add(new SeasonAverageRecordFunction(kit, "SEMIANNUAL1", ESeason.ESSemiAnnual1, includeExpired));
			d.Add(new SeasonAverageRecordFunction(kit, "SEMIANNUAL2", ESeason.ESSemiAnnual2, includeExpired));

			return d;
		}
	}
}
