/*
 * Diagnostic routines for the shared-memory node layer. Execute initializes the global store and
 * logs every node's ID and details, including whether its message-queue file and process still
 * exist. The client loop either reuses the existing Node instance or creates one. It pings the
 * other node while stepping it every 500 ms until the time budget runs out. It then tears down the
 * timer, the active services and, only if it created it, the node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using CU.ShMem;

namespace CU.RegUtil
{
	/// <summary>Local test routine.</summary>
	internal class GlobalStoreTest
	{
		private static void logProcessInfo(int procID)
		{
			using (Logger.Log.GetAutoBlock($"Process info for ID {procID}"))
			{
				try
				{
					// Failures while querying the process are logged inside this block, so one bad
					// ID does not break the caller's listing.
					bool exists = ProcStore.Exists(procID);
					Logger.Log.Write("IsRunning", exists.ToString());

					string name = ProcStore.GetProcName(procID) ?? "null";
					Logger.Log.Write("Name", name);
				}
				catch (Exception e)
				{
					using (Logger.Log.GetAutoBlock("Exception"))
					{
						Logger.Log.Write(e);
					}
				}
			}
		}

		private static void log(NodeInfo nodeInfo)
		{
			using (Logger.Log.GetAutoBlock("NodeInfo"))
			{
				Logger.Log.Write("ID", nodeInfo.ID.ToString());
				Logger.Log.Write("IsClient", nodeInfo.IsClient.ToString());
				Logger.Log.Write("IsProvider", nodeInfo.IsProvider.ToString());
				Logger.Log.Write("ThreadID", nodeInfo.ThreadID.ToString());
				Logger.Log.Write("ProcID", nodeInfo.ProcID.ToString());
				Logger.Log.Write("MsgQueueHandle", nodeInfo.MsgQueue.ToString());

				ushort fileID = nodeInfo.MsgQueue.FileID;
				bool fileIDExists = FileByID.Exists(fileID);
				Logger.Log.Write($"MsgQueueFile {fileID} Exists", fileIDExists.ToString());

				logProcessInfo(nodeInfo.ProcID);
			}
		}

		private static void log(List<NodeInfo> nodeInfoList)
		{
			using (Logger.Log.GetAutoBlock("NodeInfoList"))
			{
				foreach (var nodeInfo in nodeInfoList)
				{
					log(nodeInfo);
				}
			}
		}

		/// <summary>Local test routine.</summary>
		public static void Execute()
		{
			if (!GlobalStore.Initialize())
			{
				Logger.Log.Write("Error initializing global store");
				return;
			}
			Logger.Log.Write("Success initializing global store");

			StringBuilder sbNodeList = new StringBuilder();
			// Collects IDs as a ';'-terminated list, e.g. nodes 3 and 7 give "3;7;"; the callback
			// returns false for every node.
			GlobalStore.EnumerateNodeInfos(nodeInfo =>
			{
				sbNodeList.Append(nodeInfo.ID);
				sbNodeList.Append(';');
				return false;
			});
			Logger.Log.Write("NodeIDs:", sbNodeList.ToString());
			log(GlobalStore.GetNodeInfoList());
		}

		#region Client node loop (test routine)

		private static void onTimer(NodeTimer src)
		{
		}

		private static void onChanged(INodeSvc svc)
		{
			Logger.Log.Write($"Node[{svc.ID}] changed");
		}

		private static void onInfo(INodeSvc svc)
		{
			Logger.Log.Write($"Node[{svc.ID}] info text: {svc.InfoVarView.ToString()}");
		}

		private static void onGroupChanged(INodeSvc group)
		{
			var groupRq = TVarView.FromHandle(group.RpHandle);
			Logger.Log.Write($"Group reply: " + groupRq);
		}

		/// <summary>Local test method.</summary>
		public static void ExecuteClientLoop()
		{
			executeClientLoop(5000);
		}

		/// <summary>
		/// An existing Node.Instance is returned with wasCreated false, so deinitClientNode leaves
		/// a node set up elsewhere untouched.
		/// </summary>
		private static Node initClentNode(out bool wasCreated)
		{
			wasCreated = false;
			if(Node.Exists)
				return Node.Instance;
			Node clientNode = new Node();
			if (!clientNode.Init(null, null))
			{
				Logger.Log.Write("Client not initialized");
				return null;
			}
			wasCreated = true;
			return clientNode;
		}

		private static void deinitClientNode(Node clientNode, bool wasCreated)
		{
			if (wasCreated && clientNode != null)
				clientNode.Deinit();
		}

		/// <summary>Launches a dummy loop for multiple server tests in other processes.
		/// After msCount ms ticks it terminates.</summary>
		public static void executeClientLoop(int msCount)
		{
			Logger.Log.Write("Starting Client Loop:");
			Node clientNode = initClentNode(out bool createNode);
			if (clientNode == null)
				return;

			// Ticks every 1000 ms with an empty handler.
			NodeTimer timer = NodeTimer.StartAutoReset(onTimer, 1000);

			var swRuntime = new Stopwatch();
			swRuntime.Start();

			// With a 500 ms sleep per pass, the default budget of 5000 ms gives about ten passes.
			while (swRuntime.ElapsedMilliseconds < msCount)
			{

				// Pings are skipped until MsgSender reports initialized, since the request uses
				// its OtherNodeID and ThisNodeID.
				if (clientNode.MsgSender.IsInitialized)
				{
					bool result = NodeMsgExt.SendPingRq(clientNode.MsgSender.OtherNodeID, clientNode.MsgSender.ThisNodeID);
					Logger.Log.Write($"Sending Ping Request Status {result}");
				}
				clientNode.ExecuteStep();
				Thread.Sleep(500);
			}
			timer.Dispose();

			// Services are deinitialized before the node itself is released.
			foreach (var svc in NodeSvcManager.Instance.GetActiveServices())
			{
				svc.Deinit();
			}

			deinitClientNode(clientNode, createNode);
		}
		#endregion
	}
}
