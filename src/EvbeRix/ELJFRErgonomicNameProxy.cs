/*
 * Presents a futures symbol's short and long names before its expiration has been resolved. Until
 * then, both names are the decoded symbol text and the status is Downloading. If the resolver
 * already knows the resolved symbol, the constructor fetches the inner name from the kit at once.
 * Otherwise, the proxy registers as a resolver listener and `FuturesResolved` fetches it later.
 * From then on, the handlers copy the inner object's status and names onto the proxy and re-raise
 * name changes with the proxy as sender.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;

namespace EvbeRix
{
	internal class ELJFRErgonomicNameProxy : RefCountedStatusSource,ErgonomicName,IFuturesResolverListener
	{
		private SymbolName mySymbolName;
		private bool myIsSnapshot;
		private ELJFuturesResolver myResolver;
		private ErgonomicName myInnerObject;
		private string myShortName;
		private string myLongName;
		
		public ELJFRErgonomicNameProxy(ELJFuturesResolver resolver,SymbolName symbolName,bool isSnapshot = false)
			: base(StatusCode.Downloading,new SimpleStatusDescription("Resolving Expiration"))
		{
			myResolver = resolver;
			mySymbolName = symbolName;
			myIsSnapshot = isSnapshot;
			// These fallbacks are what callers see until an inner name object exists.
			myShortName = symbolName.Decoded;
			myLongName = symbolName.Decoded;

			// The same segmenter is passed to both `IsResolved` and the resolved-name lookup or
			// listener registration.
			var segmenter = new ESignalSymbolNameSegmenter(mySymbolName.Decoded,false);
			if (myResolver.IsResolved(mySymbolName,segmenter,null))
			{
				myInnerObject = myResolver.Kit.GetErgonomicNameFor(myResolver.GetResolvedSymbolName(mySymbolName,segmenter),myIsSnapshot,true,true);
				SetStatus(myInnerObject.StatusCode,myInnerObject.StatusDescription);
				myShortName = myInnerObject.ShortName;
				myLongName = myInnerObject.LongName;

				// Subscribing after the initial copy lets later status and name changes reach the
				// proxy through the handlers.
				myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.ErgonomicNameChanged += new ErgonomicNameChanged(OnInnerObjectErgonomicNameChanged);
			}
			else
			{
				SetStatus(StatusCode.Downloading,new SimpleStatusDescription("Downloading"));
				// `FuturesResolved` is called back once the resolver works out the expiration.
				myResolver.AddResolverListener(mySymbolName,segmenter,this);
			}
		}

		public string ShortName
		{
			get
			{
				return myShortName;
			}
		}

		public string LongName
		{
			get
			{
				return myLongName;
			}
		}

		public event ErgonomicNameChanged ErgonomicNameChanged;
		/// <summary>
		/// Before resolution the flag is only stored, and `FuturesResolved` passes it on when it
		/// creates the inner object.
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
			// Does nothing before resolution, because there is nothing to refresh yet.
			if (myInnerObject != null)
				myInnerObject.Refresh();
		}
		protected override void dispose()
		{
			// Unregisters unconditionally, which also covers a proxy disposed before resolution
			// ever arrived.
			myResolver.RemoveResolverListener(this);
			if (myInnerObject != null)
			{
				myInnerObject.StatusChangedEvent -= new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.ErgonomicNameChanged -= new ErgonomicNameChanged(OnInnerObjectErgonomicNameChanged);
				// Releases the reference obtained from the kit's `GetErgonomicNameFor` call.
				myInnerObject.DecrementRefCount();
			}
		}
		//---------------------------------------------IFuturesResolverListener
		public void FuturesResolved(SymbolName s,SymbolName resolvedsn)
		{
			// Unregisters first; `dispose` repeats the removal in case this callback never runs.
			myResolver.RemoveResolverListener(this);
			
			myInnerObject = myResolver.Kit.GetErgonomicNameFor(resolvedsn,myIsSnapshot,true,true);
			myShortName = myInnerObject.ShortName;
			myLongName = myInnerObject.LongName;
			// Calling the handlers directly copies the resolved status and names and raises
			// `ErgonomicNameChanged`, so existing subscribers learn the resolved names.
			OnInnerObjectStatusChanged(null);
			OnInnerObjectErgonomicNameChanged(null);
			SetStatus(myInnerObject.StatusCode,myInnerObject.StatusDescription);

			myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
			myInnerObject.ErgonomicNameChanged += new ErgonomicNameChanged(OnInnerObjectErgonomicNameChanged);
		}
		//---------------------------------------------private helpers
		
		private void OnInnerObjectStatusChanged(StatusSource source)
		{
			// Both handlers dereference `myInnerObject`, so they are only subscribed or called
			// after it has been assigned.
			SetStatus(myInnerObject.StatusCode,myInnerObject.StatusDescription);
		}
		private void OnInnerObjectErgonomicNameChanged(ErgonomicName n)
		{
			myShortName = myInnerObject.ShortName;
			myLongName = myInnerObject.LongName;
			// The proxy, not the inner object, is passed as sender, so subscribers only ever see
			// this object.
			if (ErgonomicNameChanged != null)
				ErgonomicNameChanged(this);
		}
}
}
