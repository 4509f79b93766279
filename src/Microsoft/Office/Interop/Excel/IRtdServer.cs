using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
  /// <summary>
  /// Excel's RTD server contract. The GUID and dispatch IDs must match the ones Excel expects, or
  /// Excel cannot bind to the server.
  /// </summary>
  [SuppressMessage("ReSharper", "UnusedMember.Global")]
  [ComImport]
  [Guid("EC0E6191-DB51-11D3-8F3E-00C04F3651B8")]
  public interface IRtdServer
  {
    /// <summary>
    /// Connects the Microsoft Excel real-time data (<c>RTD</c>) server to Microsoft Excel and specifies the Excel <c>Application</c> object that serve as the real-time data server's callback object.
    /// </summary>
    /// <param name="CallbackObject">
    /// [in] The Excel callback object that the real-time data server should call to notify Excel when data is available or some change has occurred that requires Excel's attention.
    /// </param>
    [DispId(10)]
    int ServerStart(
      [In,
       MarshalAs(UnmanagedType.Interface)]
      IRTDUpdateEvent
        CallbackObject);

    /// <summary>
    /// Notifies the <c>RTD</c> server that a new <c>RTD</c> topic should be created.
    /// </summary>
    /// <param name="TopicID">
    /// [in] The topic's unique ID.
    /// </param>
    /// <param name="Strings">
    /// [in] The parameters that Excel passed into the Worksheet function <c>RTD</c>.
    /// </param>
    /// <param name="GetNewValues">
    /// [in,out] Tells Excel whether to get a new value for the topic.
    /// </param>
    /// <returns>
    /// A <c>VARIANT</c> containing the topic's current value.
    /// </returns>
    [DispId(11)]
    [return:
     MarshalAs(UnmanagedType.Struct)]
    object ConnectData(
      [In]
      int
        TopicID,
      [In]
      ref
      Array
        Strings,
      [In,
       Out]
      ref
      bool
        GetNewValues);

    /// <summary>
    /// Queries for all new <c>RTD</c> topic values. Excel calls this method in its main thread, allowing calls into the object model.
    /// </summary>
    /// <param name="TopicCount">
    /// [in,out] The number, N, of items in the safe array being returned. Excel doesn't care about this value (it calculates from the array bounds). If this value is 0, then Excel considers the <see cref="IRTDUpdateEvent.UpdateNotify()"/> callback as a signal to disconnect. Essentially, this is Excel's version of a <c>Disconnect</c>.
    /// </param>
    /// <returns>
    /// A two-dimensional array of <c>VARIANT</c>s, 2 by N, where the first row holds the <c>RTD</c> topic identifiers that are updated, and the second row holds the value of each update. The identifiers don't need to go in order, as the updates are matched up by ID.
    /// </returns>
    [DispId(12)]
    Array RefreshData(
      [In,
       Out]
      ref
      int
        TopicCount);

    /// <summary>
    /// Notifies the <c>RTD</c> server that a topic is no longer required.
    /// </summary>
    /// <param name="TopicID">
    /// [in] The topic's unique ID.
    /// </param>
    [DispId(13)]
    void DisconnectData(
      [In]
      int
        TopicID);

    /// <summary>
    /// Checks the real-time data server's validity.
    /// </summary>
    [DispId(14)]
    int Heartbeat();

    /// <summary>
    /// Notifies the <c>RTD</c> server that it should clean up any used resources.
    /// </summary>
    [DispId(15)]
    void ServerTerminate();
  }
}
