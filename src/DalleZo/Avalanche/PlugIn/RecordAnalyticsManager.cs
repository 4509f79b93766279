/*
 * Singleton that layers analytics templates over a base kit's records. Setting BaseKit reads the
 * kit's fields and builds the proxied analytics kit. AddTemplateInstances then registers templates
 * whose input fields the base fields cover, and CombineFields rebuilds the base list (kit plus
 * CCS) and the combined list (base plus template outputs), raising FieldsChanged. GetRecordFor
 * parses a symbol's analytics signature and returns either a plain base record or an
 * AnalyticsRecordProxy from the named or default template. Template names are matched upper-cased,
 * and template settings are saved and restored as one hierarchical XML block.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

using DalleZo.Utility;
using DalleZo.Utility.Serialization;
using CommonUtility;

using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.InstrumentSuite;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.PlugIn
{
	public class RecordAnalyticsManager: IDisposable, RecordFacet, SymbolValidityCheckerFactory
	{
		/// <summary>
		/// Raised at the end of every CombineFields: when BaseKit is set, CCS fields are replaced,
		/// templates are added or base fields are refreshed.
		/// </summary>
		public event Action FieldsChanged;
		/// <summary>
		/// Records captured by the latest GetQuickSetRecordAnalyticsMenuItems(Record[]) call, which
		/// QuickSetRecordAnalyticsHandler later updates.
		/// </summary>
		private AnalyticsRecordProxy[] myQuickSetAnalyticsRecords;

		private string myDefaultTemplateName;
		/// <summary>
		/// Keys are upper-cased template names and values are RecordAnalyticsTemplate instances.
		/// </summary>
		private Hashtable myTemplateMap = new Hashtable();

		// fields
		private static RecordAnalyticsManager ourInstance;
		private Kit myBaseKit;
		private RecordFacet myBaseRecordFacet;
		private Kit myAnalyticsKit;
		private IWorkdayCheckerFacet myWorkdayCheckerFacet;

		/// <summary>
		/// Kit-provided and CCS fields form the base set, template outputs plus the common
		/// analytics fields form the additional set, and the combined set is base followed by
		/// additional.
		/// </summary>
		private DalleZo.Avalanche.InstrumentSuite.FieldDictionary myKitProvidedRecordFields = new DalleZo.Avalanche.InstrumentSuite.FieldDictionary();
		private DalleZo.Avalanche.InstrumentSuite.FieldDictionary myCCSRecordFields = new DalleZo.Avalanche.InstrumentSuite.FieldDictionary();

		private DalleZo.Avalanche.InstrumentSuite.FieldDictionary myBaseRecordFields = new DalleZo.Avalanche.InstrumentSuite.FieldDictionary();
		private DalleZo.Avalanche.InstrumentSuite.FieldDictionary myInputRecordFields = new DalleZo.Avalanche.InstrumentSuite.FieldDictionary();
		private DalleZo.Avalanche.InstrumentSuite.FieldDictionary myOutputRecordFields = new DalleZo.Avalanche.InstrumentSuite.FieldDictionary();
		private DalleZo.Avalanche.InstrumentSuite.FieldDictionary myAdditionalRecordFields = new DalleZo.Avalanche.InstrumentSuite.FieldDictionary();

		private DalleZo.Avalanche.InstrumentSuite.FieldDictionary myCombinedRecordFields = new DalleZo.Avalanche.InstrumentSuite.FieldDictionary();

		
		private RecordAnalyticsManager() {
		}

		/// <summary>
		/// Disposes every template and the base kit, then clears the singleton so the next Instance
		/// access builds a new manager.
		/// </summary>
		public void Dispose() {
			foreach (object obj in myTemplateMap.Values) {
				RecordAnalyticsTemplate templatex = obj as RecordAnalyticsTemplate;
				templatex.Dispose();
			}
			myTemplateMap.Clear();

			if (myBaseKit != null) {
				myBaseKit.Dispose();
				myBaseKit = null;
			}

			ourInstance = null;
		}

		/// <summary>
		/// Returns without effect for a null template, a call before BaseKit is set, a name already
		/// registered (compared upper-cased) or a template needing an input field missing from the
		/// base fields. The first template accepted becomes the default when none is set yet.
		/// </summary>
		private void AddTemplateInstance(RecordAnalyticsTemplate template) {
			if(template == null) {
				return;
			}

			if(myBaseKit == null) {
				return;
			}

			// Only add template player with a unique name
			if(myTemplateMap.Contains(template.Name.ToUpper())) {
				return;
			}

			// Check that template is valid
			if (!myBaseRecordFields.ContainsAll(template.InputRecordFields)) {
				return;
			}

			myTemplateMap.Add(template.Name.ToUpper(), template);

			myInputRecordFields.AddRange(template.InputRecordFields);
			myOutputRecordFields.AddRange(template.OutputRecordFields);

			if (myDefaultTemplateName == null) {
				myDefaultTemplateName = template.Name;
			}
		}

		/// <summary>
		/// Common analytics fields enter the output list before any template's outputs. The whole
		/// output list is then copied into the additional fields and the combined list is rebuilt.
		/// BaseKit must already be set, or every template is skipped.
		/// </summary>
		public void AddTemplateInstances(ArrayList templates) {
			// always put common fields at end
			myOutputRecordFields.AddRange(CommonAnalyticsRecordFields.AsArray());

			foreach (object template in templates)
				AddTemplateInstance(template as RecordAnalyticsTemplate);

			myAdditionalRecordFields.AddRange(myOutputRecordFields.GetFields());
			CombineFields();
		}

		/// <summary>
		/// Replaces rather than appends the CCS field set, then rebuilds the combined list.
		/// </summary>
		public void SetCCSFields(RecordField[] fields) {
			myCCSRecordFields.Clear();
			myCCSRecordFields.AddRange(fields);
			CombineFields();
		}

		private void CombineFields() {
			// The base list is rebuilt from scratch each time, with kit fields before CCS fields.
			myBaseRecordFields.Clear();
			myBaseRecordFields.AddRange(myKitProvidedRecordFields.GetFields());
			myBaseRecordFields.AddRange(myCCSRecordFields.GetFields());

			// ALERT: combined must always be called last to maintain base and additional fields in right state
			myCombinedRecordFields.Clear();
			myCombinedRecordFields.AddRange(myBaseRecordFields.GetFields());
			myCombinedRecordFields.AddRange(myAdditionalRecordFields.GetFields());

			if (FieldsChanged != null)
				FieldsChanged();
		}

		public bool IsLoadedAnalytics(string analyticsName) {
			return myTemplateMap.Contains(analyticsName.ToUpper());
		}

		// facet access methods
		public bool ThrottleRecordUpdates {
			get {
				return BaseRecordFacet.ThrottleRecordUpdates;
			}
			set {
				BaseRecordFacet.ThrottleRecordUpdates = value;
			}
		}

		/// <summary>
		/// Bypasses analytics and goes straight to the base kit's record facet, which stays null
		/// until BaseKit is set.
		/// </summary>
		public Record GetBaseRecordFor(SymbolName sym, bool isSnapshot) {
			return BaseRecordFacet.GetRecordFor(sym, isSnapshot);
		}

		/// <summary>
		/// When no template has the name, including a null name, the result is a proxy that wraps
		/// the plain base record with no analytics.
		/// </summary>
		public AnalyticsRecordProxy GetAnalyticsRecordProxyFor(SymbolName sym, bool isSnapshot, string analyticsName) {
			RecordAnalyticsTemplate template = this[analyticsName];
			if (template != null)
				return template.GetAnalyticsRecordProxyFor(sym, isSnapshot);
			Record baseRec = GetBaseRecordFor(sym, isSnapshot);
			return new AnalyticsRecordProxy(baseRec, null);
		}

		/// <summary>
		/// On an ImportSignature failure the proxy's reference is released and null is returned, so
		/// callers must handle null.
		/// </summary>
		public AnalyticsRecordProxy GetAnalyticsRecordProxyFor(SymbolName sym, bool isSnapshot, string analyticsName, string[] analyticsParams) {
			AnalyticsRecordProxy analyticsRecordProxy = GetAnalyticsRecordProxyFor(sym, isSnapshot, analyticsName);

			// and set the parameters:
			string error;
			if (!analyticsRecordProxy.ImportSignature(analyticsName, analyticsParams, out error)) {
				analyticsRecordProxy.DecrementRefCount();  // we are not going to use this one!
				analyticsRecordProxy = null;
			}

			return analyticsRecordProxy;
		}

		public Record GetRecordFor(SymbolName sym) {
			return GetRecordFor(sym, false);
		}

		/// <summary>
		/// A symbol with no analytics signature returns the base record. An empty analytics name
		/// uses the default template with the full symbol. A name without parameters uses that
		/// template on the stripped base symbol, and a name with parameters also imports them and
		/// may return null.
		/// </summary>
		public Record GetRecordFor(SymbolName sym, bool isSnapshot) {
			string value = sym.Value;
			AnalyticsSignatureParser parser = new AnalyticsSignatureParser(value);

			string baseSymName;
			string analyticsName;
			string[] analyticsParams;

			if (!parser.ExtractRecordSignature(out baseSymName, out analyticsName, out analyticsParams)) {
				return GetBaseRecordFor(sym, isSnapshot);
			}
			if (analyticsName.Length == 0) {
				return GetAnalyticsRecordProxyFor(sym, isSnapshot, DefaultTemplateName);
			}
			if (analyticsParams.Length == 0) {
				return GetAnalyticsRecordProxyFor(new SymbolName(baseSymName), isSnapshot, analyticsName);
			}
			return GetAnalyticsRecordProxyFor(new SymbolName(baseSymName), isSnapshot, analyticsName, analyticsParams);
		}

		public Record GetHistoricRecordFor(SymbolName sym, DateTime forWhen, Aggregation ag, bool exactTime) {
			return BaseRecordFacet.GetHistoricRecordFor(sym, forWhen, ag, exactTime);
		}
		
		public Record GetHistoricBidAskRecordFor(SymbolName sym, Aggregation ag, DateTime forWhen, int index, bool fillForward) {
			return BaseRecordFacet.GetHistoricBidAskRecordFor(sym, ag, forWhen, index, fillForward);
		}

		// direct access
		public RecordField[] GetFields() {
			return CombinedRecordFields;
		}

		/// <summary>
		/// Hashtable enumeration order is unspecified, so the menu builders sort this result.
		/// </summary>
		public string[] TemplateNames {
			get{
				ArrayList list = new ArrayList();
				foreach (object obj in myTemplateMap.Values) {
					RecordAnalyticsTemplate template = obj as RecordAnalyticsTemplate;
					if (template != null)
						list.Add(template.Name);
				}
				return (string[])list.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// Prepends "(none)", which matches no template unless one has that name, so choosing it
		/// leaves records without a template.
		/// </summary>
		private string[] TemplateNamesWithEmptyTemplate {
			get {
				ArrayList list = new ArrayList();
				list.Add("(none)");
				list.AddRange(TemplateNames);
				return (string[])list.ToArray(typeof(string));
			}
		}

		public RecordAnalyticsTemplate[] Templates {
			get {
				RecordAnalyticsTemplate[] templates = new RecordAnalyticsTemplate[myTemplateMap.Values.Count];
				myTemplateMap.Values.CopyTo(templates, 0);
				return templates;
			}
		}

		public string DefaultTemplateName{
			get { return myDefaultTemplateName; }
			set { myDefaultTemplateName = value; }
		}

		public RecordAnalyticsTemplate DefaultTemplate {
			get { return this[DefaultTemplateName]; }
		}

		/// <summary>
		/// Lookup upper-cases the name; a null or unknown name yields null.
		/// </summary>
		public RecordAnalyticsTemplate this[string templateName] {
			get{
				if(templateName == null)
					return null;
				else
					return (RecordAnalyticsTemplate)myTemplateMap[templateName.ToUpper()];
			}
		}

		/// <summary>
		/// Writes the default name (empty text for null), the template count and then one Template
		/// block per template with its name and its own data. The finished inner formatter is then
		/// serialized through the supplied formatter.
		/// </summary>
		public void SaveTemplatesData(IFormatter formatter, Stream stream) {
			HierarchicalXmlFormatter innerFmt = new HierarchicalXmlFormatter();
			innerFmt.BeginWrite("RecordAnalyticsTemplatesData");

			innerFmt.Serialize(myDefaultTemplateName == null ? "" : myDefaultTemplateName, "DefaultTemplate");
			innerFmt.Serialize(myTemplateMap.Count, "Count");

			foreach (RecordAnalyticsTemplate template in myTemplateMap.Values) {
				innerFmt.BeginWriteBlock("Template");
				innerFmt.Serialize(template.Name, "Name");
				template.SerializeTemplateData(innerFmt, innerFmt.WriteStream);
				innerFmt.EndWriteBlock();
			}
			innerFmt.EndWrite();

			formatter.Serialize(stream, innerFmt);
		}

		/// <summary>
		/// Only reads the inner formatter back. SetTemplatesData must then be called after the
		/// templates are registered, because it looks them up by name.
		/// </summary>
		public HierarchicalXmlFormatter LoadTemplatesData(IFormatter formatter, Stream stream) {
			return (HierarchicalXmlFormatter)formatter.Deserialize(stream);
		}

		public void SetTemplatesData(HierarchicalXmlFormatter innerFmt) {
			if (innerFmt == null)
				return;

			innerFmt.BeginRead();

			// Reads in the order SaveTemplatesData wrote, and an empty default name becomes null
			// again.
			myDefaultTemplateName = (string)innerFmt.Deserialize();
			if (myDefaultTemplateName.Length == 0)
				myDefaultTemplateName = null;
			// The count is read only to advance past it; the loop is driven by BeginReadBlock.
			int count = (int)innerFmt.Deserialize();

			string type;
			int version;
			while (innerFmt.BeginReadBlock(out type, out version)) {
				string name = (string)innerFmt.Deserialize();
				// Blocks for templates not registered now are skipped, but EndReadBlock is still
				// called for each block.
				RecordAnalyticsTemplate template = this[name];
				if (template != null)
					template.DeserializeTemplateData(innerFmt, innerFmt.ReadStream);
				innerFmt.EndReadBlock(version);
			}

			innerFmt.EndRead();
		}

		public RecordField[] InputRecordFields {
			get{
				return myInputRecordFields.GetFields();
			}
		}

		public RecordField[] OutputRecordFields {
			get{
				return myOutputRecordFields.GetFields();
			}
		}

		public RecordField[] BaseRecordFields {
			get {
				return myBaseRecordFields.GetFields();
			}
		}

		public RecordField[] CombinedRecordFields {
			get {
				return myCombinedRecordFields.GetFields();
			}
		}

		public RecordField GetFieldByName(string fldName) {
			return myCombinedRecordFields[fldName];
		}

		public bool IsBaseRecordField(RecordField fld) {
			return myBaseRecordFields.Contains(fld);
		}

		/// <summary>
		/// Analytics fields are those in the combined list but not in the base list.
		/// </summary>
		public bool IsAnalyticsRecordField(RecordField fld) {
			return !IsBaseRecordField(fld) && myCombinedRecordFields.Contains(fld);
		}

		public bool IsBaseRecordField(string fldName) {
			return myBaseRecordFields.Contains(fldName);
		}

		public bool IsAnalyticsRecordField(string fldName) {
			return !IsBaseRecordField(fldName) && myCombinedRecordFields.Contains(fldName);
		}

		// exposes internals for the UI
		public string GetAnalyticsNameFor(Record rec) {
			// Records that are not analytics proxies yield an empty name.
			AnalyticsRecordProxy analyticsRecordProxy = rec as AnalyticsRecordProxy;
			if (analyticsRecordProxy == null)
				return "";
			return analyticsRecordProxy.RecordAnalyticsName;
		}

		public void SetAnalyticsNameFor(Record rec, string analyticsName) {
			AnalyticsRecordProxy analyticsRecordProxy = rec as AnalyticsRecordProxy;
			if (analyticsRecordProxy != null)
				analyticsRecordProxy.RecordAnalyticsName = analyticsName;
		}

		public object[] GetParameterValuesFor(Record rec) {
			Param.NotNull(rec);

			if (rec == null)
				return new object[0];

			AnalyticsRecordProxy analyticsRecordProxy = rec as AnalyticsRecordProxy;
			if (analyticsRecordProxy == null)
				return new object[0];

			return analyticsRecordProxy.ParameterValues;
		}

		public string GetSignatureFor(Record rec) {
			Param.NotNull(rec);

			if (rec == null)
				return "";

			AnalyticsRecordProxy analyticsRecordProxy = rec as AnalyticsRecordProxy;

			// A plain record has no analytics signature, so its normalized symbol field is
			// returned instead.
			if (analyticsRecordProxy == null)
				return ((SymbolName)rec.ReadField(StandardRecordFields.SYMBOL)).Normalized;

			return analyticsRecordProxy.ExportSignature();
		}

		/// <summary>
		/// The import result and its error text are discarded, and plain records are left
		/// unchanged.
		/// </summary>
		public void SetSignatureFor(Record rec, string analyticsSignature) {
			AnalyticsRecordProxy analyticsRecordProxy = rec as AnalyticsRecordProxy;
			if (analyticsRecordProxy != null) {
				string error;
				analyticsRecordProxy.ImportSignature(analyticsSignature, out error);
			}
		}

		/// <summary>
		/// Returns null when the signature cannot be parsed or its parameters fail to import.
		/// </summary>
		public AnalyticsRecordProxy CreateRecordFromSignature(string signature, bool isSnapshot) {
			AnalyticsSignatureParser parser = new AnalyticsSignatureParser(signature);

			string baseSymName;
			string analyticsName;
			string[] analyticsParams;

			if (!parser.ExtractRecordSignature(out baseSymName, out analyticsName, out analyticsParams))
				return null;

			return GetAnalyticsRecordProxyFor(new SymbolName(baseSymName), isSnapshot, analyticsName, analyticsParams);
		}

		/// <summary>
		/// Choosing an item sets DefaultTemplateName to the item text, so choosing "(none)" stores
		/// that text as the default name.
		/// </summary>
		public MenuItem[] GetQuickSetDefaultRecordAnalyticsMenuItems() {
			return GetQuickSetRecordAnalyticsMenuItems(
				myDefaultTemplateName,
				new EventHandler(QuickSetDefaultRecordAnalyticsHandler)
				);
		}

		/// <summary>
		/// Records that are not analytics proxies are ignored, and if none remain an empty array is
		/// returned. Example: proxies with analytics A, A and none give "A", then "A", then "*", so
		/// no item is checked.
		/// </summary>
		public MenuItem[] GetQuickSetRecordAnalyticsMenuItems(Record[] records) {

			// Default menu item is applied to all selected records
			ArrayList templates = new ArrayList();
			string defaultTemplate = null;
			foreach (Record rec in records) {
				AnalyticsRecordProxy arec = Instrument.ExtractAnalyticsRecordProxy(rec);
				if (arec != null) {
					templates.Add(arec);
					string analyticsname = (arec.RecordAnalytics != null) ? arec.RecordAnalytics.Name : "";
					if (defaultTemplate == null) {
						defaultTemplate = analyticsname;
					} else if (defaultTemplate != analyticsname) {
						defaultTemplate = "*"; // none is default since if one of the preceeding recordtemplates didnt match another wont either
					}
				}
			} // end foreach
			if (templates.Count == 0)
				return new MenuItem[0];
			else
				myQuickSetAnalyticsRecords = (AnalyticsRecordProxy[])templates.ToArray(typeof(AnalyticsRecordProxy));
			if (defaultTemplate == null)
				defaultTemplate = "*";

			return GetQuickSetRecordAnalyticsMenuItems(defaultTemplate,
				new EventHandler(QuickSetRecordAnalyticsHandler)
				);
		}

		/// <summary>
		/// Sorts the names, checks each item whose text equals checkedTemplateName, and also checks
		/// the first sorted item when that name is null or empty. "*" checks nothing unless a
		/// template carries that name.
		/// </summary>
		public MenuItem[] GetQuickSetRecordAnalyticsMenuItems(string checkedTemplateName, EventHandler menuEventHandler) {
			string[] templateNames = this.TemplateNamesWithEmptyTemplate;
			Array.Sort(templateNames);
			MenuItem[] items = new MenuItem[templateNames.Length];

			bool isChecked = false;
			for (int i = 0; i < items.Length; i++) {
				items[i] = new MenuItem(templateNames[i], menuEventHandler);
				bool check = templateNames[i] == checkedTemplateName;
				items[i].Checked = check;
				isChecked |= check;
			}

			if (checkedTemplateName == null) {
				items[0].Checked = true;
			} else if (checkedTemplateName.Length == 0) {
				items[0].Checked = true;
			}

			return items;
		}

		private void QuickSetDefaultRecordAnalyticsHandler(object sender, EventArgs e) {
			MenuItem mi = (MenuItem)sender;
			DefaultTemplateName = mi.Text;
		}

		/// <summary>
		/// A menu text that names no template clears the analytics on every stored record;
		/// otherwise that template is applied to each one.
		/// </summary>
		private void QuickSetRecordAnalyticsHandler(object sender, EventArgs e) {
			if (myQuickSetAnalyticsRecords == null)
				return;
			MenuItem mi = (MenuItem)sender;
			string templateName = mi.Text;

			RecordAnalyticsTemplate template = this[templateName];
			foreach (AnalyticsRecordProxy rec in myQuickSetAnalyticsRecords) {
				if (template != null) {
					template.SetAnalyticsFor(rec);
				} else {
					rec.RecordAnalytics = null;
				}
			}
		}

		// edit AnalyticParameters
		private void EditDefaultAnalyticsParametersHandler(object sender, EventArgs e) {
			MenuItem mi = (MenuItem)sender;
			string templateName = mi.Text;
			RecordAnalyticsTemplate template = this[templateName];
			template.EditDefaultAnalyticParameters(Form.ActiveForm);
		}

		/// <summary>
		/// An item is enabled only when its template reports editable parameters, and its handler
		/// opens the editor on the active form.
		/// </summary>
		public MenuItem[] GetEditDefaultAnalyticsParametersMenuItems() {
			string[] templateNames = this.TemplateNames;
			Array.Sort(templateNames);
			MenuItem[] items = new MenuItem[templateNames.Length];

			for(int i = 0; i < items.Length; i++) {
				string tname = templateNames[i];
				RecordAnalyticsTemplate template = this[tname];
				items[i] = new MenuItem(tname, new EventHandler(EditDefaultAnalyticsParametersHandler));
				bool hasEditableAnalyticParameters = (template != null && template.HasEditableAnalyticParameters());
				items[i].Enabled = hasEditableAnalyticParameters;
			}
			return items;
		}

		
		/// <summary>
		/// Created on first access; Dispose or Shutdown clears it.
		/// </summary>
		public static RecordAnalyticsManager Instance{
			get{
				if(ourInstance == null){
					ourInstance = new RecordAnalyticsManager();
				}

				return ourInstance;
			}
		}

		public static void Shutdown(){
			if(ourInstance != null){
				ourInstance.Dispose();
				ourInstance = null;
			}
		}

		public Kit BaseKit {
			get {
				return myBaseKit;
			}
			// The kit must implement RecordFacet because its fields are read at once. Setting it
			// rebuilds the field lists, wraps the kit in a new analytics proxy and picks up the
			// optional workday facet, but registered templates are not checked again.
			set {
				myBaseKit = value;

				myBaseRecordFacet = myBaseKit as RecordFacet;

				myKitProvidedRecordFields.Clear();
				myKitProvidedRecordFields.AddRange(myBaseRecordFacet.GetFields());
				CombineFields();

				myAnalyticsKit = RecordAnalyticsKitFactory.Create(myBaseKit);
				myWorkdayCheckerFacet = myBaseKit as IWorkdayCheckerFacet;
			}
		}

		/// <summary>
		/// Re-reads the kit's fields and rebuilds the combined list, and does nothing before
		/// BaseKit is set.
		/// </summary>
		public void RefreshBaseFields() {
			if (myBaseRecordFacet == null)
				return;
			myKitProvidedRecordFields.Clear();
			myKitProvidedRecordFields.AddRange(myBaseRecordFacet.GetFields());
			CombineFields();
		}

		public Kit AnalyticsKit {
			get {
				return myAnalyticsKit;
			}
		}

		public RecordFacet BaseRecordFacet {
			get {
				return myBaseRecordFacet;
			}
		}

		/// <summary>
		/// Without a checker factory on the base kit, a SymbolValidityChecker_None is returned.
		/// Otherwise the kit's checker is wrapped so that analytics are stripped from symbols
		/// before they are checked.
		/// </summary>
		public SymbolValidityChecker GetSymbolValidityChecker() {
			SymbolValidityCheckerFactory validityFactory = myBaseKit as SymbolValidityCheckerFactory;

			if (validityFactory == null)
				return new SymbolValidityChecker_None();

			return new SymbolValidityChecker_RecordAnalytics(validityFactory.GetSymbolValidityChecker());
		}

		/// <summary>
		/// Any exception from the kit's facet is swallowed and, like a missing facet, yields a
		/// WorkdayCheckerImpl constructed with true.
		/// </summary>
		public IWorkdayChecker GetWorkdayCheckerFor(SymbolName symbolName) {
			if (myWorkdayCheckerFacet != null) {
				try {
					return myWorkdayCheckerFacet.GetWorkdayCheckerFor(symbolName);
				} catch {
				}
			}
			return new WorkdayCheckerImpl(true);
		}
	}
}
