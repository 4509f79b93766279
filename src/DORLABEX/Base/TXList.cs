/*
 * Names a flat list of TX records with TXView items, adding no members.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;

    public class TXList : TFlatList<TX, TXView>
    {
        public TXList()
        {
        }
    }
}
