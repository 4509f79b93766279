using Microsoft.Win32;
using System.Collections.Generic;
using CU.Logger;


namespace CU.RegUtil
{
  /// <summary>
  /// Represents a registry node (maybe multi-level), with all values.
  /// </summary>
  public class TRegNode
  {
    private readonly TRegPath myRegPath;
    private TRegValueList myValues = new TRegValueList();
    private List<TRegNode> mySubNodes = new List<TRegNode>();

    /// <summary>
    /// The path parts are passed to TRegPath as given.
    /// </summary>
    public TRegNode(params string[] paths) {
      myRegPath = new TRegPath(paths);
    }

    /// <summary>
    /// The child path is derived from the parent's path at construction, so re-linking the node
    /// elsewhere later does not change its path.
    /// </summary>
    public TRegNode(TRegNode parent, string name) {
      myRegPath = parent.myRegPath.GetChild(name);
    }

    public string NodeName { get { return myRegPath.Leaf; } }
    public TRegValueList Values { get { return myValues; } }
    public IList<TRegNode> SubNodes { get { return mySubNodes; } }

    /// <summary>
    /// Returns true if the node's register value and all subnodes values are optional
    /// </summary>
    public bool IsOptional {
      get {
        if (!Values.IsOptional) return false;
        foreach (var child in mySubNodes) {
          if (!child.IsOptional) return false;
        }
        return true;
      }
    }

    /// <summary>Create new value.</summary>
    public TRegValue AddValue(string name, bool isOptional = false) { return myValues.Add(name, isOptional); }
    /// <summary>Create new string value.</summary>
    public TRegString AddString(string name, bool isOptional = false) { return myValues.AddString(name, isOptional); }
    /// <summary>Create new DWORD value.</summary>
    public TRegDWord AddDWord(string name, bool isOptional = false) { return myValues.AddDWord(name, isOptional); }
    /// <summary>Create new Guid value.</summary>
    public TRegGuid AddGuid(string name, bool isOptional = false) { return myValues.AddGuid(name, isOptional); }

    /// <summary>Create new default value.</summary>
    public TRegValue AddDefaultValue(bool isOptional = false) { return AddValue(null, isOptional); }
    /// <summary>Create new default string value.</summary>
    public TRegString AddDefaultString(bool isOptional = false) { return AddString(null, isOptional); }
    /// <summary>Create new default DWORD value.</summary>
    public TRegDWord AddDefaultDWord(bool isOptional = false) { return AddDWord(null, isOptional); }
    /// <summary>Create new default Guid value.</summary>
    public TRegGuid AddDefaultGuid(bool isOptional = false) { return AddGuid(null, isOptional); }

    public void AddValueList(params string[] names) { myValues.AddList(names); } // no way to process output

    public void LinkValue(TRegValue value) { myValues.Link(value); }
    public void LinkValueList(params TRegValue[] values) { myValues.LinkList(values); }

    public TRegNode AddSubNode(string name) { var subNode = new TRegNode(this, name); mySubNodes.Add(subNode); return subNode; }
    public void LinkSubNode(TRegNode subNode) { mySubNodes.Add(subNode); }
    public void LinkSubNodeList(params TRegNode[] subNodes) { mySubNodes.AddRange(subNodes); }

    public void ClearValues() { myValues.ClearValues(); foreach (var subNode in mySubNodes) subNode.ClearValues(); }

    // ================================================

    private static bool verifyIsSingle(TRegRoot root) { if (root.IsSingle) return true; else return false; }

