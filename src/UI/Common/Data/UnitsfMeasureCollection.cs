/*
 * Holds process-wide lookup lists for currencies, unit codes and cross-conversion commodity names,
 * all built once when the lazily created single instance is first requested. Currencies come from
 * a fixed table in code. Units and cross units are read from Units.xml and CrossUnits.xml in
 * Constants.DataFolder, parsed into UnitItem and CrossUnitItem records, and then reduced to one
 * string per record. Either unit list stays null if its file is missing or anything during loading
 * throws, so callers must handle null as well as an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UI.Common.Data
{
    public class UnitsfMeasureCollection
    {
        /// <summary>
        /// Backing field for Instance, filled on the first read of Instance.
        /// </summary>
        public static UnitsfMeasureCollection ourInstance;
        public string CurrenciesFilePath { get; private set; }
        public string UnitsFilePath { get; private set; }
        public string CrossUnitsFilePath { get; private set; }

        /// <summary>
        /// Filled from LoadCurrencies in the constructor, so it is set whenever an instance exists.
        /// </summary>
        public List<SCurrency> myAllCurrencies;
        /// <summary>
        /// Unit codes from Units.xml in file order. It is null when the file is absent or loading
        /// throws, and empty when the file has no entries that pass the parse filter.
        /// </summary>
        public List<string> myAllUnits;
        /// <summary>
        /// Commodity values from CrossUnits.xml, with the same null and empty rules as myAllUnits.
        /// </summary>
        public List<string> myAllCrossUnits;

        /// <summary>
        /// Creates the instance on the first access, which performs all the file reading, and
        /// returns that same object on every later access.
        /// </summary>
        public static UnitsfMeasureCollection Instance
        {
            get
            {
                if (ourInstance == null)
                    ourInstance = new UnitsfMeasureCollection();
                return ourInstance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to build the collection; both XML files are read
        /// synchronously here.
        /// </summary>
        private UnitsfMeasureCollection()
        {
            // Currencies load first and do not depend on any file, so they are set even when both
            // XML files below are unusable.
            myAllCurrencies = LoadCurrencies();

            // The path is recorded before the existence check, so UnitsFilePath is set even when
            // the file is missing.
            UnitsFilePath = System.IO.Path.Combine(Constants.DataFolder, "Units.xml");
            // A missing file is not treated as an error: myAllUnits simply stays null.
            if (System.IO.File.Exists(UnitsFilePath))
            {                
                // Any exception from loading or parsing is caught here. Because myAllUnits is
                // assigned only after parsing and projection finish, a failure never leaves a
                // partly built list behind.
                try
                {
                    // XDocument.Load throws on text that is not well-formed XML, and the catch
                    // below turns that into a null unit list.
                    XDocument xml = XDocument.Load(UnitsFilePath);
                    List<UnitItem> allUnits = ParseUnitsXml (xml);
                    // Only the code of each parsed item is kept, in file order and with duplicates
                    // included; the other parsed fields are discarded here.
                    myAllUnits = allUnits.Select(x => x.code).ToList();
                }
                catch (Exception)
                {
                }
            }

            // Same pattern as the units file: the path is always recorded, and an absent or
            // unreadable file leaves myAllCrossUnits null.
            CrossUnitsFilePath = System.IO.Path.Combine(Constants.DataFolder, "CrossUnits.xml");
            if (System.IO.File.Exists(CrossUnitsFilePath))
            {
                try
                {
                    XDocument xml = XDocument.Load(CrossUnitsFilePath);
                    List<CrossUnitItem> allUnits = ParseCrossUnitsXml(xml);
                    // Only the commodity value of each parsed record is kept, one string per
                    // record.
                    myAllCrossUnits = allUnits.Select(x => x.commodity).ToList();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Builds a fresh list on every call from a fixed table with three strings per currency.
        /// The first block is in a hand-picked order and the rest is alphabetical by code. No
        /// sorting is applied, so this is the order consumers see. Descriptions can repeat; USD and
        /// USX share one, for example.
        /// </summary>
        private List<SCurrency> LoadCurrencies()
        {
            return new List<SCurrency>()
            {
                new SCurrency("USD", "United States dollar", "United States of America"), 
                new SCurrency("USX", "United States dollar", "United States of America"),
                new SCurrency("EUR", "European euro", "European Union"),
                new SCurrency("JPY", "Japanese yen", "Japan"),
                new SCurrency("GBP", "Pound sterling", "United Kingdom"),
                new SCurrency("GBX", "Pence sterling", "United Kingdom"),
                new SCurrency("AUD", "Australian dollar", "Australia"),
                new SCurrency("CHF", "Swiss franc", "Switzerland"),
                new SCurrency("CAD", "Canadian dollar", "Canada"),
                new SCurrency("MXN", "Mexican peso", "Mexico"),
                new SCurrency("CNY", "Chinese Yuan Renminbi", "China"),
                new SCurrency("NZD", "New Zealand dollar", "New Zealand"),
                new SCurrency("SEK", "Swedish krona", "Sweden"),
                new SCurrency("RUB", "Russian ruble", "Russia"),
                new SCurrency("HKD", "Hong Kong dollar", "Hong Kong (China)"),
                new SCurrency("NOK", "Norwegian krone", "Norway"),
                new SCurrency("SGD", "Singapore dollar", "Singapore"),
                new SCurrency("AED", "UAE dirham", "United Arab Emirates"),
                new SCurrency("AFN", "Afghan afghani", "Afghanistan"),
                new SCurrency("ALL", "Albanian lek", "Albania"),
                new SCurrency("AMD", "Armenian dram", "Armenia"),
                new SCurrency("ANG", "Netherlands Antillean guilder", "Curaçao (Netherlands)"),
                new SCurrency("AOA", "Angolan kwanza", "Angola"),
                new SCurrency("ARS", "Argentine peso", "Argentina"),
                new SCurrency("AWG", "Aruban florin", "Aruba (Netherlands)"),
                new SCurrency("AZN", "Azerbaijani manat", "Azerbaijan"),
                new SCurrency("BAM", "Bosnia convertible mark", "Bosnia and Herzegovina"),
                new SCurrency("BBD", "Barbadian dollar", "Barbados"),
                new SCurrency("BDT", "Bangladeshi taka", "Bangladesh"),
                new SCurrency("BGN", "Bulgarian lev", "Bulgaria"),
                new SCurrency("BHD", "Bahraini dinar", "Bahrain"),
                new SCurrency("BIF", "Burundi franc", "Burundi"),
                new SCurrency("BMD", "Bermudian dollar", "Bermuda (UK)"),
                new SCurrency("BND", "Brunei dollar", "Brunei"),
                new SCurrency("BOB", "Bolivian boliviano", "Bolivia"),
                new SCurrency("BRL", "Brazilian real", "Brazil"),
                new SCurrency("BSD", "Bahamian dollar", "Bahamas"),
                new SCurrency("BTN", "Bhutanese ngultrum", "Bhutan"),
                new SCurrency("BWP", "Botswana pula", "Botswana"),
                new SCurrency("BYR", "Belarusian ruble", "Belarus"),
                new SCurrency("BZD", "Belize dollar", "Belize"),
                new SCurrency("CDF", "Congolese franc", "Congo, Democratic Republic of the"),
                new SCurrency("CLP", "Chilean peso", "Chile"),
                new SCurrency("COP", "Colombian peso", "Colombia"),
                new SCurrency("CRC", "Costa Rican colon", "Costa Rica"),
                new SCurrency("CUP", "Cuban peso", "Cuba"),
                new SCurrency("CVE", "Cape Verdean escudo", "Cabo Verde"),
                new SCurrency("CZK", "Czech koruna", "Czech Republic"),
                new SCurrency("DJF", "Djiboutian franc", "Djibouti"),
                new SCurrency("DKK", "Danish krone", "Denmark"),
                new SCurrency("DOP", "Dominican peso", "Dominican Republic"),
                new SCurrency("DZD", "Algerian dinar", "Algeria"),
                new SCurrency("EGP", "Egyptian pound", "Egypt"),
                new SCurrency("ERN", "Eritrean nakfa", "Eritrea"),
                new SCurrency("ETB", "Ethiopian birr", "Ethiopia"),
                new SCurrency("FJD", "Fijian dollar", "Fiji"),
                new SCurrency("FKP", "Falkland Islands pound", "Falkland Islands (UK)"),
                new SCurrency("GEL", "Georgian lari", "Georgia"),
                new SCurrency("GGP", "Guernsey Pound", "Guernsey (UK)"),
                new SCurrency("GHS", "Ghanaian cedi", "Ghana"),
                new SCurrency("GIP", "Gibraltar pound", "Gibraltar (UK)"),
                new SCurrency("GMD", "Gambian dalasi", "Gambia"),
                new SCurrency("GNF", "Guinean franc", "Guinea"),
                new SCurrency("GTQ", "Guatemalan quetzal", "Guatemala"),
                new SCurrency("GYD", "Guyanese dollar", "Guyana"),
                new SCurrency("HNL", "Honduran lempira", "Honduras"),
                new SCurrency("HRK", "Croatian kuna", "Croatia"),
                new SCurrency("HTG", "Haitian gourde", "Haiti"),
                new SCurrency("HUF", "Hungarian forint", "Hungary"),
                new SCurrency("IDR", "Indonesian rupiah", "Indonesia"),
                new SCurrency("ILS", "Israeli new sheqel", "Israel"),
                new SCurrency("IMP", "Manx pound", "Isle of Man (UK)"),
                new SCurrency("INR", "Indian rupee", "India"),
                new SCurrency("IQD", "Iraqi dinar", "Iraq"),
                new SCurrency("IRR", "Iranian rial", "Iran"),
                new SCurrency("ISK", "Icelandic krona", "Iceland"),
                new SCurrency("JEP", "Jersey pound", "Jersey (UK)"),
                new SCurrency("JMD", "Jamaican dollar", "Jamaica"),
                new SCurrency("JOD", "Jordanian dinar", "Jordan"),
                new SCurrency("KES", "Kenyan shilling", "Kenya"),
                new SCurrency("KGS", "Kyrgyzstani som", "Kyrgyzstan"),
                new SCurrency("KHR", "Cambodian riel", "Cambodia"),
                new SCurrency("KMF", "Comorian franc", "Comoros"),
                new SCurrency("KPW", "North Korean won", "North Korea"),
                new SCurrency("KRW", "South Korean won", "South Korea"),
                new SCurrency("KWD", "Kuwaiti dinar", "Kuwait"),
                new SCurrency("KYD", "Cayman Islands dollar", "Cayman Islands (UK)"),
                new SCurrency("KZT", "Kazakhstani tenge", "Kazakhstan"),
                new SCurrency("LAK", "Lao kip", "Laos"),
                new SCurrency("LBP", "Lebanese pound", "Lebanon"),
                new SCurrency("LKR", "Sri Lankan rupee", "Sri Lanka"),
                new SCurrency("LRD", "Liberian dollar", "Liberia"),
                new SCurrency("LSL", "Lesotho loti", "Lesotho"),
                new SCurrency("LYD", "Libyan dinar", "Libya"),
                new SCurrency("MAD", "Moroccan dirham", "Morocco"),
                new SCurrency("MDL", "Moldovan leu", "Moldova"),
                new SCurrency("MGA", "Malagasy ariary", "Madagascar"),
                new SCurrency("MKD", "Macedonian denar", "Macedonia"),
                new SCurrency("MMK", "Myanmar kyat", "Myanmar"),
                new SCurrency("MNT", "Mongolian tugrik", "Mongolia"),
                new SCurrency("MOP", "Macanese pataca", "Macau (China)"),
                new SCurrency("MRO", "Mauritanian ouguiya", "Mauritania"),
                new SCurrency("MUR", "Mauritian rupee", "Mauritius"),
                new SCurrency("MVR", "Maldivian rufiyaa", "Maldives"),
                new SCurrency("MWK", "Malawian kwacha", "Malawi"),
                new SCurrency("MYR", "Malaysian ringgit", "Malaysia"),
                new SCurrency("MZN", "Mozambican metical", "Mozambique"),
                new SCurrency("NAD", "Namibian dollar", "Namibia"),
                new SCurrency("NGN", "Nigerian naira", "Nigeria"),
                new SCurrency("NIO", "Nicaraguan cordoba", "Nicaragua"),
                new SCurrency("NPR", "Nepalese rupee", "Nepal"),
                new SCurrency("OMR", "Omani rial", "Oman"),
                new SCurrency("PEN", "Peruvian nuevo sol", "Peru"),
                new SCurrency("PGK", "Papua New Guinean kina", "Papua New Guinea"),
                new SCurrency("PHP", "Philippine peso", "Philippines"),
                new SCurrency("PKR", "Pakistani rupee", "Pakistan"),
                new SCurrency("PLN", "Polish zloty", "Poland"),
                new SCurrency("PYG", "Paraguayan guarani", "Paraguay"),
                new SCurrency("QAR", "Qatari riyal", "Qatar"),
                new SCurrency("RON", "Romanian leu", "Romania"),
                new SCurrency("RSD", "Serbian dinar", "Serbia"),
                new SCurrency("RWF", "Rwandan franc", "Rwanda"),
                new SCurrency("SAR", "Saudi riyal", "Saudi Arabia"),
                new SCurrency("SBD", "Solomon Islands dollar", "Solomon Islands"),
                new SCurrency("SCR", "Seychellois rupee", "Seychelles"),
                new SCurrency("SDG", "Sudanese pound", "Sudan"),
                new SCurrency("SHP", "Saint Helena pound", "Saint Helena (UK)"),
                new SCurrency("SLL", "Sierra Leonean leone", "Sierra Leone"),
                new SCurrency("SOS", "Somali shilling", "Somalia"),
                new SCurrency("SRD", "Surinamese dollar", "Suriname"),
                new SCurrency("SSP", "South Sudanese pound", "South Sudan"),
                new SCurrency("STD", "Sao Tome and Principe dobra", "Sao Tome and Principe"),
                new SCurrency("SYP", "Syrian pound", "Syria"),
                new SCurrency("SZL", "Swazi lilangeni", "Swaziland"),
                new SCurrency("THB", "Thai baht", "Thailand"),
                new SCurrency("TJS", "Tajikistani somoni", "Tajikistan"),
                new SCurrency("TMT", "Turkmenistani manat", "Turkmenistan"),
                new SCurrency("TND", "Tunisian dinar", "Tunisia"),
                new SCurrency("TOP", "Tongan paʻanga", "Tonga"),
                new SCurrency("TRY", "Turkish lira", "Turkey"),
                new SCurrency("TTD", "Trinidad and Tobago dollar", "Trinidad and Tobago"),
                new SCurrency("TWD", "New Taiwan dollar", "Taiwan"),
                new SCurrency("TZS", "Tanzanian shilling", "Tanzania"),
                new SCurrency("UAH", "Ukrainian hryvnia", "Ukraine"),
                new SCurrency("UGX", "Ugandan shilling", "Uganda"),
                new SCurrency("UYU", "Uruguayan peso", "Uruguay"),
                new SCurrency("UZS", "Uzbekistani som", "Uzbekistan"),
                new SCurrency("VEF", "Venezuelan bolivar", "Venezuela"),
                new SCurrency("VND", "Vietnamese dong", "Vietnam"),
                new SCurrency("VUV", "Vanuatu vatu", "Vanuatu"),
                new SCurrency("WST", "Samoan tala", "Samoa"),
                new SCurrency("XAF", "Central African CFA franc", "Central African Republic"),
                new SCurrency("XCD", "East Caribbean dollar", "Saint Vincent and the Grenadines"),
                new SCurrency("XDR", "SDR (Special Drawing Right)", "International Monetary Fund (IMF)"),
                new SCurrency("XOF", "West African CFA franc", "Togo"),
                new SCurrency("XPF", "CFP franc", "French Polynesia (France)"),
                new SCurrency("YER", "Yemeni rial", "Yemen"),
                new SCurrency("ZAR", "South African rand", "South Africa"),
                new SCurrency("ZMW", "Zambian kwacha", "Zambia")
            };
        }

        /// <summary>
        /// Turns each unit_conversions child of the root content element into a UnitItem. An
        /// element is used only if it has a status attribute, whose value is never inspected. A
        /// document without a content root gives an empty list. A missing child element leaves the
        /// matching field as the new UnitItem had it.
        /// </summary>
        private List<UnitItem> ParseUnitsXml(XDocument doc)
        {
            List<UnitItem> res = new List<UnitItem>();
            // Element looks only at the top level of the document, so content must be the root
            // element, matched by exact name.
            var el = doc.Element("content");
            if (el != null)
            {
                foreach (var unitEl in el.Elements("unit_conversions"))
                {
                    UnitItem item = new UnitItem();

                    var status = unitEl.Attribute("status");
                    // Entries without a status attribute are dropped entirely rather than added
                    // with empty fields.
                    if (status != null)
                    {
                        // XElement.Value joins all descendant text of the element, so nested
                        // markup inside code would be flattened into one string.
                        if (unitEl.Element("code") != null)
                            item.code = unitEl.Element("code").Value;

                        if (unitEl.Element("description") != null)
                            item.description = unitEl.Element("description").Value;

                        if (unitEl.Element("unit_type") != null)
                            item.unit_type = unitEl.Element("unit_type").Value;

                        // Every numeric field follows one rule: an absent element leaves the field
                        // alone, and text that int.TryParse rejects becomes int.MinValue. For
                        // example, "12" gives 12, while "1.5" or an empty element gives
                        // int.MinValue.
                        if (unitEl.Element("convert_i") != null)
                        {
                            int val;
                            if(int.TryParse(unitEl.Element("convert_i").Value, out val))
                                item.convert_i = val;
                            else 
                                item.convert_i = int.MinValue;
                        }

                        if (unitEl.Element("convert_x") != null)
                        {
                            int val;
                            if (int.TryParse(unitEl.Element("convert_x").Value, out val))
                                item.convert_x = val;
                            else
                                item.convert_x = int.MinValue;
                        }

                        // The offsets use the same absent or unparsable rule. A leading sign is
                        // accepted, so "-3" parses to -3.
                        if (unitEl.Element("offset_i") != null)
                        {
                            int val;
                            if (int.TryParse(unitEl.Element("offset_i").Value, out val))
                                item.offset_i = val;
                            else
                                item.offset_i = int.MinValue;
                        }

                        if (unitEl.Element("offset_x") != null)
                        {
                            int val;
                            if (int.TryParse(unitEl.Element("offset_x").Value, out val))
                                item.offset_x = val;
                            else
                                item.offset_x = int.MinValue;
                        }

                        // is_ok and is_used are parsed as integers, not booleans, so text such as
                        // "true" becomes int.MinValue.
                        if (unitEl.Element("is_ok") != null)
                        {
                            int val;
                            if (int.TryParse(unitEl.Element("is_ok").Value, out val))
                                item.is_ok = val;
                            else
                                item.is_ok = int.MinValue;
                        }

                        if (unitEl.Element("is_used") != null)
                        {
                            int val;
                            if (int.TryParse(unitEl.Element("is_used").Value, out val))
                                item.is_used = val;
                            else
                                item.is_used = int.MinValue;
                        }

                        // Items whose code is exactly "TMT" are parsed but not added. The
                        // comparison is case-sensitive, so "tmt" would be kept.
                        if (item.code != "TMT")
                            res.Add(item);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Parses the cross_conversions children of the content root into CrossUnitItem records. It
        /// uses the same status-attribute filter and missing-element rules as ParseUnitsXml but
        /// excludes no codes.
        /// </summary>
        private List<CrossUnitItem> ParseCrossUnitsXml(XDocument doc)
        {
            List<CrossUnitItem> res = new List<CrossUnitItem>();
            var el = doc.Element("content");
            if (el != null)
            {
                foreach (var unitEl in el.Elements("cross_conversions"))
                {
                    CrossUnitItem item = new CrossUnitItem();

                    // Same status filter as for units: an attribute must be present, and its value
                    // does not matter.
                    var status = unitEl.Attribute("status");
                    if (status != null)
                    {
                        if (unitEl.Element("commodity") != null)
                            item.commodity = unitEl.Element("commodity").Value;

                        if (unitEl.Element("from_type") != null)
                            item.from_type = unitEl.Element("from_type").Value;

                        if (unitEl.Element("to_type") != null)
                            item.from_type = unitEl.Element("to_type").Value;

                        // roots is split on semicolons with empty pieces removed, so "a;;b;"
                        // yields the two entries a and b, and an empty element yields an empty
                        // list.
                        if (unitEl.Element("roots") != null)
                            item.roots = unitEl.Element("roots").Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                        // The numeric conversion fields use the same int.MinValue value for
                        // unparsable text as ParseUnitsXml.
                        if (unitEl.Element("convert_i") != null)
                        {
                            int val;
                            if (int.TryParse(unitEl.Element("convert_i").Value, out val))
                                item.convert_i = val;
                            else
                                item.convert_i = int.MinValue;
                        }

                        if (unitEl.Element("convert_x") != null)
                        {
                            int val;
                            if (int.TryParse(unitEl.Element("convert_x").Value, out val))
                                item.convert_x = val;
                            else
                                item.convert_x = int.MinValue;
                        }

                        // Every entry with a status attribute is added, even when all of its child
                        // elements were absent.
                        res.Add(item);
                    }
                }
            }

            return res;
        }
    }
}
