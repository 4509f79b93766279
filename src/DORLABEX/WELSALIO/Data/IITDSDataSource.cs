using System;
using CommonUtility;
using DORLABEX.WELSALIO.Interfaces;
using DalleZo.Avalanche;

namespace DORLABEX.WELSALIO.Data
{
	/// <summary>
	/// The base interface for implementors that serve WELSALIO data
	/// </summary>
	public interface IITDSDataSource : IConnectionStatus, IDisposable
	{
		/// <summary>
		/// Returns the list of all fields available to this datasource
		/// </summary>
		IITDSField[] AllFields { get; }

		/// <summary>
		/// Returns the list of all fields available to this datasource that can be mapped to a record
		/// </summary>
		IITDSField[] AllRecordMappableFields { get; }

		/// <summary>
		/// Return a record that will track the supplied symbol on this datasource
		/// </summary>
		IITDSRecord GetRecordFor(SymbolName s, bool isSnapshot, string eSignalSymbol);
		
		/// <summary>
		/// Returns a record for the supplied WebICE symbol
		/// </summary>
		IITDSRecord GetRecordFor(string webIceSymbol);		
	}
}
