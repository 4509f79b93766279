/*
 * Finds kit creator methods, static methods returning Kit and marked with
 * KitCreatorMethodAttribute, and matches them to the Kit entries listed in KitConfig.xml beside
 * the executable, so callers can list, check and create kits by ID. The first read of
 * KitConfigRecords loads the XML, and each entry's ID is resolved to a creator method through
 * KitCreatorMethods, which is filled lazily from ReflectionCache.Instance. RCEnumerate supplies
 * the cache with the found methods as declaring type and method name, and GetCachedMethods turns
 * those back into MethodInfo objects. Config loading runs at most once per instance: a failure
 * sets IsError and is not retried. ID lookups try an exact match first and then a case-insensitive
 * one.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using CommonUtility;

using DalleZo.Utility.ReflectionCache;


namespace DalleZo.Avalanche.KitSupport
{
public class KitFactory: IReflectionCacheUser
{
    public KitFactory()
    {
	    // Any non-null ID forces the KitConfigRecords getter to load the config, so IsError,
	    // ErrorMessage and DefaultKitId hold their final values right after construction; the
	    // lookup result is discarded.
	    FindKitConfigRecordForId("*");	// to initialize
    }
    

    //	IReflectionCacheUser

    public RCItemInfo[] RCEnumerate()
    {
	    // Runs the full assembly scan; each found method is stored as its declaring type and name.
	    MethodInfo[] m = FindKitCreatorMethods();
	    ArrayList a = new ArrayList();
	    foreach (MethodInfo mInfo in m)
	    {
		    a.Add(new RCMemberInfo(mInfo.DeclaringType, mInfo.Name));
	    }
	    return (RCItemInfo[]) a.ToArray(typeof(RCItemInfo));
    }

    public string  RCClassName 
    {
	    get { return "KitFactory"; }
    }

    /// <summary>
    /// Lists IDs in config file order; gives an empty array when loading failed or no entry
    /// resolved to a creator method.
    /// </summary>
    public string[] DefinedKitIDs 
    {
        get 
	    {
		    ArrayList	a = new ArrayList();
		    if (KitConfigRecords != null)
		    {
			    foreach (KitConfigRecord r in KitConfigRecords)
			    {
				    a.Add(r.ID);				
			    }
		    }
		    return (string[]) a.ToArray(typeof(string));
	    }
    }

    /// <summary>
    /// Lists names in the same order as DefinedKitIDs; a name falls back to the ID when the entry
    /// has no Name element.
    /// </summary>
    public string[] DefinedKitNames 
    {
        get 
	    {
		    ArrayList	a = new ArrayList();
		    if (KitConfigRecords != null)
		    {
			    foreach (KitConfigRecord r in KitConfigRecords)
			    {
				    a.Add(r.Name);				
			    }
		    }
		    return (string[]) a.ToArray(typeof(string));
	    }
    }

    public bool ContainsKitId(string kitId)
    {			
	    return FindKitConfigRecordForId(kitId) != null;
    }
    
    public Kit CreateKit(string kitId)
    {
	    // Resolves the ID exactly first and then case-insensitively, so "abc" finds a record whose
	    // ID is "ABC".
	    KitConfigRecord record = FindKitConfigRecordForId(kitId);
	    if (record == null)
	    {
		    return null;
	    }

	    // Creator methods are invoked with no arguments; an exception thrown inside one arrives
	    // wrapped in TargetInvocationException.
	    return record.MethodInfo.Invoke(
		    null,		// no target because this is a static method
		    null		// no parameters
		    ) as Kit;

    }

    public string DefaultKitId 
    {
	    get 
	    {
		    // The configured default is returned as written in the file, and only if it resolves
		    // to a loaded record; an ID naming no creator method gives null.
		    if (myDefaultKitId != null && ContainsKitId(myDefaultKitId))
		    {
			    return myDefaultKitId;
		    }

		    return null;
	    }
    }

    public bool  IsError 
    {
        get { return myIsError; }
    }

    public string ErrorMessage 
    {
        get { return myErrorMessage; }
    }
    
    
    
    //	..................................................
    
    
    private static MethodInfo[] FindKitCreatorMethods()
    {
	    ArrayList	a = new ArrayList();

	    // Looks in every type of every local assembly, including non-public static methods.
	    foreach (Assembly asm in ReflectionCache.Instance.GetLocalAssemblies())
	    {
		    Type[] types = asm.GetTypes();
		    foreach (Type type in types)
		    {
			    MethodInfo[] methods = type.GetMethods(
				    BindingFlags.Static 
				    | BindingFlags.Public
				    | BindingFlags.NonPublic
				    );
			    foreach (MethodInfo method in methods)
			    {

				    // The return type must be exactly Kit, so a method declared to return a
				    // subclass of Kit is not picked up.
				    if (method != null
					    && method.IsStatic
					    && method.MemberType == MemberTypes.Method
					    && method.ReturnType == typeof(Kit)
				    )
				    {
					    object[] kitCreatorAttrs = method.GetCustomAttributes(typeof(KitCreatorMethodAttribute), false);
					    if (kitCreatorAttrs.Length > 0)
					    {
						    a.Add(method);
					    }
				    }
			    }
		    }
	    }

	    return (MethodInfo[]) a.ToArray(typeof(MethodInfo));		
    }
    
    
    private MethodInfo[] GetCachedMethods()
    {
	    ArrayList	a = new ArrayList();

	    // The items come from the reflection cache, not from a new scan; only the RCMemberInfo
	    // entries are used.
	    RCItemInfo[] items = ReflectionCache.Instance.GetRCItems(this, false);
	    foreach (RCItemInfo item in items)
	    {
		    RCMemberInfo info = item as RCMemberInfo;
		    if (info != null)
		    {
			    Type type = item.CreateType();
			    // Looks the method up again by name on the recreated type, with the same binding
			    // flags as the scan.
			    MethodInfo method = type.GetMethod(
				    info.MemberName,
				    BindingFlags.Static 
				    | BindingFlags.Public
				    | BindingFlags.NonPublic
				    );

			    a.Add(method);
		    }
	    }			

    
	    return (MethodInfo[]) a.ToArray(typeof(MethodInfo));
    }
    
    
    private MethodInfo[] KitCreatorMethods
    {
	    get 
	    {
		    // Filled on first use and kept for the life of the instance.
		    if (myKitCreatorMethods == null)
		    {
			    myKitCreatorMethods = GetCachedMethods();
		    }

		    return myKitCreatorMethods;
	    }
    }
    
    
    private MethodInfo   FindMethodInfoForKitId(string kitId, bool caseSensitive)
    {		
	    if (kitId == null)
	    {
		    return null;
	    }

	    // For the case-insensitive pass both sides are upper-cased, e.g. config "kit1" and
	    // attribute "KIT1" both become "KIT1" and match.
	    string id = caseSensitive ? kitId : kitId.ToUpper();
	    foreach (MethodInfo method in KitCreatorMethods)
	    {
		    object[] kitCreatorAttrs = method.GetCustomAttributes(typeof(KitCreatorMethodAttribute), false);
		    // One method may carry several attributes, so one creator can serve several IDs.
		    if (kitCreatorAttrs != null)
		    {
			    foreach (KitCreatorMethodAttribute attr in kitCreatorAttrs)
			    {
				    string attrId = caseSensitive ? attr.ID : attr.ID.ToUpper();
				    if (id == attrId)
				    {
					    return method;
				    }
			    }
		    }
	    }

	    return null;
    }
    
    private MethodInfo   FindMethodInfoForKitId(string kitId)
    {
	    // The exact pass runs over all methods first, so an exact match on a later method beats a
	    // case-insensitive match on an earlier one.
	    MethodInfo m = FindMethodInfoForKitId(kitId, true);
	    if (m == null)
	    {
		    m = FindMethodInfoForKitId(kitId, false);
	    }
	    return m;
    }

    

    private MethodInfo[]	myKitCreatorMethods;

    //	..................................................

    private static KitFactory	ourInstance;
    
    /// <summary>
    /// The first access builds the factory and so loads the config file.
    /// </summary>
    public static KitFactory  Instance 
    {
	    get 
	    {
		    if (ourInstance == null)
		    {
			    ourInstance = new KitFactory();
		    }

		    return ourInstance;
	    }
    }
    
    public string   ChooseKitId()
    {
	    return null;
    }

    public Kit    ChooseAndCreateKit(string forcedKitId)
    {		
	    // The order of precedence is the forced ID ("?" sends the choice to ChooseKitId), then the
	    // configured default, then the only defined kit.
	    if (forcedKitId != null) 
	    {
		    if (forcedKitId == "?")
		    {
			    return CreateKit(ChooseKitId());
		    }
		    return CreateKit(forcedKitId);
	    }
	    if (DefaultKitId != null)
	    {
		    return CreateKit(DefaultKitId);
	    }

	    string[] ids = DefinedKitIDs;
	    // With no usable kit entries, or a failed load, the user sees an error box and no kit is
	    // created.
	    if (ids.Length == 0)
	    {
		    MessageBox.Show(
			    "No kit defined",
			    "Error initializing kit",
			    MessageBoxButtons.OK,
			    MessageBoxIcon.Hand
			    );
		    return null;
	    }
	    if (ids.Length == 1)
	    {
		    return CreateKit(ids[0]);
	    }

	    return CreateKit(ChooseKitId());
    }

    //	KIT CONFIG

    private static string	ConfigFilePath
    {
	    get
	    {
		    FileInfo f = new FileInfo(Application.ExecutablePath);
		    // The file must sit in the same directory as the running executable.
		    return Path.Combine(f.DirectoryName, "KitConfig.xml");
	    }
    }

    private bool   LoadKitConfig(out KitConfigRecord[] records, out string defaultKitId, out string errMessage)
    {		
	    records = null;
	    defaultKitId = null;
	    errMessage = null;

	    ArrayList	a = new ArrayList();

	    XmlDocument	doc = new XmlDocument();
	    // With no resolver, the loader does not fetch external resources that the file references,
	    // such as DTDs.
	    doc.XmlResolver = null;
	    try
	    {			
		    doc.Load(ConfigFilePath);			
		    // Only the first top-level element named KitConfig is read; other top-level nodes are
		    // skipped.
		    foreach (XmlNode node in doc.ChildNodes)
		    {
			    if (node.NodeType != XmlNodeType.Element || node.Name != "KitConfig")
			    {
				    continue;
			    }
			    
			    XmlAttribute defKitAttr = node.Attributes["DefaultKit"];
			    if (defKitAttr != null)
			    {
				    defaultKitId = defKitAttr.Value;
			    }


			    foreach (XmlNode kitNode in node.ChildNodes)
			    {
				    if (kitNode.NodeType != XmlNodeType.Element || kitNode.Name != "Kit")
				    {
					    continue;
				    }
			    
				    XmlAttribute idAttr = kitNode.Attributes["ID"];
				    string kitId = (idAttr != null) ? idAttr.Value : null;
				    // The ID serves as the name unless a Name child is present; if there are
				    // several Name children, the last one wins.
				    string kitName = kitId;

				    foreach (XmlNode subnode in kitNode.ChildNodes)
				    {
					    if (subnode.NodeType != XmlNodeType.Element || subnode.Name != "Name" )
					    {
						    continue;
					    }
					    kitName = subnode.InnerText;
				    }

				    // Kit elements with no ID attribute, or whose ID matches no creator method,
				    // are dropped without an error.
				    if (kitId != null)
				    {
					    MethodInfo m = FindMethodInfoForKitId(kitId);
					    if (m != null)
					    {
						    a.Add(new KitConfigRecord(kitId, kitName, m));
					    }
				    }
			    }

			    break;	// assume single top-level node of type "KitConfig" 
		    }


		    records = (KitConfigRecord[]) a.ToArray(typeof(KitConfigRecord));
		    return true;
		    
	    }
	    catch (Exception ex)
	    {
		    // Any exception, such as a missing file or malformed XML, ends the load; records stays
		    // null and the message is kept for ErrorMessage.
		    errMessage = ex.Message;
		    return false;
	    }
    }

    
    /// <summary>
    /// Immutable pairing of a configured ID and display name with the creator method it resolved
    /// to.
    /// </summary>
    private class KitConfigRecord
    {
	    public KitConfigRecord(string id, string name, MethodInfo methodInfo)
	    {
		    ID = id;
		    Name = name;
		    MethodInfo = methodInfo;
	    }

	    public readonly string		ID;
	    public readonly string		Name;
	    public readonly MethodInfo	MethodInfo;
    }
    

    private KitConfigRecord[]	KitConfigRecords
    {
	    get 
	    {
		    // The !myIsError check stops a failed load from being repeated on every access; after
		    // a failure this getter keeps returning null.
		    if (myKitConfigRecords == null && !myIsError)
		    {
			    myIsError = !LoadKitConfig(out myKitConfigRecords, out myDefaultKitId, out myErrorMessage);
		    }
		    return myKitConfigRecords;
	    }
    }
    
    private KitConfigRecord	FindKitConfigRecordForId(string kitId)
    {
	    if (kitId == null)
	    {
		    return null;
	    }
	    if (KitConfigRecords == null)
	    {
		    return null;
	    }

	    // The same two-pass rule as FindMethodInfoForKitId: an exact ID match anywhere wins over a
	    // case-insensitive one.
	    foreach (KitConfigRecord r in KitConfigRecords)
	    {
		    if (r.ID == kitId)
		    {
			    return r;
		    }
	    }
	    foreach (KitConfigRecord r in KitConfigRecords)
	    {
		    if (r.ID.ToUpper() == kitId.ToUpper())
		    {
			    return r;
		    }
	    }

	    return null;
    }

    /// <summary>
    /// Null until the first load and still null after a failed load; an empty array means the load
    /// succeeded but found no usable kits.
    /// </summary>
    private KitConfigRecord[]		myKitConfigRecords;
    private string					myDefaultKitId;
    /// <summary>
    /// Set once by the first load attempt; while true, KitConfigRecords does not try to load again.
    /// </summary>
    private bool					myIsError;
    private string				myErrorMessage;

}   // class end
}	// namespace end
