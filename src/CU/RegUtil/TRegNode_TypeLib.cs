/*
 * Models the registry key for a type library, Software\Classes\TypeLib\{guid}. Under it sit a
 * version subkey "1.0", holding the description, FLAGS and HELPDIR values, and a language subkey
 * "0" that holds win32 and win64 file paths. Load asks LoadIf for a node only when a type library
 * id is given.
 */
namespace CU.RegUtil
{
  public class TRegNode_TypeLib : TRegNode
  {
      public static readonly TRegPath ParentPath = new TRegPath("Software", "Classes", "TypeLib");

      public static TRegNode_TypeLib Load(string typeLib, TRegRoot root)
      {
          return LoadIf<TRegNode_TypeLib>(!string.IsNullOrEmpty(typeLib), new TRegNode_TypeLib(typeLib), root);
      }

      const string DefaultVersion = "1.0";
      const string DefaultLanguageID = "0";
      const string DefaultFlags = "0";

      public readonly TRegString Description;
      public readonly TRegString FilePath_X32, FilePath_X64;
      public readonly TRegString Flags;
      public readonly TRegString HelpDir;

      //-------------------------------------------------------------------------
      public TRegNode_TypeLib(string guid)
          : base(new string[] { ParentPath, TRegGuid.Encode(guid) })
      {
          // The Version and LanguageID properties return the constants, so every node this
          // constructor builds uses the path {guid}\1.0\0\win32 and {guid}\1.0\0\win64.
          var nodeVersion = AddSubNode(Version);

          Description = nodeVersion.AddDefaultString(true);
          Flags = nodeVersion.AddSubNode("FLAGS").AddDefaultString(true);
          HelpDir = nodeVersion.AddSubNode("HELPDIR").AddDefaultString(true);

          var nodeLanguageID = nodeVersion.AddSubNode(LanguageID);
          FilePath_X32 = nodeLanguageID.AddSubNode("win32").AddDefaultString(true);
          FilePath_X64 = nodeLanguageID.AddSubNode("win64").AddDefaultString(true);

          // Flags is preset to "0" so a node built here writes a FLAGS value even when the caller
          // sets nothing.
          Flags.Value = DefaultFlags;
      }

      public string Guid { get { return NodeName; } }

      public string Version { get { return DefaultVersion; } }

      public string LanguageID { get { return DefaultLanguageID; } }
  }
}
