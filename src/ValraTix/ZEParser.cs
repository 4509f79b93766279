/*
 * Turns XML response text into DorriRo.mainData objects through a set of small per-type
 * extractors. Each of the two entry points, MainDataExtractor and
 * SendDataRequestResponseExtractor, parses the string and picks the first "return" or "Profile"
 * element. It then hands the matching elements beneath it to per-type extractors. Lists are built
 * by XMLElementListExtractor, which walks every descendant with a given tag and applies a child
 * extractor to each one. The two entry points read different vocabularies: MainDataExtractor
 * expects camelCase tags and mostly requires them, while SendDataRequestResponseExtractor expects
 * capitalised or hyphenated tags and mostly reads them through SafeGetString and SafeGetInt. No
 * extractor keeps state that changes between calls.
 */
using DalleZo.Avalanche.RecordSuite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using RenviRio;
using CommonUtility;

namespace ValraTix
{
    /// <summary>
    /// Adapts a tag name plus an element extractor into an extractor of whole lists, so list-valued
    /// fields go through the same interface as single values.
    /// </summary>
    public class XMLElementListExtractor<T> : XMLElementExtractor<List<T>>
    {
        /// <summary>
        /// Tag of the elements to collect beneath the element passed to Extract.
        /// </summary>
        string childTagName;

        /// <summary>
        /// Applied to each collected element in turn; its exceptions propagate out of Extract
        /// unchanged.
        /// </summary>
        XMLElementExtractor<T> childExtractor;

        public XMLElementListExtractor(string childTagName, XMLElementExtractor<T> childExtractor)
        {
            this.childTagName = childTagName;
            this.childExtractor = childExtractor;
        }

        /// <summary>
        /// Instance form of the static Extract, using the tag and child extractor given to the
        /// constructor.
        /// </summary>
        public List<T> Extract(XElement elem)
        {
            return Extract(elem, this.childTagName, this.childExtractor);
        }

        /// <summary>
        /// Uses Descendants, not Elements, so matches at any depth count, in document order; e.g.
        /// under &lt;a&gt;&lt;x/&gt;&lt;b&gt;&lt;x/&gt;&lt;/b&gt;&lt;/a&gt; with tag "x" both x
        /// elements are extracted. No match gives an empty list, never null.
        /// </summary>
        public static List<T> Extract(XElement elem, string childTagName, XMLElementExtractor<T> childExtractor)
        {
            List<T> ret = new List<T>();
            foreach (XElement child in elem.Descendants(childTagName))
            {
                ret.Add(childExtractor.Extract(child));
            }
            return ret;
        }
    }

    /// <summary>
    /// Builds one mainData from a document whose data sits beneath a "return" element.
    /// </summary>
    public class MainDataExtractor
    {

        /// <summary>
        /// Returns null when the text is not well-formed XML or contains no "return" element; a
        /// missing required tag inside it raises an exception instead.
        /// </summary>
        public virtual DorriRo.mainData Extract(string xmldoc)
        {
            DorriRo.mainData md = null;
            XDocument doc = null;
            try
            {
                // Any exception from parsing, such as malformed markup, is swallowed and reported
                // as a null result.
                doc = XDocument.Parse(xmldoc);
            }
            catch (Exception)
            {
                return null;
            }

            List<XElement> returnTags = doc.Descendants("return").ToList();
            if (returnTags != null && returnTags.Count > 0)
            {
                // Only the first "return" element in document order is read; any others are
                // ignored.
                XElement returnTag = returnTags[0];
                md = new DorriRo.mainData();

                // Each list searches the whole "return" subtree, so elements of these names nested
                // at any depth are included; an absent list yields an empty array.
                md.attributes = XMLElementListExtractor<DorriRo.profileAttribute>.Extract(returnTag, "attributes", new ProfileAttributeExtractor()).ToArray();
                md.companyProfilesList = XMLElementListExtractor<DorriRo.userProfile>.Extract(returnTag, "companyProfilesList", new UserProfileExtractor()).ToArray();
                md.companyProfilesListMV = XMLElementListExtractor<DorriRo.userProfileMV>.Extract(returnTag, "companyProfilesListMV", new UserProfileMVExtractor()).ToArray();
                md.dataSourceList = XMLElementListExtractor<DorriRo.dataSourceHeaderData>.Extract(returnTag, "dataSourceList", new DataSourceHeaderDataExtractor()).ToArray();

                // Result rows are taken only from the first dataSourceResultSet container; when
                // there is none, dataSourceResultSet is not assigned here.
                List<XElement> dsresults = returnTag.Descendants("dataSourceResultSet").ToList();
                if (dsresults != null && dsresults.Count > 0)
                {
                    md.dataSourceResultSet = XMLElementListExtractor<DorriRo.dsResultSet>.Extract(dsresults[0], "resultSet", new DsResultSetExtractor()).ToArray();
                }
                // Element searches direct children only, and .Value on a missing child throws
                // NullReferenceException, so groupName and profileName must be immediate children
                // of "return".
                md.groupName = returnTag.Element("groupName").Value;
                md.profileName = returnTag.Element("profileName").Value;

                List<XElement> profileOptions = returnTag.Descendants("profileOptions").ToList();
                if (profileOptions != null && profileOptions.Count > 0)
                {
                    // Only the first profileOptions element is used; the options field is left
                    // unassigned when none exists.
                    md.profileOptions = new ProfileOptionsExtractor().Extract(profileOptions[0]);
                }
                // userProfilesList holds the text of every userProfilesList descendant, one string
                // per element.
                md.userProfilesList = StringListExtractor.Extract(returnTag, "userProfilesList").ToArray();
                md.userProfilesListMV = XMLElementListExtractor<DorriRo.profile>.Extract(returnTag, "userProfilesListMV", new ProfileExtractor()).ToArray();
            }
            return md;
        }
    }

