/*
 * The same read-only Formula contract, declared in the ForwardCurves namespace.
 */
using CU.ShMem;

namespace DORLABEX.Base.ForwardCurves
{
    public interface IFormulaColumnBuilder
    {
        string Formula
        {
            get;
        }
    }
}
