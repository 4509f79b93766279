using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using CommonUtility;

using System.IO;
using System.Xml;


namespace DalleZo.Avalanche.RecordSuite {
	/// <summary>
	/// A collection of RecordFields
	/// </summary>

	[Serializable]
	public class RecordFieldSet : IRecordFieldSet {


		/// <summary>
		/// Hashtable access unordered collection (needed for speedy Add/Find/Remove)
		/// children's RecordFields
		/// </summary>
		private Hashtable myFieldsByID=new Hashtable();

		/// <summary>
		/// These lookup tables and the array are built lazily from myFieldsByID and dropped on
		/// every membership change.
		/// </summary>
		private Hashtable myFieldsByName;
		private Hashtable myFieldsByRtdName;
		private Hashtable myFieldsByAltName;
		private Hashtable myFieldsByCaption;
		private Hashtable myFieldsByDescription;
		private RecordField[] myFieldArray;


		/// <summary>
		/// Create an empty set
		/// </summary>
		public RecordFieldSet() {
		}

		/// <summary>
		/// Create a set from an array of fields
		/// </summary>
		public RecordFieldSet(RecordField[] flds) {
			AddRange(flds);
		}

		/// <summary>
		/// Create a set from a supplied field set
		/// </summary>
		public RecordFieldSet(IRecordFieldSet fldSet) {
			AddRange(fldSet);
		}
        #region Adding to and Removing from the field set
		/// <summary>
		/// Remove all fields from the set
		/// </summary>
		public void Clear() {
			// Clearing members also drops every derived table so none outlives the data.
			myFieldsByID.Clear();       // unordered, for speed
			dropCachedCollections();
		}

		/// <summary>
		/// Add the supplied field to our set.  Quietly ignore duplicates.
		/// </summary>
		public void Add(RecordField fld) {
			// Membership is by ID, so a second instance with the same name is still added; name
			// collisions only surface when the name table is built.
			if (!myFieldsByID.Contains(fld.ID)) {
				myFieldsByID.Add(fld.ID,fld);
				dropCachedCollections();
			}
		}

		/// <summary>
		/// Add the supplied array of fields to our set
		/// </summary>
		public void AddRange(RecordField[] flds) {
			foreach (RecordField fld in flds) {
				Add(fld);
			}
		}

		/// <summary>
		/// Add the supplied collection of fields to our set
		/// </summary>
		public void AddRange(IRecordFieldSet fldSet) {
			AddRange(fldSet.AsArray);
		}

		/// <summary>
		/// Remove the supplied field from our set.  Quietly ignore absence.
		/// </summary>
		public void Remove(RecordField fld) {
			if (myFieldsByID.Contains(fld.ID)) {
				myFieldsByID.Remove(fld.ID);
				dropCachedCollections();
			}
		}

		/// <summary>
		/// Remove the supplied array of fields from our set.  Quietly ignore absence of any of them.
		/// </summary>
		public void RemoveRange(RecordField[] flds) {
			foreach (RecordField fld in flds) {
				Remove(fld);
			}
		}

		/// <summary>
		/// Remove the supplied set of fields from our set.  Quietly ignore absence of any of them.
		/// </summary>
		public void RemoveRange(IRecordFieldSet fldSet) {
			RemoveRange(fldSet.AsArray);
		}

		/// <summary>
		/// The number of RecordFields in this set
		/// </summary>
		public int Count { get { return myFieldsByID.Count; } }

		/// <summary>
		/// The number of field names in this set.  </br>
		/// NOTE: during construction they should have unique names but EDS may result in collisions because
		/// name is no longer the primary key. 
		/// </summary>
		public int NameCount {
			get {
				createFieldsByNameIfNeeded();
				return myFieldsByName.Count;
			}
		}

        public void DumpFields() {
            // Iterates the members without acting on them.
            foreach (RecordField fld in myFieldsByID.Values) {
            }
        }
        #endregion
        #region Awesome Set Operations
        /// <summary>
		/// Return true iff we contain the supplied field
		/// </summary>
		/// <returns></returns>
        public bool Contains(RecordField fld) {
			return myFieldsByID.Contains(fld.ID);
		}

