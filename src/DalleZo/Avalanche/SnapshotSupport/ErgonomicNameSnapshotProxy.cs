/*
 * Wraps an ErgonomicName from a SymbolInfoFacet so that it acts either live or as a snapshot. In
 * live mode the wrapped object is held, and its names, name-change events and status pass straight
 * through. In snapshot mode, as soon as the wrapped object's status is Ok, the short and long
 * names are copied and a release of the wrapped object is posted to the message queue; once it is
 * released, the properties return the copies. Switching modes or calling Refresh re-acquires the
 * wrapped object.
 */
namespace DalleZo.Avalanche.SnapshotSupport
{
	using System;

	using DalleZo.Utility;

	using DalleZo.Avalanche.RecordSuite;
	using DalleZo.Avalanche.KitSupport;
	using DalleZo.Avalanche.Utility;

	public class ErgonomicNameSnapshotProxy : RefCountedStatusSource, ErgonomicName
	{
		public ErgonomicNameSnapshotProxy(SymbolInfoFacet symbolInfoFacet, SymbolName symbol, bool isSnapshot)
		{
			mySymbolInfoFacet = symbolInfoFacet;
			mySymbol = symbol;
			myIsSnapshot = isSnapshot;
			initErgonomicName();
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

				initErgonomicName();
				// Going live re-acquires the wrapped object if a snapshot had released it; going
				// to snapshot captures the names and schedules the release at once if the wrapped
				// object is already Ok.
				procSnapshotIfReady();
			}
		}

		public void Refresh()
		{
			if (myIsSnapshot)
			{
				initErgonomicName();
				procSnapshotIfReady();
			}
		}

		protected override void dispose()
		{
			// Raised before the release, so a cache holding this proxy, such as SnapshotKitProxy,
			// drops it first; the EventArgs passed is null.
			if (Disposing != null)
			{
				Disposing(this, null);
			}

			deinitErgonomicName();
		}

		public SymbolName Symbol
		{
			get
			{
				return mySymbol;
			}
		}

		public event EventHandler Disposing;

		public string ShortName
		{
			get
			{
				if (myErgonomicName != null)
				{
					return myErgonomicName.ShortName;
				}

				return myShortName;
			}
		}

		public string LongName
		{
			get
			{
				if (myErgonomicName != null)
				{
					return myErgonomicName.LongName;
				}

				return myLongName;
			}
		}

		public event ErgonomicNameChanged ErgonomicNameChanged;

        private void procSnapshotIfReady()
        {
            if (myIsSnapshot && isErgonomicNameReady())
            {
                myShortName = myErgonomicName.ShortName;
                myLongName = myErgonomicName.LongName;

                // The release is deferred, so when this runs inside the wrapped object's own event
                // handlers it does not unsubscribe and drop the reference mid-callback; a second
                // call only posts a release that finds nothing left to do.
                deinitErgonomicNameLater();
            }
        }

        private bool isErgonomicNameReady()
        {
            if (myErgonomicName == null)
            {
                return false;
            }

            if (myErgonomicName.StatusCode != StatusCode.Ok)
			{
				return false;
			}
            
            return true;
        }

		private void initErgonomicName()
		{
			if (myErgonomicName == null)
			{
				myErgonomicName = mySymbolInfoFacet.GetErgonomicNameFor(mySymbol);
				myErgonomicName.ErgonomicNameChanged += OnErgonomicName_ErgonomicNameChanged;
				myErgonomicName.StatusChangedEvent += OnErgonomicName_StatusChangedEvent;
			}
		}

		private void deinitErgonomicName()
		{
			if (myErgonomicName != null)
			{
				myErgonomicName.ErgonomicNameChanged -= OnErgonomicName_ErgonomicNameChanged;
				myErgonomicName.StatusChangedEvent -= OnErgonomicName_StatusChangedEvent;
				myErgonomicName.DecrementRefCount();
				myErgonomicName = null;
			}
		}

		private void deinitErgonomicNameLater()
		{
            MessageQueuePoster.Post(new VoidFunction(deinitErgonomicNameIfSnapshot));
        }

		private void deinitErgonomicNameIfSnapshot()
		{
			// Checked when the posted call runs: if the proxy went live in between, the wrapped
			// object is kept.
			if (myIsSnapshot)
			{
				deinitErgonomicName();
			}
		}

		private void OnErgonomicName_ErgonomicNameChanged(ErgonomicName n)
		{
			// The copies are refreshed before listeners are told, so a handler reading ShortName
			// sees the new value.
			procSnapshotIfReady();

			if (ErgonomicNameChanged != null)
			{
				ErgonomicNameChanged(this);
			}
		}

		private void OnErgonomicName_StatusChangedEvent(StatusSource source)
		{
			procSnapshotIfReady();
			SetStatus(source.StatusCode, source.StatusDescription);
		}

		private SymbolInfoFacet mySymbolInfoFacet;
		private SymbolName mySymbol;
		private bool myIsSnapshot;
		private ErgonomicName myErgonomicName;
		private string myShortName;
		private string myLongName;
	}
}
