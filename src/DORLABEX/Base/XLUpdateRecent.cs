/*
 * These update-file parameters use base value 54 and set no Name. Add passes each item to
 * Content.Set with no number.
 */
namespace DORLABEX.Base
{
    public class XLUpdateRecent : XLUpdateFile
    {
        public XLUpdateRecent()
            : base(54)
        {
        }

        public void Add(params string[] items)
        {
            foreach (string it in items)
                this.Content.Set(it);
        }
    }
}
