/*
 * Holds the settings a connection manager connects with: the market subscription flag,
 * environment, user and quote message provider. Initialize sets them all together and then raises
 * IsInitialized, which lets the manager's Connect proceed.
 */
using DORLABEX.Recognition.Data;
using DORLABEX.Recognition.TimeAndSales;
using ICE.Launcher.SDK.Data.Enums;
using System;
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.Recognition.Entities
{
    public class Input : IInput
    {
        internal QuoteMessageProvider MessageProvider { get; private set; }
        public string User { get; private set; }
        public EnvironmentName? Environment { get; private set; }
        internal bool IsSubscribedToMarkets { get; private set; }
        internal bool IsInitialized { get; private set; }
     
        internal void Initialize(bool isSubscribedToMarkets, EnvironmentName? environment, string user, 
            QuoteMessageProvider messageProvider)
        {
            IsSubscribedToMarkets = isSubscribedToMarkets;
            Environment = environment;
            User = user;
            MessageProvider = messageProvider;
            // Nothing here clears this flag, so a later Initialize call only replaces the values.
            IsInitialized = true;
        }  
    }
}
