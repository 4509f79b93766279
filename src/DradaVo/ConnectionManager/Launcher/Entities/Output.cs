/*
 * Holds launcher session details and the connection Status, and passes status changes to the
 * owning connection manager's listeners. Market subscription state is read live from that manager.
 */
using ICE.Launcher.SDK.Data.Enums;
using DradaVo.ConnectionManager.Common.Interfaces;

namespace DradaVo.ConnectionManager.Launcher.Entities
{
  /// <summary>
  /// Launcher connection manager output setting object.
  /// It is used for launcher communication informations and status.
  /// </summary>
  public class Output : IOutput
  {
    /// <summary>
    /// Volatile so a status written on one thread is seen by readers on other threads.
    /// </summary>
    private volatile Status _status;
    private readonly LauncherConnectionManager _connectionManager;

    public string Credentials { get; internal set; }
    public string User { get; internal set; }
    public EnvironmentName Environment { get; internal set; }
    public string AppKey { get; internal set; }
    public string CQAppKey { get; internal set; }

    public Status Status
    {
      get => _status;
      internal set
      {
        // Notifies only on a real change, so listeners hear each transition once.
        if (_status != value)
        {
          _status = value;
          // Listeners get the enum's integer value; for example, Connected is sent as 2.
          _connectionManager.NotifyStatusListeners((int)_status);
        }
      }
    }

    internal void NotifyRecognitionStatusChanged()
    {
      // Goes to the parent manager's listeners, not this manager's, with the fixed code 2.
      _connectionManager.Parent.NotifyStatusListeners(2);
    }

    /// <summary>
    /// Returns false when no manager was given.
    /// </summary>
    public bool IsSubscribedToMarkets => _connectionManager?.IsSubscribedToMarkets ?? false;

    internal Output(LauncherConnectionManager connectionManager)
    {
      _connectionManager = connectionManager;
    }
  }
}
