/*
 * Wraps a TimeZoneOffset from a SymbolInfoFacet so that it acts either live or as a snapshot. When
 * live, it holds the wrapped object and forwards offsets, change events and status. As a snapshot,
 * once the wrapped object reports Ok, it records one offset and posts a deferred release. After
 * that release, GetOffsetFromUTC answers from the recorded value.
 */
namespace DalleZo.Avalanche.SnapshotSupport
{
	using System;

	using DalleZo.Utility;

	using DalleZo.Avalanche.RecordSuite;
	using DalleZo.Avalanche.KitSupport;
	using DalleZo.Avalanche.Utility;

	public class TimeZoneOffsetSnapshotProxy : RefCountedStatusSource, TimeZoneOffset
	{
		public TimeZoneOffsetSnapshotProxy(SymbolInfoFacet symbolInfoFacet, SymbolName symbol, bool isSnapshot)
		{
			mySymbolInfoFacet = symbolInfoFacet;
			mySymbol = symbol;
			myIsSnapshot = isSnapshot;
			initTimeZoneOffset();
			procSnapshotIfReady();
		}

		public bool IsSnapshot
		{
			get
			{
				return myIsSnapshot;
			}

			set
			{
				if (myIsSnapshot == value)
				{
					return;
				}
				
				myIsSnapshot = value;

				initTimeZoneOffset();
				procSnapshotIfReady();
			}
		}

		public void Refresh()
		{
			if (myIsSnapshot)
			{
				initTimeZoneOffset();
				procSnapshotIfReady();
			}
		}

		protected override void dispose()
		{
			if (Disposing != null)
			{
				Disposing(this, null);
			}

			deinitTimeZoneOffset();
		}

		public SymbolName Symbol
		{
			get
			{
				return mySymbol;
			}
		}

		public event EventHandler Disposing;

		/// <summary>
		/// Once a snapshot has released the wrapped object, t is ignored and the captured offset is
		/// returned for any date. Before any capture the wrapped object is still held, except after
		/// disposal, when the default TimeSpan.Zero comes back.
		/// </summary>
		public System.TimeSpan GetOffsetFromUTC(System.DateTime t)
		{
			if (myTimeZoneOffset != null)
			{
				return myTimeZoneOffset.GetOffsetFromUTC(t);
			}

			return myOffsetFromUtc;
		}

		public event TimeZoneOffsetChanged TimeZoneOffsetChanged;

        private void procSnapshotIfReady()
        {
            if (myIsSnapshot && isTimeZoneOffsetReady())
            {
                // Sampled at the local current time, so the recorded value is the offset in force
                // now, not the one for any later time passed to GetOffsetFromUTC.
                myOffsetFromUtc = myTimeZoneOffset.GetOffsetFromUTC(DateTime.Now);

                // Posted rather than done here, so a call from the wrapped object's event handlers
                // does not unsubscribe or release it mid-callback; the posted call re-checks the
                // mode and releases nothing if the proxy went live meanwhile.
                deinitTimeZoneOffsetLater();
            }
        }

        private bool isTimeZoneOffsetReady()
        {
            if (myTimeZoneOffset == null)
            {
                return false;
            }

            if (myTimeZoneOffset.StatusCode != StatusCode.Ok)
			{
				return false;
			}
            
            return true;
        }

		private void initTimeZoneOffset()
		{
			if (myTimeZoneOffset == null)
			{
				myTimeZoneOffset = mySymbolInfoFacet.GetTimeZoneOffsetFor(mySymbol);
				myTimeZoneOffset.TimeZoneOffsetChanged += OnTimeZoneOffset_TimeZoneOffsetChanged;
				myTimeZoneOffset.StatusChangedEvent += OnTimeZoneOffset_StatusChangedEvent;
			}
		}

		private void deinitTimeZoneOffset()
		{
			if (myTimeZoneOffset != null)
			{
				myTimeZoneOffset.TimeZoneOffsetChanged -= OnTimeZoneOffset_TimeZoneOffsetChanged;
				myTimeZoneOffset.StatusChangedEvent -= OnTimeZoneOffset_StatusChangedEvent;
				myTimeZoneOffset.DecrementRefCount();
				myTimeZoneOffset = null;
			}
		}

		private void deinitTimeZoneOffsetLater()
		{
            MessageQueuePoster.Post(new VoidFunction(deinitTimeZoneOffsetIfSnapshot));
        }

		private void deinitTimeZoneOffsetIfSnapshot()
		{
			if (myIsSnapshot)
			{
				deinitTimeZoneOffset();
			}
		}

		private void OnTimeZoneOffset_TimeZoneOffsetChanged(TimeZoneOffset n)
		{
			procSnapshotIfReady();

			if (TimeZoneOffsetChanged != null)
			{
				TimeZoneOffsetChanged(this);
			}
		}

		private void OnTimeZoneOffset_StatusChangedEvent(StatusSource source)
		{
			// Capture comes before SetStatus, so a listener reacting to Ok already finds the
			// offset recorded.
			procSnapshotIfReady();
			SetStatus(source.StatusCode, source.StatusDescription);
		}

		private SymbolInfoFacet mySymbolInfoFacet;
		private SymbolName mySymbol;
		private bool myIsSnapshot;
		private TimeZoneOffset myTimeZoneOffset;
		private System.TimeSpan myOffsetFromUtc;
	}
}
