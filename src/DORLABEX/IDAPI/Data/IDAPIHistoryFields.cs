/*
 * Builds the field catalogue for price-history requests once, in the static constructor, from two
 * embedded text resources plus a fixed set of bond-curve fields. The known tag list is loaded
 * first and filters the CSV mapping rows. The rows become named fields, a tag index and a list of
 * tags that several fields share. Error fields are then added to the name and tag indexes, and a
 * separate bond-curve catalogue is built. After construction every lookup method reads these
 * static tables and returns null or an empty list on a miss instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORLABEX.IDAPI.Interfaces;
using System.Reflection;
using RenviRio;

namespace DORLABEX.IDAPI.Data
{
    public class IDAPIHistoryFields
    {
        /// <summary>
        /// Starts as an empty array so AllFields is non-null even before loading; it is replaced at
        /// the end of loadPMFromCSV with the CSV-defined fields only, so ErrorCode, ErrorMessage,
        /// BarTime and Tenors are not in it.
        /// </summary>
        private static IIDAPIField[] ourAllFields = new IIDAPIField[0];
        public static IIDAPIField[] AllFields
        {
            get { return ourAllFields; }
        }

        private static Logger logger = LoggerFactory.GetLogger(typeof(IDAPIHistoryFields));


        // Static "magic" fields.
        public static IDAPIField ErrorCode;
        public static IDAPIField ErrorMessage;
        public static IDAPIField BarTime;
        public static IDAPIField Tenors;

        public static Dictionary<string, IIDAPIField> NAVFieldsByTag;
        public static Dictionary<string, IIDAPIField> CouponFieldsByTag;
        public static Dictionary<string, IIDAPIField> StepCorpFieldsByTag;
        public static Dictionary<string, IIDAPIField> StepMuniFieldsByTag;
        public static Dictionary<string, IIDAPIField> PrincipalFactorFieldsByTag;
        public static Dictionary<string, IIDAPIField> InflationFactorFieldsByTag;
        public static Dictionary<string, IIDAPIField> CMOFieldsByTag;
        public static Dictionary<string, IIDAPIField> MBSFieldsByTag;
        public static Dictionary<string, List<IIDAPIField>> DuplicateHistoricFieldsByTag;
        public static Dictionary<string, IIDAPIField> BondCurvesFieldsByTag;
        public static Dictionary<string, IIDAPIField> BondCurvesFieldsByName;
        public static HashSet<IIDAPIField> BondCurvesHeaderFields;

        private static HashSet<string> ourAllPMTags;
        /// <summary>
        /// Case-insensitive by name; holds every CSV field plus the three error/time fields added
        /// by addStaticFields.
        /// </summary>
        private static Dictionary<string, IDAPIField> ourAllFieldsByName;
        /// <summary>
        /// Case-insensitive tag index holding the first field registered for each tag; later fields
        /// with the same tag go to ourDuplicateFieldsByTag instead.
        /// </summary>
        private static Dictionary<string, IDAPIField> ourFieldsByTag;
        /// <summary>
        /// Only tags that map to two or more distinct fields appear here, each list starting with
        /// the field that bytag kept.
        /// </summary>
        private static Dictionary<string, List<IDAPIField>> ourDuplicateFieldsByTag;


        /// <summary>
        /// The call order is required: loadPMFromCSV filters rows against ourAllPMTags from
        /// loadPMTags, addStaticFields writes into dictionaries that loadPMFromCSV creates, and
        /// createBondCurveFields indexes Tenors, which is created above. A missing resource throws
        /// here, so the type fails to initialise and every later access throws
        /// TypeInitializationException.
        /// </summary>
        static IDAPIHistoryFields()
        {
            ErrorCode = new IDAPIField("Error Code", typeof(string), "priceMaster.errorCode", "", false);
            ErrorMessage = new IDAPIField("Error Message", typeof(string), "priceMaster.errorMessage", "", false);
            BarTime = new IDAPIField("BarTime", typeof(DateTime), "priceMaster.priceDate", "", false);
            Tenors = new IDAPIField("Tenors", typeof(string), "curveValues.tenors", "", false);

            loadPMTags();
            loadPMFromCSV();
            addStaticFields();
            createBondCurveFields();
        }

        /// <summary>
        /// Name lookup is case-insensitive because of the comparer the dictionary was built with;
        /// an unknown name yields null rather than KeyNotFoundException.
        /// </summary>
        public static IIDAPIField GetFieldByName(string name)
        {
            if (ourAllFieldsByName == null || !ourAllFieldsByName.ContainsKey(name))
            {
                return null;
            }

            return ourAllFieldsByName[name];
        }

        public static IIDAPIField GetBondCurvesFieldByName(string name)
        {
            if (BondCurvesFieldsByName == null || !BondCurvesFieldsByName.ContainsKey(name))
            {
                return null;
            }

            return BondCurvesFieldsByName[name];
        }

        /// <summary>
        /// True only for the eleven curve-header fields built in createBondCurveFields, compared by
        /// reference, so a new IDAPIField with the same name or tag is not a match.
        /// </summary>
        public static bool IsBondCurvesHeaderField(IIDAPIField fld)
        {
            return BondCurvesHeaderFields.Contains(fld);
        }

        public static IIDAPIField GetFieldByTag(string tag)
        {
            if (ourFieldsByTag == null || !ourFieldsByTag.ContainsKey(tag))
            {
                return null;
            }

            return ourFieldsByTag[tag];
        }

        /// <summary>
        /// A tag is shared when two different field names in the CSV map to it; a field that
        /// repeats its own tag does not count.
        /// </summary>
        public static bool IsSharedTag(string tag)
        {
            return ourDuplicateFieldsByTag != null && ourDuplicateFieldsByTag.ContainsKey(tag);
        }

        /// <summary>
        /// Shared tags return the stored list instance itself, not a copy; single tags are wrapped
        /// in a new one-item list, and an unknown tag gives an empty list, so callers can iterate
        /// the result without a null check.
        /// </summary>
        public static List<IDAPIField> GetFieldsByTag(string tag)
        {
            if (ourDuplicateFieldsByTag != null && ourDuplicateFieldsByTag.ContainsKey(tag))
            {
                return ourDuplicateFieldsByTag[tag];
            }

            if (ourFieldsByTag == null || !ourFieldsByTag.ContainsKey(tag))
            {
                return new List<IDAPIField>();
            }

            return new List<IDAPIField>() { ourFieldsByTag[tag] };
        }

        public static IIDAPIField GetBondCurvesFieldByTag(string tag)
        {
            if (BondCurvesFieldsByTag == null || !BondCurvesFieldsByTag.ContainsKey(tag))
            {
                return null;
            }

            return BondCurvesFieldsByTag[tag];
        }


        // This static method loads an embedded resource text file and returns its contents as a string.
        private static string loadTextFromResource(string resource)
        {
            // Resource names are the default namespace plus the file name, spaces included; if
            // none matches, the stream is null and the StreamReader constructor throws
            // ArgumentNullException.
            StreamReader sr = new StreamReader(Assembly.GetAssembly(typeof(IDAPIFields)).GetManifestResourceStream("DORLABEX.IDAPI.Data." + resource));
            string rv = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            return rv;
        }

        private static void loadPMTags()
        {
            string data = loadTextFromResource("priceMaster tags.txt");
            // Only CRLF separates lines, so a file saved with bare LF endings would load as one
            // long tag; blank lines are dropped and lines starting with # are comments.
            ourAllPMTags = new HashSet<string>(data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Where(x => !x.StartsWith("#")));
        }

        private static void loadPMFromCSV()
        {
            string data = loadTextFromResource("priceMaster history field mapping.csv");

            Dictionary<string, IDAPIField> bydatafieldname = new Dictionary<string, IDAPIField>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, IDAPIField> bytag = new Dictionary<string, IDAPIField>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, List<IDAPIField>> byduptag = new Dictionary<string, List<IDAPIField>>();

            // The first two lines are headers and are skipped without checking their content.
            // Columns used: 0 tag, 1 field name, 3 availability, 4 type suffix mapping, 5 value
            // type, 7 tree path; a plain comma split means a quoted value containing a comma
            // shifts the columns.
            foreach (var l in data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(2))
            {
                if (string.IsNullOrWhiteSpace(l) || l.StartsWith("#"))
                {
                    continue;
                }

                var fds = l.Split(new char[] { ',' });
                if (fds.Length < 8)
                {
                    continue;
                }

                var datafieldname = fds[1].Trim();
                var typesuffixmapping = fds[4].Trim();
                // A bare tag is qualified with the priceMaster. prefix so it can match the entries
                // in ourAllPMTags.
                var pmTag = fds[0].Trim();
                if (!pmTag.StartsWith("priceMaster."))
                {
                    pmTag = "priceMaster." + pmTag;
                }
                var fieldtype = fds[5].Trim();
                // Any availability value starting with no, in any case, such as No or no -
                // pending, drops the row.
                var available = !fds[3].Trim().ToLower().StartsWith("no");
                var fdTreePath = fds[7].Trim();

                if (!available)
                {
                    continue;
                }

                if (datafieldname == "")
                {
                    continue;
                }

                if (pmTag == "")
                {
                    continue;
                }

                if (pmTag == "tbd")
                {
                    continue;
                }

                if (pmTag.Contains("N/A"))
                {
                    continue;
                }

                // Rows whose tag is not in the loaded tag list are skipped, so the tags text file
                // governs which CSV rows become fields.
                if (!ourAllPMTags.Contains(pmTag))
                {
                    continue;
                }

                // Unrecognised type text falls back to double. Only the bool test ignores case;
                // for example Integer or Date stay double, while integer(8) becomes int because it
                // contains integer.
                Type datafieldtype = typeof(double);
                if (fieldtype == "date")
                {
                    datafieldtype = typeof(DateTime);
                }
                else if (fieldtype == "datetime")
                {
                    datafieldtype = typeof(DateTime?);
                }
                else if (fieldtype == "string")
                {
                    datafieldtype = typeof(string);
                }
                else if (fieldtype == "integer" || fieldtype.Contains("integer"))
                {
                    datafieldtype = typeof(int);
                }
                else if (fieldtype.ToLowerInvariant().Contains("bool"))
                {
                    datafieldtype = typeof(bool);
                }

                // Suffix example: 0|A|B_C|D gives A and D, since 0 and anything with an underscore
                // are dropped; a single entry such as A, or a list that is all dropped, gives one
                // empty suffix.
                var suffixes = new List<string>();
                if (string.IsNullOrWhiteSpace(typesuffixmapping))
                {
                    suffixes.Add("");
                }
                else
                {
                    var ss = typesuffixmapping.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (ss.Length <= 1)
                    {
                        suffixes.Add("");
                    }
                    else
                    {
                        foreach (var s in ss)
                        {
                            if (s == "0")
                                continue;
                            if (s.Contains("_"))
                                continue;

                            suffixes.Add(s);
                        }
                        if (suffixes.Count == 0)
                        {
                            suffixes.Add("");
                        }
                    }
                }

                // A name seen on an earlier row reuses that field and marks it type dependent; its
                // type and tree path stay as the first row set them, and this row only adds tags.
                IDAPIField fld = bydatafieldname.ContainsKey(datafieldname) ? bydatafieldname[datafieldname] : null;
                if (fld != null)
                {
                    fld.SetIsTypeDependant(true);
                }
                else
                {
                    fld = new IDAPIField(datafieldname, datafieldtype, null, "", true);
                    if (! string.IsNullOrEmpty(fdTreePath))
                    {
                        // Only tree paths mentioning Regional, Listed or Listing are kept; other
                        // paths leave TreePath unset.
                        if (fdTreePath.Contains("Regional") || fdTreePath.Contains("Listed") || fdTreePath.Contains("Listing"))
                        {
                            fld.TreePath = fdTreePath;
                        }
                    }
                    bydatafieldname[datafieldname] = fld;
                }

                foreach (var s in suffixes)
                {
                    // Every suffix of this row is tagged with the same pmTag, so the row adds one
                    // tag entry per suffix.
                    fld.AddTag(s, pmTag);
                }


                // Example: field A then field B both use tag T; bytag keeps A and byduptag[T]
                // becomes [A, B]; a third field C on T is appended, while A repeating T changes
                // nothing.
                if (bytag.ContainsKey(pmTag) && bytag[pmTag] != fld)
                {
                    if (!byduptag.ContainsKey(pmTag))
                    {
                        byduptag.Add(pmTag, new List<IDAPIField> { bytag[pmTag], fld });
                    }
                    else
                    {
                        byduptag[pmTag].Add(fld);
                    }
                }
                else
                {
                    bytag[pmTag] = fld;
                }
            }

            // The temporary maps are published only after the whole file is parsed.
            ourAllFieldsByName = bydatafieldname;
            ourFieldsByTag = bytag;
            ourDuplicateFieldsByTag = byduptag;
            ourAllFields = bydatafieldname.Values.ToArray();
        }

        private static void addStaticFields()
        {
            // These go into the name index only after ourAllFields was built, so they are found by
            // GetFieldByName but are not listed in AllFields.
            ourAllFieldsByName["Error Code"] = ErrorCode;
            ourAllFieldsByName["Error Message"] = ErrorMessage;
            ourAllFieldsByName["BarTime"] = BarTime;

            // Both bare and qualified error tags are mapped, so lookups with or without the
            // priceMaster. prefix resolve to the same static fields.
            ourFieldsByTag["errorCode"] = ErrorCode;
            ourFieldsByTag["errorMessage"] = ErrorMessage;
            ourFieldsByTag["priceMaster.errorCode"] = ErrorCode;
            ourFieldsByTag["priceMaster.errorMessage"] = ErrorMessage;
        }



        /// <summary>
        /// Each read builds a new array from the name map, so changes to the array do not affect
        /// the catalogue.
        /// </summary>
        public static IIDAPIField[] BondCurvesFields
        {
            get
            {
                return BondCurvesFieldsByName.Values.ToArray();
            }
        }

        public static string[] BondCurvesFieldNames
        {
            get
            {
                return BondCurvesFieldsByName.Keys.ToArray();
            }
        }

        private static void createBondCurveFields()
        {
            var tenor = new IDAPIField("Tenor", typeof(string), "curveValues.curvePoints.tenor", "", true);
            var curveTime = new IDAPIField("Curve Time", typeof(DateTime), "curveValues.curvePoints.curveTime", "", false);
            var parYieldBid = new IDAPIField("Par Yield-Bid (PY-B)", typeof(double), "curveValues.curvePoints.parYield", "", true);
            var zeroRateBid = new IDAPIField("Zero Rate-Bid (ZR-B)", typeof(double), "curveValues.curvePoints.zeroRate", "", true);
            var dfBid = new IDAPIField("Discount Factor-Bid (DF-B)", typeof(double), "curveValues.curvePoints.discountFactor", "", true);
            var zspreadBid = new IDAPIField("Z-Spread-Bid (ZS-B)", typeof(double), "curveValues.curvePoints.zspread", "", true);
            var aswBid = new IDAPIField("Asset Swap Spread-Bid (ASW-B)", typeof(double), "curveValues.curvePoints.assetSwapSpread", "", true);
            var constitYieldMid = new IDAPIField("Constituent Yield-Mid (CY-M)", typeof(double), "curveValues.curvePoints.constituentYield", "", true);
            var tenorDate = new IDAPIField("Tenor Date", typeof(DateTime), "curveValues.curvePoints.tenorDate", "", true);
            // The _dummy suffix gives Year its own tag key so it does not overwrite Tenor Date,
            // which uses the base tag, in byTag.
            var year = new IDAPIField("Year", typeof(int), "curveValues.curvePoints.tenorDate" + "_dummy", "", true);
            // Curve Description has no tag and is never added to byTag, so it cannot be looked up;
            // its Name is used only as the TreePath of the header fields below.
            var curveDescription = new IDAPIField("Curve Description", typeof(string), "", "", true);
            var curveId = new IDAPIField("Curve ID", typeof(string), "curvesHeader.curveID", "", true);
            curveId.TreePath = curveDescription.Name;
            var externalName = new IDAPIField("External Name", typeof(string), "curvesHeader.externalName", "", true);
            externalName.TreePath = curveDescription.Name;
            var primaryName = new IDAPIField("Primary Name", typeof(string), "curvesHeader.primaryName", "", true);
            primaryName.TreePath = curveDescription.Name;
            var category = new IDAPIField("Category", typeof(string), "curvesHeader.curveGroup", "", true);
            category.TreePath = curveDescription.Name;
            var country = new IDAPIField("Region/Country", typeof(string), "curvesHeader.country", "", true);
            country.TreePath = curveDescription.Name;
            var currency = new IDAPIField("Currency", typeof(string), "curvesHeader.currency", "", true);
            currency.TreePath = curveDescription.Name;
            var tier = new IDAPIField("Tier", typeof(string), "curvesHeader.tier", "", true);
            tier.TreePath = curveDescription.Name;
            var rating = new IDAPIField("Rating", typeof(string), "curvesHeader.rating", "", true);
            rating.TreePath = curveDescription.Name;
            var covered = new IDAPIField("Covered", typeof(string), "curvesHeader.covered", "", true);
            covered.TreePath = curveDescription.Name;
            var primaryOrgId = new IDAPIField("ICE Org ID", typeof(string), "curvesHeader.primaryIssuerId", "", true);
            primaryOrgId.TreePath = curveDescription.Name;
            var horizonDate = new IDAPIField("Start Date", typeof(DateTime), "curvesHeader.date", "", true);
            horizonDate.TreePath = curveDescription.Name;
           

            // Each field is keyed by the first entry of its AllTags; a field whose tags match one
            // already added replaces it.
            Dictionary<string, IIDAPIField> byTag = new Dictionary<string, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            byTag[Tenors.AllTags[0]] = Tenors;
            byTag[tenor.AllTags[0]] = tenor;
            byTag[curveTime.AllTags[0]] = curveTime;
            byTag[parYieldBid.AllTags[0]] = parYieldBid;
            byTag[zeroRateBid.AllTags[0]] = zeroRateBid;
            byTag[dfBid.AllTags[0]] = dfBid;
            byTag[zspreadBid.AllTags[0]] = zspreadBid;
            byTag[aswBid.AllTags[0]] = aswBid;
            byTag[constitYieldMid.AllTags[0]] = constitYieldMid;
            byTag[tenorDate.AllTags[0]] = tenorDate;
            byTag[year.AllTags[0]] = year;
            byTag[curveId.AllTags[0]] = curveId;
            byTag[externalName.AllTags[0]] = externalName;
            byTag[primaryName.AllTags[0]] = primaryName;
            byTag[category.AllTags[0]] = category;
            byTag[country.AllTags[0]] = country;
            byTag[currency.AllTags[0]] = currency;

            byTag[tier.AllTags[0]] = tier;
            byTag[rating.AllTags[0]] = rating;
            byTag[covered.AllTags[0]] = covered;
            byTag[primaryOrgId.AllTags[0]] = primaryOrgId;
            byTag[horizonDate.AllTags[0]] = horizonDate;

            // These eleven header fields are the ones IsBondCurvesHeaderField reports; the
            // curve-point fields and Tenors are excluded.
            BondCurvesHeaderFields = new HashSet<IIDAPIField>();
            BondCurvesHeaderFields.UnionWith(new IIDAPIField[] { curveId, externalName, primaryName, category, 
                country, currency, tier, rating, covered, primaryOrgId, horizonDate });

            BondCurvesFieldsByTag = byTag;

            Dictionary<string, IIDAPIField> byname = new Dictionary<string, IIDAPIField>(StringComparer.OrdinalIgnoreCase);
            // The name index is derived from the tag index, so it holds exactly the fields in
            // byTag, including the shared Tenors field, and a later field with the same name would
            // replace an earlier one.
            foreach (var x in byTag.Values)
            {
                byname[x.Name] = x;
            }
            BondCurvesFieldsByName = byname;
        }
    }
}
