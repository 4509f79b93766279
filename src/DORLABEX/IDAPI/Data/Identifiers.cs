/*
 * Wraps security identifiers in request objects. Identifier, PriceMasterHistoricIdentifier and
 * SecurityMasterHistoricIdentifier choose a data class by type. An exact "RTSTICKER" type gets a
 * class that splits a "source,ticker" string, and any other type is stored as given. The two
 * historic wrappers can be built from an existing Identifier, optionally with start and end dates.
 * The bond curve wrappers take an Identifier whose value may be a curve name followed by
 * space-separated tenors and ranges. ProcessTenors turns those into a comma-joined tenor string,
 * and the curve name alone decides between EXTERNALNAME and CURVEID.
 */
using DORLABEX.IDAPI.Interfaces; 
using System.Collections.Generic;
using DORLABEX.Base.Enums;
using System.Linq;

namespace DORLABEX.IDAPI.Data
{
    public class IdentifierData : IIdentifierData
    {
        /// <summary>
        /// Arguments come as value then type, the reverse of the order they are assigned in. Both
        /// are stored exactly as given, with no checks.
        /// </summary>
        public IdentifierData(string identifierValue, string identifierType)
        {
            securityIdentifierType = identifierType;
            securityIdentifierValue = identifierValue;
        }
        public string securityIdentifierValue { get; set; }
        public string securityIdentifierType { get; set; }
    }
    public class RTSIdentifierData : IIdentifierData
    {
        /// <summary>
        /// A null identifierValue throws here because Split is called on it; every other string
        /// yields a result.
        /// </summary>
        public RTSIdentifierData(string identifierValue)
        {
            // Example: "111,G0A3B0NVPND:GB00B473TR82" gives source "111" and value
            // "G0A3B0NVPND:GB00B473TR82". With three or more parts, such as "111,AB,CD", only "AB"
            // is kept as the value.
            var input = identifierValue.Split(',');
            securityIdentifierType = "RTSTICKER";
            /* If a part is missing, 2nd part must have the RTS Ticker Symbol */
            securityIdentifierValue = (input.Length < 2) ? input[0] : input[1];
            // The source is always the first part, so an input with no comma puts the whole string
            // into both source and value.
            rtsTickerSource = input[0];
        }
        public string securityIdentifierValue { get; set; }
        public string securityIdentifierType { get; set; }
        public string rtsTickerSource { get; set; }
    }

    public class PriceMasterHistoricIdentifierData : IIdentifierData
    {
        public PriceMasterHistoricIdentifierData(string identifierValue, string identifierType)
        {
            securityIdentifierType = identifierType;
            securityIdentifierValue = identifierValue;
        }
        /// <summary>
        /// Only the value and type are copied from the given data; the dates stay null.
        /// </summary>
        public PriceMasterHistoricIdentifierData(IIdentifierData data): this(data.securityIdentifierValue, data.securityIdentifierType) { }
        public PriceMasterHistoricIdentifierData(IIdentifierData data, string startDate, string endDate) : this(data.securityIdentifierValue, data.securityIdentifierType)
        {
            priceMasterStartDate = startDate;
            priceMasterEndDate = endDate;
        }
        public string securityIdentifierValue { get; set; }
        public string securityIdentifierType { get; set; }

        public string priceMasterStartDate { get; set; }
        public string priceMasterEndDate { get; set; }
    }
    public class PriceMasterRTSHistoricIdentifierData : PriceMasterHistoricIdentifierData
    {
        /// <summary>
        /// The empty base arguments are placeholders that are overwritten at once by the same comma
        /// split RTSIdentifierData uses.
        /// </summary>
        public PriceMasterRTSHistoricIdentifierData(string identifierValue) : base("", "")
        {
            var input = identifierValue.Split(',');
            securityIdentifierType = "RTSTICKER";
            /* If a part is missing, 2nd part must have the RTS Ticker Symbol */
            securityIdentifierValue = (input.Length < 2) ? input[0] : input[1];
            rtsTickerSource = input[0];
        }

        /// <summary>
        /// The type of data is ignored; the result is always typed RTSTICKER, and data's value is
        /// split on commas again.
        /// </summary>
        public PriceMasterRTSHistoricIdentifierData(IIdentifierData data) : this(data.securityIdentifierValue) { }

        public PriceMasterRTSHistoricIdentifierData(IIdentifierData data, string startDate, string endDate) : this(data.securityIdentifierValue)
        {
            priceMasterStartDate = startDate;
            priceMasterEndDate = endDate;
        }
        public string rtsTickerSource { get; set; }
    }

