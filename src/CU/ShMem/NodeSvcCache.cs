using System.Collections.Generic;
using System;

namespace CU.ShMem
{
	/// <summary>
	/// A cache for NodeSvcs.
	/// Stores any INodeSvc by request, e.g. 'IndexRequest', which provides value based hashing via overriding of Object.GetHashCode() and Object.Equals().
	/// Provides a single threaded interface via NodeSvcProxies.
	/// Provides caching functionality for NodeSvcs. Consistently provides the same instance for requests that are equal.
	/// Keeps result around until all references are released by the user.
	/// </summary>
	/// <typeparam name="TRq">Type of request to act as key.</typeparam>
	public abstract class NodeSvcCache<TRq>
	{
		/// <summary>
		/// Entries are never removed from this dictionary, so one service stays cached per distinct
		/// request for the cache's lifetime.
		/// </summary>
		private Dictionary<TRq, INodeSvc> myDict = new Dictionary<TRq, INodeSvc>();

		/// <summary>
		/// Constructs and add a new service for the given request.
		/// </summary>
		/// <param name="rq">Request.</param>
		protected abstract INodeSvc ConstructInnerSvc(TRq rq);

		/// <summary>
		/// Returns a NodeSvc for a given request.
		/// </summary>
		/// <param name="rq">Request. Any type that defines valid Equal() and GetHashCode() functions to act as key for comparison/lookup.</param>
		/// <returns>A NodeSvc proxy for a request. Guaranteed that all svcs returned for the same request are the same instance. Returns null to indicate error.</returns>
		public INodeSvc Get(TRq rq)
		{
			// A null inner service, caused by a failed construction, is returned as null.
			INodeSvc inner = GetInnerSvc(rq);
			return inner == null ? null : new NodeSvcProxy(inner, null, null);
		}

		/// <summary>
		/// Polls until the request is ready. Subsequent ready calls will fire onChanged or onInfo.
		/// </summary>
		/// <param name="rq">Request.</param>
		/// <param name="onChanged">Callback for respond.</param>
		/// <param name="onInfo">Callback for personalities.</param>
		/// <returns>A NodeSvc proxy for a request. Guaranteed that all svcs returned for the same request are the same instance.</returns>
		public INodeSvc Get(TRq rq, Action<INodeSvc> onChanged, Action<INodeSvc> onInfo = null)
		{
			return new NodeSvcProxy(GetInnerSvc(rq), onChanged, onInfo);
		}

		/// <summary>
		/// Returns an INodeSvc for a given request. Listens to the returned service and notifies client code as per the given callback actions. Client code receives events on the same thread this method was called.
		/// Multiple requests return the same INodeSvc instance, but client code obtains unique proxies to the same instance. The returned reference counter locks the INodeSvc, but the proxy unlocks it again upon destruction.
		/// </summary>
		/// <param name="rq">Request.</param>
		/// <returns>INodeSvc instance for a give request. Guaranteed that all svcs returned for the same request are the same instance.</returns>
		protected INodeSvc GetInnerSvc(TRq rq)
		{
			INodeSvc svc;
			// A newly constructed service is taken as already holding the first reference. Each
			// later hit adds one, which gives one reference per proxy handed out.
			if (!myDict.TryGetValue(rq, out svc))
			{
				svc = ConstructInnerSvc(rq);
				// A failed construction is not cached, so the next Get for the same request tries
				// again.
				if (svc == null) return null;

				// The request is used as a dictionary key, so its Equals and GetHashCode must stay
				// unchanged while it is cached.
				myDict[rq] = svc;
			}
			else
				svc.AddRef();

			return svc;
		}
	}

	/// <summary>
	/// A cache for NodeSvcs.
	/// Stores any INodeSvc by request, e.g. 'IndexRequest', which provides value based hashing via overriding of Object.GetHashCode() and Object.Equals().
	/// Provides a single threaded interface via NodeSvcProxies.
	/// Provides caching functionality for NodeSvcs. Consistently provides the same instance for requests that are equal.
	/// Keeps result around until all references are released by the user.
	/// </summary>
	/// <typeparam name="TRq">Type of request to act as key.</typeparam>
	public abstract class NodeSvcCacheT<TRq, TRqView, TRpView> : NodeSvcCache<TRq>
	{
		/// <summary>
		/// Returns a NodeSvc for a given request.
		/// </summary>
		/// <param name="rq">Request. Any type that defines valid Equal() and GetHashCode() functions to act as key for comparison/lookup.</param>
		/// <returns>A NodeSvc proxy for a request. Guaranteed that all svcs returned for the same request are the same instance. Returns null to indicate error.</returns>
		public INodeSvcT<TRqView, TRpView> Get(TRq rq)
		{
			// A failed construction gives null. If the inner service does not implement the typed
			// interface, the 'as' cast yields null and the proxy wraps null.
			INodeSvc inner = GetInnerSvc(rq);
			return inner == null ? null : new NodeSvcProxyT<TRq, TRqView, TRpView>(inner as INodeSvcT<TRqView, TRpView>);
		}

