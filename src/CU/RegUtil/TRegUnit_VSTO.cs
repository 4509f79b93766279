/*
 * Registers a VSTO add-in for Excel by writing a TRegNode_VSTO whose Manifest points at the
 * resolved AddInID.vsto file. It then trusts the add-in by adding the manifest path and its RSA
 * public key to the VSTO user inclusion list. The node is rebuilt from the current fields on every
 * call, and the manifest path is resolved again each time FilePath is read. Registration targets
 * the current-user or local-machine Excel root given by the command line, while Clear removes LM,
 * AU and CU entries in the 6432 view. LogDetails nests the field, manifest-location and registry
 * reports.
 */
using Microsoft.Win32;
using CU.Logger;
using Microsoft.VisualStudio.Tools.Office.Runtime.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace CU.RegUtil
{
  public class TRegUnit_VSTO
    : TRegUnit
  {
    /// <summary>
    /// Converts between a plain manifest path and the registry form prefix + path + suffix; only
    /// the decoded path is stored, so Encoded rebuilds the wrapped form each time.
    /// </summary>
    class VstoPath
    {
      static readonly string ourPrefix = "file:///";
      static readonly string ourSufix = "|vstolocal";
      string myDecoded;

      public VstoPath()
      {
      }

      public VstoPath(string value)
      {
        Set(value);
      }

      public VstoPath(VstoPath other)
      {
        myDecoded = other.myDecoded;
      }

      public void Set(string value)
      {
        myDecoded = Decode(value);
      }

      public string Decoded
      {
        get 
        {
          return myDecoded;
        }
      }

      public string Encoded
      {
        get
        {
          return Encode(myDecoded);
        }
      }

      public static string Decode(string value)
      {
        if (value == null)
          return null;
        var cleaner = new StrView(value);
        cleaner = cleaner.Unquoted;
        var temp = cleaner.ToString();
        if (string.IsNullOrWhiteSpace(temp))
          return null;
        // The key point here is temp may or may not start with ourPrefix
        // and it may or may not end with ourSufix.
        int p = temp.StartsWith(ourPrefix) ? ourPrefix.Length : 0;
        int s = temp.EndsWith(ourSufix) ? ourSufix.Length : 0;
        int length = temp.Length - p - s;
        return temp.Substring(p, length);
      }

      public static string Encode(string value)
      {
        if (value == null)
          return null;
        // Decoding first means an already wrapped value is not wrapped a second time.
        var decoded = Decode(value);
        return ourPrefix + decoded + ourSufix;
      }
    }

    /// <summary>
    /// Written as the add-in's LoadBehavior value on every registration.
    /// </summary>
    public static readonly uint LoadBehaviorDefaultValue = 3;
    string myName;
    public string AddInID;
    public string Description;
    public string FriendlyName;

    public TRegUnit_VSTO(string name)
      : base(name, "VSTO")
    {
      myName = name;
    }

    public override string[] FileNames => new string[] { FileName };

    string FileName => AddInID + ".vsto";
    /// <summary>
    /// Recomputed on each read by resolving FileName; null when the manifest can't be found.
    /// </summary>
    string FilePath => resolveFilePath();
    bool IsFileResolved => FilePath != null;

    string resolveFilePath()
    {
      var regFile = new TRegFile(FileName);
      regFile.Resolve();
      return regFile.FilePath;
    }

    TRegNode_VSTO getNode()
    {
      // Description falls back to AddInID, and FriendlyName to Description, then AddInID. With no
      // resolved file, Encode(null) leaves Manifest null.
      return new TRegNode_VSTO(AddInID)
      {
        Description = { Value = Description ?? AddInID },
        FriendlyName = { Value = FriendlyName ?? Description ?? AddInID },
        LoadBehavior = { Value = LoadBehaviorDefaultValue },
        Manifest = { Value = VstoPath.Encode(FilePath) }
      };
    }

    public bool IsRegistered(TRegRoot root)
    {
      var node = getNode();
      return node.Exists(root);
    }

    public override bool IsRegisteredLM()
        => IsRegistered(TRegRoot.LM.Excel);

    public bool IsRegisteredCU()
        => IsRegistered(TRegRoot.CU.Excel);

    public override bool IsRegistered()
        => IsRegisteredCU()
        || IsRegisteredLM();

    public bool Register(TRegRoot root)
    {
      // Refuses to write a node whose Manifest would be null.
      if (!IsFileResolved)
        return false;

      var node = getNode();
      if (!node.Write(root))
        return false;

      return true;
    }

    public override bool Register()
    {
      var root = CmdLineHive.IsCU ? TRegRoot.CU.Excel : TRegRoot.LM.Excel;
      if (!Register(root))
        return false;

      // Runs only after a successful registry write; its outcome does not change the return value,
      // and its helpers log any exception.
      AddToInclusionList(FilePath);
      return true;
    }

    public override bool CanUpdate()
        => IsFileResolved;

    public bool Clear(TRegRoot root)
    {
      var node = getNode();
      return node.Delete(root);
    }

    public override bool Clear()
    {
      // LM and AU entries are deleted only when an LM registration is found; the CU entry is
      // always deleted. Registration uses the Excel view, but these deletions use the 6432 view.
      if (IsRegisteredLM())
      {
        Clear(TRegRoot.LM.X6432);
        Clear(TRegRoot.AU.X6432);
      }
      Clear(TRegRoot.CU.X6432);

      return !IsRegistered();
    }

    //-- Inclusion list handling ------------------------------------------------------

    static string extractVstoPublicKey(string vstoFilePath)
    {
      try
      {
        var vstoContent = File.ReadAllText(vstoFilePath);

        // A file without the opening tag gives start = -1, which makes the next IndexOf throw, so
        // the method logs and returns null.
        int start = vstoContent.IndexOf("<RSAKeyValue>");
        int end = vstoContent.IndexOf("</RSAKeyValue>", start) + "<RSAKeyValue>".Length;
        // end is the closing tag's index plus 13, the opening tag's length. Adding 1 covers the
        // 14-character closing tag, so the substring runs from the opening tag through the end of
        // the closing tag.
        string publicKey = vstoContent.Substring(start, end - start + 1);
        return publicKey;
      }
      catch (Exception ex)
      {
        Log.Write("extractVstoPublicKey Exception: " + ex.Message);
        return null;
      }
    }

    static bool addSecurityEntry(string vstoFilePath, string publicKey)
    {
      try
      {
        // The manifest path becomes a Uri here, so a relative or malformed path throws and is
        // logged as a failure.
        UserInclusionList.Add(new AddInSecurityEntry(new Uri(vstoFilePath), publicKey));
        return true;
      }
      catch (Exception ex)
      {
        Log.Write("addSecurityEntry Exception: " + ex.Message);
        return false;
      }
    }

    static bool removeSecurityEntry(string vstoFilePath)
    {
      try
      {
        UserInclusionList.Remove(new Uri(vstoFilePath));
        return true;
      }
      catch (Exception ex)
      {
        Log.Write("removeSecurityEntry Exception: " + ex.Message);
        return false;
      }
    }

    public bool AddToInclusionList(string vstoFilePath)
    {
      using (var block = Log.GetAutoBlock("Add VSTO to inclusion list: " + vstoFilePath))
      {
        var publicKey = extractVstoPublicKey(vstoFilePath);
        // Without a public key, no entry is added.
        if (publicKey == null)
          return false;
        return addSecurityEntry(vstoFilePath, publicKey);
      }
    }

    public void RemoveFromInclusionList(string vstoFilePath)
    {
      removeSecurityEntry(vstoFilePath);
    }

    //-------------------------------------------------------------------------

    public override void LogInfo()
    {
      Log.Write("Name: " + Name);
      Log.Write("Type: " + Type);

      Log.Write("AddInID: " + AddInID);
      Log.Write("Description: " + (Description ?? string.Empty));
      Log.Write("FriendlyName: " + (FriendlyName ?? string.Empty));
    }

    void logManifestFile()
    {
      var filePath = FilePath;
      if (filePath == null)
        Log.Write(FileName + " => Missing");
      else
        Log.Write(FileName + " => " + filePath);
    }

    public override void LogFiles()
    {
      logManifestFile();
    }

    public override void LogRegistry()
    {
      var hive = TRegHive.Union(TRegHive.LM, TRegHive.CU);
      var view = TRegView.X6432;
      var root = new TRegRoot(hive, view);
      var node = getNode();
      node.LogWrite(root, true);
    }

    public void LogDetails()
    {
      // Groups the three reports under the unit's status line, each in its own nested block.
      using (Log.GetAutoBlock(StatusLine))
      {
        using (Log.GetAutoBlock("Info"))
        {
          LogInfo();
        }

        using (Log.GetAutoBlock("Files"))
        {
          LogFiles();
        }

        using (Log.GetAutoBlock("Registry"))
        {
          LogRegistry();
        }
      }
    }
  }
}