    /// <summary>
    /// Mirrors PriceMasterHistoricIdentifierData, but carries securityMaster dates instead of
    /// priceMaster dates.
    /// </summary>
    public class SecurityMasterHistoricIdentifierData : IIdentifierData
    {

        public SecurityMasterHistoricIdentifierData(string identifierValue, string identifierType)
        {
            securityIdentifierType = identifierType;
            securityIdentifierValue = identifierValue;
        }
        public SecurityMasterHistoricIdentifierData(IIdentifierData data) : this(data.securityIdentifierValue, data.securityIdentifierType) { }
        public SecurityMasterHistoricIdentifierData(IIdentifierData data, string startDate, string endDate) : this(data.securityIdentifierValue, data.securityIdentifierType)
        {
            securityMasterStartDate = startDate;
            securityMasterEndDate = endDate;
        }
        public string securityIdentifierValue { get; set; }
        public string securityIdentifierType { get; set; }
        public string securityMasterStartDate { get; set; }
        public string securityMasterEndDate { get; set; }
    }
    public class SecurityMasterRTSHistoricIdentifierData : SecurityMasterHistoricIdentifierData
    {

        /// <summary>
        /// Same parsing as PriceMasterRTSHistoricIdentifierData: the empty base values are replaced
        /// by the comma split.
        /// </summary>
        public SecurityMasterRTSHistoricIdentifierData(string identifierValue) : base("", "")
        {
            var input = identifierValue.Split(',');
            securityIdentifierType = "RTSTICKER";
            /* If a part is missing, 2nd part must have the RTS Ticker Symbol */
            securityIdentifierValue = (input.Length < 2) ? input[0] : input[1];
            rtsTickerSource = input[0];
        }

        public SecurityMasterRTSHistoricIdentifierData(IIdentifierData data) : this(data.securityIdentifierValue) { }

        public SecurityMasterRTSHistoricIdentifierData(IIdentifierData data, string startDate, string endDate) : this(data.securityIdentifierValue)
        {
            securityMasterStartDate = startDate;
            securityMasterEndDate = endDate;
        }
        public string rtsTickerSource { get; set; }
    }

    public class BondCurveIdentifierData : IIdentifierData
    {
        public BondCurveIdentifierData(string identifierValue)
        {
            securityIdentifierValue = identifierValue;
            // Example: "CURVE_A" becomes EXTERNALNAME and "12345" becomes CURVEID; any underscore
            // anywhere decides it.
            securityIdentifierType = (identifierValue.Contains("_")) ? "EXTERNALNAME" : "CURVEID";
        }
        public string securityIdentifierValue { get; set; }
        public string securityIdentifierType { get; set; }
    }
    public class Identifier : IIDAPIIdentifier
    {
        public Identifier(string identifierValue, string identifierType)
        {
            // The comparison is ordinal and case-sensitive, so "rtsticker" takes the plain
            // IdentifierData branch.
            if (identifierType == "RTSTICKER")
            {
                identifier = new RTSIdentifierData(identifierValue);
            }
            else
            {
                identifier = new IdentifierData(identifierValue, identifierType);
            }
        }
        public IIdentifierData identifier { get; set; }
    }

    public class PriceMasterHistoricIdentifier : IIDAPIIdentifier
    {
        public PriceMasterHistoricIdentifier(string identifierValue, string identifierType)
        {
            if (identifierType == "RTSTICKER")
            {
                identifier = new PriceMasterRTSHistoricIdentifierData(identifierValue);
            }
            else
            {
                identifier = new PriceMasterHistoricIdentifierData(identifierValue, identifierType);
            }
        }
        /// <summary>
        /// The branch is chosen from the wrapped data's type. For RTS, only the stored value is
        /// passed on and is split on commas again.
        /// </summary>
        public PriceMasterHistoricIdentifier(Identifier ident)
        {
            if (ident.identifier.securityIdentifierType == "RTSTICKER")
            {
                identifier = new PriceMasterRTSHistoricIdentifierData(ident.identifier.securityIdentifierValue);
            }
            else
            {
                identifier = new PriceMasterHistoricIdentifierData(ident.identifier.securityIdentifierValue, ident.identifier.securityIdentifierType);
            }
        }
        public PriceMasterHistoricIdentifier(Identifier ident, string startDate, string endDate)
        {
            if (ident.identifier.securityIdentifierType == "RTSTICKER")
            {
                identifier = new PriceMasterRTSHistoricIdentifierData(ident.identifier, startDate, endDate);
            }
            else
            {
                identifier = new PriceMasterHistoricIdentifierData(ident.identifier, startDate, endDate);
            }
        }
        /// <summary>
        /// Declared as the base data type, so it holds either the plain or the RTS subclass,
        /// depending on the branch taken.
        /// </summary>
        public PriceMasterHistoricIdentifierData identifier { get; set; }
    }

