/*
 * Defines a launcher parameter record and a view struct over it. The view exposes no properties
 * and only keeps the FlatHandle passed to it. GetView builds a view from the record's own handle,
 * and ConstructView builds one from a given handle.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLLauncherParamsView
    {
        FlatHandle myHandle;
        static readonly XLLauncherParams ourRecord = new XLLauncherParams();

        public XLLauncherParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }
    }

    public class XLLauncherParams : TFlatRecordT<XLLauncherParamsView>
    {
        readonly TScalar<bool> _;

        public XLLauncherParams() : base(88)
        {
            AutoInit();
        }

        public override
        XLLauncherParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLLauncherParamsView(flatHandle);
        }

        public override
        XLLauncherParamsView GetView()
        {
            return new XLLauncherParamsView(base.GetHandle(false));
        }
    }
}