    /// <summary>
    /// Maps one attributes element to a profileAttribute.
    /// </summary>
    public class ProfileAttributeExtractor : XMLElementExtractor<DorriRo.profileAttribute>
    {
        public DorriRo.profileAttribute Extract(XElement elem)
        {
            // All eight child tags are required and a missing one throws NullReferenceException;
            // userId must be a plain integer in invariant form, e.g. "42" becomes 42 while "" or
            // "4 2" throws FormatException.
            DorriRo.profileAttribute pTag = new DorriRo.profileAttribute()
            {
                attrDataType = elem.Element("attrDataType").Value,
                attrDisplayName = elem.Element("attrDisplayName").Value,
                attrName = elem.Element("attrName").Value,
                attrValue = elem.Element("attrValue").Value,
                profileGroup = elem.Element("profileGroup").Value,
                profileName = elem.Element("profileName").Value,
                userId = int.Parse(elem.Element("userId").Value, CultureInfo.InvariantCulture),
                visible = elem.Element("visible").Value
            };
            return pTag;
        }
    }

    /// <summary>
    /// Maps one companyProfilesList element to a userProfile, including nested string lists and
    /// profileInfo records.
    /// </summary>
    public class UserProfileExtractor : XMLElementExtractor<DorriRo.userProfile>
    {
        public virtual DorriRo.userProfile Extract(XElement elem)
        {
            // Scalar fields are required direct children, while the three list fields are gathered
            // from any depth and become empty arrays when absent. Each "profiles" descendant goes
            // through ProfileInfoExtractor, which requires its own full set of tags.
            DorriRo.userProfile up = new DorriRo.userProfile()
            {
                firstName = elem.Element("firstName").Value,
                lastModifiedBy = elem.Element("lastModifiedBy").Value,
                lastName = elem.Element("lastName").Value,
                profileGroupList = StringListExtractor.Extract(elem, "profileGroupList").ToArray(),
                profileList = StringListExtractor.Extract(elem, "profileList").ToArray(),
                profiles = XMLElementListExtractor<DorriRo.profileInfo>.Extract(elem, "profiles", new ProfileInfoExtractor()).ToArray(),
                userEmail = elem.Element("userEmail").Value,
                userId = int.Parse(elem.Element("userId").Value, CultureInfo.InvariantCulture),
                userName = elem.Element("userName").Value
            };

            return up;
        }
    }

    /// <summary>
    /// Maps a companyProfilesListMV element; profileList here is a list of profile records rather
    /// than strings as in UserProfileExtractor.
    /// </summary>
    public class UserProfileMVExtractor : XMLElementExtractor<DorriRo.userProfileMV>
    {
        public virtual DorriRo.userProfileMV Extract(XElement elem)
        {
            DorriRo.userProfileMV up = new DorriRo.userProfileMV()
            {
                firstName = elem.Element("firstName").Value,
                lastName = elem.Element("lastName").Value,
                profileList = XMLElementListExtractor<DorriRo.profile>.Extract(elem, "profileList", new ProfileExtractor()).ToArray(),
                userName = elem.Element("userName").Value
            };

            return up;
        }
    }

