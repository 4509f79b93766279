/*
 * Mirrors the status of a shared ELJ connector instead of owning a kit. Step subscribes to the
 * connector's status events while Idle. Each event sets Connected, after initializing the shared
 * kit, or else SleptIn or Disconnected. Disconnect unsubscribes.
 */
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.MELVORIX.Interfaces;
using DORLABEX.ConnectionManager.Kit.Entities;

namespace DORLABEX.ConnectionManager.Kit
{
	public class ProxyKitConnectionManager : KitConnectionManager
	{
		private readonly IELJConnector _eljConnector;

		protected override EvbeRix.ELJKit Kit => _eljConnector?.GetELJKit();

		public ProxyKitConnectionManager(IELJConnector eljConnector, IWorker connectionProcessor) : base(connectionProcessor)
		{
			_eljConnector = eljConnector;
		}

		public override void Connect()
		{
			// Removing the handler before adding it stops a repeated Connect from registering it
			// twice.
			_eljConnector.OnStatusChanged -= OnELJConnectorStatusChanged;
			_eljConnector.OnStatusChanged += OnELJConnectorStatusChanged;
		}

		private void OnELJConnectorStatusChanged(Common.Interfaces.IConnector sender)
		{
			if (sender.IsConnected)
			{
				Kit?.InitializeAfterConnect();
				Output.Status = Status.Connected;
				return;
			}

			if (_eljConnector.Output.Status == MELVORIX.Entities.Status.SleptIn)
				Output.Status = Status.SleptIn;
			else
				Output.Status = Status.Disconnected;
		}

		public override void Disconnect()
		{
			_eljConnector.OnStatusChanged -= OnELJConnectorStatusChanged;
			Output.Status = Status.Disconnected;
		}

		/// <summary>
		/// Sleep and wake-up belong to the shared connector, whose SleptIn status reaches this
		/// class through the handler.
		/// </summary>
		public override void WakeUp() {}
		public override void Sleep() {}

		public override void Step(int tickCount)
		{
			if (Output.Status == Status.Idle)
				Connect();
		}
	}
}
