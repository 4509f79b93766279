/*
 * Stores named expression macros and expands them inside expressions. MacroRecord holds one macro
 * with an upper-cased name and expression, an optional category and description, and reads and
 * writes a "Macro" XML element. MacroRecordSet keys records by name in a hashtable and adds
 * category queries and set operations. MacroManager, a singleton, keeps user, workspace and system
 * sets; every change goes through fireChanged, which rebuilds one merged set where user macros win
 * over workspace ones and workspace ones over system ones, then raises Changed. MacroCollectionExt
 * is a separate name-keyed store with its own Changed event. ExpressionPreprocessor lexes an
 * expression and recursively replaces each macro name known to a MacroManager with that macro's
 * expression, adding parentheses and rejecting circular definitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using CommonUtility;
using DalleZo.Utility;
using System.ComponentModel;
using EasyXmlReader = DalleZo.Utility.EasyXmlReader;
using EasyXmlWriter = DalleZo.Utility.EasyXmlWriter;
using DalleZo.Utility.Serialization;
using System.Runtime.Serialization;
using System.Linq;

namespace DalleZo.Avalanche.Expressions {
  #region MacroRecord
  /// <summary>
  /// A class representing one Macro, containing its name, exression and category.
  /// </summary>
  public class MacroRecord {
  // fields
    private string myName;
    /// <summary>
    /// Name and Expression are upper-cased by their property setters, so records built through the
    /// constructor always hold upper-case names, which every name-keyed collection below uses as
    /// its key.
    /// </summary>
    private string myExpression;
    /// <summary>
    /// Category and description may hold null internally; the public getters turn null into "" so
    /// callers never see null.
    /// </summary>
    private string myCategory;
    private string myDescription;
    /// <summary>
    /// The two masking flags and the source tag are set only by MacroManager.merge; a record that
    /// is new or parsed from XML has both flags false and a null source.
    /// </summary>
    private bool myIsMasked;
    private bool myMasksOther;
    private string mySource;

  // construction
    public MacroRecord(string name, string expression, string category, string description) {
      // The Name and Expression setters call ToUpper on the value, so a null name or expression
      // throws here, while category and description accept null.
      Name = name;
      Expression = expression;
      Category = category;
      Description = description;
    }

    public MacroRecord(string xml) {
      // Assigning Xml writes the four fields directly, so unlike the four-argument constructor the
      // name and expression keep the case found in the XML.
      Xml = xml;
    }

  // methods
    public MacroRecord Clone() {
      // Only the four stored strings are copied; the masking flags and Source are not carried
      // over, and empty category and description come across as "" rather than null.
      return new MacroRecord(Name, Expression, Category, Description);
    }

  // properties
    public string Xml {
      get {
        // Name and Expression are always written; Category and Description are written only when
        // they have content, which the setter below mirrors by treating them as optional.
        EasyXmlWriter w = new EasyXmlWriter("Macro");

        w.AddNode("Name", myName);
        w.AddNode("Expression", myExpression);
        w.AddNodeIfNotEmpty("Category", myCategory);
        w.AddNodeIfNotEmpty("Description", myDescription);

        return w.Xml;
      }
      set {
        EasyXmlReader r = EasyXmlReader.FromXml(value);
        
        r.BeginReadNode("Macro");
        // ReadNode is used for the required elements and SafeReadNode with a null default for the
        // optional ones, so a missing category or description becomes null, shown as "".
        myName = r.ReadNode("Name");
        myExpression = r.ReadNode("Expression");
        myCategory = r.SafeReadNode("Category", null);
        myDescription = r.SafeReadNode("Description", null);
      }
    }

    public string Name {
      get { return myName; }
      // Invariant culture keeps the upper-casing the same on every machine, for example "sma"
      // always becomes "SMA".
      set { myName = value.ToUpper(CultureInfo.InvariantCulture); }
    }

    public string Expression {
      get { return myExpression; }
      set { myExpression = value.ToUpper(CultureInfo.InvariantCulture); }
    }

    public string Category {
      get {
        // Unspecified category is represented as empty string (not null)
        if( myCategory == null ) {
          return "";
        }
        return myCategory;
      }
      set { myCategory = value; }
    }

    public string Description {
      get {
        // Unspecified description is represented as empty string (not null)
        if( myDescription == null ) {
          return "";
        }
        return myDescription;
      }
      set { myDescription = value; }
    }

    // whether this macro is masked by macro with the same name (residing in higher-priority macro set)
    public bool IsMasked {
      get { return myIsMasked; }
      set { myIsMasked = value; }
    }

    // whether this macro masks macro with the same name (residing in lower-priority macro set)
    public bool MasksOther {
      get { return myMasksOther; }
      set { myMasksOther = value; }
    }

    /// <summary>
    /// Source is null until one of the three setters below runs; those setters ignore the assigned
    /// value and only set the tag, so assigning false still marks the record.
    /// </summary>
    public string Source {
      get { return mySource; }
    }

    public bool IsUserMacro {
      get { return mySource == "Usr"; }
      set { mySource = "Usr"; }
    }

    public bool IsSystemMacro {
      get { return mySource == "Sys"; }
      set { mySource = "Sys"; }
    }

    public bool IsWorkspaceMacro {
      get { return mySource == "Wks"; }
      set { mySource = "Wks"; }
    }

    // considers descriptions
    public bool IsIdenticalTo(MacroRecord other) {
      // Goes through the getters, so a null category equals an empty one; the masking flags and
      // Source are not compared, and other must not be null.
      return Name == other.Name && 
              Expression == other.Expression && 
              Category == other.Category &&
              Description == other.Description;
    }

    // implement comparer for using in sort
    public static readonly IComparer NameComparer = new MacroRecordNameComparer();

    private class MacroRecordNameComparer : IComparer {
      public int Compare(object x, object y) {
        MacroRecord c1 = x as MacroRecord;
        MacroRecord c2 = y as MacroRecord;
        // String.Compare with two arguments compares by the current culture; the names are upper
        // case, so letter case plays no part in the order.
        return String.Compare(c1.Name, c2.Name);
      }
    }


    // for displaying in Grid
    public static string[] DispHeaders { get { return new string[] { " ", "Name", "Src", "Category", "Description", "Expression" }; } }

    /// <summary>
    /// Columns match DispHeaders in order; the first column shows "+" when this record masks a
    /// lower-priority macro of the same name.
    /// </summary>
    public string[] DispValues {
      get { return new string[] { MasksOther ? "+" : "", Name, Source, Category, Description, Expression }; }
    }

    // converts array of MacroRecords into a xml representation
    // similar to CondSet.ToXml()
    #region array to/from xml
    public static MacroRecord[] ArrayFromXml(string xml) {
      // Expects a "Macros" root and walks its "Macro" children with BeginReadNode and NextNode;
      // with no children it returns an empty array. Each record goes through the four-argument
      // constructor, so names and expressions are upper-cased here, and duplicate names all stay
      // in the array.
      ArrayList a = new ArrayList();
      EasyXmlReader r = EasyXmlReader.FromXml(xml);
      r.BeginReadNode("Macros");
      if( r.BeginReadNode("Macro") ) {
        do {
          string name = r.ReadNode("Name");
          string expression = r.ReadNode("Expression");
          string category = r.SafeReadNode("Category", null);
          string description = r.SafeReadNode("Description", null);
          MacroRecord macro = new MacroRecord(name, expression, category, description);
          a.Add(macro);
        } while( r.NextNode("Macro") );
      }
      return (MacroRecord[]) a.ToArray(typeof(MacroRecord));
    }

    public static string XmlFromArray(MacroRecord[] items) {
      // Any MacroRecord array is also an ICollection, so the shared writer serves arrays and
      // hashtable value collections alike.
      return XmlFromCollection(items);
    }

    /// <summary>
    /// Each item is cast to MacroRecord by the foreach loop, so a collection holding anything else
    /// throws InvalidCastException. The child layout matches the single-record Xml property and the
    /// format ArrayFromXml reads, so output round-trips; item order follows the collection's
    /// enumeration.
    /// </summary>
    internal static string XmlFromCollection(ICollection items) {
      EasyXmlWriter w = new EasyXmlWriter("Macros");
      foreach (MacroRecord macro in items) {
        w.BeginWriteNode("Macro");
        w.AddNode("Name", macro.Name);
        w.AddNode("Expression", macro.Expression);
        w.AddNodeIfNotEmpty("Category", macro.Category);
        w.AddNodeIfNotEmpty("Description", macro.Description);
        w.EndWriteNode();
      }
      w.EndWriteNode();
      return w.Xml;
    }
    #endregion
  }
  #endregion // MacroRecord

  #region MacroRecordSet
  /// <summary>
  /// A collection of MacroRecord objects.
  /// </summary>
  public class MacroRecordSet {
  // fields
    private Hashtable myMacros = new Hashtable();

  // construction
    public MacroRecordSet() {
    }

    /// <summary>
    /// Loads records through the Xml setter, so names that repeat in the XML keep only the last
    /// record.
    /// </summary>
    public MacroRecordSet(string xml) {
      Xml = xml;
    }

    /// <summary>
    /// Later records overwrite earlier ones with the same name, because Add keys by Name.
    /// </summary>
    public MacroRecordSet(MacroRecord[] macros) {
      AddRange(macros);
    }

    public MacroRecordSet(MacroCollection macroCollection) {
      AddCollection(macroCollection);
    }

  // methods
    public MacroCollection GenerateLegacyMacroCollection() {
      // Keeps only the name-to-expression pairs; categories, descriptions and flags are dropped,
      // so a set rebuilt from this collection through AddCollection has neither category nor
      // description.
      MacroCollection resultMacroCollection = new MacroCollection();
      foreach (MacroRecord mr in myMacros.Values) {
        resultMacroCollection[mr.Name] = mr.Expression;
      }
      return resultMacroCollection;
    }

    public void Clear() {
      myMacros.Clear();
    }

  // properties
    public string Xml {
      get { return MacroRecord.XmlFromCollection(myMacros.Values); }
      set {
        // Parsing runs before Clear, so if ArrayFromXml throws the set keeps its previous
        // contents.
        MacroRecord[] a = MacroRecord.ArrayFromXml(value);
        myMacros.Clear();
        foreach (MacroRecord macro in a) {
          Add(macro);
        }
      }
    }

    public int Count {
      get { return myMacros.Count; }
    }

    public bool Contains(string macroName) {
      // Keys are compared exactly; they are record Names, upper case when built through the
      // constructor, so a query for "sma" does not find "SMA".
      return myMacros.Contains(macroName);
    }

    public void Add(MacroRecord macro) {
      // Overwrites any record of the same name and stores the instance itself, not a copy, so a
      // record can sit in several sets at once and flag changes made through one set show in all
      // of them.
      myMacros[macro.Name] = macro;
    }

    public void AddIfNotPresent(MacroRecord macro) {
      if (!myMacros.Contains(macro.Name)) {
        Add(macro);
      }
    }
    
    public void AddRange(MacroRecord[] macros) {
      foreach (MacroRecord macro in macros) {
        Add(macro);
      }
    }

    public void AddCollection(MacroCollection macroCollection) {
      // Each entry becomes a record with null category and description; keys and values are cast
      // to string, and the constructor upper-cases both.
      IDictionaryEnumerator de = macroCollection.GetEnumerator();
      while (de.MoveNext()) {
        string name = (string) de.Key;
        string expression = (string) de.Value;
        MacroRecord mr = new MacroRecord(name, expression, null, null);
        Add(mr);
      }
    }

    public void Remove(string macroName) {
      // Removing a name that is not present does nothing.
      if (myMacros.Contains(macroName)) {
        myMacros.Remove(macroName);
      }
    }

    public void RemoveRange(string[] macroNames) {
      foreach (string name in macroNames) {
        Remove(name);
      }
    }

    public MacroRecord this[string macroName] {
      // Returns null for an unknown name, because the "as" cast turns a missing entry into null.
      get { return myMacros[macroName] as MacroRecord; }
    }

    public string[] Names {
      get {
        // Hashtable key order, so the order is not defined; SortedNames below sorts the same keys.
        ArrayList a = new ArrayList(myMacros.Keys);
        return (string[]) a.ToArray(typeof(string));
      }
    }

    public string[] SortedNames {
      get {
        ArrayList a = new ArrayList(myMacros.Keys);
        a.Sort();
        return (string[]) a.ToArray(typeof(string)); 
      }
    }

    public MacroRecord[] Records {
      get {
        ArrayList a = new ArrayList(myMacros.Values);
        return (MacroRecord[]) a.ToArray(typeof(MacroRecord));
      }
    }

    public MacroRecord[] SortedRecords {
      get {
        ArrayList a = new ArrayList(myMacros.Values);
        // NameComparer orders by the upper-cased names, the same order SortedNames gives.
        a.Sort(MacroRecord.NameComparer);
        return (MacroRecord[])a.ToArray(typeof(MacroRecord));
      }
    }

    public string[] Categories {
      get {
        // The hashtable serves as a set of distinct values; records with no category are left out,
        // and the result is sorted.
        Hashtable h = new Hashtable();
        
        foreach (MacroRecord mr in myMacros.Values) {
          if (mr.Category.Length > 0 && !h.Contains(mr.Category)) {
            h.Add(mr.Category, mr.Category);
          }
        }

        ArrayList a = new ArrayList(h.Values);
        a.Sort();
        return (string[]) a.ToArray(typeof(string));
      }
    }

    /// <summary>
    /// Extended category support: returns all distinct categories, including SymbolCategoryRegistry.UNASSIGNED_CATEGORY_NAME.
    /// </summary>
    public string[] ExtCategories {
      get {
        Hashtable h = new Hashtable();

        foreach (MacroRecord mr in myMacros.Values) {
          // A record with no category is counted under UNASSIGNED_CATEGORY_NAME, so the result
          // includes that name whenever at least one uncategorised record exists.
          string c = (mr.Category.Length > 0) ? mr.Category : SymbolCategoryRegistry.UNASSIGNED_CATEGORY_NAME;
          if (!h.Contains(c)) {
            h.Add(c, c);
          }
        }

        ArrayList a = new ArrayList(h.Values);
        a.Sort();
        return (string[])a.ToArray(typeof(string));
      }
    }

    public string[] SortedExtCategories {
      get {
        ArrayList a = new ArrayList(ExtCategories);
        a.Sort();
        return (string[])a.ToArray(typeof(string));
      }
    }

    /// <summary>
    /// The UNASSIGNED_CATEGORY_NAME entry is mapped back to "" so it matches uncategorised records,
    /// and break adds each record at most once. Example: categories { "Trend",
    /// UNASSIGNED_CATEGORY_NAME } returns every record whose category is "Trend" or empty.
    /// </summary>
    public MacroRecord[] GetRecordsForCategories(string[] categories) {
      ArrayList al = new ArrayList();
      foreach (MacroRecord mr in myMacros.Values) {
        foreach (string categoryName in categories) {
          string c = (categoryName == SymbolCategoryRegistry.UNASSIGNED_CATEGORY_NAME ? "" : categoryName);
          if (mr.Category == c) {
            // match
            al.Add(mr);
            break;
          }
        }
      }

      return (MacroRecord[])al.ToArray(typeof(MacroRecord));
    }

    public MacroRecordSet Union(MacroRecordSet other) {
      // This set's records are copied first, so on a name clash this set's record wins; records
      // are shared, not cloned.
      MacroRecordSet mrs = new MacroRecordSet(Records);
      foreach (MacroRecord mr in other.Records) {
        if (!mrs.Contains(mr.Name)) {
          mrs.Add(mr);
        }
      }
      return mrs;
    }

    /// <summary>
    /// The result holds this set's records, never other's, for the names both sets contain.
    /// </summary>
    public MacroRecordSet Intersection(MacroRecordSet other) {
      MacroRecordSet mrs = new MacroRecordSet();
      foreach (MacroRecord mr in Records) {
        if (other.Contains(mr.Name)) {
          mrs.Add(mr);
        }
      }
      return mrs;
    }

    /// <summary>
    /// Keeps this set's records whose names other lacks.
    /// </summary>
    public MacroRecordSet Difference(MacroRecordSet other) {
      MacroRecordSet mrs = new MacroRecordSet();
      foreach (MacroRecord mr in Records) {
        if (!other.Contains(mr.Name)) {
          mrs.Add(mr);
        }
      }
      return mrs;
    }
  }
  #endregion

  #region MacroManager
  /// <summary>
  /// Singleton. The only entry point is the <see cref="Instance"/> property.
  /// Manages user and system collections of macros. Provides operations for loading and saving/downloading these collections.
  /// Also implements ISymbolCategoryProvider so that macros may be enumerated in symbol editor.
  /// </summary>
  public class MacroManager : IDisposable, ISymbolCategoryProvider {
  // singleton
    public static readonly MacroManager Instance = new MacroManager();

  // fields
    /// <summary>
    /// Macros from Workspace. Null if contains no macros.
    /// </summary>
    private MacroRecordSet myWorkspaceMacros;

    /// <summary>
    /// Macros from Local AppData folder. Null if disabled or contained no macros.
    /// </summary>
    private MacroRecordSet myUserMacros;

    /// <summary>
    /// System macros. Null if none were loaded.
    /// </summary>
    private MacroRecordSet mySystemMacros;
    private HttpDownloader mySystemMacrosDownloader;

    /// <summary>
    /// Merger of three above collections. Does not contain duplicates. Never null.
    /// Re-created whenever contents of any above collection changes.
    /// </summary>
    private MacroRecordSet myMergedMacros = new MacroRecordSet();

    /// <summary>
    /// File name handed to TextConfigRW for both loading and saving user macros.
    /// </summary>
    private const string USER_MACROS_FILE_NAME = "UserExpShortcuts.xml";

    private const string SYSTEM_MACROS_URL_PRODUCTION = "http://download.vendor.example/workstation/ExpShortcuts/SystemExpShortcuts.xml";
    private const string SYSTEM_MACROS_URL_DEBUG = "http://buildserver.vendor.example/ExpShortcuts/SystemExpShortcuts.xml";
    private const string SYSTEM_MACROS_URL = "http://download.vendor.example/workstation/ExpShortcuts/SystemExpShortcuts.xml";

  // construction/destruction
    public MacroManager() {
      // The constructor loads the user set but does not call merge, so the merged set, and with it
      // Count, Names and lookups, stays empty until the first change runs fireChanged.
      initSystemMacrosDownload();
      loadUserMacros();

      SymbolCategoryRegistry.Instance.Register(this);
    }

    public void Dispose() {
      // Unregisters from the category registry first, then detaches and disposes any downloader.
      SymbolCategoryRegistry.Instance.Unregister(this);

      deinitSystemMacrosDownload();
    }

  // events
    public event MacroManagerEvent Changed;

  // properties
    /// <summary>
    /// Returns count.
    /// </summary>
    public int Count {
      // Counts distinct names in the merged set, so a name found in several sets counts once.
      get { return myMergedMacros.Count; }
    }

    /// <summary>
    /// Returns macro of specified name. Returns priority name if there are macros of equal specified name in different collections.
    /// </summary>
    public MacroRecord this[string macroName] {
      // The merged set holds, for each name, the user record if one exists, otherwise the
      // workspace record, otherwise the system one.
      get { return myMergedMacros[macroName]; }
    }

    public string[] Names {
      get { return myMergedMacros.SortedNames; }
    }

    public MacroRecord[] Records {
      get { return myMergedMacros.SortedRecords; }
    }

  // methods
    public bool Contains(string macroName) {
      return myMergedMacros.Contains(macroName);
    }

    public bool ContainsUser(string macroName) {
      if (myUserMacros == null) {
        return false;
      }
      else {
        return myUserMacros.Contains(macroName);
      }
    }

    public void Add(MacroRecord macro) {
      // New macros go only into the user set, replacing any user macro of the same name; when the
      // user set is null the call is ignored and no event fires.
      if (myUserMacros == null) {
        return;
      }
      myUserMacros.Add(macro);
      fireChanged();
    }

    public void Delete(MacroRecord macro) {
      // Removes from the user set if the name is there, otherwise from the workspace set; system
      // macros are never removed, so deleting a name that only the system set holds does nothing.
      // When both user and workspace sets hold the name, only the user one goes and the workspace
      // one shows after the merge.
      if (!myMergedMacros.Contains(macro.Name)) {
        return;
      }

      if (myUserMacros != null && myUserMacros.Contains(macro.Name)) {
        myUserMacros.Remove(macro.Name);
        fireChanged();
        return;
      }

      if (myWorkspaceMacros != null && myWorkspaceMacros.Contains(macro.Name)) {
        myWorkspaceMacros.Remove(macro.Name);
        fireChanged();
        return;
      }
    }

    public void LoadUserMacros() {
      loadUserMacros();
      fireChanged();
    }

    public void SaveUserMacros() {
      // A null user set is saved as an empty string.
      string s = myUserMacros != null ? myUserMacros.Xml : "";
      TextConfigRW.Save(s, USER_MACROS_FILE_NAME);
    }

    public void LoadWorkspaceMacros(IFormatter formatter, System.IO.Stream stream) {
      loadWorkspaceMacros(formatter, stream);
      fireChanged();
    }

    public void SaveWorkspaceMacros(IFormatter formatter, System.IO.Stream stream) {
      saveWorkspaceMacros(formatter, stream);
    }

    public void ClearWorkspaceMacros() {
      // Dropping the workspace set and re-merging lets any user or system macros it masked show
      // again.
      myWorkspaceMacros = null;
      fireChanged();
    }

    public void Update() {
      Update(new SymbolValidityChecker_Generic());
    }

    // update all macros: e.g. check validity of symbols and functions, replace correct expressions
    public void Update(SymbolValidityChecker svc) {
      // Rewrites the expression of each record in every set in place; the merged set shares these
      // record objects, and a single fireChanged follows all the updates.
      if (mySystemMacros != null) {
        foreach (MacroRecord mr in mySystemMacros.Records) {
          updateMacro(mr, svc);
        }
      }

      if (myUserMacros != null) {
        foreach (MacroRecord mr in myUserMacros.Records) {
          updateMacro(mr, svc);
        }
      }

      if (myWorkspaceMacros != null) {
        foreach (MacroRecord mr in myWorkspaceMacros.Records) {
          updateMacro(mr, svc);
        }
      }

      fireChanged();
    }

    // ISymbolCategoryProvider impl.
    #region ISymbolCategoryProvider impl
    /// <summary>
    /// Legacy category support: returns only nonempty categories.
    /// </summary>
    public string[] Categories {
      get { return myMergedMacros.Categories; }
    }

    /// <summary>
    /// Extended category support: returns all categories, including SymbolCategoryRegistry.UNASSIGNED_CATEGORY_NAME.
    /// </summary>
    public string[] ExtCategories {
      get { return myMergedMacros.SortedExtCategories; }
    }

    /// <summary>
    /// Extended category support: returns all categories, including SymbolCategoryRegistry.UNASSIGNED_CATEGORY_NAME, but doesn't sort them.
    /// </summary>
    public string[] GetCategories() {
      return myMergedMacros.ExtCategories;
    }

    public MacroRecord[] GetRecordsForCategories(string[] categories) {
      return myMergedMacros.GetRecordsForCategories(categories);
    }


    #endregion ISymbolCategoryProvider impl

  // implementation
    private void updateMacro(MacroRecord macro, SymbolValidityChecker svc) {
      // The Expression setter upper-cases whatever UpdateExpression returns.
      macro.Expression = ExpressionLexer.UpdateExpression(macro.Expression, svc);
    }

    private void merge() {
      // Merge order sets the priority: user first, then workspace, then system; a later record
      // whose name already exists is only flagged masked and is not added. Example: "SMA" in both
      // user and system sets gives the user record MasksOther true and the system record IsMasked
      // true, and only the user record is in the merged set. Flags live on the shared record
      // objects, so they are reset and recomputed on every merge.
      myMergedMacros.Clear();

      // merge three sets into a single one
      if (myUserMacros != null) {
        foreach (MacroRecord macro in myUserMacros.Records) {
          macro.IsMasked = false;
          macro.MasksOther = false;
          macro.IsUserMacro = true;
          myMergedMacros.Add(macro);
        }
      }

      if (myWorkspaceMacros != null) {
        foreach (MacroRecord macro in myWorkspaceMacros.Records) {
          // The source tag is set even on masked records, so lists of each set can show where a
          // record comes from.
          macro.IsWorkspaceMacro = true;
          MacroRecord existingMacro = myMergedMacros[macro.Name];
          if (existingMacro == null) {
            macro.IsMasked = false;
            macro.MasksOther = false;
            myMergedMacros.Add(macro);
          }
          else {
            macro.IsMasked = true;
            macro.MasksOther = false;
            existingMacro.MasksOther = true;
          }
        }
      }

      if (mySystemMacros != null) {
        foreach (MacroRecord macro in mySystemMacros.Records) {
          macro.IsSystemMacro = true;
          MacroRecord existingMacro = myMergedMacros[macro.Name];
          if (existingMacro == null) {
            macro.IsMasked = false;
            macro.MasksOther = false;
            myMergedMacros.Add(macro);
          }
          else {
            macro.IsMasked = true;
            macro.MasksOther = false;
            existingMacro.MasksOther = true;
          }
        }
      }
    }


    private void initSystemMacrosDownload() {
    }

    private void deinitSystemMacrosDownload() {
      // Handlers are detached before Dispose, so a disposed downloader keeps no reference back to
      // this manager.
      if (mySystemMacrosDownloader != null) {
        mySystemMacrosDownloader.ContentChangedEvent -= new HttpDownloaderEventHandler(mySystemMacrosDownloader_ContentChangedEvent);
        mySystemMacrosDownloader.StatusChangedEvent -= new HttpDownloaderEventHandler(mySystemMacrosDownloader_StatusChangedEvent);
        mySystemMacrosDownloader.Dispose();
        mySystemMacrosDownloader = null;
      }
    }

    private void mySystemMacrosDownloader_ContentChangedEvent(HttpDownloader source) {
      // Downloaded content replaces the system set and triggers a merge through loadSystemMacros.
      loadSystemMacros(source.DownloadedContentAsString);
    }

    private void mySystemMacrosDownloader_StatusChangedEvent(HttpDownloader source) {
    }

    private void loadSystemMacros(string xml) {
      // The Xml setter replaces the whole set and keeps the old contents if parsing throws; the
      // exception then reaches the caller and no merge happens.
      if (mySystemMacros == null) {
        mySystemMacros = new MacroRecordSet();
      }

      mySystemMacros.Xml = xml;
      fireChanged();
    }

    private void loadUserMacros() {
      // The set is created even when no file exists, which keeps Add working; a null result from
      // Load keeps the current contents, otherwise the file replaces them. No merge happens here;
      // the public LoadUserMacros adds fireChanged.
      if (myUserMacros == null) {
        myUserMacros = new MacroRecordSet();
      }

      string xml = TextConfigRW.Load(USER_MACROS_FILE_NAME);
      if (xml != null) {
        myUserMacros.Xml = xml;
      }
    }

    private void loadWorkspaceMacros(IFormatter formatter, System.IO.Stream stream) {
      try {
        // Reads only when the next node in the stream is named "Macros", and adds to the existing
        // workspace set rather than replacing it, so earlier workspace macros stay unless
        // ClearWorkspaceMacros ran. Any exception is caught and dropped, leaving the set as it
        // was.
        HierarchicalReadAdapter r = new HierarchicalReadAdapter(formatter, stream);
        string nodeName = r.PeekNodeName();
        if (nodeName == "Macros") {
          MacroCollection temp = (MacroCollection)r.Deserialize();
          if (myWorkspaceMacros == null) {
            myWorkspaceMacros = new MacroRecordSet();
          }
          myWorkspaceMacros.AddCollection(temp);
          fireChanged();
        }
      }
      catch {
      }
    }

    private void saveWorkspaceMacros(IFormatter formatter, System.IO.Stream stream) {
      try {
        if (myWorkspaceMacros != null && myWorkspaceMacros.Count > 0) {
          // Writes nothing when there are no workspace macros; the legacy format carries only
          // names and expressions, so categories and descriptions are not saved with the
          // workspace.
          HierarchicalWriteAdapter temp = new HierarchicalWriteAdapter(formatter, stream);
          temp.Serialize(myWorkspaceMacros.GenerateLegacyMacroCollection(), "Macros");
        }
      }
      catch {
        throw;
      }
    }

    private void fireChanged() {
      // The merge runs before handlers are called, so Changed handlers see the updated merged set.
      merge();
      if (Changed != null) {
        Changed(this);
      }
    }
    public void Import(string xml, MacroConflictResolverDelegate conflictResolver) {
      // Parsing through MacroRecordSet keeps only the last record for a name that repeats in the
      // XML.
      var es = new MacroRecordSet(xml);
      Import(es, conflictResolver);
    }
    public void Import(MacroRecordSet expressionShortcuts, MacroConflictResolverDelegate conflictResolver) {
      #region Check For Conflicting Expression Shortcuts
      // Existing macros come from the merged set, so clashes with workspace and system macros are
      // reported too, and the name keys are unique because the merged set is keyed by name. The
      // resolver is called once per clashing name. Cancel stops the loop, but macros imported
      // before it stay. Each Add fires Changed and re-merges, so the existing dictionary is not
      // refreshed during the loop.
      var existigES = this.Records.ToDictionary(es => es.Name);
      var importedES = expressionShortcuts.Records.ToDictionary(es => es.Name);
      foreach (var kv in importedES) {
        if (existigES.ContainsKey(kv.Key)) {
          var solution = conflictResolver(existigES[kv.Key], importedES[kv.Key]);
          switch (solution) {
            case ExpressionShortcutConflictSolution.Discard:
              continue;
            case ExpressionShortcutConflictSolution.Cancel:
              return;
            case ExpressionShortcutConflictSolution.AddRenamed:
              // Add keys by the record's Name at this moment, so the record lands under whatever
              // name it carries after the resolver returns.
              this.Add(importedES[kv.Key]);
              continue;
            case ExpressionShortcutConflictSolution.Overwrite:
              // Delete cannot remove a system macro, so overwriting one leaves it in place, masked
              // by the imported user macro.
              Delete(existigES[kv.Key]);
              this.Add(importedES[kv.Key]);
              continue;
            default:
              continue;
          }
        }
        // Names with no clash go straight into the user set; if the user set is null, Add ignores
        // them.
        this.Add(kv.Value);
      }
      #endregion
    }
    /// <summary>
    /// Searches user macros only. Names that start with the term come first, then names that
    /// contain it elsewhere, then records that match only in the description; each name group is
    /// ordered by name length over term length, which within one search is the same as shortest
    /// name first. Example: term "MA" puts "MA" (ratio 1) before "MACD" (ratio 2), and "SMA" in the
    /// second group. OrderBy is stable, so ties and description matches keep hashtable order.
    /// </summary>
    public List<MacroRecord> Search(string term)
    {
      if (string.IsNullOrEmpty(term))
      {
        // An empty or null term returns every user macro, sorted by name.
        return myUserMacros.SortedRecords.ToList();
      }

      List<MacroRecord> startList = new List<MacroRecord>();
      List<MacroRecord> nameMatches = new List<MacroRecord>();
      List<MacroRecord> descriptionMatches = new List<MacroRecord>();

      // Create lists for sorting
      foreach (MacroRecord es in myUserMacros.Records)
      {
        if (es.Name.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
        {
          if (es.Name.StartsWith(term, StringComparison.OrdinalIgnoreCase))
          {
            startList.Add(es);
          }
          else
          {
            nameMatches.Add(es);
          }
        }
        else if (es.Description.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
        {
          descriptionMatches.Add(es);
        }
      }

      var oder = startList.OrderBy(s => (double)s.Name.Length / term.Length)
        .Concat(nameMatches.OrderBy(s => (double)s.Name.Length / term.Length))
        .Concat(descriptionMatches);

      return oder.ToList();
    }
  }
  #endregion // MacroManager

  #region MacroCollectionExt
  /// <summary>
  /// Similar to DalleZo.BuiltInFunctions.MacroCollection, but requires names to be upper
  /// and provides additional members.
  /// </summary>
  public class MacroCollectionExt {
  // fields
    private Hashtable myMacros = new Hashtable();

  // construction
    public MacroCollectionExt() {
    }

    /// <summary>
    /// Shares the other collection's record objects rather than cloning them.
    /// </summary>
    public MacroCollectionExt(MacroCollectionExt other) {
      RecreateFrom(other);
    }

  // methods
    public void RecreateFrom(MacroCollectionExt other) {
      // Clears, then copies through Add, which raises Changed once for the whole rebuild.
      Param.NotNull(other);
      myMacros.Clear();
      Add(other);
    }

    /// <summary>
    /// Each entry is stored under its key exactly as given, while lookups upper-case the queried
    /// name, so names in mc are expected in upper case. Changed fires only if at least one entry
    /// was written, and with overwriteExisting false existing names are kept.
    /// </summary>
    public void Add(MacroCollection mc, bool overwriteExisting) {
      bool changed = false;
      IDictionaryEnumerator en = mc.GetEnumerator();
      while (en.MoveNext()) {
        string name = (string) en.Key;
        if (overwriteExisting || !myMacros.Contains(name)) {
          string expr = (string) en.Value;
          MacroRecord mr = new MacroRecord(name, expr, null, null);
          myMacros[name] = mr;
          changed = true;
        }
      }
      if (changed) {
        FireChanged();
      }
    }

    /// <summary>
    /// Copies every entry, overwriting names already present, and raises Changed even when other is
    /// empty.
    /// </summary>
    public void Add(MacroCollectionExt other) {
      Param.NotNull(other);
      foreach (string name in other.myMacros.Keys) {
        myMacros[name] = other.myMacros[name];
      }
      FireChanged();
    }

    public void Add(MacroRecord item) {
      Param.NotNull(item);
      // Raises no event, unlike the other Add overloads.
      myMacros[item.Name] = item;
    }

    public MacroRecord this[string macroName] {
      // The queried name is upper-cased first, so "sma" finds the "SMA" entry; an unknown name
      // gives null.
      get { return myMacros[calcKey(macroName)] as MacroRecord; }
    }

    public bool Contains(string macroName) {
      return myMacros.Contains(calcKey(macroName));
    }

    public void Remove(string macroName) {
      // Remove expects the name to be present, checked through Param.Check before removal.
      Param.Check(myMacros.Contains(calcKey(macroName)));
      myMacros.Remove(calcKey(macroName));
      FireChanged();
    }

    public void Clear() {
      myMacros.Clear();
      FireChanged();
    }

    public void Update() {
      Update(new SymbolValidityChecker_Generic());
    }

    // update all expressions: e.g. check validity of symbols and functions, replace correct expressions
    public void Update(SymbolValidityChecker svc) {
      // Works on clones in a new collection and then swaps the contents in through RecreateFrom,
      // so the original record objects are not changed and Changed fires once; the clones carry no
      // masking flags or source tag.
      MacroCollectionExt mce = new MacroCollectionExt();
      foreach (MacroRecord mr in myMacros.Values) {
        MacroRecord mr_new = mr.Clone();
        updateMacro(mr_new, svc);
        mce.Add(mr_new);
      }
      RecreateFrom(mce);
    }

    public event MacroCollectionExtEvent Changed;

  // properties
    public string[] Names {
      get {
        // Key order follows the hashtable and is not defined.
        string[] s = new string[myMacros.Count];
        myMacros.Keys.CopyTo(s, 0);
        return s;
      }
    }

    public MacroRecord[] Items {
      get {
        MacroRecord[] s = new MacroRecord[myMacros.Count];
        myMacros.Values.CopyTo(s, 0);
        return s;
      }
    }

    public string Xml {
      get { return MacroRecord.XmlFromCollection(myMacros.Values); }
      set {
        // Unlike MacroRecordSet, this clears before parsing, so a parse failure leaves the
        // collection empty, and Hashtable.Add throws ArgumentException if a name repeats in the
        // XML.
        myMacros.Clear();
        MacroRecord[] a = MacroRecord.ArrayFromXml(value);
        foreach (MacroRecord mr in a) {
          myMacros.Add(mr.Name, mr);
        }

        FireChanged();
      }
    }

  // implementation
    private void FireChanged() {
      if (Changed != null) {
        Changed(this);
      }
    }

    /// <summary>
    /// Returns macro name converted to upper form. null output for null input.
    /// </summary>
    private string calcKey(string macroName) {
      // Example: "sma" becomes "SMA"; null passes through, so Contains(null) and the indexer reach
      // the hashtable with a null key.
      if (macroName == null) {
        return null;
      }
      return macroName.ToUpper(CultureInfo.InvariantCulture);
    }

    // update expression by inplacing all correct symbols
    private void updateMacro(MacroRecord macro, SymbolValidityChecker svc) {
      macro.Expression = ExpressionLexer.UpdateExpression(macro.Expression, svc);
    }
  }
  #endregion // MacroCollectionExt

  #region ExpressionPreprocessor

  // "preprocesses" input expression:
  // replaces macros with their expressions (unrolls macros recursively).
  // returns the input expression unchanged if processing fails
  public class ExpressionPreprocessor {
    public static string Process(string expression, SymbolValidityChecker validityChecker) {
      // Expands using the singleton manager's merged macros.
      return Process(expression, MacroManager.Instance, validityChecker);
    }

    /// <summary>
    /// The result always starts with "=" followed by the expanded text; any exception, including a
    /// circular dependency, returns the input unchanged. The doubled input length is only the
    /// builder's starting capacity.
    /// </summary>
    public static string Process(string expression, MacroManager macros, SymbolValidityChecker validityChecker) {
      try {
        bool isFormula = IsExpression(expression);
        StringBuilder sb = new StringBuilder(expression.Length * 2);
        ProcessInternal(expression, macros, validityChecker, new ArrayList(), sb, null, false);
        string exp = sb.ToString();
        return "=" + exp;
      }
      catch {
        return expression;
      }
    }

    private static bool IsExpression(string expression) {
      return expression.Trim().StartsWith("=");
    }

    /// <summary>
    /// Uses a lexer with its default whitespace handling and reports whether at least two tokens
    /// come before Eof. Example: "X" gives false, "X*2" gives true, and empty input gives false.
    /// </summary>
    private static bool IsMultiToken(string expression, SymbolValidityChecker validityChecker) {
      ExpressionLexer l = ExpressionLexer.Create(expression, validityChecker);
      if (l.Current is EofToken) {
        return false;
      }
      l.MoveToNext();
      return !(l.Current is EofToken);
    }

    private static void ProcessInternal(string expression, MacroManager macros, SymbolValidityChecker validityChecker, ArrayList usedMacros, StringBuilder output, InputPosition macroPos, bool addParenthesisIfNeeded) {
      // replaces all macro names in expression with their expressions (recursively)
      // checks for circular dependencies in macros, throws ExpressionException if found
      // recursive routine, should be called initially with usedMacros equal to an empty ArrayList and output to an empty StringBuilder
      // macroPos is position of last macroname use, or null if expression is primal
      // the expression is put in parentheses if addParenthesisIfNeeded is true and it consists of multiple tokens

      ExpressionLexer l = ExpressionLexer.Create(expression, validityChecker);
      // Whitespace is not skipped here, unlike the lexer in IsMultiToken; only the token types
      // handled in the loop below are copied to the output.
      l.IgnoreWhitespace = false;

      bool multiToken = IsMultiToken(expression, validityChecker);
      // Wrapping happens only when the enclosing text asked for it and this body has several
      // tokens. Once any level has several tokens, every deeper expansion is asked to wrap.
      // Example: with A defined as X+1, "A*3" expands to (X+1)*3, while "A" alone expands to X+1
      // without parentheses.
      bool paren = addParenthesisIfNeeded && multiToken;
      bool newAddParenthesisIfNeeded = addParenthesisIfNeeded || multiToken;

      if (paren) {
        output.Append('(');
      }

      while (!(l.Current is EofToken)) {
        LexerToken token = l.Current;

        if (token is IdentifierToken) {
          IdentifierToken t = (IdentifierToken)token;

          if (macros.Contains(t.Value)) {
            // The position of the outermost macro use is kept through all nested expansions, so
            // errors point into the caller's own text.
            InputPosition pos = (macroPos != null) ? macroPos : t.Position;

            // usedMacros holds only the chain of macros being expanded right now, because entries
            // are popped after each expansion, so the same macro used twice side by side is
            // allowed. Example: A defined as B and B as A gives "Circular macro dependency: A -> B
            // -> A".
            if (usedMacros.Contains(t.Value)) {
              StringBuilder errMsg = new StringBuilder();
              errMsg.Append("Circular macro dependency: ");
              foreach (string m in usedMacros) {
                // Compares against the first name to skip the separator before it; names in the
                // chain are distinct, since a repeat would have been reported before it was added.
                if (m != (string) usedMacros[0]) {
                  errMsg.Append(" -> ");
                }
                errMsg.Append(m);
              }
              errMsg.Append(" -> ");
              errMsg.Append(t.Value);
              throw new ExpressionException(errMsg.ToString(), pos);
            }

            usedMacros.Add(t.Value);
            // The nested expansion writes into the same output builder, in place of the macro
            // name.
            ProcessInternal(macros[t.Value].Expression, macros, validityChecker, usedMacros, output, pos, newAddParenthesisIfNeeded);
            usedMacros.RemoveAt(usedMacros.Count - 1);
          }
          else {
            // Identifiers that are not macros are copied as they are.
            output.Append(t.Value);
          }
        }
        else if (token is StringValueToken) {
          StringValueToken t = (StringValueToken)token;
          output.Append(t.Value);
        }
        else if (token is CharToken) {
          CharToken t = (CharToken)token;
          output.Append(t.Value);
        }
        else if (token is DoubleToken) {
          DoubleToken t = (DoubleToken)token;
          // Numbers are written in invariant culture, so 1.5 appears as "1.5" whatever the current
          // culture.
          output.Append(t.Value.ToString(CultureInfo.InvariantCulture));
        }
        else if (token is IntToken) {
          IntToken t = (IntToken)token;
          output.Append(t.Value.ToString(CultureInfo.InvariantCulture));
        }

        // Token types not handled above are skipped and do not reach the output.
        l.MoveToNext();
      }

      if (paren) {
        // Closes the parenthesis opened at the start of this body, after all nested expansions
        // have been written.
        output.Append(')');
      }
    }
  }
  #endregion
}