    /// <summary>
    /// Maps a dataSourceList element with every scalar read through SafeGetString, unlike the other
    /// camelCase extractors, which require each tag.
    /// </summary>
    public class DataSourceHeaderDataExtractor : XMLElementExtractor<DorriRo.dataSourceHeaderData>
    {
        public virtual DorriRo.dataSourceHeaderData Extract(XElement elem)
        {
            DorriRo.dataSourceHeaderData ds = new DorriRo.dataSourceHeaderData();
            ds.aggregation = elem.SafeGetString("aggregation");
            ds.attribute = XMLElementListExtractor<DorriRo.attribute>.Extract(elem, "attribute", new AttributeExtractor()).ToArray();
            ds.caption = elem.SafeGetString("caption");
            ds.commodity = elem.SafeGetString("commodity");
            ds.contract = elem.SafeGetString("contract");
            ds.cumulativeAggregation = elem.SafeGetString("cumulativeAggregation");
            ds.dataReport = elem.SafeGetString("dataReport");
            ds.dataSource = elem.SafeGetString("dataSource");
            ds.denominator = elem.SafeGetString("denominator");
            ds.extrapolation = elem.SafeGetString("extrapolation");
            ds.filter = elem.SafeGetString("filter");
            ds.formula = elem.SafeGetString("formula");
            ds.forwardAnalysis = elem.SafeGetString("forwardAnalysis");
            ds.idNumber = elem.SafeGetString("idNumber");
            ds.interpolation = elem.SafeGetString("interpolation");
            ds.interval = elem.SafeGetString("interval");
            ds.numerator = elem.SafeGetString("numerator");
            ds.observation = elem.SafeGetString("observation");
            ds.optionType = elem.SafeGetString("optionType");
            ds.rowAggregation = elem.SafeGetString("rowAggregation");
            ds.series = elem.SafeGetString("series");
            // seriesId is read through SafeGetInt with -1 passed alongside the tag name.
            ds.seriesId = elem.SafeGetInt("seriesId", -1);
            // shift is parsed only when SafeGetString gives a non-null string; otherwise the field
            // keeps its value from construction. Invariant culture makes the dot the decimal
            // separator on any machine, so "0.25" parses to 0.25, and non-numeric text throws
            // FormatException.
            string shift = elem.SafeGetString("shift");
            if (shift != null)
            {
                ds.shift = decimal.Parse(shift, CultureInfo.InvariantCulture);
            }
            ds.strikePrice = elem.SafeGetString("strikePrice");

            return ds;
        }
    }

    /// <summary>
    /// Maps one resultSet element to a dsResultSet; the four scalar tags are required, and "result"
    /// values are collected as strings in document order.
    /// </summary>
    public class DsResultSetExtractor : XMLElementExtractor<DorriRo.dsResultSet>
    {
        public virtual DorriRo.dsResultSet Extract(XElement elem)
        {
            DorriRo.dsResultSet dsrs = new DorriRo.dsResultSet()
            {
                date = elem.Element("date").Value,
                formattedDateString = elem.Element("formattedDateString").Value,
                hour = elem.Element("hour").Value,
                minute = elem.Element("minute").Value,
                result = StringListExtractor.Extract(elem, "result").ToArray()
            };
            return dsrs;
        }
    }

    /// <summary>
    /// Maps a profile element; imgUrl, name and url must all be direct children.
    /// </summary>
    public class ProfileExtractor : XMLElementExtractor<DorriRo.profile>
    {
        public virtual DorriRo.profile Extract(XElement elem)
        {
            DorriRo.profile profile = new DorriRo.profile()
            {
                imgUrl = elem.Element("imgUrl").Value,
                name = elem.Element("name").Value,
                url = elem.Element("url").Value
            };
            return profile;
        }
    }

