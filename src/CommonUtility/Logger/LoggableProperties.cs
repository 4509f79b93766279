/*
 * Gives an identified object's formatted state members and invariant members as separate lists.
 */
using System.Collections.Generic;

namespace CommonUtility.Logger
{
    public interface LoggableProperties : IdentifiedObject
    {
        List<LoggableMemberWithFormat> GetStateMembers();

        List<LoggableMemberWithFormat> GetInvariantMembers();
    }
}