    public class SecurityMasterHistoricIdentifier : IIDAPIIdentifier
    {
        public SecurityMasterHistoricIdentifier(string identifierValue, string identifierType)
        {
            if (identifierType == "RTSTICKER")
            {
                identifier = new SecurityMasterRTSHistoricIdentifierData(identifierValue);
            }
            else
            {
                identifier = new SecurityMasterHistoricIdentifierData(identifierValue, identifierType);
            }
        }
        /// <summary>
        /// Same branching as PriceMasterHistoricIdentifier, producing SecurityMaster data classes.
        /// </summary>
        public SecurityMasterHistoricIdentifier(Identifier ident)
        {
            if (ident.identifier.securityIdentifierType == "RTSTICKER")
            {
                identifier = new SecurityMasterRTSHistoricIdentifierData(ident.identifier.securityIdentifierValue);
            }
            else
            {
                identifier = new SecurityMasterHistoricIdentifierData(ident.identifier.securityIdentifierValue, ident.identifier.securityIdentifierType);
            }
        }
        public SecurityMasterHistoricIdentifier(Identifier ident, string startDate, string endDate)
        {
            if (ident.identifier.securityIdentifierType == "RTSTICKER")
            {
                identifier = new SecurityMasterRTSHistoricIdentifierData(ident.identifier, startDate, endDate);
            }
            else
            {
                identifier = new SecurityMasterHistoricIdentifierData(ident.identifier, startDate, endDate);
            }
        }
        public SecurityMasterHistoricIdentifierData identifier { get; set; }
    }

    /// <summary>
    /// The value is a curve name, optionally followed by spaces and tenor tokens. The tenors become
    /// the tenor property, and the curve name becomes identifier.
    /// </summary>
    public class BondCurveIntradayIdentifier : IIDAPIIdentifier
    {
        //Just adding intraday and historical identifiers, seperately for now as these have different parameters.

