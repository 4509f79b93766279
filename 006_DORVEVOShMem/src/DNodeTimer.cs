using DORVEVO.Logger;

namespace DORVEVO.ShMem
{
    /// <summary>
    /// Callback raised by a NodeTimer and passed that timer.
    /// </summary>
    public delegate void DNodeTimer(NodeTimer source);
}
