/*
 * Declares the client service and the provider link base for the AutoUpdateInfo service ID. The
 * service uses TFlatNull as its request type and TVarRecordView among its view types. The link
 * base pairs TFlatNullView with TVarRecord and registers under a fixed link name.
 */
using System;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.AutoUpdate
{
    public class AutoUpdateInfoSvc : NodeSvcTT<AutoUpdateInfoSvc, TFlatNull, TFlatNullView, TVarRecordView, TFlatNullView>
    {
        #region static
        /// <summary>
        /// Every constructor passes this one value, so all instances carry the same service type.
        /// </summary>
        public static readonly TSvcType SvcType = new TSvcType((ushort)ESvcTypeID.AutoUpdateInfo);

        public AutoUpdateInfoSvc() : base(SvcType) { }
        public AutoUpdateInfoSvc(TFlatNull rq, Action<AutoUpdateInfoSvc> onChanged = null, Action<AutoUpdateInfoSvc> onInfo = null)
        : base(SvcType, rq, onChanged, onInfo) { }
        #endregion
    } // AutoUpdateInfoSvc

    /// <summary>
    /// provider link base
    /// </summary>
    public class AutoUpdateInfoSvcLinkBase : TProviderLinkBase<TFlatNullView, TVarRecord, TFlatNull>
    {
        #region SvcLink factory
        /// <summary>
        /// Handed to the base constructor as this link's name.
        /// </summary>
        public const string SvcLinkName = "AutoUpdateInfoSvcLink";
        #endregion

        #region construction
        protected AutoUpdateInfoSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
        #endregion
    }//AutoUpdateInfoSvcLink
}//DORLABEX.Base.AutoUpdate
