/*
 * Declares a connector that also hands out a CScreen SessionManager.
 */
using DORLABEX.CScreen;
using DORLABEX.ConnectionManager.Factory.Common;
using System;

namespace DORLABEX.ConnectionManager.Factory.CScreen
{
    public interface ICScreenConnector : Common.IConnector, IDisposable
    {
        SessionManager GetSessionManager();
    }
}
