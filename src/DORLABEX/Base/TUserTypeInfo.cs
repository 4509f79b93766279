/*
 * Maps user type numbers to their EUserType member names and registers that lookup as the CU.ShMem
 * name callback. Enum.GetName gives null for a number that matches no member.
 */
using System;

namespace DORLABEX.Base
{
    public class TUserTypeInfo
    {
        public static string GetName(EUserType userType)
        {
            return Enum.GetName(typeof(EUserType), userType);
        }

        public static string GetName(ushort userType)
        {
            return GetName((EUserType)userType);
        }

        public static void Init()
        {
            CU.ShMem.TUserID.CBUserIDName = GetName;
        }
    }
}
