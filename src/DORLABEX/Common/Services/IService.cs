using DORLABEX.Common.Processors;

namespace DORLABEX.Common.Services
{
    /// <summary>
    /// Service parameters and response structures are defined by the concrete implementation
    /// Each concrete service implementation is responsible for its own serialization
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// This is an int, while EDLServiceID is byte-based, so values are cast between them.
        /// </summary>
        int ServiceID { get; }

        bool IsCancelled { get; }
        bool IsReleased { get; }

        /// <summary>
        /// The processor argument is optional; a null default leaves the choice of processor to the
        /// implementation.
        /// </summary>
        bool Refresh(IServiceProcessor svcp = null);
    }
}