        protected static readonly List<string> validTenors = new List<string> { "1M", "2M", "3M", "4M", "5M", "6M", "9M", "10M", "11M", "1Y", "2Y", "3Y", "4Y", "5Y", "6Y", "7Y", "8Y", "9Y", "10Y", "11Y", "12Y", "13Y", "14Y", "15Y", "16Y", "17Y", "18Y", "19Y", "20Y", "21Y", "22Y", "23Y", "24Y", "25Y", "26Y", "27Y", "28Y", "29Y", "30Y", "40Y", "50Y" };
        /// <summary>
        /// This case-insensitive set is used only for membership tests. validTenors keeps the order
        /// used for range expansion and for sorting the output.
        /// </summary>
        private static readonly HashSet<string> validTenorsSet = new HashSet<string>(validTenors, System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// These request defaults stay as set unless parsing yields at least one valid tenor, which
        /// replaces "allTenors".
        /// </summary>
        public string curveHeaderData { get; set; } = "yes";
        public string curveValues { get; set; } = "yes";
        public string curveConstituents { get; set; } = "no";
        public string tenor { get; set; } = "allTenors";
        public string historyFrequency { get; set; } = "Daily";

        public BondCurveIntradayIdentifier(Identifier ident)
        {
            string identifierValue = ident.identifier.securityIdentifierValue;
            List<string> tenorList = null;
            // Example: "CURVE_A 1y 5Y-7Y" gives identifier "CURVE_A", typed EXTERNALNAME, and
            // tenor "1Y,5Y,6Y,7Y".
            if (identifierValue.Contains(" "))
            {
                // A value made only of spaces leaves no entries after the split, so indexing entry
                // zero throws.
                string[] splitData = identifierValue.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                identifierValue = splitData[0];
                tenorList = ProcessTenors(splitData.Skip(1).ToList());
            }
            identifier = new BondCurveIdentifierData(identifierValue);
            // If no token is valid, the list is empty and tenor keeps "allTenors".
            if (tenorList != null && tenorList.Count > 0)
            {
                tenor = string.Join(",", tenorList);
            }
            // Set last in the base constructor; the dated BondCurveIdentifier constructor
            // overwrites it afterwards.
            frequency = "cep";
        }

        //This is called for both historical and intraday, so having in the base class.
        public static List<string> ProcessTenors(List<string> inTenors)
        {
            // This set uses the default case-sensitive comparer, so every tenor added must match
            // validTenors' upper-case spelling, or the final filter will drop it.
            HashSet<string> requestTenors = new HashSet<string>();
            foreach (var s in inTenors)
            {
                //Cannot add every single tenor. Then we would need to know all the valid tenors and intersect with given tenors, or the
                //VELVAREX would need to provide them. So currently consider individual valid tenors and Ranges only.
                if (validTenorsSet.Contains(s))
                {
                    // Upper-casing makes "5y" match "5Y" in the case-sensitive final filter.
                    requestTenors.Add(s.ToUpperInvariant());
                }
                else if (s.Contains("-"))
                {
                    // A range needs exactly two valid ends. "1Y-3Y-5Y" (three parts) and "-5Y"
                    // (one part after removing empties) are skipped without error.
                    string[] tnrs = s.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (tnrs.Length == 2 && (validTenorsSet.Contains(tnrs[0]) && validTenorsSet.Contains(tnrs[1])))
                    {
                        int pos1 = validTenors.FindIndex(x => x.Equals(tnrs[0], System.StringComparison.OrdinalIgnoreCase));
                        int pos2 = validTenors.FindIndex(x => x.Equals(tnrs[1], System.StringComparison.OrdinalIgnoreCase));
                        // A reversed range such as "5Y-1Y" gives pos1 greater than pos2 and adds
                        // nothing.
                        if (pos1 <= pos2)
                        {
                            for (int i = pos1; i <= pos2; i++)
                            {
                                requestTenors.Add(validTenors[i]);
                            }
                        }
                    }
                }
            }
            // Walking validTenors rebuilds the list in tenor order and drops duplicates. For
            // example, "3Y 1Y-3Y" returns 1Y, 2Y, 3Y.
            var outTenors = new List<string>();
            foreach (var t in validTenors)
            {
                if (requestTenors.Contains(t))
                {
                    outTenors.Add(t);
                }
            }
            // Invalid tokens are ignored without error, so the result may be empty but never null.
            return outTenors;
        }
        public BondCurveIdentifierData identifier { get; set; }

        public string frequency { get; set; }
    }

    /// <summary>
    /// Reuses the base fields; the one-argument constructor keeps frequency "cep" and null dates.
    /// </summary>
    public class BondCurveIdentifier : BondCurveIntradayIdentifier
    {
        public BondCurveIdentifier(Identifier ident) : base(ident) { }

        /// <summary>
        /// The base constructor has already parsed ident. This repeats the same parsing, giving the
        /// same identifier and tenor, then adds the dates and replaces frequency.
        /// </summary>
        public BondCurveIdentifier(Identifier ident, string startDate, string endDate) : base(ident)
        {
            string identifierValue = ident.identifier.securityIdentifierValue;
            List<string> tenorList = null;
            if (identifierValue.Contains(" "))
            {
                string[] splitData = identifierValue.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                identifierValue = splitData[0];
                tenorList = BondCurveIntradayIdentifier.ProcessTenors(splitData.Skip(1).ToList());
            }
            identifier = new BondCurveIdentifierData(identifierValue);
            if (tenorList != null && tenorList.Count > 0)
            {
                tenor = string.Join(",", tenorList);
            }
            this.startDate = startDate;
            this.endDate = endDate;
            frequency = "eodPrimarySnap"; //primary snap
        }
        public string startDate { get; set; }

        public string endDate { get; set; }
    }
    /// <summary>
    /// Only wraps the curve value. Its tenor and other request fields keep their fixed defaults,
    /// with no tenor parsing.
    /// </summary>
    public class BondCurveTenorsIdentifier : IIDAPIIdentifier
    {
        public string curveHeaderData { get; set; } = "yes";
        public string curveValues { get; set; } = "yes";
        public string curveConstituents { get; set; } = "no";
        public string tenor { get; set; } = "allTenors";
        public BondCurveTenorsIdentifier(Identifier ident)
        {
            identifier = new BondCurveIdentifierData(ident.identifier.securityIdentifierValue);
        }

        public BondCurveTenorsIdentifier(Identifier ident, string startDate, string endDate, bool isIntraday)
        {
            identifier = new BondCurveIdentifierData(ident.identifier.securityIdentifierValue);
        }
        public BondCurveIdentifierData identifier { get; set; }
    }

}
