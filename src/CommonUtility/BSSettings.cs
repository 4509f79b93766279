/*
 * Keeps user-level pricing inputs: two rates, plus the names of the option and underlying price
 * fields. The properties ending in ToUse give the values actually applied: they fall back to
 * BSServerSettings or to "Market" unless overriding is on. Settings round-trip through a
 * BSSettings XML element. Serialize writes each field as an attribute, and Deserialize rebuilds an
 * instance or returns null when a required attribute is missing or unreadable. Equals and
 * GetHashCode use the same five fields, so a CreateCopy result matches its source in both.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace CommonUtility
{
    public class BSSettings
    {
        public readonly Version SettingsVersion = new Version(0, 9, 0, 0);
        
        public const string DefaultOptionPriceField     = "Market";
        public const string DefaultUnderlyingPriceField = "Market";

        public bool OverrideServerSetting {get; set;}
        public double? InterestRate { get; set;}
        public double? DividendRate { get; set; }
        public string OptionPriceField { get; set; }
        public string UnderlyingPriceField { get; set; }

        public double InterestRateToUse { get { return getInterestRateToUse(InterestRate); } }
        /// <summary>
        /// A dividend rate that is not overridden falls back to the same server default interest
        /// rate used for InterestRateToUse.
        /// </summary>
        public double DividendRateToUse { get { return getInterestRateToUse(DividendRate); } }
        public string OptionPriceFieldToUse { get { return getPriceFieldToUse(OptionPriceField, DefaultOptionPriceField); } }
        public string UnderlyingPriceFieldToUse { get { return getPriceFieldToUse(UnderlyingPriceField, DefaultUnderlyingPriceField); } }

        private double getInterestRateToUse(double? value) 
        {
            // The stored rate wins only when both conditions hold; with OverrideServerSetting
            // false, an InterestRate of 0.05 is ignored and the server default, initially 0.02, is
            // returned.
            if(OverrideServerSetting && value != null)
                return value.Value;
            
            return BSServerSettings.Instance.DefaultInterestRate;
        }

        private string getPriceFieldToUse(string strCurrent, string strDefault)
        {
            // With override off, the default comes back even if a field is set; with override on,
            // "" gives "Market" and "Last" gives "Last".
            if (!OverrideServerSetting || (string.IsNullOrEmpty(strCurrent)))
                return strDefault;

            return strCurrent;
        }

        public XElement Serialize()
        {
            // All valid save them with current version
            if(InterestRate != null && DividendRate != null)
            {

                // XAttribute formats the bool as "true"/"false" and doubles invariantly, e.g. 0.02
                // as "0.02", which the InvariantCulture parse in Deserialize reads back. The price
                // fields must be non-null here, because XAttribute rejects a null value.
                return new XElement("BSSettings",
                    new XAttribute("Version", SettingsVersion),
                    new XAttribute("OverrideServerSetting", OverrideServerSetting),
                    new XAttribute("InterestRate", InterestRate),
                    new XAttribute("DividendRate", DividendRate),
                    new XAttribute("OptionPriceField", OptionPriceField),
                    new XAttribute("UnderlyingPriceField", UnderlyingPriceField));
            }
            // When either rate is unset, callers get null instead of an element.
            return null;
        }

        public override bool Equals(object obj)
        {
            // For any other type, including null, base.Equals does a reference comparison, so the
            // result is false.
            if(!(obj is BSSettings))
                return base.Equals(obj);

            var compare = obj as BSSettings;
            // Nullable Equals counts two unset rates as equal, so null and null match here.
            if(   OverrideServerSetting.Equals(compare.OverrideServerSetting)
               && InterestRate.Equals(compare.InterestRate)
               && DividendRate.Equals(compare.DividendRate)
               && OptionPriceField.Equals(compare.OptionPriceField)
               && UnderlyingPriceField.Equals(compare.UnderlyingPriceField)
              )
                return true;

            return false;

        }

        public static BSSettings CreateDefault()
        {
            // Override is off, so the ToUse properties read the server value and "Market" whatever
            // the rates hold.
            return new BSSettings()
            {
                OverrideServerSetting = false,
                InterestRate = 0.02,
                DividendRate = 0.02,
                OptionPriceField = DefaultOptionPriceField,
                UnderlyingPriceField = DefaultUnderlyingPriceField,
            };
        }

        public BSSettings CreateCopy()
        {
            // Every field is a string or a nullable value, so the copy shares no mutable state
            // with the source.
            return new BSSettings()
            {
                OverrideServerSetting = OverrideServerSetting,
                InterestRate = InterestRate,
                DividendRate = DividendRate,
                OptionPriceField = OptionPriceField,
                UnderlyingPriceField = UnderlyingPriceField
            };
        }

        public static BSSettings Deserialize(XElement elementNode)
        {
            Param.Check(elementNode.Name == "BSSettings", "Invalid Node");
            var bs = new BSSettings();

            Version version;
            var att = elementNode.Attribute("Version");
            if (att != null)
            {
                Version.TryParse(att.Value, out version);
            }

            // From here on, each attribute is required. Any missing or unparsable one makes the
            // whole result null, never a partly filled instance.
            att = elementNode.Attribute("OverrideServerSetting");
            if (att != null)
            {
                bool overrideServerSetting;
                // bool.TryParse ignores case, so "True" and "false" both parse.
                if (bool.TryParse(att.Value, out overrideServerSetting))
                {
                    bs.OverrideServerSetting = overrideServerSetting;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            att = elementNode.Attribute("InterestRate");
            if (att != null)
            {
                double dOut;
                // NumberStyles.Any with InvariantCulture reads "0.02" the same whatever the
                // machine locale.
                if (double.TryParse(att.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dOut))
                {
                    bs.InterestRate = dOut;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            att = elementNode.Attribute("DividendRate");
            if (att != null)
            {
                double dOut;
                if (double.TryParse(att.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dOut))
                {
                    bs.DividendRate = dOut;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            att = elementNode.Attribute("OptionPriceField");
            if (att != null)
            {
                // An empty value is kept as is; OptionPriceFieldToUse then resolves it to "Market"
                // when override is on.
                bs.OptionPriceField = att.Value;
            }
            else
            {
                return null;
            }

            att = elementNode.Attribute("UnderlyingPriceField");
            if (att != null)
            {
                bs.UnderlyingPriceField = att.Value;
            }
            else
            {
                return null;
            }

            return bs;
        }

        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing. With override false, whose hash is 0, the first
            // step gives 17*23+0 = 391.
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + OverrideServerSetting.GetHashCode();
                hash = hash * 23 + InterestRate.GetHashCode();
                hash = hash * 23 + DividendRate.GetHashCode();
                hash = hash * 23 + OptionPriceField.GetHashCode();
                hash = hash * 23 + UnderlyingPriceField.GetHashCode();
                return hash;
            }
        }
    }
}
