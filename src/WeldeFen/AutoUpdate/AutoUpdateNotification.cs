/*
 * Holds one lazily created, thread-safe instance that shows a system tray icon offering to install
 * a new version. Start records the installer path and, when no icon is up, starts a background
 * thread that builds the icon and its context menu, shows a balloon tip and runs a message loop.
 * Clicking the balloon, double-clicking the icon or choosing the install menu item launches the
 * installer if the file exists, then tears the icon down. Cancel only tears it down.
 * DisposeTaskBarIcon hides and disposes the icon, ends the thread's message loop and clears the
 * created flag, so a later Start can show the icon again.
 */
using CommonUtility;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace WeldeFen.AutoUpdate
{
    /// <summary>
    /// Implements the Singleton Pattern to have a unique instance of the SystemTrayIcon
    /// </summary>
    public class AutoUpdateNotification
    {
        private const string UPDATES_ICON_CAPTION = "Install DORDAZO new version";
        private NotifyIcon _taskBarIcon;
        private Thread _autoUpdateNotificationThread;
        private ApplicationContext _threadContext;
        private string _newInstalllerPath;

        private static readonly Lazy<AutoUpdateNotification> _instance = new Lazy<AutoUpdateNotification>(() => new AutoUpdateNotification(), isThreadSafe: true);

        public static AutoUpdateNotification Instance => _instance.Value;

        private volatile bool _systemTrayIconCreated;
        public bool SystemTrayIconCreated => _systemTrayIconCreated;

        /// <summary>
        /// Constructor, that is called only for the first instance
        /// </summary>
        private AutoUpdateNotification()
        {
        }

        /// <summary>
        /// This method is kind of a "two phase constructor", and the only one used to create the TaskBar
        /// </summary>
        /// <returns></returns>
        public void Start(string newInstalllerPath)
        {
            // Stored even when an icon is already shown, so a later click launches the most
            // recently passed installer.
            _newInstalllerPath = newInstalllerPath;
            if (!SystemTrayIconCreated)
            {
                // Clears any icon or message loop left from an earlier start before a new one is
                // built.
                DisposeTaskBarIcon();

                _systemTrayIconCreated = true;
                _autoUpdateNotificationThread = new Thread(() =>
                {
                    // Created on the new thread because ExitThread ends the loop that
                    // Application.Run starts on this same thread.
                    _threadContext = new ApplicationContext();

                    var menuItems = new MenuItem[] {
                            new MenuItem(UPDATES_ICON_CAPTION, TaskBarIconMouseClick),
                            new MenuItem("Cancel", delegate(object sender,EventArgs e) {
                                DisposeTaskBarIcon();
                            }),
                        };

                    _taskBarIcon = new NotifyIcon
                    {
                        BalloonTipText = UPDATES_ICON_CAPTION,
                        Text = UPDATES_ICON_CAPTION,
                        // Menu
                        ContextMenu = new ContextMenu(menuItems)
                    };

                    _taskBarIcon.BalloonTipClicked += TaskBarIconMouseClick;
                    _taskBarIcon.DoubleClick += TaskBarIconMouseClick;
                    _taskBarIcon.Visible = true;
                    // Asks for the balloon to stay up to 60000 ms.
                    _taskBarIcon.ShowBalloonTip(60000);
                    // Blocks this thread and pumps its messages so the icon's events fire,
                    // returning once ExitThread is called.
                    Application.Run(_threadContext);
                })
                {
                    // A background thread does not keep the process alive on exit.
                    IsBackground = true
                };
                _autoUpdateNotificationThread.Start();
            }
        }

        /// <summary>
        /// Dispose the NotifyIcon
        /// </summary>
        public void DisposeTaskBarIcon()
        {
            if (_taskBarIcon != null)
            {
                _taskBarIcon.Visible = false;
                _taskBarIcon.BalloonTipClicked -= TaskBarIconMouseClick;
                _taskBarIcon.DoubleClick -= TaskBarIconMouseClick;
                _taskBarIcon.Dispose();
            }
            // Nulling the context stops a second dispose from calling ExitThread again.
            if (_threadContext != null)
            {
                _threadContext.ExitThread();
                _threadContext = null;
            }
            _systemTrayIconCreated = false;
        }

        /// <summary>
        /// Method that will be fired when clicking on the NotifyIcon from the SystemTray
        /// </summary>
        private void TaskBarIconMouseClick(object sender, EventArgs args)
        {
            // With no path or a missing file, the click only removes the icon.
            if (!String.IsNullOrEmpty(_newInstalllerPath) && File.Exists(_newInstalllerPath))
            {
                AutoUpgradeManagerRunOnce.DeleteRunOnceRegistry();
                Process.Start(_newInstalllerPath);
            }
            DisposeTaskBarIcon();
        }
    }
}
