/*
 * Holds lookup lists of currencies, unit codes and cross-unit commodity names behind one lazily
 * created shared instance. The currency list is built in code, and it is rebuilt whenever
 * AllowIDFX is assigned so that each entry's isIDFX flag follows the setting. Unit and cross-unit
 * data come from Units.xml and CrossUnits.xml in Constants.DataFolder and are read once, when the
 * instance is first built. ParseUnitsXml and ParseCrossUnitsXml turn each file's records into
 * structs, and of those only the codes and commodity names are kept. A missing or unreadable file
 * leaves the matching list null rather than empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace CommonUtility
{
    /// <summary>
    /// One record from CrossUnits.xml as filled by ParseCrossUnitsXml, of which the collection
    /// keeps only commodity. A field whose element is absent keeps its default of null or 0.
    /// </summary>
    public struct CrossUnitItem
    {

        /// <summary>
        /// This value is copied into myAllCrossUnits, and duplicates in the file stay duplicated
        /// there.
        /// </summary>
        public string commodity;

        public string from_type;

        public string to_type;

        /// <summary>
        /// Mantissa of the conversion factor. It holds Int32.MinValue when the element exists but
        /// its text is not an integer, and 0 when the element is absent.
        /// </summary>
        public int convert_i;

        /// <summary>
        /// Power-of-ten exponent paired with convert_i. It uses the same MinValue and 0 defaults.
        /// </summary>
        public int convert_x;

        /// <summary>
        /// Computed as convert_i × 10^convert_x, so 254 and -2 give 2.54. An exponent left at
        /// Int32.MinValue makes Math.Pow underflow to 0, and a missing convert_i also gives 0.
        /// </summary>
        public double Convert { get { return convert_i * Math.Pow(10, convert_x); } }

        /// <summary>
        /// Pieces of the roots element split on ';' with empty pieces dropped. It is null when the
        /// element is absent, and an empty list when the element holds only separators.
        /// </summary>
        public List<string> roots;
    }
    /// <summary>
    /// One record from Units.xml as filled by ParseUnitsXml, of which only code reaches myAllUnits.
    /// Numeric fields get 0 when their element is missing and Int32.MinValue when it fails to
    /// parse.
    /// </summary>
    public struct UnitItem
    {
        /// <summary>
        /// Every '/' in this code has already been replaced by '⁄', so the code differs from the
        /// file text wherever a slash appeared. Lookups against myAllUnits need the replaced form.
        /// </summary>
        public string code;

        public string description;

        public string unit_type;

        public int convert_i;

        public int convert_x;

        public int offset_i;

        public int offset_x;

        /// <summary>
        /// Entries are kept whatever is_ok and is_used hold. ParseUnitsXml filters only on the
        /// status attribute and the TMT code.
        /// </summary>
        public int is_ok;

        public int is_used;

        /// <summary>
        /// Factor convert_i × 10^convert_x, so 3048 and -4 give 0.3048.
        /// </summary>
        public double Convert { get { return convert_i * Math.Pow(10, convert_x); } }
        /// <summary>
        /// Built the same way from offset_i and offset_x, so 4596 and -1 give 459.6. Absent
        /// elements give 0.
        /// </summary>
        public double Offset { get { return offset_i * Math.Pow(10, offset_x); } }
    }
    /// <summary>
    /// Currency entry built by LoadCurrencies. Code, description and isIDFX can be set only through
    /// the constructor, while country is a public field. Because this is a struct, changing country
    /// on an element read from a List changes only the copy.
    /// </summary>
    public struct SCurrency
    {
        /// <summary>
        /// isIDFX defaults to false, so entries listed without the fourth argument are never
        /// flagged.
        /// </summary>
        public SCurrency(string code, string description, string country, bool isIDFX = false)
        {
            this.code = code;
            this.description = description;
            this.country = country;
            this.isIDFX = isIDFX;
        }

        public string code { get; private set; }
        public string description { get; private set; }
        public string country;
        public bool isIDFX { get; private set; }

        /// <summary>
        /// Returns only the code, e.g. "EUR", so lists and string formatting show the currency by
        /// its code.
        /// </summary>
        public override string ToString()
        {
            return code;
        }
    }
    /// <summary>
    /// These are const strings, so their values are compiled into any calling assembly, and
    /// changing them means rebuilding those callers.
    /// </summary>
    public class ConstantsUoM
    {
        public const string beginUoM = "[";
        public const string endUoM = "]";
        public const string forexAndUnitSeparator = "/";
    }
    /// <summary>
    /// The constructor is private, so Instance is the only way to get an object. Building it reads
    /// both XML files, so the first Instance access does file I/O. The three lists are public
    /// fields that callers can replace or modify.
    /// </summary>
    public class UnitsfMeasureCollection
    {
        /// <summary>
        /// Decides whether the currencies that pass AllowIDFX in LoadCurrencies carry isIDFX =
        /// true. Assigning it, even to the same value, rebuilds the list.
        /// </summary>
        public bool AllowIDFX
        {
            get
            {
                return myAllowIDFX;
            }
            set
            {
                // The field must be set before LoadCurrencies runs, because LoadCurrencies reads
                // AllowIDFX. Swapping these two lines would build the list from the old value.
                myAllowIDFX = value;
                // A new list replaces the old one, so a caller still holding the previous list
                // keeps the old flags.
                myAllCurrencies = LoadCurrencies();
            }
        }


        /// <summary>
        /// Every entry starts with isIDFX false, because myAllowIDFX is still false during
        /// construction. The list is never null once construction has finished.
        /// </summary>
        public List<SCurrency> myAllCurrencies;

        /// <summary>
        /// Codes from Units.xml in file order, after the '/' replacement and with TMT removed. It
        /// stays null if the file is missing or loading throws.
        /// </summary>
        public List<string> myAllUnits;

        /// <summary>
        /// Commodity names from CrossUnits.xml in file order. It stays null if the file is missing
        /// or loading throws.
        /// </summary>
        public List<string> myAllCrossUnits;

        /// <summary>
        /// Backing field for AllowIDFX. Writing it directly skips the currency rebuild, so assign
        /// through the property.
        /// </summary>
        private bool myAllowIDFX;

        private UnitsfMeasureCollection()
        {
            // Runs first and needs no file, so currencies are available even when both XML loads
            // below fail.
            myAllCurrencies = LoadCurrencies();
            // The path is recorded even when the file does not exist.
            UnitsFilePath = Path.Combine(Constants.DataFolder, "Units.xml");
            if (File.Exists(UnitsFilePath))
            {
                // Any exception from loading or parsing is swallowed, leaving myAllUnits null, and
                // the cross-units file is still attempted afterwards.
                try
                {
                    var doc = XDocument.Load(UnitsFilePath);
                    var items = ParseUnitsXml(doc);
                    // Only the codes are kept, and the parsed conversion and offset values are
                    // discarded.
                    myAllUnits = items.Select(x => x.code).ToList();
                }
                catch (Exception)
                {
                }
            }
            // Loaded independently of Units.xml, so a failure in one file does not affect the
            // other list.
            CrossUnitsFilePath = Path.Combine(Constants.DataFolder, "CrossUnits.xml");
            if (File.Exists(CrossUnitsFilePath))
            {
                try
                {
                    var doc = XDocument.Load(CrossUnitsFilePath);
                    var items = ParseCrossUnitsXml(doc);
                    // Only commodity names are kept, and the from and to types, roots and factors
                    // are discarded.
                    myAllCrossUnits = items.Select(x => x.commodity).ToList();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Builds a new list on each call and reads AllowIDFX for each flagged entry, so the flags
        /// match the property at call time. Entries without the fourth argument, such as USX, GBX
        /// and AED, stay false either way.
        /// </summary>
        private List<SCurrency> LoadCurrencies()
        {
            return new List<SCurrency>()
            {
                new SCurrency("USD", "United States dollar", "United States of America", AllowIDFX),
                new SCurrency("USX", "United States dollar", "United States of America"),
                new SCurrency("EUR", "European euro", "European Union", AllowIDFX),
                new SCurrency("JPY", "Japanese yen", "Japan", AllowIDFX),
                new SCurrency("GBP", "Pound sterling", "United Kingdom", AllowIDFX),
                new SCurrency("GBX", "Pence sterling", "United Kingdom"),
                new SCurrency("AUD", "Australian dollar", "Australia", AllowIDFX),
                new SCurrency("CHF", "Swiss franc", "Switzerland", AllowIDFX),
                new SCurrency("CAD", "Canadian dollar", "Canada", AllowIDFX),
                new SCurrency("MXN", "Mexican peso", "Mexico", AllowIDFX),
                new SCurrency("CNY", "Chinese Yuan Renminbi", "China", AllowIDFX),
                new SCurrency("NZD", "New Zealand dollar", "New Zealand", AllowIDFX),
                new SCurrency("SEK", "Swedish krona", "Sweden", AllowIDFX),
                new SCurrency("RUB", "Russian ruble", "Russia", AllowIDFX),
                new SCurrency("HKD", "Hong Kong dollar", "Hong Kong (China)", AllowIDFX),
                new SCurrency("NOK", "Norwegian krone", "Norway", AllowIDFX),
                new SCurrency("SGD", "Singapore dollar", "Singapore", AllowIDFX),
                new SCurrency("AED", "UAE dirham", "United Arab Emirates"),
                new SCurrency("AFN", "Afghan afghani", "Afghanistan"),
                new SCurrency("ALL", "Albanian lek", "Albania"),
                new SCurrency("AMD", "Armenian dram", "Armenia"),
                new SCurrency("ANG", "Netherlands Antillean guilder", "Curaçao (Netherlands)"),
                new SCurrency("AOA", "Angolan kwanza", "Angola"),
                new SCurrency("ARS", "Argentine peso", "Argentina", AllowIDFX),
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
                new SCurrency("BRL", "Brazilian real", "Brazil", AllowIDFX),
                new SCurrency("BSD", "Bahamian dollar", "Bahamas"),
                new SCurrency("BTN", "Bhutanese ngultrum", "Bhutan"),
                new SCurrency("BWP", "Botswana pula", "Botswana"),
                new SCurrency("BYR", "Belarusian ruble", "Belarus"),
                new SCurrency("BZD", "Belize dollar", "Belize"),
                new SCurrency("CDF", "Congolese franc", "Congo, Democratic Republic of the"),
                new SCurrency("CLP", "Chilean peso", "Chile"),
                new SCurrency("COP", "Colombian peso", "Colombia", AllowIDFX),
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
                new SCurrency("INR", "Indian rupee", "India", AllowIDFX),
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
        /// Reads each unit_conversions child of the root content element into a UnitItem. A
        /// document without a content root yields an empty list, and every child element within a
        /// record is optional.
        /// </summary>
        private List<UnitItem> ParseUnitsXml(XDocument doc)
        {
            var res = new List<UnitItem>();
            var xcontent = doc.Element("content");
            if (xcontent != null)
            {
                foreach (var urunits in xcontent.Elements("unit_conversions"))
                {
                    var ru = new UnitItem();
                    // Only the attribute's presence is checked, and its value, even an empty one,
                    // is ignored. Records without it are skipped entirely.
                    if (urunits.Attribute("status") != null)
                    {
                        if (urunits.Element("code") != null)
                        {
                            //since the sub "/" influnce the file path, I change the "/" to be "⁄" to aviod this problem
                            ru.code = urunits.Element("code").Value.Replace("/", "⁄");
                        }
                        if (urunits.Element("description") != null)
                        {
                            ru.description = urunits.Element("description").Value;
                        }
                        if (urunits.Element("unit_type") != null)
                        {
                            ru.unit_type = urunits.Element("unit_type").Value;
                        }
                        // Each numeric field follows the same pattern. An absent element leaves 0,
                        // and text that is not an integer, such as "1.5" or "", stores
                        // Int32.MinValue.
                        if (urunits.Element("convert_i") != null)
                        {
                            int convert_i;
                            if (Int32.TryParse(urunits.Element("convert_i").Value, out convert_i))
                                ru.convert_i = convert_i;
                            else
                                ru.convert_i = Int32.MinValue;
                        }
                        if (urunits.Element("convert_x") != null)
                        {
                            int convert_x;
                            if (Int32.TryParse(urunits.Element("convert_x").Value, out convert_x))
                                ru.convert_x = convert_x;
                            else
                                ru.convert_x = Int32.MinValue;
                        }
                        if (urunits.Element("offset_i") != null)
                        {
                            int offset_i;
                            if (Int32.TryParse(urunits.Element("offset_i").Value, out offset_i))
                                ru.offset_i = offset_i;
                            else
                                ru.offset_i = Int32.MinValue;
                        }
                        if (urunits.Element("offset_x") != null)
                        {
                            int offset_x;
                            if (Int32.TryParse(urunits.Element("offset_x").Value, out offset_x))
                                ru.offset_x = offset_x;
                            else
                                ru.offset_x = Int32.MinValue;
                        }
                        if (urunits.Element("is_ok") != null)
                        {
                            int is_ok;
                            if (Int32.TryParse(urunits.Element("is_ok").Value, out is_ok))
                                ru.is_ok = is_ok;
                            else
                                ru.is_ok = Int32.MinValue;
                        }
                        if (urunits.Element("is_used") != null)
                        {
                            int is_used;
                            if (Int32.TryParse(urunits.Element("is_used").Value, out is_used))
                                ru.is_used = is_used;
                            else
                                ru.is_used = Int32.MinValue;
                        }
                        //the unit tonne has no exchange rate
                        if (ru.code != "TMT")
                            res.Add(ru);
                    }

                }
            }
            // Records come back in file order. A record whose code is exactly TMT, compared
            // case-sensitively after the slash replacement, is left out. A record with no code
            // element is kept with a null code, because null differs from "TMT".
            return res;
        }

        /// <summary>
        /// Same shape as ParseUnitsXml but over cross_conversions elements. Every record with a
        /// status attribute is added, even one lacking a commodity element, and there is no code
        /// exclusion.
        /// </summary>
        private List<CrossUnitItem> ParseCrossUnitsXml(XDocument doc)
        {
            var res = new List<CrossUnitItem>();
            var xcontent = doc.Element("content");
            if (xcontent != null)
            {
                foreach (var xunit in xcontent.Elements("cross_conversions"))
                {
                    var item = new CrossUnitItem();
                    if (xunit.Attribute("status") != null)
                    {
                        if (xunit.Element("commodity") != null)
                        {
                            item.commodity = xunit.Element("commodity").Value;
                        }
                        if (xunit.Element("from_type") != null)
                        {
                            item.from_type = xunit.Element("from_type").Value;
                        }
                        if (xunit.Element("to_type") != null)
                        {
                            item.to_type = xunit.Element("to_type").Value;
                        }
                        if (xunit.Element("roots") != null)
                        {
                            // For example, "a;;b;" becomes [a, b].
                            item.roots = xunit.Element("roots").Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        }
                        // Uses the same rule as the unit parser: 0 when the element is absent,
                        // Int32.MinValue when its text is not an integer.
                        if (xunit.Element("convert_i") != null)
                        {
                            int convert_i;
                            if (Int32.TryParse(xunit.Element("convert_i").Value, out convert_i))
                                item.convert_i = convert_i;
                            else
                                item.convert_i = Int32.MinValue;
                        }
                        if (xunit.Element("convert_x") != null)
                        {
                            int convert_x;
                            if (Int32.TryParse(xunit.Element("convert_x").Value, out convert_x))
                                item.convert_x = convert_x;
                            else
                                item.convert_x = Int32.MinValue;
                        }
                        res.Add(item);
                    }

                }
            }
            return res;
        }

        /// <summary>
        /// Builds the collection on first read and returns the same object afterwards. Because
        /// ourInstance is public, assigning null to it makes the next read rebuild from the XML
        /// files.
        /// </summary>
        public static UnitsfMeasureCollection Instance
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new UnitsfMeasureCollection();
                }
                return ourInstance;
            }
        }

        /// <summary>
        /// Public backing field for Instance. Assigning an object here bypasses construction and
        /// the file reads.
        /// </summary>
        public static UnitsfMeasureCollection ourInstance;

        public string CurrenciesFilePath { get; private set; }

        /// <summary>
        /// Full path of Units.xml under Constants.DataFolder, set by the constructor whether or not
        /// the file exists.
        /// </summary>
        public string UnitsFilePath { get; private set; }

        /// <summary>
        /// Full path of CrossUnits.xml under Constants.DataFolder, set by the constructor whether
        /// or not the file exists.
        /// </summary>
        public string CrossUnitsFilePath { get; private set; }
    }
}
