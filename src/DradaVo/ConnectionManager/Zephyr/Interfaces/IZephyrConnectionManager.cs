/*
 * Declares the Zephyr-specific operations layered on the generic Input/Output connection manager
 * contract: heartbeats, workspace lookup, reconnection, error status control and auth key change
 * notification.
 */
using System;
using System.Collections.Generic;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Entities;

namespace DradaVo.ConnectionManager.Zephyr.Interfaces
{
    public interface IZephyrConnectionManager:IConnectionManager<Input, Output>
    {
        void SendHeartbeat();
        event Action<string> AuthKeyChanged;
        Dictionary<String, String> GetWorkspace();
        void Reconnect();
        void SetErrorStatus();
        void ResetErrorStatus();
    }
}
