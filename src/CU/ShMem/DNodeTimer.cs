/*
 * Public callback that receives a NodeTimer as its source argument.
 */
using CU.Logger;

namespace CU.ShMem
{
    public delegate void DNodeTimer(NodeTimer source);
}
