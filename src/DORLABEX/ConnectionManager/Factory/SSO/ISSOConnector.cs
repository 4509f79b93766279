using System;

namespace DORLABEX.ConnectionManager.Factory.SSO
{
    /// <summary>
    /// Connector for the single sign-on service. Callers reach its Output (status, permissions,
    /// token) through the concrete manager.
    /// </summary>
    public interface ISSOConnector : Common.IConnector, IDisposable
    {
    }
}
