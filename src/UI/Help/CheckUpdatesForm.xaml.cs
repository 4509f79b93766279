/*
 * Backs a WPF update dialog whose bindings target the window itself, and each property setter
 * raises PropertyChanged. On construction it lists local installers, loads the stored auto-update
 * settings, and fetches the latest published production and beta versions, either from remote info
 * files or from a local mock folder. The installer combo box holds Production at index 0, Beta at
 * index 1 and local installers after that; the install handler resolves the chosen entry to an
 * .msi path and launches it. Changed settings are saved and announced through ExternalCommandSvc
 * on a manual check and when the window closes, and the held services are released on close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel; 
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using CommonUtility;
using static CU.Core.Branding;
using CU.ShMem;
using CU.Core.Misc;
using DORLABEX.Base.AutoUpdate;
using DORLABEX.Base.Connection;
using DORLABEX.Base.Misc;
using Newtonsoft.Json;
using MessageBox = System.Windows.MessageBox;
using FileDialog = Microsoft.Win32.FileDialog;

namespace UI.Help
{
   public partial class CheckUpdatesForm : INotifyPropertyChanged
   {
      #region fields

      private const string IDLE = "Please wait...";
      private const int WM_CUSTOM_START_AUTO_UPDATE = 1188;
      private const int WM_CUSTOM_AUTO_UPDATE_SETTINGS_CHANGED = 1190;
      /// <summary>
      /// Lower bound for the trailing digit run of an installer name; installers whose run parses
      /// below it are left out of the list.
      /// </summary>
      private const int MIN_SUPPORTED_VERSION = 2012080;

      private DORLABEX.Base.AutoUpdate.AutoUpdateInfoSvc myAutoUpdateInfoSvc;
      private ConnectionInfoSvc myConnectionInfoSvc;

      private ExternalCommandSvc myCommandSvc;

      private string _updatesInfo;
      private string _instaledVersion;
      /// <summary>
      /// Holds the settings as last loaded or saved. AreAutoUpdateSettingsChanged compares the
      /// bound properties against it to decide whether to save.
      /// </summary>
      private AutoUpgradeManagerSettings _autoUpgradeSettings;
      private ObservableCollection<KeyValuePair<string, string>> _availableInstallers;
      /// <summary>
      /// Set under _sendCommandToPublisherLockObj, so a second manual check started while one is
      /// running returns at once.
      /// </summary>
      private bool _checkForUpdateStarted;
      /// <summary>
      /// Set under _notifySettingsChangedLockObj while a settings-changed command is being sent, so
      /// overlapping calls skip sending.
      /// </summary>
      private bool _notifySettingsChanged;

      #endregion

      #region Properties

      public bool CanDoInstall
      {
         get => _canDoInstall;
         set {
            _canDoInstall = value;
            OnPropertyChanged("CanDoInstall");
         }
      }

      /// <summary>
      /// Turning this on forces AllowAutomaticDownload on. The cascade stops there, because a true
      /// download value changes nothing else.
      /// </summary>
      public bool AllowAutomaticInstall
      {
         get => _allowAutomaticInstall; 
         set {
            _allowAutomaticInstall = value;
            OnPropertyChanged("AllowAutomaticInstall");
            ChangeControlsAvailability(value);
         }
      }

      /// <summary>
      /// Turning this off also clears AllowAutomaticInstall and ShowNotification; clearing install
      /// triggers no further change.
      /// </summary>
      public bool AllowAutomaticDownload
      {
         get => _allowAutomaticDownload;
         set {
          _allowAutomaticDownload = value;
          OnPropertyChanged("AllowAutomaticDownload");
            ChangeControlsAvailabilityAfterDownloadChanged(value);
         }
      }

      public bool ShowNotification
      {
         get => _showNotification;
         set {
            _showNotification = value;
            OnPropertyChanged("ShowNotification");
         }
      }

      public string UpdatesInfo
      {
         get => _updatesInfo;
         set {
            _updatesInfo = value;
            OnPropertyChanged("UpdatesInfo");
         }
      }

      public string InstaledVersion
      { 
         get => _instaledVersion;
         set {
            _instaledVersion = value;
            OnPropertyChanged("InstaledVersion");
         }
      }

      public ObservableCollection<KeyValuePair<string, string>> AvailableInstallers
      {
         get => _availableInstallers;
         set {
            _availableInstallers = value;
            OnPropertyChanged("AvailableInstallers");
         }
      }

      #endregion

      #region Construction
      /// <summary>
      /// Starts true, so a manual check is allowed until OnConnectionInfo reports otherwise.
      /// </summary>
      private bool _isConnected = true;
      public CheckUpdatesForm()
      {
         InitializeComponent();
         DataContext = this;
         InstaledVersion = "Installed version: " + Product.Version.Full;
         // Order matters. LoadAutoUpdateSettings must run before LoadLastPublishedInstallers,
         // which reads _autoUpgradeSettings, and before the BETA check below, which reads
         // _versionSelection. LoadInstallerList runs first so that index 1 exists in the combo
         // box.
         LoadInstallerList();
         LoadAutoUpdateSettings();
         // The presence of this local folder switches version lookup from the network to the mock
         // info file.
         if (!Directory.Exists(@"C:\temp\mockautoupdate"))
         {
            LoadLastPublishedInstallers();
         }
         else
         {
            LoadLastPublishedInstallersMock();
         }
         CanDoInstall = true;
         if (_versionSelection == "BETA")
         {
            // Index 1 is the fixed Beta entry added by LoadInstallerList.
            cbSelectInstaller.SelectedIndex = 1;
         }
         // These services report status and connection state through OnAutoUpdateInfo and
         // OnConnectionInfo; Window_Closed releases them.
         myAutoUpdateInfoSvc = new AutoUpdateInfoSvc(new TFlatNull(), OnAutoUpdateInfo);
         myConnectionInfoSvc = new ConnectionInfoSvc(new TFlatNull(), OnConnectionInfo);
      }

      #endregion

      /// <summary>
      /// Searches the updates folder recursively. An installer is accepted only when a sibling info
      /// file exists, named from its "DORDAZO." part with dots turned into underscores plus ".txt".
      /// Empty, duplicate and currently installed versions are skipped, as are those whose last
      /// digit run is below MIN_SUPPORTED_VERSION.
      /// </summary>
      private IEnumerable<KeyValuePair<string,string>> ListAllInstallers()
      {
         Dictionary<string, string> dictionary = new Dictionary<string, string>();
         try
         {
            // A missing updates folder throws and is caught, leaving the list empty.
            var updatesFolder = Path.Combine(Folder.Product, "updates");
            var allInstallers = Directory.GetFiles(updatesFolder, "dordazo.*.msi", System.IO.SearchOption.AllDirectories);
            foreach (var installer in allInstallers)
            {
               // The file pattern ignores case but this search does not. A name without upper-case
               // "DORDAZO." throws here and ends the scan, keeping the entries found so far.
               var index = installer.LastIndexOf("DORDAZO.");
               var versionFilePart = installer.Substring(index);
               // For ...\DORDAZO.A.1.2.3.2012100.msi the info file is
               // ...\DORDAZO_A_1_2_3_2012100_msi.txt. GetFullVersion then gives "1.2.3.2012100"
               // and GetVersion gives "2012100".
               var infoFilePath = installer.Replace(versionFilePart, versionFilePart.Replace(".", "_") + ".txt");
               if (File.Exists(infoFilePath))
               {
                  string fullVersion = GetFullVersion(versionFilePart);
                  var shortVersion = GetVersion(versionFilePart);
                  int shortVersionAsInt;
                  if (!string.IsNullOrWhiteSpace(fullVersion) && 
                     !dictionary.Keys.Contains(fullVersion) && 
                     fullVersion != Product.Version.Full &&
                     int.TryParse(shortVersion, out shortVersionAsInt) && shortVersionAsInt >= MIN_SUPPORTED_VERSION)
                  {
                     dictionary.Add(fullVersion, installer);
                  }
               }  
            }                  
         }
         catch (Exception)
         {
         }
         return dictionary.OrderByDescending(x => x.Key);
      }

      /// <summary>
      /// Starts an asynchronous download and returns at once; the handler receives the result or
      /// error later. It also sets TLS 1.2 for the whole process. Any exception thrown while
      /// starting is swallowed, leaving the caller's version field unchanged.
      /// </summary>
      private void LoadLastPublishedInstallerInfo(string url, DownloadStringCompletedEventHandler handler)
      {
         try
         {
            using (var myClient = new WebClient())
            {
               ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
               myClient.DownloadStringCompleted += handler;
               myClient.DownloadStringAsync(new Uri(url));
            }
         }
         catch (Exception)
         {
         }
      }

      private string GetLastPublishedInstallerVersion(string infoFile)
      {
         try
         {
            if (!string.IsNullOrWhiteSpace(infoFile))
            {
               var deserializedObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(infoFile);
               if (deserializedObject.ContainsKey("VERSION"))
               {
                  return deserializedObject["VERSION"].Trim();
               }
            }
            return string.Empty;
         }
         catch (Exception)
         {
            return string.Empty;
         }
      }

      private void LoadLastPublishedInstallers()
      {
         // A configured public URL is used for production only when it is non-blank and the
         // override flag is set. Otherwise one of two fixed hosts is chosen by UseAltUpdatesPath.
         // Beta never uses the override.
         var prodPath = !string.IsNullOrWhiteSpace(_autoUpgradeSettings.AutoUpdatePublicUrl) && _autoUpgradeSettings.OveridePublicUrl
                           ? _autoUpgradeSettings.AutoUpdatePublicUrl
                           : AutoUpgradeManagerSettings.UseAltUpdatesPath
                              ? @"https://download.pt.northwind.example/products/exceladdin/install"
                              : @"https://download.northwind.example/products/exceladdin/install";
         prodPath = string.Join("/", prodPath, "info");
         LoadLastPublishedInstallerInfo(prodPath, (sender, e) =>
         {
            // A failed or cancelled download yields an empty version, which tbInstall_Click
            // reports as an unavailable info file.
            _curentProductionVersion = GetLastPublishedInstallerVersion(e.Error == null && !e.Cancelled ? e.Result : string.Empty);
         });

         var betaPath = AutoUpgradeManagerSettings.UseAltUpdatesPath
                           ? @"https://download.pt.northwind.example/products/exceladdin/beta"
                           : @"https://download.northwind.example/products/exceladdin/beta";
         betaPath = string.Join("/", betaPath, "info");
         LoadLastPublishedInstallerInfo(betaPath, (sender, e) =>
         {
            _curentBetaVersion = GetLastPublishedInstallerVersion(e.Error == null && !e.Cancelled ? e.Result : string.Empty);
         });
      }

      private string ResolvePathForLastProductionOrBeta(string version)
      {
         string path;
         // Matches the published version against the keys of local installers; the Production and
         // Beta entries carry empty paths. An empty result makes tbInstall_Click report that the
         // installer is not downloaded.
         if (AvailableInstallers.ToDictionary(a => a.Key, a => a.Value).TryGetValue(version, out path))
         {
            return path;
         }
         return string.Empty;
      }

      private string _curentProductionVersion = string.Empty;
      private string _curentBetaVersion = string.Empty;

      /// <summary>
      /// Reads one info.txt for both channels, so the mock production and beta versions are always
      /// equal.
      /// </summary>
      private void LoadLastPublishedInstallersMock()
      {
         var prod = string.Empty;
         var infoPath = Path.Combine(@"C:\temp\mockautoupdate", "info.txt");
         if (File.Exists(infoPath))
         {
            prod = File.ReadAllText(infoPath);
         }
         _curentProductionVersion = GetLastPublishedInstallerVersion(prod);
         _curentBetaVersion = _curentProductionVersion;
      }

      /// <summary>
      /// Returns the last run of digits in the string, scanning from the end, so
      /// "DORDAZO.A.1.2.3.2012100.msi" gives "2012100". With no digits, end stays -1 and the result
      /// is empty. A run reaching index 0 ends the loop without a break, so start stays 0.
      /// </summary>
      private string GetVersion(string versionFullString)
      {
         var start = 0;
         var end = -1;
         for (int i = versionFullString.Length - 1; i >= 0; i--)
         {
            if (char.IsDigit(versionFullString, i))
            {
               if (end == -1)
                  end = i;
            }
            else
            {
               if (end > -1)
               {
                  start = i + 1;
                  break;
               }
            }
         }
         if (end >= start)
         {
            return versionFullString.Substring(start, end - start + 1);
         }
         return string.Empty;
      }

      /// <summary>
      /// Joins the third to sixth dot-separated fields; fewer fields give a shorter result.
      /// "DORDAZO.msi" gives an empty string, which ListAllInstallers skips.
      /// </summary>
      private string GetFullVersion(string input)
      {
         var arr = input.Split('.');
         return string.Join(".", arr.Skip(2).Take(4));
      }

      private void NotifySettingsChanged()
      {
         // Only the test-and-set of the flag is locked. The send happens outside the lock, and the
         // flag is cleared afterwards.
         lock (_notifySettingsChangedLockObj)
         {
            if (_notifySettingsChanged)
               return;
            _notifySettingsChanged = true;
         }

         SendCommandToPublisher( EExternalCommand.AutoUpdateSettingsChanged);
         _notifySettingsChanged = false;
      }

      private object _sendCommandToPublisherLockObj = new object();
      private object _notifySettingsChangedLockObj = new object();
      /// <summary>
      /// Each call releases the previously held command service and keeps only the new one, built
      /// with the command value as an int scalar; Window_Closed releases the last one.
      /// </summary>
      private void SendCommandToPublisher(EExternalCommand cmd)
      {
         if (myCommandSvc != null)
         {
            myCommandSvc.Deinit();
         }
         myCommandSvc = new ExternalCommandSvc(new TScalar<int>((int) cmd));
      }

      private void OnAutoUpdateInfo(DORLABEX.Base.AutoUpdate.AutoUpdateInfoSvc svc)
      {
         if (svc.RpView.NotNull && !svc.IsError)
         {
            // A status starting with either phrase means the local installer files may have
            // changed, so the list is rebuilt from disk.
            UpdatesInfo = svc.RpView.GetValue("Status").GetString();
            if (UpdatesInfo.Trim().StartsWith("Download complete") || 
               UpdatesInfo.Trim().StartsWith("Downloaded version is less then installed") )
            {
               LoadInstallerList();
            }
         }
      }

      private void OnConnectionInfo(DORLABEX.Base.Connection.ConnectionInfoSvc svc)
      {
         // Reset to true on each report. An error, a null view, or the
         // missing-connection-parameters status clears it.
         _isConnected = true;
         if (svc.RpView.NotNull && !svc.IsError)
         {
            var statusDesc = svc.RpView.GetValue("StatusDescription").GetString();
            if (statusDesc.Equals("Others: Missing Connection Parameters"))
            {
               _isConnected = false;
               return;
            }
         }
         else
         {
            _isConnected = false;
         }
      }

      private void LoadInstallerList()
      {
         // The two fixed entries keep indices 0 and 1 for Production and Beta, so local installers
         // start at index 2. tbInstall_Click and AreAutoUpdateSettingsChanged depend on this
         // layout.
         var list = new List<KeyValuePair<string, string>>
                    { new KeyValuePair<string, string>("Production", string.Empty), new KeyValuePair<string, string>("Beta", string.Empty)};
         list.AddRange(ListAllInstallers());
         AvailableInstallers = new ObservableCollection<KeyValuePair<string, string>>(list);
      }

      private void ChangeControlsAvailability(bool automaticInstall)
      {
         if (automaticInstall)
         {
            AllowAutomaticDownload = true;
         }
      }
      private void UncheckAutoInstall()
      {
         AllowAutomaticInstall = false;
      }
      private void ChangeControlsAvailabilityAfterDownloadChanged(bool automaticDownload)
      {
         if (!automaticDownload)
         {
            AllowAutomaticInstall = false;
            ShowNotification = false;
         }
      }

      private void ManuallyCheckForUpdates_Click(object sender, System.Windows.RoutedEventArgs e)
      {
         if (!_isConnected)
         {
            MessageBox.Show("Please login to enable automatic download feature.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            return;
         }
         lock (_sendCommandToPublisherLockObj)
         {
            if (_checkForUpdateStarted)
               return;
            else
            {
               _checkForUpdateStarted = true;
            }
         }
         // Changed settings are saved and announced before the manual start command is sent.
         if (AreAutoUpdateSettingsChanged())
         {
            SaveAutoUpdateSettings();
            NotifySettingsChanged();
         }
         SendCommandToPublisher( EExternalCommand.AutoUpdateStartManually);
         _checkForUpdateStarted = false;
      }

      private void Window_Closed(object sender, EventArgs e)
      {
         // Persists any changes before the services are released, since NotifySettingsChanged
         // creates a new command service.
         if(AreAutoUpdateSettingsChanged())
         {
            SaveAutoUpdateSettings();
            NotifySettingsChanged();
         }
         if (myAutoUpdateInfoSvc != null)
         {
            myAutoUpdateInfoSvc.Deinit();
            myAutoUpdateInfoSvc = null;
         }
         if (myConnectionInfoSvc != null)
         {
            myConnectionInfoSvc.Deinit();
            myConnectionInfoSvc = null;
         }
         if (myCommandSvc != null)
         {
            myCommandSvc.Deinit();
            myCommandSvc = null;
         }
      }

      private void tbInstall_Click(object sender, System.Windows.RoutedEventArgs e)
      {
         var pathToInstaller = string.Empty;
         var info = string.Empty;
         // Indices 0 and 1 compare the published production or beta version with the installed one
         // and look up a matching local installer. Higher indices take the path of the chosen
         // local installer directly, and a negative index leaves the path empty.
         switch (cbSelectInstaller.SelectedIndex)
         {
            case 0 :
               if (_curentProductionVersion == Product.Version.Full)
               {
                  info = "Latest production version is already installed.";
               }
               else if (!string.IsNullOrWhiteSpace(_curentProductionVersion))
               {
                  pathToInstaller = ResolvePathForLastProductionOrBeta(_curentProductionVersion);
               }
               else
               {
                  info = "Info file is currently unavailable. Please try again later.";
               }
               break;
            case 1:
               if (_curentBetaVersion == Product.Version.Full)
               {
                  info = "Latest beta version is already installed.";
               }
               else if (!string.IsNullOrWhiteSpace(_curentBetaVersion))
               {
                  pathToInstaller = ResolvePathForLastProductionOrBeta(_curentBetaVersion);
               }
               else
               {
                  info = "Info file for beta is currently unavailable. Please try again later.";
               }
               break;
            default: 
               if (cbSelectInstaller.SelectedIndex >= 0)
               {
                  pathToInstaller = AvailableInstallers[cbSelectInstaller.SelectedIndex].Value;
               }
               break;
         }

         // A non-empty info message ends the click after it is shown, whichever button is pressed.
         if (!string.IsNullOrWhiteSpace(info))
         {
            MessageBox.Show(info, "Information", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Information);
            return;
         }
         if ( !string.IsNullOrWhiteSpace(pathToInstaller) && File.Exists(pathToInstaller))
         {
            if (MessageBox.Show("Installation will require closing all excel sheets", "Warning", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Warning) == System.Windows.MessageBoxResult.OK)
            {
               AutoUpgradeManagerRunOnce.DeleteRunOnceRegistry();
               // Automatic install is switched off only when a specific local installer was
               // chosen. This changes the bound property, which reaches storage only when the
               // settings are next saved.
               if ( cbSelectInstaller.SelectedIndex > 1)
               {
                  UncheckAutoInstall();
               }
               System.Diagnostics.Process.Start(pathToInstaller);
               Close();
            }
         }
         else
         {
            MessageBox.Show("Installer is not downloaded. Use Check For Updates or try later", "Warning", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Warning);
         }
      }
      
      /// <summary>
      /// Property setters cascade here. A stored download value of false clears ShowNotification
      /// and install, and then a stored install value of true switches download back on. Stored
      /// install true with download false therefore ends with both on and notifications off.
      /// </summary>
      void LoadAutoUpdateSettings()
      {
         _autoUpgradeSettings = new AutoUpgradeManagerSettings();
         _autoUpgradeSettings.LoadAutoUpgradeSettings();
         _versionSelection = _autoUpgradeSettings.VersionSelection;
         ShowNotification = _autoUpgradeSettings.ShowNotifications;
         AllowAutomaticDownload = _autoUpgradeSettings.AllowAutomaticDownload;
         AllowAutomaticInstall = _autoUpgradeSettings.AllowAutomaticInstall;
      }

      /// <summary>
      /// Writes _versionSelection as left by the most recent AreAutoUpdateSettingsChanged call, so
      /// both callers run that check first.
      /// </summary>
      void SaveAutoUpdateSettings()
      {
         _autoUpgradeSettings.AllowAutomaticInstall = AllowAutomaticInstall;
         _autoUpgradeSettings.VersionSelection = _versionSelection;
         _autoUpgradeSettings.AllowAutomaticDownload = AllowAutomaticDownload;
         _autoUpgradeSettings.ShowNotifications = ShowNotification;
         _autoUpgradeSettings.SaveAutoUpgradeSettings();
      }

      private bool _canDoInstall;
      private bool _allowAutomaticInstall;
      private bool _allowAutomaticDownload;
      private bool _showNotification;
      private string _versionSelection;

      bool AreAutoUpdateSettingsChanged()
      {
         // Refreshes _versionSelection from the combo box as a side effect. Index 1 gives BETA,
         // and every other index, including local installers, gives PROD.
         _versionSelection = cbSelectInstaller.SelectedIndex == 1 ? "BETA" : "PROD";
         if (_autoUpgradeSettings.AllowAutomaticInstall != AllowAutomaticInstall ||
             _autoUpgradeSettings.VersionSelection != _versionSelection ||
             _autoUpgradeSettings.AllowAutomaticDownload != AllowAutomaticDownload ||
             _autoUpgradeSettings.ShowNotifications != ShowNotification)
         {
            return true;
         }
         return false;
      }
      
      #region INotifyPropertyChanged Members
      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// Notifies bindings of the named property. The names passed by the setters must match the
      /// property names for the bindings to update.
      /// </summary>
      protected virtual void OnPropertyChanged(string propertyName)
      {
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
         }
      }
      #endregion
   }
}
