/*
 * Read-only description of one currency: numeric ID, code, description, country and the IsIDFX
 * flag, all exposed as getters only.
 */
using CU.ShMem;

namespace DORLABEX.Base.Conversion
{
    public interface ICurrencyInfo
    {
        int ID
        {
            get;
        }
        string Code
        {
            get;
        }
        string Description
        {
            get;
        }
        string Country
        {
            get;
        }
        bool IsIDFX
        {
            get;
        }
    }
}
