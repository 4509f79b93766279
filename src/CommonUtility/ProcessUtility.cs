/*
 * Restarts the Windows Forms application after logging and flushing. When a token is given, it
 * first saves single-sign-on credentials generated from that token to the settings.
 */
using System;
using System.Windows.Forms;
using CU.ShMem;
using RenviRio;

namespace CommonUtility
{
    public class ProcessUtility
    {
        #region Public methods

        public static void ApplicationRestart(string token = null)
        {
            var logger = LoggerFactory.GetLogger(typeof(ProcessUtility));
            logger.info("Restarting application");
            logger.Flush();
            GlobalStore.ForceProvider(0);
            // A null or empty token, or a token that produces no credential string, restarts
            // without touching the saved settings.
            if(String.IsNullOrEmpty(token))
            {
                Application.Restart();
                return;
            }
            var ssoCred = FSSettingsManager.Instance.GenerateCredentials(token);
            if (String.IsNullOrEmpty(ssoCred))
            {
                Application.Restart();
                return;
            }
            FSSettingsManager.Instance.FSSettings.SSOCredentials = ssoCred;
            FSSettingsManager.Instance.SaveSettings();
            Application.Restart();
        }
        #endregion
    }
}
