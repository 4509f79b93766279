using DORLABEX.Recognition.Context.Entities;

namespace DORLABEX.Recognition.Context.Interfaces
{
    /// <summary>
    /// The observer of <see cref="Recognition">Recognitions</see> updates.
    /// </summary>
    public interface IObserver
    {
        /// <summary>
        /// Called once for each recognition the observer is told about.
        /// </summary>
        void Update(Entities.Recognition vallaria);
    }
}
