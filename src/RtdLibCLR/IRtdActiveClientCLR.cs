using System;

namespace RtdLibCLR
{
    public delegate void RtdEvConnected(IRtdActiveClientCLR source);
    public delegate void RtdEvDisconnected(IRtdActiveClientCLR source, string reason);
    public delegate void RtdEvValue(IRtdActiveSubscriberCLR source, uint subsHandle, IVariantCLR value);
    public delegate void RtdEvSubscribeRq(IRtdActivePublisherCLR source, uint subsHandle, string topic);
    public delegate void RtdEvUnsubscribeRq(IRtdActivePublisherCLR source, uint subsHandle);
    public delegate void RtdEvUnsubscribeAllRq(IRtdActivePublisherCLR source);
    public delegate void RtdEvRefreshRq(IRtdActivePublisherCLR source, uint[] subsHandleArray);

    /// <summary>
    /// A client of the RTD bus (RtdLibCLR.RtdActiveClientCLR, created through
    /// RtdLibProxy.Factory.CreateActiveClient) that runs its own worker and raises events.
    /// </summary>
    public interface IRtdActiveClientCLR : IDisposable
    {
        event RtdEvConnected EvConnected;
        event RtdEvDisconnected EvDisconnected;
    }

    /// <summary>The subscribing side: asks for topics and receives their values.</summary>
    public interface IRtdActiveSubscriberCLR : IRtdActiveClientCLR
    {
        event RtdEvValue EvValue;
        bool SendSubscribeRq(uint subsHandle, string topic);
    }

    /// <summary>The publishing side: receives subscription requests and sends values.</summary>
    public interface IRtdActivePublisherCLR : IRtdActiveClientCLR
    {
        event RtdEvSubscribeRq EvSubscribeRq;
        event RtdEvUnsubscribeRq EvUnsubscribeRq;
        event RtdEvUnsubscribeAllRq EvUnsubscribeAllRq;
        event RtdEvRefreshRq EvRefreshRq;
        bool SendValue(uint subsHandle, object value);
    }

    /// <summary>A value received from the bus.</summary>
    public interface IVariantCLR
    {
        string AsString();
    }
}
