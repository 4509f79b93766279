using CU.Core;
using CU.Logger;
using System;

namespace CU.ShMem
{
    //
    // TActiveProvider is handling active node, while all the other nodes are inactive
    // (based on global store data).
    //
    // When the node is set to use provider, it will constantly try to become the active node.
    // If it succeeds, it will initialise the provider and notify other nodes.
    // If it can't become an active node, it will be in inactive state.
    //
    // Implements the logic of managing an 'active node'.
    // The concept: assuming the globals store is common among all
    // running nodes on local machine. This means we can use the area
    // to store control fields that will indicate which of the running nodes
    // is 'active'.
    //
    // Possible scenarios:
    // 1. First node starts and becomes 'active'
    // 2. Second node starts and sees there is already an 'active' node, it will become 'passive'
    // 3. Any number of subsequent nodes that will be created while thers is
    //    an active node will be passive.
    // 4. When the active node looses its visibility mapping (for any reason, such as process
    //    crashed, or the store file itself went out, etc), the active control will automatically
    //    be taken over by another node, who will in turn become the new active node and
    //    will notify all other nodes of it.
    //
    // The goal is to make sure at any given time there is exactly one 'active' node
    // among the running nodes, while keeping all other nodes 'inactive'.
    //
    internal class TActiveProvider
    {
        /// <summary>
        /// The provider this node runs while active; null means the node never competes for the
        /// active slot.
        /// </summary>
        INodeProvider myProvider = null;
        NodeTimer myTimer = null;
        /// <summary>
        /// Limits UpdateHeartBeatIfNeeded to one store heartbeat per 1000 countdown period;
        /// updateHeartBeat restarts it.
        /// </summary>
        CU.Core.TCountdown myHeartBeatCountdown = new CU.Core.TCountdown(1000);
        ushort myThisNodeID = 0;

        // Ctor/Dtor
        public TActiveProvider(ushort thisNodeID, INodeProvider provider, bool forceProvider = true)
        {
            myThisNodeID = thisNodeID;
            SetProvider(provider, forceProvider);
        }
        
        public void Dispose()
        {
            ClearProvider();
            myThisNodeID = 0;
        }

        public void Stop()
        {
            if (myProvider != null)
                myProvider.Stop();
        }

        public void ClearProvider()
        {
            if (myTimer != null)
            {
                myTimer.Dispose();
                myTimer = null;
            }

            if (myProvider != null)
            {
                // This node's claim in the global store is cleared before the provider is
                // disposed, so another node can take over on its next timer tick.
                GlobalStore.ClearProvider(myThisNodeID);
                NodeSvcLinkManager.Instance.ClearProvider();
                myProvider.Dispose();
                myProvider = null;
            }

        }

        public void SetProvider(INodeProvider provider, bool forceProvider = true)
        {
            // Passing the current instance again, or null twice, does nothing, so a running
            // provider is not torn down and rebuilt.
            if (myProvider == provider)
                return ;

            // The old provider's timer, store claim and link manager registration are torn down
            // before the new one is installed.
            ClearProvider();
            myProvider = provider;

            if (myProvider != null)
            {
                // forceProvider claims the active slot whatever the store holds; otherwise it is
                // claimed only if no node holds it.
                if (forceProvider)
                    GlobalStore.ForceProvider(myThisNodeID);
                else
                    GlobalStore.SetProviderIfNeeded(myThisNodeID);

                NodeSvcLinkManager.Instance.SetProvider(myProvider);
                // SetProvider does not start the provider. The first timer tick, and every tick
                // after it at 1000 ms, does that through updateActivationStatus.
                myTimer = CU.ShMem.NodeTimer.StartAutoReset(onTimer, 1000, false);
            }
        }

        public bool IsActive
        {
            get
            {
                // Active means this node holds a provider that reports running, not only that the
                // store names this node.
                return myProvider != null && myProvider.IsRunning;
            }
        }

        public bool ActivateIfNeeded()
        {
            if (!IsActive && myProvider != null)
                updateActivationStatus();

            return IsActive;
        }

        public INodeProvider Provider
        {
            get
            {
                return myProvider;
            }
        }

        // Progress execution
        void OnActivate()
        {
            Log.Write("OnProviderActivated");
        }

        void OnDeactivate()
        {
            Log.Write("OnProviderDeactivated");
        }

        void updateActivationStatus()
        {
            // Try to become an active provider or make sure we are the active provider
            ushort nodeID = ShMem.GlobalStore.GetActiveProvider();
            // The store's active id decides the role; 0 means no node holds the slot.
            if (nodeID == myThisNodeID)
            {
                // We ARE supposedly the active node. Verify the provider is ourself running.
                // If not - restart. If yes - send them a notification that we are still alive.
                if (!myProvider.IsRunning)
                {
                    // The result of Start is not checked here. If it fails, IsRunning stays false
                    // and the next tick tries again.
                    myProvider.Start();
                }
                else
                {
                    // Refreshes this node's claim so the other nodes keep it as the active one.
                    ShMem.GlobalStore.ActiveProviderHeartBeat(myThisNodeID);
                }
            }
            else if (nodeID != 0)
            {
                // Somebody else is the provider. Make sure WE are not running.
                if (myProvider.IsRunning)
                {
                    // Another node holds the slot, so this one stops and only one provider keeps
                    // running.
                    myProvider.Stop();
                    OnDeactivate();
                }
            }
            else
            {
                // No active provider! We need to become one!
                if (ShMem.GlobalStore.SetProviderIfNeeded(myThisNodeID))
                {
                    // The claim succeeded, but it is kept only if the provider really starts.
                    if (!myProvider.Start())
                    {
                        // Start failed, so the claim is released and another node may take the
                        // slot.
                        ShMem.GlobalStore.ClearProvider(myThisNodeID);
                    }
                    else
                    {
                        ShMem.GlobalStore.ActiveProviderHeartBeat(myThisNodeID);
                        OnActivate();
                    }
                }
            }
        }

        bool updateHeartBeat()
        {
            myHeartBeatCountdown.Restart();
            return ShMem.GlobalStore.ActiveProviderHeartBeat(myThisNodeID);
        }

        public bool UpdateHeartBeatIfNeeded()
        {
            // Returns false while inactive or before the countdown expires; only a sent heartbeat
            // restarts the countdown.
            return IsActive && myHeartBeatCountdown.IsExpired ? updateHeartBeat() : false;
        }

        void onTimer(NodeTimer src)
        {
            updateActivationStatus();
        }
    }
}
