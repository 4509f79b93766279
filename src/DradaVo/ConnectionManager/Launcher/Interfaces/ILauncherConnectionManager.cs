/*
 * Extends the generic connection manager, typed with the launcher Input and Output, with quote and
 * message events and calls to authenticate with, detect and bring forward the launcher.
 */
using System;
using DORLABEX.Recognition.Data;
using ICE.Launcher.SDK.Data;
using DradaVo.ConnectionManager.Common.Interfaces;
using ICE.Launcher.SDK;

namespace DradaVo.ConnectionManager.Launcher.Interfaces
{
  public interface ILauncherConnectionManager : IConnectionManager<Entities.Input, Entities.Output>
  {
    event QuotesReceivedDelegate OnQuotesReceived;
    event EventHandler<MessageEventArgs> OnMessageReceived;
    void Authenticate();
    bool IsRunning();
    void FocusLauncher();
  }
}
