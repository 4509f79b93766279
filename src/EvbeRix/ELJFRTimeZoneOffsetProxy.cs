/*
 * Provides a time zone offset for a futures symbol whose expiration may still be unresolved.
 * Before resolution, the status is Downloading and the offset is zero. If the resolver already has
 * the resolved symbol, the constructor fetches the inner offset object from the kit immediately.
 * Otherwise, `FuturesResolved` does this later, after the proxy registers as a listener. Once the
 * inner object exists, every call is forwarded to it, and its status and offset changes are
 * re-raised from the proxy.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;

namespace EvbeRix
{
	internal class ELJFRTimeZoneOffsetProxy : RefCountedStatusSource,TimeZoneOffset,IFuturesResolverListener
	{
		private SymbolName mySymbolName;
		private bool myIsSnapshot;
		private ELJFuturesResolver myResolver;
		private TimeZoneOffset myInnerObject;
		
		public ELJFRTimeZoneOffsetProxy(ELJFuturesResolver resolver,SymbolName symbolName,bool isSnapshot = false)
			: base(StatusCode.Downloading,new SimpleStatusDescription("Resolving Expiration"))
		{
			myResolver = resolver;
			mySymbolName = symbolName;
			myIsSnapshot = isSnapshot;

			var segmenter = new ESignalSymbolNameSegmenter(mySymbolName.Decoded,false);
			if (myResolver.IsResolved(mySymbolName,segmenter,null))
			{
				myInnerObject = myResolver.Kit.GetTimeZoneOffsetFor(myResolver.GetResolvedSymbolName(mySymbolName,segmenter),myIsSnapshot,true);
				// Calling the handlers directly copies the inner status and raises
				// `TimeZoneOffsetChanged`; during construction the event usually has no
				// subscribers yet.
				OnInnerObjectStatusChanged(null);
				OnInnerObjectTimeZoneOffsetChanged(null);

				myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.TimeZoneOffsetChanged += new TimeZoneOffsetChanged(OnInnerObjectTimeZoneOffsetChanged);
			}
			else
			{
				SetStatus(StatusCode.Downloading,new SimpleStatusDescription("Downloading"));
				// The inner object stays null until the resolver calls `FuturesResolved`.
				myResolver.AddResolverListener(mySymbolName,segmenter,this);
			}
		}
		public TimeSpan GetOffsetFromUTC(DateTime t)
		{
			if (myInnerObject != null)
				return myInnerObject.GetOffsetFromUTC(t);
			// Before resolution, the offset is zero, so times are treated as UTC.
			return TimeSpan.FromMinutes(0);
		}
		
		public event TimeZoneOffsetChanged TimeZoneOffsetChanged;
		/// <summary>
		/// The flag is only stored until resolution, then it is handed to `GetTimeZoneOffsetFor`.
		/// </summary>
		public bool IsSnapshot
		{
			get
			{
				if (myInnerObject != null)
					return myInnerObject.IsSnapshot;
				return myIsSnapshot;
			}
			set
			{
				if (myInnerObject != null)
					myInnerObject.IsSnapshot = value;
				else
					myIsSnapshot = value;
			}
		}
		public void Refresh()
		{
			if (myInnerObject != null)
				myInnerObject.Refresh();
		}
		protected override void dispose()
		{
			// Removing the listener unconditionally covers disposal before resolution.
			myResolver.RemoveResolverListener(this);
			if (myInnerObject != null)
			{
				myInnerObject.StatusChangedEvent -= new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.TimeZoneOffsetChanged -= new TimeZoneOffsetChanged(OnInnerObjectTimeZoneOffsetChanged);
				// Releases the reference taken by `GetTimeZoneOffsetFor`.
				myInnerObject.DecrementRefCount();
			}
		}
		//---------------------------------------------IFuturesResolverListener
		public void FuturesResolved(SymbolName s,SymbolName resolvedsn)
		{
			// Unregisters before fetching the inner object; `dispose` repeats the removal as a
			// fallback.
			myResolver.RemoveResolverListener(this);
			
			myInnerObject = myResolver.Kit.GetTimeZoneOffsetFor(resolvedsn,myIsSnapshot,true);
			// Pulls the resolved status and notifies existing subscribers that the offset may now
			// differ from zero.
			OnInnerObjectStatusChanged(null);
			OnInnerObjectTimeZoneOffsetChanged(null);

			myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
			myInnerObject.TimeZoneOffsetChanged += new TimeZoneOffsetChanged(OnInnerObjectTimeZoneOffsetChanged);
		}
		//---------------------------------------------private helpers
		
		private void OnInnerObjectStatusChanged(StatusSource source)
		{
			// Only reachable once `myInnerObject` is set, because the handler is subscribed or
			// called only after assignment.
			SetStatus(myInnerObject.StatusCode,myInnerObject.StatusDescription);
		}
		private void OnInnerObjectTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
		{
			if (TimeZoneOffsetChanged != null)
				TimeZoneOffsetChanged(this);
		}
}
}
