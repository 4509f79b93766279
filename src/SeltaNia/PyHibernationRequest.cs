/*
 * Wraps one nullable flag, where null is a third value apart from true and false.
 */
namespace SeltaNia
{
    public class PyHibernationRequest
    {
        public bool? NewVal;

        public PyHibernationRequest(bool? newVal)
        {
            NewVal = newVal;
        }
    }
}
