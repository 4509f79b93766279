/*
 * Builds one node provider that fronts a fixed set of child providers and routes service links for
 * them. Construct makes an instance that fills its list from CreateProviders, and Initialize calls
 * the base Initialize only once every child reports it is initialized. OnAdded, OnRemoving and
 * OnRefresh first let the link factory claim a link, and fall back to ServiceProcessor or the base
 * class when it declines. Stop and Dispose both tear the children down, and the IList members
 * forward straight to the same list.
 */
using CU.ShMem;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.Providers.KitProvider.ServmitaViks;
using DORLABEX.Base.ProviderKit;
using DORLABEX.Common.Processors;
using DORLABEX.Providers.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Providers.CompositeProvider
{
    //////////////////////////////////////////////////////////////////////////////
    public sealed class CompositeProvider
        : Provider, IList<INodeProvider>
    {
        /// <summary>
        /// Child providers; Initialize, Deinitialize, Dispose and all IList members share this one
        /// list.
        /// </summary>
        private readonly List<INodeProvider> _providers;
        /// <summary>
        /// Set only by the constructor; Construct passes true, so instances it creates always fill
        /// the list from CreateProviders.
        /// </summary>
        private readonly bool _includeKnownProviders;
        private CompositeProviderLinkFactory _linkFactory;

        /// <summary>
        /// Private, so Construct is the only way to get an instance.
        /// </summary>
        private CompositeProvider(bool includeKnownProviders)
            : base(null, false)
        {
            _includeKnownProviders = includeKnownProviders;
            _providers = new List<INodeProvider>();
            // The factory is created up front so the link callbacks can use it before or after
            // initialization.
            _linkFactory = new CompositeProviderLinkFactory();
        }

        //////////////////////////////////////////////////////////////////////////////
        public override void Initialize()
        {
            // When true, the base Initialize is deferred until all children are initialized;
            // otherwise it runs at once.
            if (_includeKnownProviders)
            {
                // Appends to whatever is already in the list, so items added earlier through Add
                // also count toward the wait.
                _providers.AddRange(CreateProviders());

                // Target fixed before any callback can fire; with the 20 providers from
                // CreateProviders and an empty list it is 20.
                var count = _providers.Count;
                // Concurrent because children may raise OnInitialized from other threads; used as
                // a set keyed by provider.
                var initialized = new ConcurrentDictionary<INodeProvider, object>();

                // Declared as null first so the lambda can refer to itself and unsubscribe.
                Action<INodeProvider> onProviderInitialized = null;
                // Each child unsubscribes itself, is recorded, and the callback that brings the
                // set to the full count runs base.Initialize. For example, with 18 of 20 already
                // initialized, the second of the two pending callbacks reaches 20.
                onProviderInitialized = provider =>
                {
                    ((Provider)provider).OnInitialized -= onProviderInitialized;

                    initialized[provider] = provider;

                    if (initialized.Count == count)
                    {
                        base.Initialize();
                        initialized.Clear();
                    }
                };
                
                // Each child must derive from Provider or the cast throws; already-initialized
                // children are recorded now and only the rest are subscribed.
                foreach (var provider in _providers.Select(it => (Provider)it))
                    if (provider.IsInitialized)
                        initialized[provider] = provider;
                    else
                        provider.OnInitialized += onProviderInitialized;

                // Handles the case where every child was already initialized, so no callback will
                // ever fire.
                if (initialized.Count == count)
                {
                    base.Initialize();
                    // Clearing drops the references once they are no longer needed.
                    initialized.Clear();
                }
            }
            else
            {
                base.Initialize();
            }
        }

        /// <summary>
        /// Lazily yields one new instance of each known child provider, 20 in all, in a fixed
        /// order.
        /// </summary>
        private static IEnumerable<INodeProvider> CreateProviders()
        {
            yield return new DORLABEX.Providers.ConfigurationProvider.Provider();
            yield return new FieldAutoCompleteProvider();
            yield return new SymbolAutoCompleteProvider();
            yield return new ConnectionParamsProvider();
            yield return new ConnectionDetailsProvider();
            yield return new EntitledWidgetsListProvider();
            yield return new DORLABEX.Providers.LauncherProvider.Provider();
            yield return new DORLABEX.Providers.ELJProvider.Provider();
            yield return new DORLABEX.Providers.StudyProvider.Provider();
            yield return new DORLABEX.Providers.KitProvider.Provider();
            yield return new DORLABEX.Providers.ESignalProvider.Provider();
            yield return new DORLABEX.Providers.RecognitionProvider.Provider();
            yield return new DORLABEX.Providers.CScreenProvider.Provider();
            yield return new DORLABEX.Providers.IPAProvider.Provider();
            yield return new DORLABEX.Providers.FileProvider.DefaultParamsProvider();
            yield return new DORLABEX.Providers.FileProvider.DefaultsProvider();
            yield return new DORLABEX.Providers.FileProvider.FavoritesProvider();
            yield return new DORLABEX.Providers.FileProvider.FileProvider();
            yield return new DORLABEX.Providers.FileProvider.FrequentsProvider();
            yield return new DORLABEX.Providers.FileProvider.RecentsProvider();
        }

        //////////////////////////////////////////////////////////////////////////////
        public void Deinitialize()
        {
            // Every child must implement IDisposable or the cast throws; the list is emptied
            // afterwards so a later Initialize starts from nothing.
            foreach (var provider in _providers)
                ((IDisposable)provider).Dispose();
            _providers.Clear();
        }

        //////////////////////////////////////////////////////////////////////////////
        public static INodeProvider Construct()
        {
            // Signature matches the factory that ProviderNode.Start receives in
            // CompositeProviderRunner.
            return new CompositeProvider(true);
        }

        //////////////////////////////////////////////////////////////////////////////
        public override void OnAdded(NodeSvcLink svcLink)
        {
            // A true result means the link factory has taken the link; otherwise the shared
            // ServiceProcessor runs it.
            if (_linkFactory.OnAdded(svcLink))
                return;
            ServiceProcessor.Instance.ExecuteService(svcLink);
        }

        //////////////////////////////////////////////////////////////////////////////
        public override void OnRemoving(NodeSvcLink svcLink)
        {
            // Mirrors OnAdded, so a link the factory did not claim is released through
            // ServiceProcessor.
            if (_linkFactory.OnRemoving(svcLink))
                return;
            ServiceProcessor.Instance.ReleaseService(svcLink);
        }

        //////////////////////////////////////////////////////////////////////////////
        public override void OnRefresh(NodeSvcLink link)
        {
            // Unclaimed links get the base refresh behaviour.
            if (_linkFactory.OnRefresh(link))
                return;
            base.OnRefresh(link);
        }

        //////////////////////////////////////////////////////////////////////////////
        public override void Stop()
        {
            // Stop disposes and removes all children but leaves this provider itself undisposed.
            Deinitialize();
        }

        #region Proxies

        //////////////////////////////////////////////////////////////////////////////
        public INodeProvider this[int index]
        {
            // Index access goes straight to the list, so out-of-range indexes throw as List does.
            get => _providers[index];
            set => _providers[index] = value;
        }

        //////////////////////////////////////////////////////////////////////////////
        public int Count => _providers.Count;

        //////////////////////////////////////////////////////////////////////////////
        public bool IsReadOnly => ((IList<INodeProvider>)_providers).IsReadOnly;

        //////////////////////////////////////////////////////////////////////////////
        public void Add(INodeProvider item) => _providers.Add(item);

        //////////////////////////////////////////////////////////////////////////////
        public void Clear() => _providers.Clear();

        //////////////////////////////////////////////////////////////////////////////
        public bool Contains(INodeProvider item) => _providers.Contains(item);

        //////////////////////////////////////////////////////////////////////////////
        public void CopyTo(INodeProvider[] array, int arrayIndex) => _providers.CopyTo(array, arrayIndex);

        //////////////////////////////////////////////////////////////////////////////
        public IEnumerator<INodeProvider> GetEnumerator() => _providers.GetEnumerator();

        //////////////////////////////////////////////////////////////////////////////
        public int IndexOf(INodeProvider item) => _providers.IndexOf(item);

        //////////////////////////////////////////////////////////////////////////////
        public void Insert(int index, INodeProvider item) => _providers.Insert(index, item);

        //////////////////////////////////////////////////////////////////////////////
        public bool Remove(INodeProvider item) => _providers.Remove(item);

        //////////////////////////////////////////////////////////////////////////////
        public void RemoveAt(int index) => _providers.RemoveAt(index);

        //////////////////////////////////////////////////////////////////////////////
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => ((System.Collections.IEnumerable)_providers).GetEnumerator();

        private volatile bool _disposedValue = false;

        /// <summary>
        /// Dispose runs only on the node's own thread and only while a ProviderNode instance
        /// exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // With no node instance the method returns without disposing the children or calling
            // the base Dispose.
            if (ProviderNode.Instance == null)
                return;

            if (ProviderNode.Instance.InvokeRequired)
            {
                // Re-runs the same call on the node's thread and returns, so the body below runs
                // only there.
                ProviderNode.Instance.Invoke(() => Dispose(disposing));
                return;
            }

            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Children are disposed once, guarded by _disposedValue; the base Dispose
                    // still runs on every call.
                    foreach (var it in this.OfType<IDisposable>())
                        it?.Dispose();
                }

                _disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        public static void InitCachedServmitaViks()
        {
            // Forwards to the static of the same name on KitProvider.
            KitProvider.KitProvider.InitCachedServmitaViks();
        }
    }
}
