/*
 * Registers an Excel RTD server as three linked registry nodes: ProgID, CLSID and TypeLib.
 * TRegData_RtdServer carries the values. TRegNode_RtdServer either builds the set from those
 * values for writing, or loads it by following the ProgID to its CLSID and on to its type library.
 * TRegUnit_RtdServer holds the configured ids and file names, resolves the files, and writes,
 * checks and deletes the node set in the Excel roots. It first asks whether the registered type
 * library paths are external, and for an external server Register and Clear return true without
 * touching the registry.
 */
using CU.Logger;

namespace CU.RegUtil
{
  //============================================================================
    
    public class TRegData_RtdServer
    {
        /// <summary>
        /// getData fills FilePath32 and FilePath64, but the node constructor uses only FilePath,
        /// for both architectures.
        /// </summary>
        public string ProgID, ClsID, TypeLib, FriendlyName, FilePath, FilePath32, FilePath64;
    }

    public class TRegNode_RtdServer : TRegNodeSet
    {
        public readonly TRegNode_ProgID NodeProgID;
        public readonly TRegNode_ClsID NodeClsID;
        public readonly TRegNode_TypeLib NodeTypeLib;

        //-------------------------------------------------------------------------
        private TRegNode_RtdServer(TRegNode_ProgID nodeProgID, TRegNode_ClsID nodeClsID, TRegNode_TypeLib nodeTypeLib)
        {
            NodeProgID = LinkNode(nodeProgID);
            NodeClsID = LinkNode(nodeClsID);
            NodeTypeLib = LinkNode(nodeTypeLib);
        }

        /// <summary>
        /// Builds the full set to write. The ProgID points to the CLSID, the class points back to
        /// the ProgID and names the type library, and the friendly name is the default text of all
        /// three.
        /// </summary>
        public TRegNode_RtdServer(TRegData_RtdServer data)
        {
            NodeProgID = LinkNode(new TRegNode_ProgID(data.ProgID));
            NodeProgID.Default.Value = data.FriendlyName;
            NodeProgID.ClsId.Value = data.ClsID;

            NodeClsID = LinkNode(new TRegNode_ClsID(data.ClsID));
            NodeClsID.Default.Value = data.FriendlyName;
            NodeClsID.LocalServerFilePath.Value = null; // delete excel exe when adding dll to avoid out-of-process
            NodeClsID.InProcServerFilePath.Value = data.FilePath;
            NodeClsID.ProgID.Value = data.ProgID;
            NodeClsID.TypeLib.Value = data.TypeLib;

            // One resolved path is written as both the win32 and the win64 type library file.
            NodeTypeLib = LinkNode(new TRegNode_TypeLib(data.TypeLib));
            NodeTypeLib.Description.Value = data.FriendlyName;
            NodeTypeLib.FilePath_X32.Value = data.FilePath;
            NodeTypeLib.FilePath_X64.Value = data.FilePath;
            NodeTypeLib.Flags.Value = "0";
        }

        //-------------------------------------------------------------------------
        public static TRegNode_RtdServer Load(string progID, TRegRoot root)
        {
            var nodeProgID = TRegNode_ProgID.Load(progID, root);
            if (nodeProgID == null)
                return null;

            var nodeClsID = TRegNode_ClsID.Load(nodeProgID.ClsId.Value, root);
            var nodeTypeLib = TRegNode_TypeLib.Load(nodeClsID?.TypeLib.Value, root);

            return new TRegNode_RtdServer(nodeProgID, nodeClsID, nodeTypeLib);
        }
    }

    //============================================================================
    public class TRegUnit_RtdServer : TRegUnit
    {
        /// <summary>
        /// Public fields that must be set before any action, since every method builds its nodes
        /// from them.
        /// </summary>
        public string ProgID, ClsID, TypeLib, FriendlyName, File32, File64;

        public TRegUnit_RtdServer(string name)
            : base(name, "RtdServer")
        {
        }

        //-------------------------------------------------------------------------
        public override string[] FileNames { get { return new string[] { File32, File64 }; } }

        //-------------------------------------------------------------------------
        private TRegData_RtdServer getData()
        {
            var result = new TRegData_RtdServer
            {
                ProgID = ProgID,
                ClsID = ClsID,
                TypeLib = TypeLib,
                FriendlyName = FriendlyName
            };

            // The pair resolves both file names, and AnyFilePath supplies the single path that
            // gets registered.
            var files = new TRegFilePair(File32, File64);
            files.Resolve();
            result.FilePath = files.AnyFilePath;
            result.FilePath32 = files.File32.FilePath;
            result.FilePath64 = files.File64.FilePath;
            return result;
          }

          private TRegNode_RtdServer getNode()
          {
              return new TRegNode_RtdServer(getData());
          }

          //-------------------------------------------------------------------------
          private TRegNode_RtdServer loadNode()
          {
              return TRegNode_RtdServer.Load(ProgID, GetCmdLineRoot());
          }

