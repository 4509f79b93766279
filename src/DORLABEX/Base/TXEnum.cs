/*
 * Int-backed enum with explicit values X1 = 0, X2 = 1, X3 = 2.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public enum TXEnum : int
    {
        X1 = 0,
        X2 = 1,
        X3 = 2
    }
}
