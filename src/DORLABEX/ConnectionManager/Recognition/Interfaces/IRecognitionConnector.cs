/*
 * Connector contract built on the shared input/output connector interface, adding a setup call
 * that takes the connection settings and accessors for the shared context and quote record facet.
 */
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Data;
using ICE.Launcher.SDK.Data.Enums;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.ConnectionManager.Recognition.Entities;

namespace DORLABEX.ConnectionManager.Recognition.Interfaces
{
    public interface IRecognitionConnector : IConnector<Input, Output>
    {
        void Initialize(bool isSubscribed, EnvironmentName? environment, string user, QuoteMessageProvider messageProvider);
        VallariaContext GetVallariaContext();
        RecognitionRecordFacet GetVallariaFacet();

    }
}
