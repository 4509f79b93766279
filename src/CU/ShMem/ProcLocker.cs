/*
 * Locks the named mutex whose name is derived from one process ID.
 */
using CU.Core;

namespace CU.ShMem {

public class ProcLocker : NamedMutexLocker {
    public ProcLocker(int procID) : base(StdName.ProcMutex(procID)) { }
}

} // namespace
