/*
 * Adds a manual heartbeat and a CQ token change notification to the generic connection manager
 * contract.
 */
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.SSO.Entities;

namespace DradaVo.ConnectionManager.SSO.Interfaces
{
    public interface ISSOConnectionManager :
        IConnectionManager<Input, Output>
    {
        void SendHeartbeat();

        event System.Action<string> CQTokenChanged;
    }
}