    /// <summary>
    /// Maps one attribute element, with category and displayOrder parsed as invariant integers and
    /// every scalar tag required.
    /// </summary>
    public class AttributeExtractor : XMLElementExtractor<DorriRo.attribute>
    {
        public virtual DorriRo.attribute Extract(XElement elem)
        {
            // sortOrder is matched against DorriRo.order member names ignoring case, so
            // "descending" and "DESCENDING" give the same value; text matching no member throws
            // ArgumentException.
            DorriRo.attribute attr = new DorriRo.attribute()
            {
                caption = elem.Element("caption").Value,
                category = int.Parse(elem.Element("category").Value,CultureInfo.InvariantCulture),
                dataType = elem.Element("dataType").Value,
                dbColumnName = elem.Element("dbColumnName").Value,
                displayOrder = int.Parse(elem.Element("displayOrder").Value, CultureInfo.InvariantCulture),
                label = elem.Element("label").Value,
                labels = StringListExtractor.Extract(elem, "labels").ToArray(),
                sortOrder = (DorriRo.order)Enum.Parse(typeof(DorriRo.order), elem.Element("sortOrder").Value, true),
                value = elem.Element("value").Value,
                values = StringListExtractor.Extract(elem, "values").ToArray()
            };

            return attr;
        }
    }

    /// <summary>
    /// Collects the text content of matching elements as strings.
    /// </summary>
    public class StringListExtractor : XMLElementExtractor<List<string>>
    {
        public List<string> Extract(XElement elem)
        {
            return Extract(elem, "");
        }

        /// <summary>
        /// Value concatenates all text beneath each match, so
        /// &lt;labels&gt;&lt;x&gt;a&lt;/x&gt;&lt;x&gt;b&lt;/x&gt;&lt;/labels&gt; yields the single
        /// string "ab". Because Descendants is used, nested elements sharing the tag each add their
        /// own entry as well.
        /// </summary>
        public static List<string> Extract(XElement elem, string childTagName)
        {
            List<string> ret = new List<string>();
            foreach (XElement child in elem.Descendants(childTagName))
            {
                ret.Add(child.Value);
            }

            return ret;
        }
    }

    /// <summary>
    /// Maps a profileOptions element; all eight tags are required direct children.
    /// </summary>
    public class ProfileOptionsExtractor : XMLElementExtractor<DorriRo.profileOptions>
    {
        public virtual DorriRo.profileOptions Extract(XElement elem)
        {
            // suppressNulls uses bool.Parse, which accepts "true" or "false" in any case with
            // surrounding whitespace but throws FormatException on "1" or "yes"; maxResults and
            // precision are invariant integers.
            DorriRo.profileOptions po = new DorriRo.profileOptions()
            {
                endDate = elem.Element("endDate").Value,
                interval = elem.Element("interval").Value,
                maxResults = int.Parse(elem.Element("maxResults").Value, CultureInfo.InvariantCulture),
                observeDst = elem.Element("observeDst").Value,
                precision = int.Parse(elem.Element("precision").Value, CultureInfo.InvariantCulture),
                sortOrder = elem.Element("sortOrder").Value,
                startDate = elem.Element("startDate").Value,
                suppressNulls = bool.Parse(elem.Element("suppressNulls").Value)
            };

            return po;
        }
    }

    /// <summary>
    /// Maps a profiles element to profileInfo; every scalar tag is a required direct child and is
    /// copied as raw text with no parsing, dates included.
    /// </summary>
    public class ProfileInfoExtractor : XMLElementExtractor<DorriRo.profileInfo>
    {
        public virtual DorriRo.profileInfo Extract(XElement elem)
        {
            DorriRo.profileInfo pinfo = new DorriRo.profileInfo()
            {
                accessType = elem.Element("accessType").Value,
                accessTypeID = elem.Element("accessTypeID").Value,
                analyticTypeID = elem.Element("analyticTypeID").Value,
                configGroup = elem.Element("configGroup").Value,
                configName = elem.Element("configName").Value,
                dateInserted = elem.Element("dateInserted").Value,
                dateOption = elem.Element("dateOption").Value,
                dateOptionMenu = elem.Element("dateOptionMenu").Value,
                description = elem.Element("description").Value,
                duplicateHourDescription = elem.Element("duplicateHourDescription").Value,
                endDate = elem.Element("endDate").Value,
                excludedHoliday = elem.Element("excludedHoliday").Value,
                excludedWeekend = elem.Element("excludedWeekend").Value,
                fullname = elem.Element("fullname").Value,
                groupName = elem.Element("groupName").Value,
                interval = elem.Element("interval").Value,
                observeDst = elem.Element("observeDst").Value,
                profileName = elem.Element("profileName").Value,
                profileType = elem.Element("profileType").Value,
                profileTypeID = elem.Element("profileTypeID").Value,
                scenario = elem.Element("scenario").Value,
                selectedTemplate = elem.Element("selectedTemplate").Value,
                startDate = elem.Element("startDate").Value,
                templates = StringListExtractor.Extract(elem, "templates").ToArray(),
                timeFormat = elem.Element("timeFormat").Value,
                timeZone = elem.Element("timeZone").Value,
                version = elem.Element("version").Value,
                lastModifiedBy = elem.Element("lastModifiedBy").Value
            };

            return pinfo;
        }
    }

