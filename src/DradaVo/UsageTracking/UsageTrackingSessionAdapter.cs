using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradaVo.UsageTracking
{
  /// <summary>
  /// Process-wide singleton holding session counters per registry value name, stored under the same
  /// key as the installation id.
  /// </summary>
  public class UsageTrackingSessionAdapter
  {
    private const string REG_INSTALLATION_ID = @"Software\ICE Data Services\ICEXL";

    /// <summary>
    /// Holds only positive ids; failures (-1) are never cached.
    /// </summary>
    private readonly Dictionary<string, long> _cashedSessions = new Dictionary<string, long>();

    private static UsageTrackingSessionAdapter _instance;

    private static readonly object _lockObject = new object();

    public static UsageTrackingSessionAdapter Instance
    {
      get
      {
        if (_instance == null)
        {
          lock (_lockObject)
          {
            if (_instance == null)
            {
              _instance = new UsageTrackingSessionAdapter();
            }
          }
        }
        return _instance;
      }
    }

    private UsageTrackingSessionAdapter()
    {

    }

    /// <summary>
    /// Gets the Session Id
    /// </summary>
    /// <returns>the Session Id</returns>
    public long GetSessionId(string registryKeyName, bool incrementSessionId)
    {
      long sessionId;

      // try to the value from cache and return (if increment not required)
      if (!incrementSessionId && _cashedSessions.TryGetValue(registryKeyName, out sessionId) && sessionId > 0)
      {
        return sessionId;
      }

      //get/increment seesion id from registry
      sessionId = GetSessionIdFromRegistry(registryKeyName, incrementSessionId);

      //checks if is a valid session id and is to cash it
      if (sessionId > 0)
      {
        // Overwrites the cached id so the value after an increment replaces the old one.
        if(_cashedSessions.Keys.Contains(registryKeyName))
        {
          _cashedSessions[registryKeyName] = sessionId;
        }
        else
        {
          _cashedSessions.Add(registryKeyName, sessionId);
        }
      }
      return sessionId;
    }

    /// <summary>
    /// Reads the counter and optionally increments and writes it back. Returns -1 when the registry
    /// cannot be read or written before a value is parsed.
    /// </summary>
    private long GetSessionIdFromRegistry(string registryKeyName, bool incrementSessionId)
    {
      long sessionId = -1;
      try
      {
        var localRegistryKey = Registry.CurrentUser.OpenSubKey(REG_INSTALLATION_ID, true);

        //if path not exists, create it
        if (localRegistryKey == null)
        {
          localRegistryKey = Registry.CurrentUser.CreateSubKey(REG_INSTALLATION_ID);
        }

        //checks if current session value is a valid one
        object currentSessionCount = localRegistryKey.GetValue(registryKeyName);
        // A missing, blank or non-numeric value restarts the counter at 1, even when incrementing
        // was requested. For example a stored "abc" becomes 1.
        if (currentSessionCount == null ||
            string.IsNullOrWhiteSpace(currentSessionCount.ToString()) ||
            !long.TryParse(currentSessionCount.ToString(), out sessionId))
        {
          //define current static id value as the new value
          sessionId = 1;
          // SetValue with a long writes a string value, so the next read goes through
          // long.TryParse again.
          localRegistryKey.SetValue(registryKeyName, sessionId);
        }
        else if (incrementSessionId)
        {
          //if need to increment, increment and update the register
          sessionId++;
          localRegistryKey.SetValue(registryKeyName, sessionId);
        }

        localRegistryKey.Close();
      }
      catch (Exception)
      {
        // Error accessing the register :
        if (sessionId <= 0)
        {
          //Clean the session id value
          sessionId = -1;
        }
      }

      return sessionId;
    }
  }
}
