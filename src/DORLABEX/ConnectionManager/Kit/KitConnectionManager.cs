/*
 * Drives one ELJKit connection through the status kept in Output. Initialize moves the status to
 * Initialized, and Step reconnects from Initialized or Disconnected. Connect disposes any old kit
 * and builds a new one. Kit status events are posted to the connection worker, which either sets
 * Connected or calls Disconnect. Data queries forward to Kit, which derived classes can redirect
 * by overriding it.
 */
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Common;
using DORLABEX.ConnectionManager.Kit.Entities;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using EvbeRix;

namespace DORLABEX.ConnectionManager.Kit
{
	public class KitConnectionManager : Common.ConnectionManager, Interfaces.IKitConnector, Factory.Kit.IKitConnector
	{
		/// <summary>
		/// Replaced on every Connect and cleared on Disconnect. It is volatile so each read sees
		/// the latest reference.
		/// </summary>
		private          volatile ELJKit  _kit;
		private readonly IWorker          _connectionProcessor;

		protected virtual ELJKit Kit => _kit;
		public            Input  Input  { get; }
		public            Output Output { get; }

		public override bool IsConnected     => Output.Status == Status.Connected;
		protected override bool IsInitialized => Input.IsInitialized;

		public bool IsSleeping => Output.Status == Status.SleptIn;

		public KitConnectionManager(IWorker connectionProcessor)
		{
			Input                = new Input();
			Output               = new Output(this);
			_connectionProcessor = connectionProcessor;
		}

		public void Initialize(ZephyrLoginHandler zephyrLoginHandler, EServerConnectionType connectionType)
		{
			Input.Initialize(zephyrLoginHandler, connectionType);
			Initialize();
		}

		protected override void Initialize()
		{
			// A sleeping manager keeps SleptIn, so Initialize does not overwrite it.
			if (!IsSleeping)
				Output.Status = Status.Initialized;
		}

		protected void InitializeConnection()
		{
			if (!Input.IsInitialized)
				return;
			Connect();
		}

		private int ConnTypeToMcSess(int ctype)
		{
			switch (ctype)
			{
				case 0:
					return -1;
				case 1:
					return 0;
				case 2:
					return 1;
				case 3:
					return 3;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Connect to ELJ Server
		/// </summary>
		public override void Connect()
		{
			// Tearing down the old kit first means its later events fail the source check below.
			// Starting from Initialized, this still passes through Disconnecting and Disconnected.
			Disconnect();

			Output.Status = Status.Connecting;
			_kit          = new ELJKit(Input.ZephyrLoginHandler);
			_kit.ConnectionStatusChanged += OnKitConnectionStatusChanged;
		}

		private void OnKitConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
		{
			// Events from a replaced or disposed kit are dropped, since Kit then refers to another
			// instance or to null.
			if (source != Kit)
				return;

			if (status == EConnectionStatus.Connected)
			{
				// The status change goes through the worker, so listener notification runs there
				// rather than inside the kit's event handler.
				_connectionProcessor.Post(() =>
				{
					Output.Status = Status.Connected;
				});
				return;
			}

			switch (status)
			{
				// Connecting leaves the status untouched; every other non-connected status, Disconnected
				// and Failed included, triggers a disconnect, so Step builds a new kit.
				case EConnectionStatus.Connecting:
					break;

				default:
					_connectionProcessor.Post(Disconnect);
					break;
			}
		}

		/// <summary>
		/// Disconnect from ELJ server
		/// </summary>
		public override void Disconnect()
		{
			// Repeated failure events post several Disconnects, and all but the first return here.
			// The kit is detached before Dispose, so events raised during disposal fail the source
			// check.
			if (Output.Status == Status.Disconnected)
				return;
			Output.Status = Status.Disconnecting;
			var kit = _kit;
			_kit = null;
			kit?.Dispose();
			Output.Status = Status.Disconnected;
		}

		public override void WakeUp()
		{
			Connect();
		}

		public override void Sleep()
		{
			Disconnect();
		}

		public override string GetStatus()
		{
			return Output.Status.ToString();
		}

		public override void Step(int tickCount)
		{
			// Only Initialized and Disconnected start a connection, so after Sleep the next Step
			// reconnects. Idle, Connecting, Connected, SleptIn and Error wait.
			switch (Output.Status)
			{
				case Status.Initialized:
				case Status.Disconnected:
					InitializeConnection();
					break;
			}
		}

		/// <summary>
		/// This method and the chain, record and time-series calls below dereference Kit directly,
		/// so they need a non-null kit. GetFlexFieldsInfo instead yields an empty sequence when
		/// there is no kit.
		/// </summary>
		public IEnumerable<RecordField> GetAllFields() => Kit.GetFields();

		public IEnumerable<TimeSeriesField> GetTimeSeriesFields(bool isIntraday) => ELJTimeSeriesIterator.AllFields;

		public IEnumerable<ELJFieldInfo> GetFlexFieldsInfo() => Kit?.GetFlexTimeSeriesFields() ?? Enumerable.Empty<ELJFieldInfo>();

		public IEnumerable<TimeSeriesField> GetFlexFields() => ELJTimeSeriesIterator.FlexFields;

		public IFuturesChain GetFuturesChainFor(string root, bool liveOnly) => Kit.GetFuturesChainFor(root, liveOnly);

		public IOptionChain GetOptionChainFor(string root, byte type) => Kit.GetOptionChainFor(root, (EOptionChainType)type);

		public Record GetRecordFor(SymbolName symbol, bool isSnapshot) => Kit.GetRecordFor(symbol, isSnapshot);

		public TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties tsProps) => Kit.GetTimeSeriesFor(symbol, tsProps);

		public ELJKit GetKit() => Kit;
	}
}
