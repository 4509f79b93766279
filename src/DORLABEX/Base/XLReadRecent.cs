/*
 * These read-file parameters pass base value 53 and, unlike the named list classes, set no Name.
 */
namespace DORLABEX.Base
{
    public class XLReadRecent : XLReadFile
    {
        public XLReadRecent()
            : base(53)
        {
        }
    }
}
