/*
 * Exposes a formula string through one read-only Formula property.
 */
using CU.ShMem;

namespace DORLABEX.Base.FormulaBuilder
{
    public interface IFormulaColumnBuilder
    {
        string Formula
        {
            get;
        }
    }
}