		/// <summary>
		/// Return true iff we contain any of the supplied fields
		/// </summary>
		/// <returns></returns>
        public bool ContainsAny(RecordField[] flds) {
			foreach (RecordField fld in flds) {
				if (myFieldsByID.Contains(fld.ID)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Return true iff we contain all of the supplied fields
		/// </summary>
		/// <returns></returns>
        public bool ContainsAll(RecordField[] flds) {
			foreach (RecordField fld in flds) {
				if (!myFieldsByID.Contains(fld.ID)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Return true iff we are the same as the supplied set
		/// </summary>
        public bool IsEqualTo(IRecordFieldSet other) {
			// With equal counts and no duplicate IDs, containing every one of our fields means the
			// sets match.
			if (Count != other.Count) {
				
				// shortcut
				return false;
			}

			foreach (RecordField fld in myFieldsByID.Values) {

				// prevailing count is the same so this will be true
				// if the other set also contains us all

				if (!other.Contains(fld)) {
					return false;
				}
			}
			return true;
		}

		#endregion Awesome set operations

		/// <summary>
		/// Return the union of us and the supplied set
		/// </summary>
        public IRecordFieldSet Union(IRecordFieldSet other) {
			// The copy is filled from our array, then other fields are added with duplicates
			// ignored by ID.
			RecordFieldSet result=new RecordFieldSet(this);
			result.AddRange(other);
			return result;
		}

		/// <summary>
		/// Return the difference of us and the supplied set
		/// </summary>
		public IRecordFieldSet Difference(IRecordFieldSet other) {
			RecordFieldSet result=new RecordFieldSet();
			foreach (RecordField fld in myFieldsByID.Values) {
				if (!other.Contains(fld)) {
					result.Add(fld);
				}
			}
			return result;
		}

		/// <summary>
		/// Return the intersection of us and the supplied set
		/// </summary>
		public IRecordFieldSet Intersection(IRecordFieldSet other) {
			RecordFieldSet result=new RecordFieldSet();
			foreach (RecordField fld in myFieldsByID.Values) {
				if (other.Contains(fld)) {
					result.Add(fld);
				}
			}
			return result;
		}
        #region Ways of getting to our fields
        /// <summary>
		/// Return the RecordField at the given index within our array.  The index's sole purpose
		/// is to quickly get to each RecordField -- neither the index itself nor the sort order im
		/// imbued with any meaning
		/// </summary>
		public RecordField this[int index] { 
			get {
				createArrayIfNeeded();
				// Indexes the cached array, whose order follows the hashtable and can differ after
				// any change.
				return myFieldArray[index];
			}
		}

		/// <summary>
		/// Return us as an array in no particular order.  Note that the order may change frequently
		/// so it should not be blindly assumed to be permanent.
		/// </summary>
		public RecordField[] AsArray { 
			get {
				createArrayIfNeeded();
				// Returns the cached array itself, so callers share it until the next change
				// rebuilds it.
				return myFieldArray;
			} 
		}


		/// <summary>
		/// Return the RecordField in this set which has the supplied Id.  Returns null if none found
		/// </summary>
		public RecordField FindByID(int id) {
			// unordered access
			return myFieldsByID[id] as RecordField;
		}

		/// <summary>
		/// Return the RecordField in this set which has the supplied name.  Returns null if none found
		/// </summary>
		public RecordField FindByName(string name) {
			// Lookups ignore case because keys and the query are both upper-cased with the
			// invariant culture.
			Param.NotEmpty(name);
			createFieldsByNameIfNeeded();
			string upName=name.ToUpper(CultureInfo.InvariantCulture);
			// Building the name table throws if two members share a name ignoring case.
			return myFieldsByName[upName] as RecordField;
		}

		/// <summary>
		/// Return the RecordField in this set which has the supplied external name.  Returns null if none found
		/// </summary>
		public RecordField FindByRtdName(string rtdName) {
			Param.NotEmpty(rtdName);
			createFieldsByRtdNameIfNeeded();
			string upName=rtdName.ToUpper(CultureInfo.InvariantCulture);
			// Building this table throws if two members share an external name, including fields
			// that default to the same Name.
			return myFieldsByRtdName[upName] as RecordField;
		}

		/// <summary>
		/// Return the RecordField in this set which has the supplied alt name.  Returns null if none found
		/// </summary>
		public RecordField FindByAltName(string altName) {
			Param.NotEmpty(altName);
			createFieldsByAltNameIfNeeded();
			string upName=altName.ToUpper(CultureInfo.InvariantCulture);
			return myFieldsByAltName[upName] as RecordField;
		}

		/// <summary>
		/// Return the RecordField in this set which has the supplied caption.  Returns null if none found
		/// </summary>
		public RecordField FindByCaption(string caption) {
			Param.NotEmpty(caption);
			createFieldsByCaptionIfNeeded();
			string upCaption=caption.ToUpper(CultureInfo.InvariantCulture);
			return myFieldsByCaption[upCaption] as RecordField;
		}

		/// <summary>
		/// Return the RecordField in this set which has the supplied description.  Returns null if none found
		/// </summary>
		public RecordField FindByDescription(string description) {
			Param.NotEmpty(description);
			createFieldsByDescriptionIfNeeded();
			string upDescription=description.ToUpper(CultureInfo.InvariantCulture);
			return myFieldsByDescription[upDescription] as RecordField;
		}
		#endregion



        #region Setting ExternalFieldNames


		/// <summary>
		/// Clear all the external field names (meaning they will default to the RecordField name when named)
		/// </summary>
		public void ClearExternalFieldNames() {
			dropFieldsByRtdName();
			dropFieldsByAltName();
			dropFieldsByCaption();
			dropFieldsByDescription();
			foreach (RecordField fld in myFieldsByID.Values) {
				// Setting these to null makes each one fall back to its default.
				fld.RtdName=null;
				fld.Caption=null;
				// The alt-name table was dropped above, so it is rebuilt from these values
				// when next used.
				fld.AbbreviatedCaption=null;

				fld.Description=null;
			}
		}


		/// <summary>
		/// Apply a predefined set of external fieldname definitions.  This affects only
		/// our fields that already have names defined via ApplyNames().
		/// </summary>
		public void ApplyPredefinedExternalFieldNames() {
            Stream fieldInfoStrm = AvalancheXMLs.FieldInfo;
            XmlDocument doc = new XmlDocument();
            doc.Load(fieldInfoStrm);
            // The stream is closed only after a successful load.
            fieldInfoStrm.Close();                    
			ApplyExternalFieldNames(doc);
		}


		/// <summary>
		/// Apply a set of external fieldname definitions to fields already having RecordFieldNames
		/// </summary>
		public void ApplyExternalFieldNames(XmlDocument doc) {
			// External names are about to change, so tables keyed on them must be rebuilt,
			// including the caption and description tables.
			dropFieldsByRtdName();               // flush
			dropFieldsByAltName();
			dropFieldsByCaption();
			dropFieldsByDescription();
			foreach (XmlNode child in doc.ChildNodes) {
                // Element names are matched ignoring case, with the current culture.
                if (child.Name.ToUpper() == "FIELDINFOS") {
					foreach (XmlNode fldInfo in child) {
                        if (fldInfo.Name.ToUpper() == "FIELDINFO") {
							// Reset for each entry so values never carry over from the previous
							// one.
							string name=null;
							string rtdName=null;
							string caption=null;
							string abbreviatedCaption=null;
							string description=null;
							foreach (XmlNode fldInfoChild in fldInfo) {
								if (fldInfoChild.Name.ToUpper()=="WSNAME") {
									name=fldInfoChild.InnerText;
								}
								else if (fldInfoChild.Name.ToUpper()=="RTDNAME") {
									rtdName=fldInfoChild.InnerText;
								}
								else if (fldInfoChild.Name.ToUpper()=="DESCRIPTION") {
									description=fldInfoChild.InnerText;
								}
								else if (fldInfoChild.Name.ToUpper()=="CAPTION") {
									caption=fldInfoChild.InnerText;
								}
								else if (fldInfoChild.Name.ToUpper()=="ABBREVIATEDCAPTION") {
									abbreviatedCaption=fldInfoChild.InnerText;
								}
							}
							// Entries with no name or an unknown name are skipped; missing child
							// elements leave the matching property null, which resets it to its
							// fallback.
							if (name!=null && name.Length>0) {
								RecordField fld=this.FindByName(name);
								if (fld!=null) {
									fld.RtdName=rtdName;
									fld.Caption=caption;
									fld.AbbreviatedCaption=abbreviatedCaption;
									fld.Description=description;
								}
							}
						}
					}
				}
            }
		}

        #endregion

        #region Managing the caches
        /// <summary>
		/// Create our field array if necessary
		/// </summary>
        private void createArrayIfNeeded() {
			if (myFieldArray==null) {
				createArray();
			}
		}
		/// <summary>
		/// Create our field array 
		/// </summary>
        private void createArray() {
			myFieldArray=new RecordField[myFieldsByID.Count];
			// Copies in hashtable enumeration order, so no order is promised.
			myFieldsByID.Values.CopyTo(myFieldArray,0);
		}
		/// <summary>
		/// Drop our field array (presumably because we are modified)
		/// </summary>
        private void dropArray() {
			myFieldArray=null;
		}

		/// <summary>
		/// Create our "field name" info table if necessary
		/// </summary>
        private void createFieldsByNameIfNeeded() {
			if (myFieldsByName==null) {
				createFieldsByName();
			}
		}
		/// <summary>
		/// Create our "field name" info table
		/// </summary>
        private void createFieldsByName() {
			myFieldsByName=new Hashtable();
			foreach (RecordField fld in myFieldsByID.Values) {
				// Names are expected to be unique within a set; a clash is an error here rather
				// than a silent overwrite.
				if (myFieldsByName.Contains(fld.UpperName)) {
					throw new Exception("Field with name "+fld.Name+" already defined in set");
				}
				myFieldsByName.Add(fld.UpperName,fld);
			}
		}

		/// <summary>
		/// Drop our "field name" info table
		/// </summary>
        private void dropFieldsByName() {
			myFieldsByName=null;
		}


		/// <summary>
		/// Create our "external field name" info table if necessary
		/// </summary>
        private void createFieldsByRtdNameIfNeeded() {
			if (myFieldsByRtdName==null) {
				createFieldsByRtdName();
			}
		}
		/// <summary>
		/// Create our "external field name" info table
		/// </summary>
        private void createFieldsByRtdName() {
			myFieldsByRtdName=new Hashtable();
			foreach (RecordField fld in myFieldsByID.Values) {
				if (myFieldsByRtdName.Contains(fld.UpperRtdName)) {
					throw new Exception("Field with RTD name "+fld.RtdName+" already defined in set");
				}
				myFieldsByRtdName.Add(fld.UpperRtdName,fld);
			}
		}

		/// <summary>
		/// Drop our "external field name" info table
		/// </summary>
        private void dropFieldsByRtdName() {
			myFieldsByRtdName=null;
		}


		/// <summary>
		/// Create our "alt name" info table if necessary
		/// </summary>
        private void createFieldsByAltNameIfNeeded() {
			if (myFieldsByAltName==null) {
				createFieldsByAltName();
			}
		}

		/// <summary>
		/// Add an alias alt name to our info table.  Quietly ignore duplicates
		/// </summary>
		private void addAltNameEntry(string altName,RecordField fld) {
			// Null names are skipped; Caption and AbbreviatedCaption only return null when their
			// fallbacks are null too.
			if (altName==null) {
				return;
			}
			string upAltName=altName.ToUpper(CultureInfo.InvariantCulture);
			// The first field to claim an alt name keeps it, so the result depends on enumeration
			// order.
			if (myFieldsByAltName.Contains(upAltName)) {
				return;
			}
			myFieldsByAltName[upAltName]=fld;
		}

		/// <summary>
		/// Create our "alt name" info table
		/// </summary>
		private void createFieldsByAltName() {
			myFieldsByAltName=new Hashtable();
			foreach (RecordField fld in myFieldsByID.Values) {
				// Abbreviated name, caption and abbreviated caption all map to the same field.
				addAltNameEntry(fld.AbbreviatedName,fld);
				addAltNameEntry(fld.Caption,fld);
				addAltNameEntry(fld.AbbreviatedCaption,fld);
            }
		}

		/// <summary>
		/// Create our "Caption" info table if necessary
		/// </summary>
        private void createFieldsByCaptionIfNeeded() {
			if (myFieldsByCaption==null) {
				createFieldsByCaption();
			}
		}
		/// <summary>
		/// Create our "caption" info table
		/// </summary>
        private void createFieldsByCaption() {
			myFieldsByCaption=new Hashtable();
			foreach (RecordField fld in myFieldsByID.Values) {
				// Unlike names, duplicate captions are allowed and the last field enumerated wins;
				// a null Caption would throw here.
				if (!myFieldsByCaption.ContainsKey(fld.Caption.ToUpperInvariant())) {
					myFieldsByCaption.Add(fld.Caption.ToUpperInvariant(), fld);
				}
				else {
					myFieldsByCaption[fld.Caption.ToUpperInvariant()] = fld;
				}
			}
		}

		/// <summary>
		/// Create our "Description" info table if necessary
		/// </summary>
        private void createFieldsByDescriptionIfNeeded() {
			if (myFieldsByDescription==null) {
				createFieldsByDescription();
			}
		}
		/// <summary>
		/// Create our "description" info table
		/// </summary>
        private void createFieldsByDescription() {
			myFieldsByDescription=new Hashtable();
			foreach (RecordField fld in myFieldsByID.Values) {
				// As with captions, the last duplicate wins; Description falls back through
				// Caption to Name.
				if (!myFieldsByDescription.ContainsKey(fld.Description.ToUpperInvariant())) {
					myFieldsByDescription.Add(fld.Description.ToUpperInvariant(), fld);
				}
				else {
					myFieldsByDescription[fld.Description.ToUpperInvariant()] = fld;
				}
			}
		}



		/// <summary>
		/// Drop our "alt name" info table
		/// </summary>
        private void dropFieldsByAltName() {
			myFieldsByAltName=null;
		}



		/// <summary>
		/// Drop our "caption" info table
		/// </summary>
        private void dropFieldsByCaption() {
			myFieldsByCaption=null;
		}

		/// <summary>
		/// Drop our "description" info table
		/// </summary>
        private void dropFieldsByDescription() {
			myFieldsByDescription=null;
		}

		/// <summary>
		/// Drop our cached Collections of RecordFields
		/// </summary>
		private void dropCachedCollections() {
			// Every derived view is dropped together so no lookup reflects an older membership.
			dropArray();
			dropFieldsByName();
			dropFieldsByRtdName();
			dropFieldsByAltName();
			dropFieldsByCaption();
			dropFieldsByDescription();
		}
        #endregion
        #region Section Regarding MasterSet
        private static RecordFieldSet ourMasterSet;
        public static RecordFieldSet MasterSet {
            get {
                // Lazy creation without a lock; two threads reading first at once may each create
                // a set.
                if (ourMasterSet == null) {
                    ourMasterSet = new RecordFieldSet();
                }
                return ourMasterSet;
            }
        }


		/// <summary>
		/// Fires anytime our MasterSet is modified
		/// </summary>
		public event EventHandler MasterSetChanged;

		/// <summary>
		/// Inform them of a change to our MasterSet
		/// </summary>
        protected void FireMasterSetChanged() {
			// The handler is read twice, so it can be removed between the check and the call.
			if (MasterSetChanged!=null) {
				MasterSetChanged(this,EventArgs.Empty);
			}
		}
        #endregion

    }
}
