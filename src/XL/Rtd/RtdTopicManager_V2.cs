/*
 * Sits between Excel's RTD server calls and the topics that produce cell values. Connect and
 * disconnect requests from Excel are only queued under a lock on the manager. A 500 ms timer on
 * the worker node then builds or disposes topics. The same timer merges the values that topics
 * report through OnUpdateNotify into the set Excel collects, and calls Excel's UpdateNotify while
 * values wait. OnRefreshData hands them back and clears them. The timer exists only after
 * OnServerStart's client starts.
 */
using CU.ShMem;
using DORLABEX.Base;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using XL.Services;

namespace XL.Rtd
{
	internal class RtdTopicManager_V2: IRtdTopicManager
	{
		private WorkerNodeRunner myNodeRunner = new();
		private IRTDUpdateEvent myCallbackObject;
		private RtdUpdateEvent myUpdateEvent = new();

		/// <summary>
		/// Pending work between Excel's calls and the timer. Connecting removes an ID from the
		/// disconnect set, and disconnecting removes it from the connect map.
		/// </summary>
		private Dictionary<int, string[]> myConnecting = new();
		private HashSet<int> myDisconnecting = new();

		private Dictionary<int, object> myUpdatedValues = new();
		/// <summary>
		/// Topics write here under this dictionary's own lock, so reporting a value takes only that
		/// lock and not the manager lock; nodeMergeUpdates moves the entries into myUpdatedValues.
		/// </summary>
		private Dictionary<int, object> myLockFreeUpdatedValues = new();

		private Dictionary<int, IRtdTopic> myTopicByID = new();

		public bool OnServerStart(IRTDUpdateEvent callbackObject)
		{
			myCallbackObject = callbackObject;
			var ok = myNodeRunner.StartClient(true);
			if(ok) myNodeRunner.Node.Invoke(nodeOnServerStart);
			return ok;
		}

		public void OnServerTerminate()
		{
			myNodeRunner.Node.Invoke(nodeOnServerTerminate);
			myNodeRunner.Stop(5000);
		}

		private static string[] toStringArray(Array arr)
		{
			var items = new string[arr.Length];
			arr.CopyTo(items, 0);
			return items;
		}
		
		public object OnConnectData(int topicID, Array topicStringArray, ref bool getNewValues)
		{
			lock(this) {
				if(myDisconnecting.Contains(topicID))
					myDisconnecting.Remove(topicID);
				myConnecting.Add(topicID, toStringArray(topicStringArray));
				getNewValues = true;
				// Excel shows the empty string until a refresh delivers the topic's value; the
				// topic itself is built later by the timer.
				return string.Empty;
			}
		}
		
		public void OnDisconnectData(int topicID)
		{
			lock(this) {
				if(myConnecting.ContainsKey(topicID))
					myConnecting.Remove(topicID);
				myDisconnecting.Add(topicID);
			}
		}
		
		public Array OnRefreshData(ref int topicCount)
		{
			lock(this) {
				// Drops values for topics Excel has disconnected but the timer has not yet
				// disposed.
				if(myDisconnecting.Count > 0 && myUpdatedValues.Count > 0) {
					foreach(var key in myDisconnecting)
						if(myUpdatedValues.ContainsKey(key))
							myUpdatedValues.Remove(key);
				}
				var nUpdates = myUpdatedValues.Count;
				// Row 0 holds topic IDs and row 1 the matching values, one column per topic; two
				// updates give a 2×2 array and topicCount 2.
				var result = new object[2, nUpdates];
				var nUpdate = 0;
				foreach(var pair in myUpdatedValues) {
					result[0, nUpdate] = pair.Key;
					result[1, nUpdate] = pair.Value;
					nUpdate++;
				}
				myUpdatedValues.Clear();
				topicCount = nUpdates;
				return result;
			}
		}

		/// <summary>
		/// The value is read before the lock is taken, and a newer value for the same topic
		/// overwrites one not yet merged.
		/// </summary>
		public void OnUpdateNotify(IRtdTopic topic)
		{
			var value = topic.GetValue();
			lock(myLockFreeUpdatedValues) {
				myLockFreeUpdatedValues[topic.TopicID] = value;
			}
		}

		public object MissingValue => RtdSettings.MissingValue;

		private void nodeOnServerStart() => nodeInitTimer ();
		private void nodeOnServerTerminate()
		{
			nodeDeinitTimer();
			foreach(var topic in myTopicByID.Values)
				topic.Dispose();
			myTopicByID.Clear();
		}

		private NodeTimer myNodeTimer;
		
		private void nodeInitTimer()
		{
			myNodeTimer = NodeTimer.StartAutoReset(nodeOnTimer, 500);
		}

		private void nodeDeinitTimer() => myNodeTimer.Stop ();

		/// <summary>
		/// Holds the manager lock for the whole pass, so Excel's connect, disconnect and refresh
		/// calls wait until queues and topics agree.
		/// </summary>
		private void nodeOnTimer(NodeTimer timer)
		{
			lock (this) {
				nodeOnConnectData ();
				nodeOnDisconnectData ();
				nodeMergeUpdates ();
			}
		}

		private void nodeOnConnectData()
		{
			if(myConnecting.Count == 0) return;
			foreach(var pair in myConnecting) {
				var topicID = pair.Key;
				var args = pair.Value;
				var topic = RtdTopicFactory.Construct(this, topicID, args);
				if(topic == null) continue;
				// A topic already held under this ID is replaced, and it is disposed only after
				// the new one is stored.
				myTopicByID.TryGetValue(topicID, out var oldTopic);
				myTopicByID[topic.TopicID] = topic;
				if(oldTopic != null)
					oldTopic.Dispose();
			}
			myConnecting.Clear();
		}

		private void nodeOnDisconnectData()
		{
			if(myDisconnecting.Count == 0) return;
			foreach(var id in myDisconnecting) {
				if(myTopicByID.TryGetValue(id, out var topic)) {
					myTopicByID.Remove(id);
					topic.Dispose();
				}
			}
			myDisconnecting.Clear();
		}

		private void nodeMergeUpdates()
		{
			lock(myLockFreeUpdatedValues) {
				if(myLockFreeUpdatedValues.Count == 0) return;
				foreach(var pair in myLockFreeUpdatedValues)
					myUpdatedValues[pair.Key] = pair.Value;
				myLockFreeUpdatedValues.Clear();
			}
			if(myUpdatedValues.Count > 0)
				updateNotify();
		}

		/// <summary>
		/// Exceptions from Excel's callback are caught and dropped so the timer keeps running.
		/// </summary>
		private void updateNotify()
		{
			lock(this) {
				try {
					myCallbackObject?.UpdateNotify();
				} catch { }
			}
		}

		private static int getThreadID() => AppDomain.GetCurrentThreadId();

		public static void DbgWrite(string text)
		{
		}
	}
}
