/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;

    class SvcEcho
    {
        public SvcEcho()
        {
        }
    }
}
