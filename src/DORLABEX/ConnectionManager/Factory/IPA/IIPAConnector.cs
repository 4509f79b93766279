/*
 * Declares a connector that adds a SessionManager and a DataProvider from the IPA namespace; this
 * SessionManager is not the CScreen one.
 */
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.IPA;
using System;

namespace DORLABEX.ConnectionManager.Factory.IPA
{
    public interface IIPAConnector : Common.IConnector, IDisposable
    {
        SessionManager GetSessionManager();
        DataProvider GetDataProvider();
    }
}
