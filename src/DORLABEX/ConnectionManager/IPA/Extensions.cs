/*
 * Gets the data provider for a session manager, or null when there is no session manager.
 */
using DORLABEX.IPA;

namespace DORLABEX.ConnectionManager.IPA
{
    public static class Extensions
    {
        public static DataProvider GetDataProvider(this SessionManager sm)
        {
            // Any non-null session manager yields the same shared DataProvider.Instance.
            return sm == null ? null : DataProvider.Instance;
        }
    }
}
