/*
 * Base for data tests: holds a Kit, lazily builds a daily-aggregated series for DefaultSymbol
 * through the Kit's TimeSeriesFacet, and offers a polling wait.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Tests {
	public class DataTest {
		public delegate bool Flag();

		public Kit Kit {
			get {
				return myKit;
			}
			set {
				myKit = value;
			}
		}

		protected TimeSeries DefaultSeries {
			get {
				if (myDefaultSeries == null) {
					myDefaultSeries = CreateTimeSeries(DefaultSymbol);
				}
				return myDefaultSeries;
			}
		}

		protected virtual TimeSeries CreateTimeSeries(string symbol, TimeSeriesProperties props) {
			return (Kit as TimeSeriesFacet).GetTimeSeriesFor(new SymbolName(symbol), props);
		}

		protected virtual TimeSeries CreateTimeSeries(string symbol) {
			return CreateTimeSeries(symbol, new SimpleTimeSeriesProperties(Aggregation.Daily));
		}

		protected void WaitUntil(Flag flag, int expiryInMs) {
			int sleptTime = 0;
			int sleepInterval = 100;
			// Polls every 100 ms, pumping the Windows Forms message queue between polls, and
			// returns silently on timeout. With 250 ms it sleeps three times and gives up at 300
			// ms.
			while (!flag()) {
				if (sleptTime > expiryInMs) break;
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(sleepInterval);
				sleptTime += sleepInterval;
			}
		}

		protected string DefaultSymbol = "CL 1!";

		private Kit myKit;
		private TimeSeries myDefaultSeries;
	}
}
