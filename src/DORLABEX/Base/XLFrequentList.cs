/*
 * Defines read and update requests for the frequent list, each passing its own type code to the
 * file base classes. The update side adds every entry as a key with a null-handle value.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;


    public class XLReadFrequent : XLReadFile
    {
        public XLReadFrequent()
            : base((ushort)EUserType.XLReadFrequent)
        {
        }
    }


    public class XLUpdateFrequent : XLUpdateFile
    {
        public XLUpdateFrequent()
            : base((ushort)EUserType.XLUpdateFrequent)
        {
        }

        public void Add(params string[] items)
        {
            foreach (var item in items)
            {
                Content.Set(item, FlatHandle.Null);
            }
        }
    }
}
