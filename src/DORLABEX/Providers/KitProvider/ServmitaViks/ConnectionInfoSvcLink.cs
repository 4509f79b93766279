/*
 * Mirrors the static connection information into the reply. The constructor sends it at once when
 * it is available and subscribes to ConnectionInfoChanged, so each change rebuilds and flushes the
 * fields. Release removes the subscription; until then the static event holds a reference to this
 * link and keeps calling it.
 */
using System;

using CU.Core.Misc;

using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory;

using DORLABEX.Base.Connection;
using CU.ShMem;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// ConnectionInfo Service to be used by the IqFeed's Launcher Service Link
    /// </summary>
    public class ConnectionInfoSvcLink : ConnectionInfoSvcLinkBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="link">NodeSvcLink of this instance</param>
        public ConnectionInfoSvcLink(NodeSvcLink link) : base(link)
        {
            if (ConnectionInfo.CurrentConnectionInfo != null)
            {
                updateInfo();
            }

            ConnectionInfo.ConnectionInfoChanged += new System.Action(ConnectionInfo_ConnectionInfoChanged);
        }

        private void ConnectionInfo_ConnectionInfoChanged()
        {
            updateInfo();
        }

        private void updateInfo()
        {
            ConnectionInfo info = ConnectionInfo.CurrentConnectionInfo;
            // With no info, no fields are set, but the reply is still flushed.
            if (info != null)
            {
                ReplyBuilder.Set(ReplyFieldList.Username, new TString(info.Username));
                ReplyBuilder.Set(ReplyFieldList.Status, new TString(info.Status));
                ReplyBuilder.Set(ReplyFieldList.StatusCode, new TScalar<int>(info.StatusCode));
                ReplyBuilder.Set(ReplyFieldList.StatusDescription, new TString(info.StatusDescription));
                ReplyBuilder.Set(ReplyFieldList.UsingLauncherSSO, new TScalar<bool>(info.UsingLauncherSSO));
                ReplyBuilder.Set(ReplyFieldList.SettingsIcon, new TScalar<int>(info.SettingsIcon));
                ReplyBuilder.Set(ReplyFieldList.SettingsText, new TString(info.SettingsText));
                ReplyBuilder.Set(ReplyFieldList.DisableAllButtons, new TScalar<bool>(info.DisableAllButtons));
                ReplyBuilder.Set(ReplyFieldList.RefDataIcon, new TScalar<int>(info.RefDataIcon));
                ReplyBuilder.Set(ReplyFieldList.RefDataText, new TString(info.RefDataText));

                // The sign-on fields are written only when UsingLauncherSSO is true. They are read
                // through the ISSOInfo interface of the same info object, so Username here is the
                // one that interface exposes.
                if (info.UsingLauncherSSO)
                {
                    ISSOInfo ssoInfo = info;
                    ReplyBuilder.Set(ReplyFieldList.SSOEnvironment, new TString(ssoInfo.Environment));
                    ReplyBuilder.Set(ReplyFieldList.SSOUsername, new TString(ssoInfo.Username));
                    ReplyBuilder.Set(ReplyFieldList.SSOToken, new TString(ssoInfo.Token));
                    ReplyBuilder.Set(ReplyFieldList.SSOLorreTorAuthorized, new TScalar<bool>(ssoInfo.LorreTorAuthorized));
                    ReplyBuilder.Set(ReplyFieldList.SSOCScreenAuthorized, new TScalar<bool>(ssoInfo.CScreenAuthorized));
                    ReplyBuilder.Set(ReplyFieldList.SSOIPAAuthorized, new TScalar<bool>(ssoInfo.IPAAuthorized));
                    ReplyBuilder.Set(ReplyFieldList.SSOIDAPIAuthorized, new TScalar<bool>(ssoInfo.IDAPIAuthorized));
                }
            }
            FlushReply();
        }

        public override void Release()
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method, so it matches the handler added in the constructor.
            ConnectionInfo.ConnectionInfoChanged -= new System.Action(ConnectionInfo_ConnectionInfoChanged);
            base.Release();
        }
    }
}
