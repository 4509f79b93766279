/*
 * Serializable holder for one integer search-type setting, read and written through a plain
 * property with no validation; it defaults to zero.
 */
using System;
using System.Xml.Serialization;


namespace DalleZo.Avalanche
{
    [Serializable]
    class AutoCompleteDefaults
    {
        #region fields & properties

        private int mySearchType;
        public int SearchType
        {
            get
            {
                return mySearchType;
            }
            set
            {
                mySearchType = value;
            }
        }

        #endregion
    }
}
