using Microsoft.Win32;
using System;

namespace DradaVo.UsageTracking
{
  /// <summary>
  /// Supplies a per-user installation id kept in the current user's registry, cached for the life
  /// of the process.
  /// </summary>
  public static class UsageTrackingInstalationIdAdapter
  {
    private const string REG_INSTALLATION_ID = @"Software\ICE Data Services\ICEXL";

    private static string _instalationId;

    private static readonly object _lockObject = new object();

    /// <summary>
    /// Get Instalation Id
    /// </summary>
    public static string InstalationId
    {
      // A temporary id is recomputed on each read until a registry id is obtained, so callers may
      // see different values until then.
      get
      {
        // if instalation id is empty or a temporary one, try to recover one more time
        if (string.IsNullOrWhiteSpace(_instalationId) || _instalationId.StartsWith("Temporary:"))
        {
          lock (_lockObject)
          {
            // Checked again inside the lock so two threads never both run the registry read and
            // write.
            if (string.IsNullOrWhiteSpace(_instalationId) || _instalationId.StartsWith("Temporary:"))
            {
              _instalationId = GetInstallationId();
            }
          }
        }
        return _instalationId;
      }
    }

    #region Private Methods

    /// <summary>
    /// Get Instalation Id from the register
    /// </summary>
    /// <returns></returns>
    private static string GetInstallationId()
    {
      // A fresh GUID is generated on every call but only stored when the registry has no usable
      // value.
      string instalationId = Guid.NewGuid().ToString();
      string realInstalationId = string.Empty;

      RegistryKey localRegistryKey = null;

      try
      {
        localRegistryKey = Registry.CurrentUser.OpenSubKey(REG_INSTALLATION_ID, true);

        //if path not exists, create it
        if (localRegistryKey == null)
        {
          localRegistryKey = Registry.CurrentUser.CreateSubKey(REG_INSTALLATION_ID);
        }

        //checks if current instalation id value is a valid one
        object currentInstalationId = localRegistryKey.GetValue("InstallationId");

        // A missing or blank value is replaced by the new GUID; any existing non-blank value is
        // kept as-is, whatever its format.
        if (currentInstalationId == null || string.IsNullOrWhiteSpace(currentInstalationId.ToString()))
        {
          //define current Instalation Id value as the new value
          localRegistryKey.SetValue("InstallationId", instalationId);
          
          realInstalationId = instalationId;
        }
        else
        {
          realInstalationId = currentInstalationId.ToString();
        }

        localRegistryKey.Close();
      }
      catch (Exception)
      {
        // Error accessing the register : Use a temporary Instalation Id
        if(string.IsNullOrWhiteSpace(realInstalationId))
        {
          // A Temporary instalation Id starts with "Temporary:"
          realInstalationId = "Temporary:" + instalationId;
        }
      }

      // Never empty: either the registry id or "Temporary:" followed by a GUID.
      return realInstalationId;
    }

    #endregion

  }
}
