/*
 * Enumerates two member kinds, Invariant and State, for classifying loggable members.
 */
namespace CommonUtility.Logger
{
    public enum LoggableMemberType
    {
        Invariant,
        State
    }
}
