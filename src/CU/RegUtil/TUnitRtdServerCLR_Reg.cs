/*
 * Builds, and loads back, the pair of registry entries that describe a .NET COM server: a ProgID
 * entry pointing to a CLSID, and a CLSID entry whose in-process server is mscoree.dll, along with
 * the assembly, class, code base and runtime version the runtime needs to load the managed class.
 */
using System.Security;
using ACU = CU;
using Microsoft.Win32;
using CU.RegUtil;

namespace CU.RegUtil
{
    /// <summary>
    /// Plain input values; the public constructor below copies them into node values without
    /// checks.
    /// </summary>
    public class TRegData_RtdServerCLR
    {
        public string ProgID;
        public string ClsID;
        public string Class;
        public string Assembly;
        public string RuntimeVersion;
        public string CodeBase;
    }

    public class TRegNode_RtdServerCLR: TRegNodeSet
    {
        public readonly TRegNode_ProgID NodeProgID;
        public readonly TRegNode_ClsIDCLR NodeClsIDCLR;

        /// <summary>
        /// Used by Load to wrap nodes already read from the registry.
        /// </summary>
        private TRegNode_RtdServerCLR(TRegNode_ProgID nodeProgID, TRegNode_ClsIDCLR nodeClsIDCLR)
        {
            NodeProgID = LinkNode(nodeProgID);
            NodeClsIDCLR = LinkNode(nodeClsIDCLR);
        }

        public TRegNode_RtdServerCLR(TRegData_RtdServerCLR data)
        {
            NodeProgID = LinkNode(new TRegNode_ProgID(data.ProgID));
            NodeProgID.Default.Value = data.Class;
            NodeProgID.ClsId.Value = data.ClsID;

            NodeClsIDCLR = LinkNode(new TRegNode_ClsIDCLR(data.ClsID));
            NodeClsIDCLR.Default.Value = data.Class;
            NodeClsIDCLR.ProgID.Value = data.ProgID;
            NodeClsIDCLR.InProcServerDefault.Value = "mscoree.dll";
            NodeClsIDCLR.Assembly.Value = data.Assembly;
            NodeClsIDCLR.Class.Value = data.Class;
            NodeClsIDCLR.ThreadingModel.Value = "Both";
            NodeClsIDCLR.CodeBase.Value = data.CodeBase;
            NodeClsIDCLR.RuntimeVersion.Value = data.RuntimeVersion;
        }

        /// <summary>
        /// Follows the ProgID's ClsId value to find the class node, so a ProgID pointing at a
        /// missing CLSID returns null just like a missing ProgID.
        /// </summary>
        public static TRegNode_RtdServerCLR Load(string progID, TRegRoot root)
        {
            var nodeProgID = TRegNode_ProgID.Load(progID, root);

            if (nodeProgID == null)
                return null;

            var nodeClsIDCLR = TRegNode_ClsIDCLR.Load(nodeProgID.ClsId.Value, root);

            if (nodeClsIDCLR == null)
                return null;

            return new TRegNode_RtdServerCLR(nodeProgID, nodeClsIDCLR);
        }
    }
}
