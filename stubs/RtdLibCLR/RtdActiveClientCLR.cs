// A plain stand-in of the native RTD bus library's clients (RtdLibCLR.RtdActiveClientCLR);
// in-process only. Clients of one sid meet here: a subscriber and a publisher are connected (EvConnected on both,
// at the bus's next cycle) while both exist, a subscriber's SendSubscribeRq raises EvSubscribeRq on the publishers
// of its sid, and a publisher's SendValue raises EvValue on the subscriber that asked for that handle. Events go
// through the client's evInvoker when it has one, else they are raised on the sending (or the bus's timer) thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace RtdLibCLR
{
    public class RtdActiveClientCLR : IRtdActiveSubscriberCLR, IRtdActivePublisherCLR
    {
        // Time the creator has to attach its handlers before the connection is made.
        private const int ConnectDelayMs = 100;

        private static readonly object ourLock = new object();
        private static readonly List<RtdActiveClientCLR> ourClients = new List<RtdActiveClientCLR>();
        private static readonly Dictionary<Tuple<string, uint>, RtdActiveClientCLR> ourSubscriberByHandle =
            new Dictionary<Tuple<string, uint>, RtdActiveClientCLR>();
        private static readonly System.Threading.Timer ourConnectTimer = new System.Threading.Timer(_ => UpdateConnections());

        private readonly string mySid;
        private readonly bool myIsPublisher;
        private readonly Control myEvInvoker;
        private bool myIsConnected;

        public event RtdEvConnected EvConnected;
        public event RtdEvDisconnected EvDisconnected;
        public event RtdEvValue EvValue;
        public event RtdEvSubscribeRq EvSubscribeRq;
        public event RtdEvUnsubscribeRq EvUnsubscribeRq;
        public event RtdEvUnsubscribeAllRq EvUnsubscribeAllRq;
        public event RtdEvRefreshRq EvRefreshRq;

        public RtdActiveClientCLR(bool isFSXL, string sid, string name, bool isPublisher)
            : this(isFSXL, sid, name, isPublisher, null)
        {
        }

        public RtdActiveClientCLR(bool isFSXL, string sid, string name, bool isPublisher, Control evInvoker)
        {
            mySid = sid;
            myIsPublisher = isPublisher;
            myEvInvoker = evInvoker;
            lock (ourLock)
                ourClients.Add(this);
            ourConnectTimer.Change(ConnectDelayMs, Timeout.Infinite);
        }

        public bool SendSubscribeRq(uint subsHandle, string topic)
        {
            List<RtdActiveClientCLR> publishers;
            lock (ourLock)
            {
                publishers = ourClients.Where(c => c.myIsPublisher && c.mySid == mySid).ToList();
                if (publishers.Count == 0)
                    return false;
                ourSubscriberByHandle[Tuple.Create(mySid, subsHandle)] = this;
            }
            foreach (var publisher in publishers)
                publisher.Raise(() => publisher.EvSubscribeRq?.Invoke(publisher, subsHandle, topic));
            return true;
        }

        public bool SendValue(uint subsHandle, object value)
        {
            RtdActiveClientCLR subscriber;
            lock (ourLock)
            {
                if (!ourSubscriberByHandle.TryGetValue(Tuple.Create(mySid, subsHandle), out subscriber))
                    return false;
            }
            var variant = new VariantCLR(value);
            subscriber.Raise(() => subscriber.EvValue?.Invoke(subscriber, subsHandle, variant));
            return true;
        }

        public void Dispose()
        {
            lock (ourLock)
            {
                ourClients.Remove(this);
                foreach (var key in ourSubscriberByHandle.Where(p => p.Value == this).Select(p => p.Key).ToList())
                    ourSubscriberByHandle.Remove(key);
            }
            ourConnectTimer.Change(ConnectDelayMs, Timeout.Infinite);
        }

        /// <summary>
        /// Connects each client that has a counterpart of its sid and disconnects each that lost its last one;
        /// publishers hear of it first, so a subscriber's first request finds them connected.
        /// </summary>
        private static void UpdateConnections()
        {
            var changed = new List<RtdActiveClientCLR>();
            lock (ourLock)
            {
                foreach (var client in ourClients.OrderByDescending(c => c.myIsPublisher))
                {
                    bool connected = ourClients.Any(c => c.mySid == client.mySid && c.myIsPublisher != client.myIsPublisher);
                    if (connected != client.myIsConnected)
                    {
                        client.myIsConnected = connected;
                        changed.Add(client);
                    }
                }
            }
            foreach (var client in changed)
            {
                if (client.myIsConnected)
                    client.Raise(() => client.EvConnected?.Invoke(client));
                else
                    client.Raise(() => client.EvDisconnected?.Invoke(client, "The other end of the bus closed."));
            }
        }

        private void Raise(Action raise)
        {
            if (myEvInvoker != null && myEvInvoker.IsHandleCreated)
                myEvInvoker.BeginInvoke(raise);
            else
                raise();
        }
    }

    internal class VariantCLR : IVariantCLR
    {
        private readonly object myValue;

        public VariantCLR(object value)
        {
            myValue = value;
        }

        public string AsString()
        {
            return Convert.ToString(myValue, CultureInfo.InvariantCulture);
        }
    }
}
