using System;

namespace DORLABEX.ConnectionManager.Factory.MELVORIX
{
    /// <summary>
    /// The ELJ connector under the name the MELVORIX client and connection manager use; it is the
    /// same contract as <see cref="ELJ.IELJConnector"/>.
    /// </summary>
    public interface IELJConnector : ELJ.IELJConnector, IDisposable
    {
    }
}
