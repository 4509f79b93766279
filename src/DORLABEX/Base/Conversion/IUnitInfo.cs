/*
 * Read-only description of one unit: numeric ID, code, description, unit type and the IsOK and
 * IsUsed flags, all exposed as getters only.
 */
using CU.ShMem;

namespace DORLABEX.Base.Conversion
{
    public interface IUnitInfo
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
        string UnitType
        {
            get;
        }
        bool IsOK
        {
            get;
        }
        bool IsUsed
        {
            get;
        }
    }
}
