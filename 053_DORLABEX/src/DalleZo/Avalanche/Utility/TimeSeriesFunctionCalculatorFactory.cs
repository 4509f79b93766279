using JaltaZa.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.Fundamental;
using DalleZo.Avalanche.Fundamental.Models;
using DalleZo.Avalanche.Fundamental.Values;
using DalleZo.Avalanche.FXSession;
using DalleZo.Avalanche.IQDataTable;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.RecordSuite.EventSources;
using DalleZo.Avalanche.RecordSuite.Utils;
using DalleZo.Avalanche.RecordSuite.Utils.FirstLastChange;
using DalleZo.Avalanche.RecordSuite.Utils.Pagination;
using DalleZo.Avalanche.RecordSuite.Utils.Replay;
using DalleZo.Avalanche.RecordSuite.Utils.RunningValues;
using DalleZo.Avalanche.RecordSuite.Utils.SortInfo;
using DalleZo.Avalanche.RecordSuite.Utils.Virtual;
using DalleZo.Avalanche.RTDConnector;
using DalleZo.Avalanche.SessionCapabilities;
using DalleZo.Avalanche.SymbolSearch;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility.Cascade;
using DalleZo.Avalanche.Utility.DataPaths.DataConduit;
using DalleZo.Avalanche.Utility.DataPaths.IrexCache;
using DalleZo.Avalanche.Utility.RtdConnectorServer;
using DalleZo.Avalanche.Watchlists.Clients;
using DalleZo.Avalanche.Watchlists.Model;
using DalleZo.ESignalKit;
using Capabilities = DalleZo.Avalanche.Utility.RtdConnectorServer.Capabilities;
using KillSwitch = DalleZo.Avalanche.SessionCapabilities.KillSwitch;
using Kit = DalleZo.Avalanche.Fundamental.Kit;
using SessionParameters = DalleZo.Avalanche.RTDConnector.SessionParameters;
using Symbol = DalleZo.Avalanche.Fundamental.Symbol;

namespace DalleZo.Avalanche.Utility
{
	/// <summary>
	/// Gives the expression engine a new TimeSeriesCalculator on each call.
	/// </summary>
	public class TimeSeriesFunctionCalculatorFactory : IFunctionValueCalculatorFactory
	{
		#region IFunctionValueCalculatorFactory Members

		public IFunctionValueCalculator Create()
		{
			return new TimeSeriesCalculator();
		}

		#endregion
	}
}
