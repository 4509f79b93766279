/*
 * Turns a 16-bit user ID, given directly or taken from a FlatHandle, into a display name that one
 * shared callback can override.
 */
namespace CU.ShMem
{
    public struct TUserID
    {
        public delegate string DUserIDName(ushort userID);

        /// <summary>
        /// Global naming hook; when unset, GetName returns "UserID[n]".
        /// </summary>
        public static DUserIDName CBUserIDName;

        public static string GetName(ushort userID)
        {
            if (CBUserIDName != null)
                return CBUserIDName(userID);
            return $"UserID[{userID}]";
        }


        /// <summary>
        /// Names the handle's UserID; for a service request, that ID holds the service type.
        /// </summary>
        public static string GetName(FlatHandle h)
        {
            return GetName(h.UserID);
        }
    }
}