    /// <summary>
    /// Builds a mainData from a response whose data sits under a "Profile" element, using
    /// capitalised and hyphenated tag names. Only data sources, result rows, profile options, group
    /// name and profile name are filled.
    /// </summary>
    public class SendDataRequestResponseExtractor
    {
        /// <summary>
        /// Receives the debug messages written when parsing or extraction fails.
        /// </summary>
        RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(SendDataRequestResponseExtractor));

        private string request = "sendDataRequest";

        public SendDataRequestResponseExtractor(string request = "sendDataRequest")
        {
            this.request = request;
        }

        /// <summary>
        /// Returns null for unparseable text and for documents without a "Profile" element;
        /// failures while reading an existing Profile are logged and rethrown.
        /// </summary>
        public virtual DorriRo.mainData Extract(string xmldoc)
        {
            XDocument doc = null;
            try
            {
                doc = XDocument.Parse(xmldoc);
            }
            catch (Exception e)
            {
                // The parse error is logged at debug level only; callers see just the null result.
                logger.debug("Xdoc.Parse exception: " + e.ToString());
                return null;
            }

            try
            {
                DorriRo.mainData md = new DorriRo.mainData();

                List<XElement> profiles = doc.Descendants("Profile").ToList();
                if (profiles != null && profiles.Count > 0)
                {
                    // Only the first Profile in document order is read.
                    XElement datasn = profiles[0];

                    md.dataSourceList = XMLElementListExtractor<DorriRo.dataSourceHeaderData>.Extract(datasn, "DataSource", new DSHeaderDataExtractor()).ToArray();

                    List<XElement> dsresults = datasn.Descendants("DataSourceData").ToList();

                    if (dsresults != null && dsresults.Count > 0)
                    {
                        // Result rows come only from the first DataSourceData container found at
                        // any depth under the Profile.
                        md.dataSourceResultSet = XMLElementListExtractor<DorriRo.dsResultSet>.Extract(dsresults[0], "ResultSet", new ResultSetExtractor()).ToArray();
                    }

                    // Unlike MainDataExtractor, the options must be a direct child here, and a
                    // missing element leaves profileOptions unassigned rather than failing.
                    XElement profoptions = datasn.Element("profile-options");
                    if (profoptions != null)
                    {
                        md.profileOptions = ExtractProfileOptions(profoptions);
                    }
                    md.groupName = datasn.SafeGetString("group-name");
                    md.profileName = datasn.SafeGetString("profile-name");
                    return md;
                }
            }
            catch (Exception e)
            {
                logger.debug("maindata extract exception: " + e.ToString());
                // A bare throw rethrows the same exception with its original stack trace after it
                // has been logged.
                throw;
            }
            // Reached only when no Profile element exists.
            return null;
        }

        /// <summary>
        /// Reads hyphenated option tags through the safe accessors, so no tag here is required.
        /// </summary>
        private DorriRo.profileOptions ExtractProfileOptions(XElement elem)
        {
            // suppressNulls is false when the tag is absent; when present it must be "true" or
            // "false" in any case, or bool.Parse throws. maxResults and precision are read with 0
            // passed alongside their tag names.
            DorriRo.profileOptions po = new DorriRo.profileOptions()
            {
                endDate = elem.SafeGetString("end-date"),
                interval = elem.SafeGetString("interval"),
                maxResults = elem.SafeGetInt("max-results", 0),
                observeDst = elem.SafeGetString("observe-dst"),
                precision = elem.SafeGetInt("precision", 0),
                sortOrder = elem.SafeGetString("sort-order"),
                startDate = elem.SafeGetString("start-date"),
                suppressNulls = (elem.SafeGetString("suppress-nulls") != null) ? bool.Parse(elem.SafeGetString("suppress-nulls")) : false
            };
            return po;
        }

