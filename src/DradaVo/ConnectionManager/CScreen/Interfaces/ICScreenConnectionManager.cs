/*
 * Extends the generic connection manager contract over Input and Output with a setter for the
 * session's refresh interval.
 */
using DradaVo.ConnectionManager.CScreen.Entities;
using DradaVo.ConnectionManager.Common.Interfaces;

namespace DradaVo.ConnectionManager.CScreen.Interfaces
{
    public interface ICScreenConnectionManager : IConnectionManager<Input, Output>
    {
        void SetRecurringRefreshFrequency(int recurringRefreshFrequency);
    }
}
