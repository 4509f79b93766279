/*
 * Declares a record whose only field is a private boolean, with a view that stores a handle and
 * holds the shared static record but exposes no properties.
 */
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLWaterfallFieldListParams : TFlatRecordT<XLWaterfallFieldListParamsView>
    {
        private readonly TScalar<bool> _;

        public override XLWaterfallFieldListParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLWaterfallFieldListParamsView(flatHandle);
        }

        public override XLWaterfallFieldListParamsView GetView()
        {
            return new XLWaterfallFieldListParamsView(GetHandle());
        }

        /// <summary>
        /// Passes its own number to the base constructor, as the other records do, and sets no
        /// defaults.
        /// </summary>
        public XLWaterfallFieldListParams() : base(81)
        {
            AutoInit();
        }
    }
    public struct XLWaterfallFieldListParamsView
    {
        private readonly FlatHandle myHandle;

        public XLWaterfallFieldListParamsView(
            FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        private static readonly XLWaterfallFieldListParams ourRecord = new XLWaterfallFieldListParams();

    }
}
