/*
 * Declares the manager side of RTD: On-methods that pair with the IRtdServer calls, OnUpdateNotify
 * for a topic to report its change, and a shared MissingValue object.
 */
using System;
using CU.Core;
using CU.ShMem;
using DORLABEX.Common;
using Microsoft.Office.Interop.Excel;
using XL.Common;
using XL.Services;

namespace XL.Rtd
{
  #region interface IRtdTopicManager
  internal interface IRtdTopicManager
  {
    bool OnServerStart(IRTDUpdateEvent callbackObject);
    void OnServerTerminate();

    object OnConnectData(int topicID, Array topicStringArray, ref bool getNewValues);
    void OnDisconnectData(int topicID);
    Array OnRefreshData(ref int topicCount);

    void OnUpdateNotify(IRtdTopic topic);

    Object MissingValue { get; }
  }
  #endregion
}
