using System;

namespace DORLABEX.CScreen.Interfaces
{
    /// <summary>
    /// Represent push-updated value interface
    /// </summary>
    public interface IValueLink : IDisposable
    {
        /// <summary>
        /// The pushed value
        /// </summary>
        object Value { get; }

        /// <summary>
        /// The pushed value change event
        /// </summary>
        event Action<IValueLink> ValueChangedEvent;

        /// <summary>
        /// Creation string
        /// </summary>
        string CreationString { get; }

        /// <summary>
        /// Is this value a snapshot
        /// </summary>
        bool IsSnapshot { get; set; }

        /// <summary>
        /// Manual Refresh
        /// </summary>
        void Refresh();
    }
}
