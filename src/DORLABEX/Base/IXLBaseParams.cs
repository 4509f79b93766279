/*
 * Lets a params object and a params view each expose a Base params object or view.
 */
namespace DORLABEX.Base
{
    public interface IXLBaseParams
    {
        XLBaseParams Base
        {
            get;
        }
    }

    public interface IXLBaseParamsView
    {
        XLBaseParamsView Base
        {
            get;
        }
    }
}
