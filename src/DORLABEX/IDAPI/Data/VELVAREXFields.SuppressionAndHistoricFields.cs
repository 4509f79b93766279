/*
 * Decides field suppression and registers the historic NAV fields. SuppressIfNeeded removes a
 * field from the value map when the field has suppression categories and the response map's asset
 * type matches one of them. createHistoricFields builds four historic NAV fields limited to asset
 * types "17", "18" and "19". It indexes them by name and appends them to ourAllFields, so
 * ourAllFields must already be set. It then builds seven separate NAV service fields, keyed by
 * their first tag, into IDAPIHistoryFields.NAVFieldsByTag.
 */
namespace DORLABEX.IDAPI.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DORLABEX.IDAPI.Interfaces;

    public partial class IDAPIFields
    {
        /// <summary>
        /// Categories listed per field in ourFieldsToSuppress. EFSITNone has no branch in
        /// SuppressIfNeeded, so it never removes anything.
        /// </summary>
        private enum EFieldSuppressionInstrumentType
        {
            EFSITNone,
            EFSITEquity,
            EFSITFunds,
            EFSITEntitmenet,
            EFSITPrefEquity,
            EFSINonUSCMO,
            EFSITUSCMO
        }

        public static void SuppressIfNeeded(IIDAPIField field, Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            if (!ourFieldsToSuppress.ContainsKey(field as IDAPIField))
            {
                return;
            }
            // A missing key or a non-string value gives null, and the field is then left in place.
            var value = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (value == null)
            {
                return;
            }
            // Example: a field listed with EFSITFunds is removed when the asset type is "18" and
            // kept when it is "7". Removing a key that is already gone does nothing.
            foreach (var type in ourFieldsToSuppress[field as IDAPIField])
            {
                if (type == EFieldSuppressionInstrumentType.EFSITEntitmenet && (value == "9" || value == "10"))
                {
                    vmap.Remove(field);
                    continue;
                }
                if (type == EFieldSuppressionInstrumentType.EFSITEquity && (value == "7" || value == "22"))
                {
                    vmap.Remove(field);
                    continue;
                }
                if (type == EFieldSuppressionInstrumentType.EFSITFunds && (value == "17" || value == "18" || value == "19"))
                {
                    vmap.Remove(field);
                    continue;
                }
                if (type == EFieldSuppressionInstrumentType.EFSITPrefEquity && value == "8")
                {
                    vmap.Remove(field);
                }
                else if (type == EFieldSuppressionInstrumentType.EFSINonUSCMO && IsNONUSCMO(rvmap))
                {
                    vmap.Remove(field);
                }
                else if (type == EFieldSuppressionInstrumentType.EFSITUSCMO && value == "4")
                {
                    vmap.Remove(field);
                }
            }
        }

        private static void createHistoricFields()
        {
            // All four historic fields share the same asset types, tree path and tag pair.
            var navField = new IDAPIField("NAV", typeof(double)) { IsHistoric = true, HistoricAssetTypes = new HashSet<string> { "17", "18", "19" }, TreePath = "Latest Pricing/Evaluation Data|Listed Prices" };
            navField.AddTag("primarySedol", "masterInformation.marketMaster.market");
            var navDateField = new IDAPIField("NAV Date", typeof(DateTime)) { IsHistoric = true, HistoricAssetTypes = new HashSet<string> { "17", "18", "19" }, TreePath = "Latest Pricing/Evaluation Data|Listed Prices" };
            navDateField.AddTag("primarySedol", "masterInformation.marketMaster.market");
            var navTimestampField = new IDAPIField("NAV Update Date Time (UTC)", typeof(DateTime?)) { IsHistoric = true, HistoricAssetTypes = new HashSet<string> { "17", "18", "19" }, TreePath = "Latest Pricing/Evaluation Data|Listed Prices" };
            navTimestampField.AddTag("primarySedol", "masterInformation.marketMaster.market");
            var navCurrencyField = new IDAPIField("NAV Currency ISO", typeof(string)) { IsHistoric = true, HistoricAssetTypes = new HashSet<string> { "17", "18", "19" }, TreePath = "Latest Pricing/Evaluation Data|Listed Prices" };
            navCurrencyField.AddTag("primarySedol", "masterInformation.marketMaster.market");
            ourHistoricFields = new HashSet<IIDAPIField>(new IIDAPIField[] { navField, navDateField, navTimestampField, navCurrencyField });

            foreach (var i in ourHistoricFields)
            {
                // Indexer assignment replaces any existing field with the same name instead of
                // throwing.
                ourAllFieldsByName[i.Name] = i as IDAPIField;
            }

            // ourAllFields is rebuilt as a new array, with the historic fields appended after the
            // existing ones.
            List<IIDAPIField> allFieldsList = new List<IIDAPIField>(ourAllFields);
            allFieldsList.AddRange(ourHistoricFields);
            ourAllFields = allFieldsList.ToArray();

            /* Fields for NAV Services */

            var navFieldService = new IDAPIField("NAV", typeof(double), "navHistory.navHistory.nav");
            var navDateFieldService = new IDAPIField("NAV Date", typeof(DateTime), "navHistory.navHistory.navDate");
            var navTimestampFieldService = new IDAPIField("NAV Update Date Time (UTC)", typeof(DateTime?), "navHistory.navHistory.receivedTime");
            var navSourcePriorityFieldService = new IDAPIField("NAV Source Priority", typeof(int), "navHistory.navHistory.sourcePriority");
            var navVolumeRankFieldService = new IDAPIField("NAV Volume Rank", typeof(int), "navHistory.navHistory.volumeRank");
            var navCountryOfQuotationFieldService = new IDAPIField("NAV Country of Quotation", typeof(int), "navHistory.navHistory.countryOfQuotation");
            var navCurrencyFieldService = new IDAPIField("NAV Currency ISO", typeof(string), "navHistory.navHistory.currency");

            // The indexer initializer overwrites without error, so two fields with the same first
            // tag would leave only the later one.
            IDAPIHistoryFields.NAVFieldsByTag = new Dictionary<string, IIDAPIField>
            {
                [navFieldService.AllTags[0]] = navFieldService,
                [navDateFieldService.AllTags[0]] = navDateFieldService,
                [navTimestampFieldService.AllTags[0]] = navTimestampFieldService,
                [navSourcePriorityFieldService.AllTags[0]] = navSourcePriorityFieldService,
                [navVolumeRankFieldService.AllTags[0]] = navVolumeRankFieldService,
                [navCountryOfQuotationFieldService.AllTags[0]] = navCountryOfQuotationFieldService,
                [navCurrencyFieldService.AllTags[0]] = navCurrencyFieldService,
            };
        }

        /// <summary>
        /// Returns the stored set itself, so changes made by callers affect the shared field list.
        /// </summary>
        internal static HashSet<IIDAPIField> HistoricFields
        {
            get
            {
                return ourHistoricFields;
            }
        }
    }
}
