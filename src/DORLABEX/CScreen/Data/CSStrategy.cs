/*
 * Wraps a CScreenAPI strategy as an ICSStrategy, reading its fullName and id once at construction
 * into DisplayName and ID and keeping the object in Strategy.
 */
using DORLABEX.CScreen.Data.CScreenAPI;
using DORLABEX.CScreen.Interfaces;

namespace DORLABEX.CScreen.Data
{
    public class CSStrategy : ICSStrategy
    {
        #region ICSStrategy Members

        public string DisplayName { get; private set; }

        public string ID { get; private set; }

        public strategy Strategy { get; private set; }

        #endregion

        public CSStrategy(strategy strat)
        {
            DisplayName = strat.fullName;
            ID = strat.id;
            Strategy = strat;
        }
    }
}
