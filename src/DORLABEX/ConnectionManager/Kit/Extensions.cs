/*
 * Hands out one shared ELJKit per MC session. GetELJKit goes through a single process-wide
 * provider, which returns its cached kit while the connector's session is unchanged. Otherwise it
 * disposes the cached kit and builds a new one from the connector's init, login and session
 * parameters.
 */
using System;
using com.dallezo.jmafkit.marketcenter;
using DORLABEX.ConnectionManager.MELVORIX.Interfaces;
using EvbeRix;

namespace DORLABEX.ConnectionManager.Kit
{
	internal static class Extensions
	{
		public static ELJKit GetELJKit(this IELJConnector eljConnector)
		{
			return KitProvider.Instance.GetKit(eljConnector);
		}

		private sealed class KitProvider : IDisposable
		{
			public static KitProvider Instance { get; } = new KitProvider();

			private volatile McSession                _mcSession;
			private volatile ELJKit                   _kit;
			private volatile bool                     _disposedValue;

			public KitProvider() {}

			public ELJKit GetKit(IELJConnector eljConnector)
			{
				// This is a reference comparison against the cached session, which starts as null.
				// A connector whose session is null therefore gets the still-null kit, and
				// alternating connectors with different sessions rebuild the kit on every call.
				if (eljConnector.GetMcSession() == _mcSession)
					return _kit;

				_kit?.Dispose();

				_mcSession = eljConnector.GetMcSession();
				_kit       = new ELJKit(_mcSession, eljConnector.Input.InitParameters, eljConnector.Input.LoginParameters, eljConnector.Input.SessionParameters);

				return _kit;
			}

			private void Dispose(bool disposing)
			{
				if (_disposedValue)
					return;

				var kit = _kit;
				_kit = null;
				kit?.Dispose();
				_disposedValue = true;
			}

			~KitProvider()
			{
				Dispose(false);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}
	}
}
