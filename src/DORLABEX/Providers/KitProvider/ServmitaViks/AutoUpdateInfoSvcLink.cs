/*
 * Publishes the current auto-update status and installer path as the reply. It sends once at
 * construction if info already exists, and again on every AutoUpdateInfoChanged event until
 * Release unsubscribes.
 */
using System;

using CU.Core.Misc;

using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory;

using DORLABEX.Base.AutoUpdate;
using CU.ShMem;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// AutoUpdateInfo Service to be used by the IqFeed's Launcher Service Link
    /// </summary>
    public class AutoUpdateInfoSvcLink : AutoUpdateInfoSvcLinkBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="link">NodeSvcLink of this instance</param>
        public AutoUpdateInfoSvcLink(NodeSvcLink link) : base(link)
        {
            // With no info yet there is nothing to send, so the first reply waits for the change
            // event.
            if (AutoUpdateInfo.CurrentAutoUpdateInfo != null)
            {
                updateInfo();
            }

            AutoUpdateInfo.AutoUpdateInfoChanged += new System.Action(AutoUpdateInfo_AutoUpdateInfoChanged);
        }

        private void AutoUpdateInfo_AutoUpdateInfoChanged()
        {
            updateInfo();
        }

        private void updateInfo()
        {
            AutoUpdateInfo info = AutoUpdateInfo.CurrentAutoUpdateInfo;
            if (info != null)
            {
                ReplyBuilder.Set(ReplyFieldList.Status, new TString(info.Status));
                ReplyBuilder.Set(ReplyFieldList.InstallerPath, new TString(info.InstallerPath));
            }
            // FlushReply is called even when info is null, so every change event produces a flush.
            FlushReply();
        }

        public override void Release()
        {
            AutoUpdateInfo.AutoUpdateInfoChanged -= new System.Action(AutoUpdateInfo_AutoUpdateInfoChanged);
            base.Release();
        }
    }
}
