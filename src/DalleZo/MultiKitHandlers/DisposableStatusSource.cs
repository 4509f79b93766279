using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;

namespace DalleZo.MultiKitHandlers
{
    /// <summary>
    /// <remarks>
    /// Interim class to introduce a combination of 
    /// <see cref="DalleZo.Avalanche.Utility.SimpleStatusSource">SimpleStatusSource</see> and 
    /// <see cref="IDisposable"></see>...just until Avalanche adds this as an Avalanche core utility class.     
    /// </remarks>
    /// </summary>
    [Serializable]
    public abstract class DisposableStatusSource : SimpleStatusSource, IDisposable
    {
        public abstract void Dispose();

        /// <summary>
        /// New instances start with status OK.
        /// </summary>
        protected DisposableStatusSource()
            : base(DalleZo.Avalanche.StatusCode.Ok, new SimpleStatusDescription("OK"))
        { }

        protected DisposableStatusSource(StatusCode status, StatusDescription statusDescription)
            : base(status, statusDescription)
        { }
    }
}