    /// <summary>
    /// Values are cleared first, so a failed or missing key leaves nothing stale from an earlier
    /// read or another root.
    /// </summary>
    private bool ReadSingle(TRegRoot root) {
      if (!root.VerifyIsSingle()) return false;
      ClearValues();
      using (var regKey = root.ToRegKey((string)myRegPath).OpenKey(false)) { // do not create new key on read
        if (regKey == null) return false; // if not exists, nothing to read
        if (!myValues.Read(regKey))  return false;
      }
      // A missing or unreadable subnode fails the whole read only when it holds a required value
      // somewhere below.
      foreach (var subNode in mySubNodes) if (!subNode.ReadSingle(root) && !subNode.IsOptional) return false;
      return true;
    }
    /// <summary>
    /// Parent keys are opened or created and written before their subnodes, so each child key is
    /// created under an existing parent. The first failure stops the rest of the tree.
    /// </summary>
    private bool WriteSingle(TRegRoot root) {
      if (!verifyIsSingle(root)) return false;
      using (var regKey = root.ToRegKey((string)myRegPath).OpenOrCreateKey()) {
        if (regKey == null) return false;
        if (!myValues.Write(regKey))  return false;
      }
      foreach (var subNode in mySubNodes) if (!subNode.WriteSingle(root)) return false; // go inside subnode to write it deeply
      return true;
    }
    private bool ExistsSingle(TRegRoot root) {
      if (!root.VerifyIsSingle()) return false;
      return root.ToRegKey((string)myRegPath).KeyExists(); // empty not considered
    }
    private bool DeleteSingle(TRegRoot root) {
      if (!root.VerifyIsSingle()) return false;
      var regKey = root.ToRegKey((string)myRegPath);

      // Success is judged by checking again that the key is gone, not by the delete call itself.
      regKey.DeleteKey();
      return !regKey.KeyExists(); // empty node does NOT mean empty reg-key
    }

    // ---- MULTI -----------------------------------------

    /// <summary>
    /// Considers only FIRST successful reading, returns TRUE if any value was read
    /// </summary>
    private bool ReadAny(TRegRoot root) {
      // Stops at the first root that reads fully, so with LM included, machine values shadow user
      // values.
      foreach (var single in root.ToSingleList()) {
        if (ReadSingle(single))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Keeps going after a failure so every root is attempted, and reports false if any one of them
    /// failed.
    /// </summary>
    private bool WriteAll(TRegRoot root) {
      var isSuccess = true;
      foreach (var single in root.ToSingleList()) {
        if (!WriteSingle(single)) isSuccess = false;
      }
      return isSuccess;
    }

    /// <summary>
    /// Returns TRUE if the key exists in at least ONE of the single roots
    /// </summary>
    private bool AnyExists(TRegRoot root) {
        foreach (var single in root.ToSingleList()) {
          if (ExistsSingle(single))
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Deletes the key in every single root
    /// </summary>
    private bool DeleteAll(TRegRoot root) {
      // Like WriteAll, every root is attempted even after one fails.
      var isSuccess = true;
      foreach (var single in root.ToSingleList()) {
        if (!DeleteSingle(single)) isSuccess = false;
      }
      return isSuccess;
    }

    // ------------------------------------------------
    public bool Read(TRegRoot root)   { return root.IsSingle ? ReadSingle(root) : ReadAny(root); }
    public bool Write(TRegRoot root)  { return root.IsSingle ? WriteSingle(root) : WriteAll(root); }
    public bool Exists(TRegRoot root) { return root.IsSingle ? ExistsSingle(root) : AnyExists(root); }
    public bool Delete(TRegRoot root) { return root.IsSingle ? DeleteSingle(root) : DeleteAll(root); }

    public bool LogWrite(TRegRoot root, bool skipIfMissing = false) { return myRegPath.LogWrite(root, skipIfMissing); }
    public bool LogExists(TRegRoot root, bool skipIfMissing = false) { return myRegPath.LogExists(root, skipIfMissing); }
    public void LogAll() {
      using (Log.GetAutoBlock($"[{myRegPath}]")) {
        myValues.LogLines();
        foreach (var subNode in mySubNodes) subNode.LogAll();
      }
    }

    /// <summary>
    /// Returns null when the condition is false, the node is null, or the read fails, so callers
    /// can test a single result.
    /// </summary>
    public static T LoadIf<T>(bool loadCondition, T node, TRegRoot root) where T : TRegNode {
      if (!loadCondition) return null;
      if (node == null) return null;
      if (!node.Read(root)) return null;
      return node;
    }
  }
}
