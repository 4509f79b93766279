namespace DradaVo.EnablementsManager
{
    using System;
    using WeldeFen;

    /// <summary>
    /// Interface for the EnablementsManager classes
    /// </summary>
    public interface IEnablementsManager : IObservable<Enablements>, IDisposable
    {
        /// <summary>
        /// Removes an Observer from the Enablements Observable
        /// </summary>
        void Unsubscribe(IObserver<WeldeFen.Enablements> observer);
    }
}