          /// <summary>
          /// Reads CU and LM together in the X6432 view, whatever hive the command line picked.
          /// </summary>
          private TRegNode_RtdServer loadNode2()
          {
              var root = TRegRoot.Union(TRegRoot.CU.X6432, TRegRoot.LM.X6432);
              return TRegNode_RtdServer.Load(ProgID, root);
          }

          /// <summary>
          /// Returns the paths from the registered type library, not the configured file names.
          /// Each is null when any link in the chain is missing.
          /// </summary>
          private (string, string) loadFilePaths()
          {
              var nodeServer = loadNode2();
              var file32 = nodeServer?.NodeTypeLib?.FilePath_X32?.AsString;
              var file64 = nodeServer?.NodeTypeLib?.FilePath_X64?.AsString;
              return (file32, file64);
          }

          //-------------------------------------------------------------------------
          // Actions

          public override bool Register()
          {
              if (IsExternal())
                  return true;

              // Writes under the current-user Excel root only when CmdLineHive.IsCU, otherwise
              // machine-wide.
              var hive = CmdLineHive.IsCU ? TRegRoot.CU.Excel : TRegRoot.LM.Excel;
              return getNode().Write(hive);
          }

          /// <summary>
          /// The node is built from this unit's own ids, so this checks whether any part of this
          /// server's entries exists in LM.
          /// </summary>
          public override bool IsRegisteredLM()
          {
              var hive = TRegRoot.LM.Excel;
              return getNode().AnyExists(hive);
          }

          public bool IsRegisteredCU()
          {
              var hive = TRegRoot.CU.Excel;
              return getNode().AnyExists(hive);
          }

          /// <summary>
          /// An external server counts as registered even with no entries of its own.
          /// </summary>
          public override bool IsRegistered()
          {
              if (IsExternal())
                  return true;

              if (IsRegisteredLM())
                  return true;

              if (IsRegisteredCU())
                  return true;

              return false;
          }

          /// <summary>
          /// LM and AU entries are deleted only when LM entries exist. The result re-checks all
          /// hives, so any entry left behind makes it false.
          /// </summary>
          public override bool Clear()
          {
              if (IsExternal())
                  return true;

              var node = getNode();

              if (IsRegisteredLM())
              {
                  node.Delete(TRegRoot.LM.Excel);
                  node.Delete(TRegRoot.AU.Excel);
              }
          
              node.Delete(TRegRoot.CU.Excel);
              return !IsRegistered();
          }

          /// <summary>
          /// Reads the registry on every call, through loadFilePaths.
          /// </summary>
          public bool IsExternal()
          {
              var filePaths = loadFilePaths();
              return IsExternalFilePath(filePaths.Item1) || IsExternalFilePath(filePaths.Item2);
          }

          /// <summary>
          /// The base never reports a path as external; a subclass has to override this for
          /// IsExternal to ever be true.
          /// </summary>
          protected virtual bool IsExternalFilePath(string filePath)
          {
              return false;
          }

          /// <summary>
          /// An external server is never updated. Otherwise update needs both configured files to
          /// resolve.
          /// </summary>
          public override bool CanUpdate()
          {
              if (IsExternal())
                  return false;

              return getFiles().IsResolved;
          }

          //-------------------------------------------------------------------------
          public override void LogInfo()
          {
              Log.Write("Name: " + Name);
              Log.Write("Type: " + Type);
              Log.Write("ProgID", ProgID);
              Log.Write("ClsID", ClsID);
              Log.Write("TypeLib", TypeLib);
              Log.Write("FriendlyName", FriendlyName);
              Log.Write("File32", File32);
              Log.Write("File64", File64);
          }

          /// <summary>
          /// Each configured name is shown with the registered path, or with "Missing", and "
          /// [External]" is added to both when the server is external.
          /// </summary>
          public override void LogFiles()
          {
              var filePaths = loadFilePaths();
              var path32 = filePaths.Item1;
              var path64 = filePaths.Item2;
              var message32 = string.IsNullOrEmpty(path32) ? "Missing" : path32;
              var message64 = string.IsNullOrEmpty(path64) ? "Missing" : path64;

              if (IsExternal())
              {
                  message32 += " [External]";
                  message64 += " [External]";
              }

              Log.Write(File32 + " => " + message32);
              Log.Write(File64 + " => " + message64);
          }

          //-------------------------------------------------------------------------
          private TRegFilePair getFiles()
          {
              var filePair = new TRegFilePair(File32, File64);
              filePair.Resolve();
              return filePair;
          }

          /// <summary>
          /// Logs the node set built from configuration as found under LM and CU in the X6432 view.
          /// </summary>
          public override void LogRegistry()
          {
              var hive = TRegHive.Union(TRegHive.LM, TRegHive.CU);
              var view = TRegView.X6432;
              var root = new TRegRoot(hive, view);
              getNode().LogWrite(root, true);
          }
      }
}
