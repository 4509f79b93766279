/*
 * Holds the parameters given to Initialize and records that initialization happened, which the
 * manager reports through IsInitialized.
 */
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.ESignal.Entities
{
    public class Input : Common.Interfaces.IInput
    {
        public Dictionary<string, string> InitParameters { get; private set; }

        internal bool IsInitialized { get; private set; }

        internal void Initialize(Dictionary<string, string> initParameters)
        {
            InitParameters = initParameters;
            IsInitialized = true;
        }
    }
}
