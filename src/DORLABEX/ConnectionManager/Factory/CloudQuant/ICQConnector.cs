/*
 * Declares a connector that exposes a username, a settable token and a data URL for its service.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using System;

namespace DORLABEX.ConnectionManager.Factory.CloudQuant
{
    public interface ICQConnector : Common.IConnector, IDisposable
    {
        string CQUsername { get; }
        string CQToken { get; set; }
        string CQDataURL { get; }
    }
}
