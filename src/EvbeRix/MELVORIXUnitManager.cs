/*
 * Holds a table of measurement units and a table of cross-type conversions, converts amounts
 * between units, and maps numeric field ids to units read from configuration. The tables load from
 * cached XML files at construction, and RefreshUnits replaces them by POSTing to the web server.
 * Each completion handler decodes the reply, parses it, rewrites the cache and sets its table's
 * ready flag. Once both flags are set, SetCompleted publishes the unit codes to
 * UnitsfMeasureCollection and reports OK. ConvertUnit and GetScaleRate use a direct ratio for
 * units of one type, and otherwise the first matching cross conversion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.Utility;
using CommonUtility;
using static CU.Core.Branding;

namespace EvbeRix
{
    /// <summary>
    /// Reports progress through the inherited status, which starts as Downloading with "Not
    /// Initialized" and becomes OK once both tables are ready.
    /// </summary>
    public class MELVORIXUnitManager : SimpleStatusSource, IUnitManager, IDisposable
    {
        /// <summary>
        /// The tables count as ready only when both flags are set, by a cached file at construction
        /// or by a successful download; every SetCompleted call is gated on this.
        /// </summary>
        bool IsInitialized { get { return crossInitialized && unitInitialized; } }

        /// <summary>
        /// Cross-type conversions in parse order. Lookups take the first match, so this order
        /// decides which entry wins for a type pair and root.
        /// </summary>
        private List<CrossUnitItem> myCrossUnits = new List<CrossUnitItem>();
        /// <summary>
        /// Units whose codes have had "/" replaced by "⁄"; entries coded TMT are never added.
        /// AllConversionUnits hands out this instance, so callers share it.
        /// </summary>
        private List<UnitItem> myUnits = new List<UnitItem>();

        /// <summary>
        /// Supplies the server address, credentials, cobrand id, and the decryption switch and key
        /// for both downloads.
        /// </summary>
        private ELJKit myKit;

        /// <summary>
        /// Set by an existing cache file, by ParseCrossUnitsXml when the document has a content
        /// element, or by the download handler; cleared by RefreshUnits.
        /// </summary>
        private bool crossInitialized;
        /// <summary>
        /// Set when the units file exists, even if parsing it threw, or after a successful
        /// download; cleared by RefreshUnits.
        /// </summary>
        private bool unitInitialized;
        private static string ourUnitsFilePath;
        private static string ourCrossUnitsFilePath;
        /// <summary>
        /// Both cache paths sit in Folder.Data and are fixed once for the type; the constructor
        /// reads them and the download handlers overwrite them.
        /// </summary>
        static MELVORIXUnitManager()
        {
            ourUnitsFilePath = Path.Combine(Folder.Data, "Units.xml");
            ourCrossUnitsFilePath = Path.Combine(Folder.Data, "CrossUnits.xml");
        }

        /// <summary>
        /// Loads whichever cache files exist, units first. A file that exists marks its table ready
        /// even when loading throws, because the flag is set after the catch. A missing file leaves
        /// its flag false and the status at Downloading until a refresh brings the data.
        /// </summary>
        public MELVORIXUnitManager(ELJKit kit) :
            base(DalleZo.Avalanche.StatusCode.Downloading,
                 new SimpleStatusDescription("Not Initialized"))
        {
            crossInitialized = unitInitialized = false;
            myKit = kit;
            if (File.Exists(ourUnitsFilePath))
            {
                try
                {
                    var xml = XDocument.Load(ourUnitsFilePath);
                    // ParseUnitsXml appends, and the list is still empty at this point.
                    ParseUnitsXml(xml);
                    // update the static class now with the latest units.
                    UnitsfMeasureCollection.Instance.myAllUnits = myUnits.Select(x => x.code).ToList();
                }
                catch (Exception e)
                {
                    ELJKit.logger.info(string.Format("Exception in parsing Units file {0}", e.Message));
                }
                unitInitialized = true;
            }

            if (File.Exists(ourCrossUnitsFilePath))
            {
                try
                {
                    var xml = XDocument.Load(ourCrossUnitsFilePath);
                    // ParseCrossUnitsXml sets crossInitialized itself and, because units were
                    // loaded first, may already call SetCompleted here.
                    ParseCrossUnitsXml(xml);
                }
                catch (Exception e)
                {
                    ELJKit.logger.info(string.Format("Exception in parsing CrossUnits file {0}", e.Message));
                }
                crossInitialized = true;
            }
            // Both flags are set here only when both files exist; otherwise the status stays
            // Downloading.
            if (IsInitialized)
            {
                SetStatus(DalleZo.Avalanche.StatusCode.Ok, new SimpleStatusDescription("OK"));
            }
        }

        /// <summary>
        /// Builds three maps keyed by numeric field id from configuration properties. The
        /// collections are replaced on every call and created before the check below. So when any
        /// of the three properties is missing or empty, all maps stay empty: the lookups then
        /// return null and LRTHasOffset returns true.
        /// </summary>
        public void InitializeLRTUnits(JavaProperties props)
        {
            string hideOffSetTypes = props.GetProperty("lrt.unittypes", null);
            string hideOffsetAliases = props.GetProperty("lrt.units", null);
            string lrtNoOffsets = props.GetProperty("lrt.fields.nooffset", null);

            myLRTFieldUnitsWithoutOffset = new HashSet<int>();
            myLRTFieldUnitTypes = new Dictionary<int, string>();
            myLRTFieldUnits = new Dictionary<int, string>();

            if (string.IsNullOrEmpty(hideOffSetTypes)
               || string.IsNullOrEmpty(hideOffsetAliases)
               || string.IsNullOrEmpty(lrtNoOffsets)) return;

            int lrt;
            // lrt.fields.nooffset is a comma list of ids, and entries that are not integers are
            // skipped, so "3,x,7" yields {3, 7}.
            foreach (string s in lrtNoOffsets.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(s, out lrt))
                    myLRTFieldUnitsWithoutOffset.Add(lrt);
            }

            // Maps a type alias to its replacement, read from lrt.unittypes. Entries split on ';',
            // only the part before the first comma is used, and that part must be alias:type.
            // Example: "A:B,C;D:E" gives A→B and D→E; an entry without ':' adds nothing, and a
            // repeated alias keeps its last value.
            Dictionary<string, string> expTypes = new Dictionary<string, string>();
            foreach (var typestr in hideOffSetTypes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var strs = typestr.Split(new char[] { ',' });
                if (strs.Length >= 1)
                {
                    strs = strs[0].Split(new char[] { ':' });
                    if (strs.Length >= 2)
                        expTypes[strs[0]] = strs[1];
                }

            }
            // lrt.units entries are id,type,unit. Entries with fewer than three comma fields or a
            // non-integer id are skipped, and fields past the third are ignored. The type is
            // swapped for its alias target when one exists. Example: with A→B, "12,A,kg" sets unit
            // kg and type B for id 12; a later entry for 12 overwrites both.
            foreach (var unit in hideOffsetAliases.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var strs = unit.Split(new char[] { ',' });
                if (strs.Length >= 3)
                {
                    if (!int.TryParse(strs[0], out lrt))
                        continue;
                    string type = strs[1];
                    if (expTypes.ContainsKey(type))
                        type = expTypes[type];
                    myLRTFieldUnits[lrt] = strs[2];
                    myLRTFieldUnitTypes[lrt] = type;
                }
            }
        }

        /// <summary>
        /// Maps field id to unit code, and the next field maps field id to unit type. Both stay
        /// null until InitializeLRTUnits runs, so the lookups below need that call first.
        /// </summary>
        Dictionary<int, string> myLRTFieldUnits;
        Dictionary<int, string> myLRTFieldUnitTypes;
        /// <summary>
        /// Ids listed here are the only ones for which LRTHasOffset reports false.
        /// </summary>
        HashSet<int> myLRTFieldUnitsWithoutOffset;
        public string GetUnitForLRT(int lrt)
        {
            if (myLRTFieldUnits.ContainsKey(lrt))
                return myLRTFieldUnits[lrt];
            return null;
        }
        public string GetUnitTypeForLRT(int lrt)
        {
            if (myLRTFieldUnitTypes.ContainsKey(lrt))
                return myLRTFieldUnitTypes[lrt];
            return null;
        }
        /// <summary>
        /// Any id outside the no-offset set counts as having an offset, including ids that were
        /// never configured.
        /// </summary>
        public bool LRTHasOffset(int lrt)
        {
            if (myLRTFieldUnitsWithoutOffset.Contains(lrt))
                return false;
            return true;
        }
        /// <summary>
        /// Detaches each handler before disposing its client, so the disposed client no longer
        /// calls into this object. Nulling the fields makes a repeated call skip the work.
        /// </summary>
        public void Dispose()
        {
            if (myUCWebClient != null)
            {
                myUCWebClient.UploadStringCompleted -= new UploadStringCompletedEventHandler(OnDownloadUnitConversionCompleted);
                myUCWebClient.Dispose();
                myUCWebClient = null;
            }
            if (myCCWebClient != null)
            {
                myCCWebClient.UploadStringCompleted -= new UploadStringCompletedEventHandler(OnDownloadCrossConversionCompleted);
                myCCWebClient.Dispose();
                myCCWebClient = null;
            }
        }

        /// <summary>
        /// Resets the retry counters and both flags, sets the status back to Downloading and starts
        /// both requests at once. The completions can arrive in either order, and whichever
        /// finishes second finds both flags set and calls SetCompleted. The old tables stay
        /// readable in the meantime.
        /// </summary>
        public void RefreshUnits()
        {
            myUCRetries = 0;
            myCCRetries = 0;
            SetStatus(DalleZo.Avalanche.StatusCode.Downloading, new SimpleStatusDescription("Not Initialized"));
            crossInitialized = unitInitialized = false;
            GetUnitConversionSnapshot();
            GetCrossConversionSnapshot();
        }
        #region UnitConversions
        private int myUCRetries;
        private WebClient myUCWebClient;
        /// <summary>
        /// Posts a form-encoded content request for the unit_conversions dataset, and the reply
        /// arrives in OnDownloadUnitConversionCompleted. Retries call this same method, so any
        /// previous client is detached and disposed and a fresh one is created each time.
        /// </summary>
        private void GetUnitConversionSnapshot()
        {
            // Relative resolution keeps the web server address only up to its last '/'. The base
            // must therefore end in '/' for fsml to land after its full path.
            Uri uri = new Uri(new Uri(myKit.WebServer), "fsml");
            // The key goes through Uri.EscapeDataString so that characters such as '+' or '&' in
            // it survive form decoding.
            string requestParams = string.Format("requestType=content&username={0}&key={1}&cbid={2}&dataset=unit_conversions", myKit.AuthUsername,
                Uri.EscapeDataString(myKit.AuthKey), myKit.CobrandId);
            if (myUCWebClient != null)
            {
                myUCWebClient.UploadStringCompleted -= new UploadStringCompletedEventHandler(OnDownloadUnitConversionCompleted);
                myUCWebClient.Dispose();
            }
            ELJKit.logger.info("Requesting Units info");
            myUCWebClient = new WebClient();
            myUCWebClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            myUCWebClient.UploadStringCompleted += new UploadStringCompletedEventHandler(OnDownloadUnitConversionCompleted);
            // This setter replaces the calling thread's synchronization context with null.
            // WebClient then raises the completion on a thread-pool thread instead of posting it
            // back to the caller's context.
            AsyncOperationManager.SynchronizationContext = null;
            myUCWebClient.UploadStringAsync(uri, "POST", requestParams);
        }

        /// <summary>
        /// Appends one UnitItem per unit_conversions element under the root content element; it
        /// does not clear myUnits, so callers clear it first. Elements without a status attribute
        /// are skipped whatever their content, and a missing child leaves that field at the item's
        /// default.
        /// </summary>
        private void ParseUnitsXml(XDocument doc)
        {
            var content = doc.Element("content");
            if (content != null)
            {
                foreach (
                    var el in content.Elements("unit_conversions"))
                {
                    UnitItem item = new UnitItem();
                    if (el.Attribute("status") != null)
                    {
                        if (el.Element("code") != null)
                        {
                            // Each '/' becomes '⁄', so "m/s" is stored as "m⁄s" and lookups by
                            // code must use that form.
                            item.code = el.Element("code").Value.Replace("/", "⁄");
                        }
                        if (el.Element("description") != null)
                        {
                            item.description = el.Element("description").Value;
                        }
                        if (el.Element("unit_type") != null)
                        {
                            item.unit_type = el.Element("unit_type").Value;
                        }
                        if (el.Element("convert_i") != null)
                        {
                            Int32 conv;
                            // convert_i, convert_x and is_used parse with the invariant culture,
                            // while offset_i, offset_x and is_ok below use the current culture's
                            // integer rules.
                            if (Int32.TryParse(el.Element("convert_i").Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out conv))
                                item.convert_i = conv;
                            else // use of invalid numbers to parse indicatex bad/corrupted data file
                                item.convert_i = Int32.MinValue;
                        }
                        if (el.Element("convert_x") != null)
                        {
                            Int32 conv;
                            if (Int32.TryParse(el.Element("convert_x").Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out conv))
                                item.convert_x = conv;
                            else // use of invalid numbers to parse indicatex bad/corrupted data file
                                item.convert_x = Int32.MinValue;
                        }
                        if (el.Element("offset_i") != null)
                        {
                            Int32 conv;
                            if (Int32.TryParse(el.Element("offset_i").Value, out conv))
                                item.offset_i = conv;
                            else // use of invalid numbers to parse indicatex bad/corrupted data file
                                item.offset_i = Int32.MinValue;
                        }
                        if (el.Element("offset_x") != null)
                        {
                            Int32 conv;
                            if (Int32.TryParse(el.Element("offset_x").Value, out conv))
                                item.offset_x = conv;
                            else // use of invalid numbers to parse indicatex bad/corrupted data file
                                item.offset_x = Int32.MinValue;
                        }
                        if (el.Element("is_ok") != null)
                        {
                            Int32 conv;
                            if (Int32.TryParse(el.Element("is_ok").Value, out conv))
                                item.is_ok = conv;
                            else // use of invalid numbers to parse indicatex bad/corrupted data file
                                item.is_ok = Int32.MinValue;
                        }
                        if (el.Element("is_used") != null)
                        {
                            Int32 conv;
                            if (Int32.TryParse(el.Element("is_used").Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out conv))
                                item.is_used = conv;
                            else // use of invalid numbers to parse indicatex bad/corrupted data file
                                item.is_used = Int32.MinValue;
                        }
                        // Entries coded TMT are parsed but kept out of the table, so they can be
                        // neither looked up nor published.
                        if (item.code != "TMT")
                            myUnits.Add(item);
                    }
                }
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread after each unit request. On success it decodes the reply,
        /// replaces myUnits, rewrites the cache file and sets unitInitialized. On an error or an
        /// empty reply it resends a limited number of times.
        /// </summary>
        private void OnDownloadUnitConversionCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            // The table is emptied only once a new result has been parsed, so the previous units
            // stay in use while a retry is pending and after the retries run out.
            if (e.Error != null || e.Result.Length == 0)
            {
                // The counter is compared before it is incremented, so values 0, 1 and 2 resend
                // and four requests go out in all. After the fourth failure nothing more happens;
                // after RefreshUnits, unitInitialized stays false and the status stays
                // Downloading.
                if (myUCRetries++ < 3)
                {
                    GetUnitConversionSnapshot();
                    return;
                }
            }
            else if (e.Result.Length > 0)
            {
                try
                {
                    //Cast the result into Xml format.
                    string resultStr = "";
                    // Encrypted replies are decrypted with the kit's key and plain ones are
                    // base64-decoded; either way the bytes are then decompressed. ASCII decoding
                    // turns any byte above 127 into '?'.
                    if (myKit.FSMLEncryption)
                    {
                        byte[] resultBytes = LanriLia.CommonUtils.CommonUtils.Decrypt(e.Result, myKit.EncKey);
                        resultStr = Encoding.ASCII.GetString(ZipUtils.decompress(resultBytes));
                    }
                    else
                    {
                        byte[] base64EncodedBytes = Convert.FromBase64String(e.Result);
                        resultStr = Encoding.ASCII.GetString(ZipUtils.decompress(base64EncodedBytes));
                    }
                    // The reply is parsed before myUnits is cleared, so malformed text goes to the
                    // catch and leaves the current table and cache file as they were.
                    XDocument xml = XDocument.Parse(resultStr);
                    myUnits.Clear();
                    ParseUnitsXml(xml);
                    // The cache is written only after a successful parse, so the next construction
                    // loads this table. If saving throws, myUnits already holds the new units but
                    // unitInitialized is not set.
                    xml.Save(ourUnitsFilePath);
                    unitInitialized = true;
                    ELJKit.logger.info(string.Format("Received {0} units", myUnits.Count()));
                    if (IsInitialized)
                    {
                        SetCompleted();
                    }
                }
                catch (Exception ex)
                {
                    ELJKit.logger.warn("Error unpacking Units: " + ex.ToString());
                }
            }
        }
        #endregion
        #region CrossConversions
        /// <summary>
        /// Appends one CrossUnitItem per cross_conversions element that has a status attribute.
        /// When the document has a content element, it also marks the cross table ready and calls
        /// SetCompleted if units are ready too. A document without content changes nothing.
        /// </summary>
        private void ParseCrossUnitsXml(XDocument doc)
        {
            var content = doc.Element("content");
            if (content != null)
            {
                foreach (
                    var el in content.Elements("cross_conversions"))
                {
                    CrossUnitItem item = new CrossUnitItem();
                    if (el.Attribute("status") != null)
                    {
                        if (el.Element("commodity") != null)
                        {
                            item.commodity = el.Element("commodity").Value;
                        }
                        if (el.Element("from_type") != null)
                        {
                            item.from_type = el.Element("from_type").Value;
                        }
                        if (el.Element("to_type") != null)
                        {
                            item.to_type = el.Element("to_type").Value;
                        }
                        if (el.Element("roots") != null)
                        {
                            // roots is a ';'-separated list with empty entries dropped, so "a;;b;"
                            // gives [a, b]. Split never yields null, so a null root matches no
                            // list filled here.
                            item.roots = el.Element("roots").Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        }
                        if (el.Element("convert_i") != null)
                        {
                            Int32 conv;
                            // Both factors here parse with the current culture, and text that is
                            // not an integer becomes Int32.MinValue.
                            if (Int32.TryParse(el.Element("convert_i").Value, out conv))
                                item.convert_i = conv;
                            else // use of invalid numbers to parse indicatex bad/corrupted data file
                                item.convert_i = Int32.MinValue;
                        }
                        if (el.Element("convert_x") != null)
                        {
                            Int32 conv;
                            if (Int32.TryParse(el.Element("convert_x").Value, out conv))
                                item.convert_x = conv;
                            else // use of invalid numbers to parse indicatex bad/corrupted data file
                                item.convert_x = Int32.MinValue;
                        }
                        myCrossUnits.Add(item);
                    }
                }
                crossInitialized = true;
                if (IsInitialized)
                {
                    SetCompleted();
                }
            }
        }
        private int myCCRetries;
        private WebClient myCCWebClient;
        /// <summary>
        /// Mirrors the units handler for the cross_conversions dataset. It has its own counter and
        /// client, so each table retries and completes independently of the other.
        /// </summary>
        private void OnDownloadCrossConversionCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            // Same retry rule as the units download: three retries, then the previous table stays in use.
            if (e.Error != null || e.Result.Length == 0)
            {
                if (myCCRetries++ < 3)
                {
                    GetCrossConversionSnapshot();
                    return;
                }
            }
            else if (e.Result.Length > 0)
            {
                try
                {
                    string resultStr = "";
                    if (myKit.FSMLEncryption)
                    {
                        byte[] resultBytes = LanriLia.CommonUtils.CommonUtils.Decrypt(e.Result, myKit.EncKey);
                        resultStr = Encoding.ASCII.GetString(ZipUtils.decompress(resultBytes));
                    }
                    else
                    {
                        //Cast the result into Xml format.
                        byte[] base64EncodedBytes = Convert.FromBase64String(e.Result);
                        resultStr = Encoding.ASCII.GetString(ZipUtils.decompress(base64EncodedBytes));
                    }
                    // The reply is parsed before the clear, so a malformed one leaves the current
                    // cross table and cache file untouched.
                    XDocument xml = XDocument.Parse(resultStr);
                    myCrossUnits.Clear();
                    // ParseCrossUnitsXml already sets crossInitialized and may call SetCompleted.
                    // The lines below repeat both steps, so SetCompleted can run twice for one
                    // reply.
                    ParseCrossUnitsXml(xml);
                    xml.Save(ourCrossUnitsFilePath);
                    crossInitialized = true;
                    ELJKit.logger.info(string.Format("Received {0} cross units", myCrossUnits.Count()));
                    if (IsInitialized)
                    {
                        SetCompleted();
                    }
                }
                catch (Exception ex)
                {
                    ELJKit.logger.error("Error unpacking Cross Units: " + ex.ToString(), null);

                }
            }
        }

        /// <summary>
        /// Publishes the current unit codes to the shared UnitsfMeasureCollection and marks the
        /// status OK. Callers invoke it only once IsInitialized holds.
        /// </summary>
        private void SetCompleted()
        {
            UnitsfMeasureCollection.Instance.myAllUnits = myUnits.Select(x => x.code).ToList();
            SetStatus(DalleZo.Avalanche.StatusCode.Ok, new SimpleStatusDescription("OK"));
        }
        /// <summary>
        /// Sends the same request as the units snapshot but for the cross_conversions dataset; the
        /// reply goes to OnDownloadCrossConversionCompleted.
        /// </summary>
        private void GetCrossConversionSnapshot()
        {
            Uri uri = new Uri(new Uri(myKit.WebServer), "fsml");
            string requestParams = string.Format("requestType=content&username={0}&key={1}&cbid={2}&dataset=cross_conversions", myKit.AuthUsername,
                Uri.EscapeDataString(myKit.AuthKey), myKit.CobrandId);
            if (myCCWebClient != null)
            {
                myCCWebClient.UploadStringCompleted -= new UploadStringCompletedEventHandler(OnDownloadCrossConversionCompleted);
                myCCWebClient.Dispose();
            }
            ELJKit.logger.info("Requesting Cross Conversions info");
            myCCWebClient = new WebClient();
            myCCWebClient.UploadStringCompleted += new UploadStringCompletedEventHandler(OnDownloadCrossConversionCompleted);
            myCCWebClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            AsyncOperationManager.SynchronizationContext = null;
            myCCWebClient.UploadStringAsync(uri, "POST", requestParams);
        }
        #endregion
        #region IUnitManager
        /// <summary>
        /// Returns the live list, not a copy, and a refresh clears and refills this same instance.
        /// </summary>
        public List<UnitItem> AllConversionUnits()
        {
            return myUnits;
        }
        /// <summary>
        /// Gives the scale and offsets that convert between two unit codes, matched
        /// case-insensitively, or null when no path exists. Units of the same type use the ratio of
        /// their Convert values. Otherwise the first cross conversion for the two types and the
        /// given root divides that ratio further. With relativeUnit, both offsets are zero.
        /// </summary>
        public IUnitRate GetScaleRate(string fromUnit, string toUnit, bool relativeUnit, string root = null)
        {
            UnitRate rate = null;
            UnitItem itemFrom = myUnits.Find(x => string.Equals(x.code, fromUnit, StringComparison.InvariantCultureIgnoreCase));
            UnitItem itemTo = myUnits.Find(x => string.Equals(x.code, toUnit, StringComparison.InvariantCultureIgnoreCase));
            if (IsValidConversion(itemFrom, itemTo))
            {
                // Example: a source Convert of 4 and a target Convert of 8 give a scale of 2.
                double scaleFactor = itemTo.Convert / itemFrom.Convert;
                rate = new UnitRate(scaleFactor, relativeUnit ? 0 : itemFrom.Offset, relativeUnit ? 0 : itemTo.Offset);
            }
            else
            {
                // check if cross units apply
                string fromUnitType = AllConversionUnits().Where(it => string.Equals(it.code, fromUnit, StringComparison.InvariantCultureIgnoreCase)).Select(item => item.unit_type).FirstOrDefault();
                string toUnitType = AllConversionUnits().Where(it => string.Equals(it.code, toUnit, StringComparison.InvariantCultureIgnoreCase)).Select(item => item.unit_type).FirstOrDefault();
                // A cross conversion is sought only when both codes exist and carry a type.
                if (!string.IsNullOrEmpty(fromUnitType) && !string.IsNullOrEmpty(toUnitType))
                {
                    // A cross entry must list root among its roots and match both types
                    // case-insensitively. With the default null root, nothing parsed from the
                    // roots element matches, so the rate stays null.
                    List<CrossUnitItem> crossconversions = AllCrossConversionUnits().Where(item => item.roots.Contains(root) && string.Equals(item.from_type, fromUnitType, StringComparison.InvariantCultureIgnoreCase) &&
                                                                                                 string.Equals(item.to_type, toUnitType, StringComparison.InvariantCultureIgnoreCase)).ToList();
                    if (crossconversions.Count() > 0)
                    {
                        var crossconversion = crossconversions[0];
                        // Example: a source Convert of 4, a target Convert of 8 and a cross
                        // Convert of 2 give 8 / 4 / 2 = 1.
                        double scaleFactor = itemTo.Convert / itemFrom.Convert / crossconversion.Convert;
                        rate = new UnitRate(scaleFactor, relativeUnit ? 0 : itemFrom.Offset, relativeUnit ? 0 : itemTo.Offset);
                    }
                }
            }
            return rate;
        }
        public List<CrossUnitItem> AllCrossConversionUnits()
        {
            return myCrossUnits;
        }
        /// <summary>
        /// Converts amount using the same lookups as GetScaleRate, and returns NaN when neither a
        /// same-type nor a cross conversion applies. A non-relative conversion adds the source
        /// offset before scaling and subtracts the target offset afterwards.
        /// </summary>
        public Double ConvertUnit(string fromUnit, string toUnit, bool relativeUnit, double amount, string root = null)
        {
            double retVal = double.NaN;
            UnitItem itemFrom = myUnits.Find(x => string.Equals(x.code, fromUnit, StringComparison.InvariantCultureIgnoreCase));
            UnitItem itemTo = myUnits.Find(x => string.Equals(x.code, toUnit, StringComparison.InvariantCultureIgnoreCase));
            // Example, not relative: amount 10, source offset 2 and Convert 4, target Convert 8
            // and offset 1 give (10 + 2) * 8 / 4 - 1 = 23. The relative form gives 10 * 8 / 4 =
            // 20.
            if (IsValidConversion(itemFrom, itemTo))
            {
                // In the same-type relative case the amount is scaled without offsets.
                if (relativeUnit)
                    retVal = (amount) * itemTo.Convert / itemFrom.Convert;
                else
                    retVal = ((amount) + itemFrom.Offset) * itemTo.Convert / itemFrom.Convert - itemTo.Offset;
            }
            else
            {
                // check if cross units apply
                string fromUnitType = AllConversionUnits().Where(it => string.Equals(it.code, fromUnit, StringComparison.InvariantCultureIgnoreCase)).Select(item => item.unit_type).FirstOrDefault();
                string toUnitType = AllConversionUnits().Where(it => string.Equals(it.code, toUnit, StringComparison.InvariantCultureIgnoreCase)).Select(item => item.unit_type).FirstOrDefault();
                if (!string.IsNullOrEmpty(fromUnitType) && !string.IsNullOrEmpty(toUnitType))
                {
                    // Only the first match is used, in the order the cross entries were parsed.
                    List<CrossUnitItem> crossconversions = AllCrossConversionUnits().Where(item => item.roots.Contains(root) && string.Equals(item.from_type, fromUnitType, StringComparison.InvariantCultureIgnoreCase) &&
                                                                                                 string.Equals(item.to_type, toUnitType, StringComparison.InvariantCultureIgnoreCase)).ToList();
                    if (crossconversions.Count() > 0)
                    {
                        var crossconversion = crossconversions[0];
                        // The cross factor divides the same formula: with a cross Convert of 2,
                        // the non-relative example becomes (10 + 2) * 8 / 4 / 2 - 1 = 11.
                        if (relativeUnit)
                            retVal = (amount) * itemTo.Convert / itemFrom.Convert / crossconversion.Convert;
                        else
                            retVal = ((amount) + itemFrom.Offset) * itemTo.Convert / itemFrom.Convert / crossconversion.Convert - itemTo.Offset;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Both returns compare unit_type with ordinal, case-sensitive ==. The result is therefore
        /// true exactly when the two types are equal, and the code check only decides which return
        /// is reached.
        /// </summary>
        private bool IsValidConversion(UnitItem itemFrom, UnitItem itemTo)
        {
            if (IsValidUnit(itemFrom) && IsValidUnit(itemTo) && itemFrom.unit_type == itemTo.unit_type)
                return true;

            return itemFrom.unit_type == itemTo.unit_type;
        }
        /// <summary>
        /// A unit counts as valid when its code contains a non-blank character.
        /// </summary>
        private bool IsValidUnit(UnitItem item)
        {
            return !string.IsNullOrWhiteSpace(item.code);
        }
        #endregion
    }
}
