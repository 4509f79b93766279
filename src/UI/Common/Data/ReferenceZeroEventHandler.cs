/*
 * Defines a callback that receives the reference-counted object that raised it.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public delegate void ReferenceZeroEventHandler(IRefCounted sender);
}
