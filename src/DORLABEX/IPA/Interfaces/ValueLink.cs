using System;

namespace DORLABEX.IPA.Interfaces
{
    /// <summary>
    /// A subscription to one value. Handlers get the link itself and read Value from it.
    /// </summary>
    public interface IValueLink:IDisposable
    {
        object Value { get;}
        event Action<IValueLink> ValueChangedEvent;

        StatusCode StatusCode { get; }
        StatusDescription StatusDescription { get; }
        string CreationString { get; }
        bool IsSnapshot { get; set; }
        void Refresh();
    }

    [Serializable]
    public enum StatusCode
    {
        /// <summary>
        /// A status of a link which indicates no errors and
        /// tha data is available.
        /// </summary>
        Ok,

        /// <summary>
        /// A status of a link with an error or no new data availability.
        /// In case of a transport time out error or connectivity
        /// this state might not be terminal.
        /// </summary>
        Error,

        /// <summary>
        /// A status of a link which indicates that no errors are detected
        /// and the request is in progress.
        /// </summary>
        Downloading
    }

    /// <summary>
    /// Marker type for the status text of a link; its only member is ToString.
    /// </summary>
    public interface StatusDescription
    {
        string ToString();
    }
}