        /// <summary>
        /// Capitalised-tag counterpart of DataSourceHeaderDataExtractor, filling the same fields
        /// with the same kind of reads.
        /// </summary>
        private class DSHeaderDataExtractor : XMLElementExtractor<DorriRo.dataSourceHeaderData>
        {
            public virtual DorriRo.dataSourceHeaderData Extract(XElement elem)
            {
                DorriRo.dataSourceHeaderData ds = new DorriRo.dataSourceHeaderData();
                ds.aggregation = elem.SafeGetString("Aggregation");
                ds.attribute = XMLElementListExtractor<DorriRo.attribute>.Extract(elem, "Attribute", new AttrExtractor()).ToArray();
                ds.caption = elem.SafeGetString("Caption");
                ds.commodity = elem.SafeGetString("Commodity");
                ds.contract = elem.SafeGetString("Contract");
                ds.cumulativeAggregation = elem.SafeGetString("CumulativeAggregation");
                ds.dataReport = elem.SafeGetString("DataReport");
                ds.dataSource = elem.SafeGetString("DataSource");
                ds.denominator = elem.SafeGetString("Denominator");
                ds.extrapolation = elem.SafeGetString("Extrapolation");
                ds.filter = elem.SafeGetString("Filter");
                ds.formula = elem.SafeGetString("Formula");
                ds.forwardAnalysis = elem.SafeGetString("ForwardAnalysis");
                ds.idNumber = elem.SafeGetString("IdNumber");
                ds.interpolation = elem.SafeGetString("Interpolation");
                ds.interval = elem.SafeGetString("Interval");
                ds.numerator = elem.SafeGetString("Numerator");
                ds.observation = elem.SafeGetString("Observation");
                ds.optionType = elem.SafeGetString("OptionType");
                ds.rowAggregation = elem.SafeGetString("RowAggregation");
                ds.series = elem.SafeGetString("Series");
                ds.seriesId = elem.SafeGetInt("SeriesId", -1);
                // As in the camelCase version, Shift is parsed with invariant culture only when
                // present, so "1.5" gives 1.5 and other text throws FormatException.
                string shift = elem.SafeGetString("Shift");
                if (shift != null)
                {
                    ds.shift = decimal.Parse(shift, CultureInfo.InvariantCulture);
                }
                ds.strikePrice = elem.SafeGetString("StrikePrice");

                return ds;
            }
        }
        /// <summary>
        /// Capitalised-tag counterpart of AttributeExtractor in which every scalar is read through
        /// the safe accessors.
        /// </summary>
        private class AttrExtractor : XMLElementExtractor<DorriRo.attribute>
        {
            public virtual DorriRo.attribute Extract(XElement elem)
            {
                // Enum.Parse is called here without ignoreCase, so the SortOrder text must match a
                // DorriRo.order member name in exact case; "DESCENDING" is passed alongside the
                // tag name to SafeGetString.
                DorriRo.attribute attr = new DorriRo.attribute()
                {
                    caption = elem.SafeGetString("Caption"),
                    category = elem.SafeGetInt("Category", -1),
                    dataType = elem.SafeGetString("DataType"),
                    dbColumnName = elem.SafeGetString("DbColumnName"),
                    displayOrder = elem.SafeGetInt("DisplayOrder", -1),
                    label = elem.SafeGetString("Label"),
                    labels = StringListExtractor.Extract(elem, "Labels").ToArray(),
                    sortOrder = (DorriRo.order)Enum.Parse(typeof(DorriRo.order), elem.SafeGetString("SortOrder","DESCENDING")),
                    value = elem.SafeGetString("Value"),
                    values = StringListExtractor.Extract(elem, "Values").ToArray()
                };

                return attr;
            }
        }

        /// <summary>
        /// Reads one ResultSet element; the tags mix casing, with Date and Result capitalised but
        /// hour and minute in lower case.
        /// </summary>
        private class ResultSetExtractor : XMLElementExtractor<DorriRo.dsResultSet>
        {
            public virtual DorriRo.dsResultSet Extract(XElement elem)
            {
                // formatted-date-string is the one required tag here: its absence throws
                // NullReferenceException, which the outer Extract logs and rethrows.
                DorriRo.dsResultSet dsrs = new DorriRo.dsResultSet()
                {
                    date = elem.SafeGetString("Date"),
                    hour = elem.SafeGetString("hour"),
                    minute = elem.SafeGetString("minute"),
                    result = StringListExtractor.Extract(elem, "Result").ToArray(),
                    formattedDateString = elem.Element("formatted-date-string").Value
                };
                return dsrs;
            }
        }
    }

}