		/// <summary>
		/// Polls until the request is ready. Subsequent ready calls will fire onChanged or onInfo.
		/// </summary>
		/// <param name="rq">Request.</param>
		/// <param name="onChanged">Callback for respond.</param>
		/// <param name="onInfo">Callback for personalities.</param>
		/// <returns>A NodeSvc proxy for a request. Guaranteed that all svcs returned for the same request are the same instance.</returns>
		public INodeSvcT<TRqView, TRpView> Get(TRq rq, Action<INodeSvcT<TRqView, TRpView>> onChanged, Action<INodeSvcT<TRqView, TRpView>> onInfo = null)
		{
			return new NodeSvcProxyT<TRq, TRqView, TRpView>(GetInnerSvc(rq) as INodeSvcT<TRqView, TRpView>, onChanged, onInfo);
		}

		/// <summary>
		/// Polls until the request is ready. Subsequent ready calls will fire onChanged or onInfo.
		/// </summary>
		/// <param name="rq">Request.</param>
		/// <param name="onChanged">Callback for respond.</param>
		/// <param name="onInfo">Callback for personalities.</param>
		/// <returns>A NodeSvc proxy for a request. Guaranteed that all svcs returned for the same request are the same instance.</returns>
		public INodeSvcT<TRqView, TRpView> Get(TRq rq, Action onChanged, Action onInfo = null)
		{
			return new NodeSvcProxyT<TRq, TRqView, TRpView>(GetInnerSvc(rq) as INodeSvcT<TRqView, TRpView>, onChanged, onInfo);
		}
	}

	/// <summary>
	/// A cache for NodeSvcs.
	/// Stores any INodeSvc by request, e.g. 'IndexRequest', which provides value based hashing via overriding of Object.GetHashCode() and Object.Equals().
	/// Provides a single threaded interface via NodeSvcProxies.
	/// Provides caching functionality for NodeSvcs. Consistently provides the same instance for requests that are equal.
	/// Keeps result around until all references are released by the user.
	/// </summary>
	/// <typeparam name="TRq">Type of request to act as key.</typeparam>
	public abstract class NodeSvcCacheTT<TThis, TRq, TRqView, TRpView, TInfoView> : NodeSvcCache<TRq>
		where TThis : class, INodeSvcT<TRqView, TRpView>
	{
		/// <summary>
		/// Returns a NodeSvc for a given request.
		/// </summary>
		/// <param name="rq">Request. Any type that defines valid Equal() and GetHashCode() functions to act as key for comparison/lookup.</param>
		/// <returns>A NodeSvc proxy for a request. Guaranteed that all svcs returned for the same request are the same instance. Returns null to indicate error.</returns>
		public TThis Get(TRq rq)
		{
			// A failed construction gives null. If the proxy type is not a TThis, the result is null
			// while the inner reference has already been added.
			INodeSvc inner = GetInnerSvc(rq);
			return inner == null ? null : new NodeSvcProxyTT<TThis, TRq, TRqView, TRpView, TInfoView>(inner as INodeSvcT<TRqView, TRpView>) as TThis;
		}

		/// <summary>
		/// Polls until the request is ready. Subsequent ready calls will fire onChanged or onInfo.
		/// </summary>
		/// <param name="rq">Request.</param>
		/// <param name="onChanged">Callback for respond.</param>
		/// <param name="onInfo">Callback for personalities.</param>
		/// <returns>A NodeSvc proxy for a request. Guaranteed that all svcs returned for the same request are the same instance.</returns>
		public TThis Get(TRq rq, Action<TThis> onChanged, Action<TThis> onInfo = null)
		{
			return new NodeSvcProxyTT<TThis, TRq, TRqView, TRpView, TInfoView>(GetInnerSvc(rq) as INodeSvcT<TRqView, TRpView>, onChanged, onInfo) as TThis;
		}
	}
}
