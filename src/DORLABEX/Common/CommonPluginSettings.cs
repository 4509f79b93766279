/*
 * Holds one user's plugin settings (date and time formats, list limits, display flags and how
 * nulls are shown) and keeps a single process-wide copy in step with a shared text file. The
 * string formats fall back to the current culture, or to optional Excel callbacks, when they are
 * blank. The three null-display choices can also be packed into a three-character code and
 * unpacked again, in both directions through XLBaseParams objects. Settings move to and from XML
 * through Serialize and the Deserialize or setXML readers. CurrentSettings reloads the shared
 * instance whenever the file's change count differs from the last one recorded, and writes the XML
 * back when it is assigned.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using CU.Core;                              // SharedTextFile
using DORLABEX.Base;                              // XLBaseParams

namespace DORLABEX.Common
{
    public class CommonPluginSettings
	{ public static string ELEMENT_NAME = "PluginSettings";
      /// <summary>
      /// Compared case-insensitively by IsDefaultNullDisplay. Its first character 'F' is the code
      /// encodeDisplayNullVolumeAs0 gives for false.
      /// </summary>
      public const  string DefaultNullDisplay = "FBB";
       /// <summary>
       /// Set by any of the three null-display attributes when XML is read, and checked by
       /// FixNullDisplayCompatibility. SetDefaults does not clear it, so once an instance has
       /// loaded such an attribute, later setXML calls on that instance skip the compatibility
       /// mapping.
       /// </summary>
       internal     bool   IsNullDisplayLoaded;

        /// <summary>
        /// Leaves strings null, numbers zero and flags false. Call SetDefaults, or use
        /// CreateDefaults, before Serialize, because XAttribute rejects a null value.
        /// </summary>
        public CommonPluginSettings()
                   {
                   }

        //--------------------------------------------------------------------------------------
        public string QuotesDateFormat           { get; set; }
        /// <summary>
        /// The GetSafe methods treat a null or whitespace-only value here and in the other format
        /// properties as unset.
        /// </summary>
        public string QuotesTimeFormat           { get; set; }

        /// <summary>
        /// Used for intraday timelines. SetDefaults fills it with the regional date and time joined
        /// by one space.
        /// </summary>
        public string IntradayTimelineDateFormat { get; set; }
        /// <summary>
        /// Used for non-intraday timelines. It defaults to the regional date pattern alone.
        /// </summary>
        public string DWMTimelineDateFormat      { get; set; }

        /// <summary>
        /// Returns the stored format, or the regional date format when it is blank. Either way the
        /// caller never gets an empty pattern, unless the culture pattern itself is empty.
        /// </summary>
        public string GetSafeDWMTimelineDateFormat()
                    { string result;
                      if (String.IsNullOrWhiteSpace(DWMTimelineDateFormat))
                         result = getRegionalDateFormat();
                      else result = DWMTimelineDateFormat;
                      return result;
                    }

        /// <summary>
        /// Blank falls back to the regional date plus a space plus the regional time. With en-US
        /// and no callbacks that gives "M/d/yyyy h:mm tt".
        /// </summary>
        public string GetSafeIntradayTimelineDateFormat()
                    { string result;
                      if (String.IsNullOrWhiteSpace(IntradayTimelineDateFormat))
                         result = getRegionalDateFormat() + " " + getRegionalTimeFormat();
                      else result = IntradayTimelineDateFormat;
                      return result;
                    }

        /// <summary>
        /// Chooses between the intraday and the non-intraday timeline format, so callers need only
        /// the intraday flag.
        /// </summary>
        public string GetSafeTimelineFormat(bool isIntraday)
                    { if (isIntraday)
                         return GetSafeIntradayTimelineDateFormat();
                      return GetSafeDWMTimelineDateFormat();
                    }

        /// <summary>
        /// Same fallback as the timeline getters, using the quotes date format.
        /// </summary>
        public string GetSafeQuotesDateFormat()
                    { string result;
                      if (String.IsNullOrWhiteSpace(QuotesDateFormat))
                         result = getRegionalDateFormat();
                      else result = QuotesDateFormat;
                      return result;
                    }

        /// <summary>
        /// Blank falls back to the regional time pattern only, with no date part.
        /// </summary>
        public string GetSafeQuotesTimeFormat()
                    { string result;
                      if (String.IsNullOrWhiteSpace(QuotesTimeFormat))
                         result = getRegionalTimeFormat();
                      else result = QuotesTimeFormat;
                      return result;
                    }

        /// <summary>
        /// Defaults to 6. Deserialize accepts any integer that parses and skips a value that does
        /// not parse.
        /// </summary>
        public int MaxFrequent       { get; set; }
        /// <summary>
        /// Same default and parsing rules as MaxFrequent.
        /// </summary>
        public int MaxRecent         { get; set; }

        /// <summary>
        /// Besides being stored, this flag decides which null-display values
        /// FixNullDisplayCompatibility assigns when no explicit null-display attribute was loaded.
        /// </summary>
        public bool ShowEmptyStringInsteadNULL { get; set; }

        /// <summary>
        /// Option list owned by NullDisplaySettings. The encode and decode helpers index element 0
        /// and each item's first character, so the list must be non-empty with non-empty items.
        /// </summary>
        public static string[] DisplayNullStringAndDateOptions => NullDisplaySettings.StringAndDateOptions;
        /// <summary>
        /// Same shape requirements as the string-and-date list, but applied to number options.
        /// </summary>
        public static string[] DisplayNullNumberOptions        => NullDisplaySettings.NumberOptions;

        /// <summary>
        /// Free text. It is matched against DisplayNullStringAndDateOptions only by its first
        /// letter when encoded.
        /// </summary>
        public string DisplayNullStringAndDateAs
                    { get;
                      set;
                    }

        /// <summary>
        /// Matched against DisplayNullNumberOptions by first letter when encoded.
        /// </summary>
        public string DisplayNullNumberAs
                    { get;
                      set;
                    }

        /// <summary>
        /// Stored as set. Only DecodeNullDisplayOptions ties it to the number option being blank.
        /// </summary>
        public bool DisplayNullVolumeAs0
                   { get;
                     set;
                   }

        /// <summary>
        /// Computed on each read from the three current null-display values and never cached.
        /// Setting the parts changes it at once.
        /// </summary>
        public string NullDisplay
                   { get { return EncodeNullDisplayOptions(DisplayNullVolumeAs0, DisplayNullStringAndDateAs, DisplayNullNumberAs); }
                   }

        /// <summary>
        /// A null argument yields false, since String.Equals with a null operand and a non-null
        /// constant is false.
        /// </summary>
        public static bool IsDefaultNullDisplay(string nullDisplay)
                          { return String.Equals(nullDisplay, DefaultNullDisplay, StringComparison.OrdinalIgnoreCase);
                          }

        /// <summary>
        /// The else pairs with the inner if, so both branches run only when no null-display
        /// attribute was loaded. Strings and dates then become "Blank" in either case, numbers
        /// become "Blank" or "0" depending on ShowEmptyStringInsteadNULL, and the volume flag is
        /// cleared. Only setXML calls this; the static Deserialize does not.
        /// </summary>
        internal void FixNullDisplayCompatibility()
                    { if (!IsNullDisplayLoaded)
                          if (ShowEmptyStringInsteadNULL)
                             { DisplayNullStringAndDateAs = "Blank";
                               DisplayNullNumberAs        = "Blank";
                               DisplayNullVolumeAs0       = false;
                             }
                          else { DisplayNullStringAndDateAs = "Blank";
                                 DisplayNullNumberAs        = "0";
                                 DisplayNullVolumeAs0       = false;
                               }
                    }

        /// <summary>
        /// Defaults to false. It is serialized and read back as a Boolean.
        /// </summary>
        public bool ShowSymbolsDescription { get; set; }
        /// <summary>
        /// Defaults to true. The XML attribute is spelled "ShowSearchAutosuggest" with a lowercase
        /// s, and both the reader and the writer use that spelling.
        /// </summary>
        public bool ShowSearchAutoSuggest  { get; set; }


        //--------------------------------------------------------------------------------------
        public static Func<string> XLDateFormatCB // Excel callback, can be null
                                   { get;
                                     // When unset, or when it returns null or an empty string,
                                     // getRegionalDateFormat uses CurrentCulture.ShortDatePattern
                                     // instead.
                                     set;
                                   }

        public static Func<string> XLTimeFormatCB // Excel callback, can be null
                                   { get;
                                     // Same fallback as XLDateFormatCB, but to ShortTimePattern.
                                     set;
                                   }


        //--------------------------------------------------------------------------
        private static char encodeDisplayNullVolumeAs0(bool displayNullVolumeAs0)
                           { if (!displayNullVolumeAs0) return 'F';
                             // Writes 'T' for true and 'F' for false. The decoder checks only for
                             // 'T' ignoring case, so any other character reads as false.
                             return 'T';
                           }

        /// <summary>
        /// Upper-cases first, so both 't' and 'T' decode to true.
        /// </summary>
        private static bool decodeDisplayNullVolumeAs0(char ch)
                    { return Char.ToUpper(ch) == 'T';
                    }

        /// <summary>
        /// Returns the upper-cased first letter of the option when some available item starts with
        /// that letter, ignoring case. Otherwise, and for a null or empty option, it returns the
        /// first item's first character as written, without upper-casing it.
        /// </summary>
        private static char encodeDisplayOption(string option, string[] availableOptions)
                    { if (String.IsNullOrEmpty(option)) return availableOptions[0][0];
                      char key = Char.ToUpper(option[0]);
                      foreach (string item in availableOptions)
                              { char itemKey = Char.ToUpper(item[0]);
                                if (key == itemKey) return key;
                              }
                      return availableOptions[0][0];
                    }

        /// <summary>
        /// Returns the first item whose upper-cased initial equals the upper-cased character. If
        /// two items share an initial, the earlier one always wins. An unmatched character yields
        /// item 0.
        /// </summary>
        private static string decodeDisplayOption(char ch, string[] availableOptions)
                    { ch = Char.ToUpper(ch);
                      foreach (string item in availableOptions)
                              { char itemKey = Char.ToUpper(item[0]);
                                if (ch == itemKey) return item;
                              }
                      return availableOptions[0];
                    }

        /// <summary>
        /// Binds encodeDisplayOption to the string-and-date option list.
        /// </summary>
        private static char encodeDisplayNullStringAndDateAs(string value)
                    { return encodeDisplayOption(value, DisplayNullStringAndDateOptions);
                    }

        /// <summary>
        /// Binds decodeDisplayOption to the string-and-date option list.
        /// </summary>
        private static string decodeDisplayNullStirngAndDateAs(char ch)
                    { return decodeDisplayOption(ch, DisplayNullStringAndDateOptions);
                    }

        /// <summary>
        /// Binds encodeDisplayOption to the number option list.
        /// </summary>
        private static char encodeDisplayNullNumberAs(string value)
                    { return encodeDisplayOption(value, DisplayNullNumberOptions);
                    }

        /// <summary>
        /// Binds decodeDisplayOption to the number option list.
        /// </summary>
        private static string decodeDisplayNullNumberAs(char ch)
                    { return decodeDisplayOption(ch, DisplayNullNumberOptions);
                    }

        /// <summary>
        /// Delegates to NullDisplaySettings.IsBlankOption, which decides whether the volume flag
        /// survives decoding.
        /// </summary>
        private static bool isBlankDisplayNullOption(string s)
                    { return NullDisplaySettings.IsBlankOption(s);
                    }


		/// <summary>
		/// Builds the code in a fixed order: volume flag, string-and-date option, number option.
		/// For example, (false, "Blank", "0") gives 'F', then 'B' if some string option starts with
		/// B, else that list's first initial, then '0' if some number option starts with '0', else
		/// that list's first initial.
		/// </summary>
		public static string EncodeNullDisplayOptions(bool displayNullVolumeAs0, string displayNullStringAndDateAs, string displayNullNumberAs)
                   { char ch0 = encodeDisplayNullVolumeAs0(displayNullVolumeAs0);
                     char ch1 = encodeDisplayNullStringAndDateAs(displayNullStringAndDateAs);
                     char ch2 = encodeDisplayNullNumberAs(displayNullNumberAs);
                     StringBuilder sb = new StringBuilder();
                     sb.Append(ch0);
                     sb.Append(ch1);
                     sb.Append(ch2);
                     return sb.ToString();
                   }

        /// <summary>
        /// Any value that is not exactly three characters, null included, is decoded from '?'
        /// placeholders. Unless an option starts with '?', each list then falls back to its first
        /// entry, and the method returns false. The out values are always assigned.
        /// </summary>
        public static bool DecodeNullDisplayOptions(string value, out bool displayNullVolumeAs0, out string displayNullStringAndDateAs, out string displayNullNumberAs)
                   { bool   valid = (value != null) && (value.Length == 3);
                     char   ch0 = valid ? value[0] : '?';
                     char   ch1 = valid ? value[1] : '?';
                     char   ch2 = valid ? value[2] : '?';
                     displayNullStringAndDateAs = decodeDisplayNullStirngAndDateAs(ch1);
                     displayNullNumberAs        = decodeDisplayNullNumberAs(ch2);
                     // The volume flag reads true only when the decoded number option is a blank
                     // option and the first character is 't' or 'T'. With any other number option
                     // it is false whatever the code says.
                     displayNullVolumeAs0 = isBlankDisplayNullOption(displayNullNumberAs) && decodeDisplayNullVolumeAs0(ch0);
                     return valid;
                   }

        /// <summary>
        /// Returns null when isDefined is false, so an undefined setting is stored as no code
        /// rather than as a default one.
        /// </summary>
        public static string EncodeNullDisplayOptions(bool   isDefined, 
                                                      bool   displayNullVolumeAs0, 
                                                      string displayNullStringAndDateAs, 
                                                      string displayNullNumberAs)
                   { if (!isDefined) return null;
                     return EncodeNullDisplayOptions(displayNullVolumeAs0, displayNullStringAndDateAs, displayNullNumberAs);
                   }

        /// <summary>
        /// Null or empty means undefined. It still fills the outs with the fallback choices and
        /// returns true, because absence is valid. Any other value is marked defined and returns
        /// the three-character length check, so "TB" gives isDefined true and a false result.
        /// </summary>
        public static bool DecodeNullDisplayOptions(string value, out bool isDefined, out bool displayNullVolumeAs0, out string displayNullStringAndDateAs, out string displayNullNumberAs)
                   { if (String.IsNullOrEmpty(value))
                        { isDefined = false;
                          DecodeNullDisplayOptions(value, out displayNullVolumeAs0, out displayNullStringAndDateAs, out displayNullNumberAs);
                          return true;
                        }

                     isDefined = true;
                     return DecodeNullDisplayOptions(value, out displayNullVolumeAs0, out displayNullStringAndDateAs, out displayNullNumberAs);
                   }

        /// <summary>
        /// Encodes, or produces null when undefined, and passes that to baseParams.NullDisplay.Set,
        /// returning whatever Set returns.
        /// </summary>
        public static bool EncodeNullDisplayOptions(XLBaseParams baseParams,
                                                    bool         isDefined, bool displayNullVolumeAs0, 
                                                    string       displayNullStringAndDateAs, 
                                                    string       displayNullNumberAs)
                   { string value = EncodeNullDisplayOptions(isDefined, displayNullVolumeAs0, displayNullStringAndDateAs, displayNullNumberAs);
                     return baseParams.NullDisplay.Set(value);
                   }

        /// <summary>
        /// Reads the stored code from the view and applies the rules of the string overload above.
        /// </summary>
        public static bool DecodeNullDisplayOptions(XLBaseParamsView baseParamsView,
                                                    out bool    isDefined, 
                                                    out bool    displayNullVolumeAs0, 
                                                    out string  displayNullStringAndDateAs, 
                                                    out string  displayNullNumberAs)
                   { return DecodeNullDisplayOptions(baseParamsView.NullDisplay.Value, 
                                                     out isDefined, out displayNullVolumeAs0, 
                                                     out displayNullStringAndDateAs, 
                                                     out displayNullNumberAs);
                   }

        /// <summary>
        /// Same as the XLBaseParams overload, but reaches NullDisplay through the interface's Base
        /// member.
        /// </summary>
        public static bool EncodeNullDisplayOptions(IXLBaseParams iBaseParams, 
                                                    bool          isDefined, bool displayNullVolumeAs0, 
                                                    string        displayNullStringAndDateAs, 
                                                    string        displayNullNumberAs)
                   { string value = EncodeNullDisplayOptions(isDefined, displayNullVolumeAs0, displayNullStringAndDateAs, displayNullNumberAs);
                     return iBaseParams.Base.NullDisplay.Set(value);
                   }

        /// <summary>
        /// Interface counterpart of the view decoder, reading Base.NullDisplay.Value.
        /// </summary>
        public static bool DecodeNullDisplayOptions(IXLBaseParamsView iBaseParamsView,
                                                    out bool          isDefined, 
                                                    out bool          displayNullVolumeAs0, 
                                                    out string        displayNullStringAndDateAs, 
                                                    out string        displayNullNumberAs)
                   { return DecodeNullDisplayOptions(iBaseParamsView.Base.NullDisplay.Value, 
                                                     out isDefined, out displayNullVolumeAs0, 
                                                     out displayNullStringAndDateAs, 
                                                     out displayNullNumberAs);
                   }

        //------------------------------------------------------------------
        private static string getRegionalDateFormat()
                    { string result = XLDateFormatCB?.Invoke();
                      // A null callback and a callback returning an empty string both fall through
                      // to the culture pattern. Whitespace from the callback is kept as it is.
                      if (String.IsNullOrEmpty(result))
                         result = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                      return result;
                    }

        private static string getRegionalTimeFormat()
                    { string result = XLTimeFormatCB?.Invoke();
                      // Same fallback as getRegionalDateFormat, using the culture's short time
                      // pattern.
                      if (String.IsNullOrEmpty(result))
                         result = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                      return result;
                    }

        /// <summary>
        /// Overwrites every persisted property, including the formats resolved at call time, so the
        /// defaults depend on the callbacks and culture at that moment. The null-display values are
        /// item 0 of each option list with the volume flag off. IsNullDisplayLoaded is left
        /// untouched.
        /// </summary>
        public void SetDefaults()
                    { string dt = getRegionalDateFormat();
                      string tm = getRegionalTimeFormat();

                      QuotesDateFormat           = dt;
                      QuotesTimeFormat           = tm;

                      IntradayTimelineDateFormat = dt + " " + tm;
                      DWMTimelineDateFormat      = dt; 

                      MaxFrequent                = 6;
                      MaxRecent                  = 6;
                      ShowSymbolsDescription     = false;
                      ShowSearchAutoSuggest      = true;

                      ShowEmptyStringInsteadNULL = true;

                      DisplayNullStringAndDateAs = DisplayNullStringAndDateOptions[0];
                      DisplayNullNumberAs        = DisplayNullNumberOptions       [0];
                      DisplayNullVolumeAs0       = false;
                    }

        /// <summary>
        /// Produces a fully populated instance, which Serialize needs because every string
        /// attribute must be non-null.
        /// </summary>
        public static CommonPluginSettings CreateDefaults()
                    { CommonPluginSettings result = new CommonPluginSettings();
                      result.SetDefaults();
                      return result;
                    }

        /// <summary>
        /// Writes every persisted property as an attribute. Some attribute names are shortened
        /// ("IntradayTLFormat", "DWMTLFormat"), so readers must use those names and not the
        /// property names. Booleans are written in the lowercase form that Boolean.TryParse
        /// accepts.
        /// </summary>
        public XElement Serialize()
                    { return new XElement("PluginSettings",
                                          new XAttribute("QuotesDateFormat"          , QuotesDateFormat),
                                          new XAttribute("QuotesTimeFormat"          , QuotesTimeFormat),
                                          new XAttribute("IntradayTLFormat"          , IntradayTimelineDateFormat),
                                          new XAttribute("DWMTLFormat"               , DWMTimelineDateFormat),
                                          new XAttribute("MaxFrequent"               , MaxFrequent),
                                          new XAttribute("MaxRecent"                 , MaxRecent),
                                          new XAttribute("ShowSymbolsDescription"    , ShowSymbolsDescription),
                                          new XAttribute("ShowSearchAutosuggest"     , ShowSearchAutoSuggest),

                                          new XAttribute("ShowEmptyStringInsteadNULL", ShowEmptyStringInsteadNULL),
                                          new XAttribute("DisplayNullStringAndDateAs", DisplayNullStringAndDateAs),
                                          new XAttribute("DisplayNullNumberAs"       , DisplayNullNumberAs),
                                          new XAttribute("DisplayNullVolumeAs0"      , DisplayNullVolumeAs0));
                    }

        //------------------------------------------------------------------
        public static bool Deserialize(XElement elementNode, CommonPluginSettings settings)
                          { if (elementNode == null || elementNode.Name != CommonPluginSettings.ELEMENT_NAME) return false;

                            // Both static readers reach this method. It returns false for a null
                            // element or a wrong element name. Absent attributes leave the
                            // target's current values, and numbers or flags that fail to parse are
                            // skipped. Unlike setXML it neither resets to defaults nor runs
                            // FixNullDisplayCompatibility.
                            var a = elementNode.Attribute("QuotesDateFormat");
                            if (a != null) settings.QuotesDateFormat = a.Value;

                            a = elementNode.Attribute("QuotesTimeFormat");
                            if (a != null) settings.QuotesTimeFormat = a.Value; 
                            
                            a = elementNode.Attribute("IntradayTLFormat");
                            if (a != null) settings.IntradayTimelineDateFormat = a.Value;
                            
                            a = elementNode.Attribute("DWMTLFormat");
                            if (a != null) settings.DWMTimelineDateFormat = a.Value;

                            a = elementNode.Attribute("MaxFrequent");
                            if (a != null && Int32.TryParse(a.Value, out int maxFrequnet)) settings.MaxFrequent = maxFrequnet;
                            
                            a = elementNode.Attribute("MaxRecent");
                            if (a != null && Int32.TryParse(a.Value, out int maxRecent)) settings.MaxRecent = maxRecent;

                            a = elementNode.Attribute("ShowSymbolsDescription");
                            if (a != null && Boolean.TryParse(a.Value, out bool showSymbolsDescription)) settings.ShowSymbolsDescription = showSymbolsDescription;

                            a = elementNode.Attribute("ShowSearchAutosuggest");
                            if (a != null && Boolean.TryParse(a.Value, out bool showSearchAutoSuggest)) settings.ShowSearchAutoSuggest = showSearchAutoSuggest;

                            a = elementNode.Attribute("ShowEmptyStringInsteadNULL");
                            if (a != null && Boolean.TryParse(a.Value, out bool showEmptyStringInsteadNULL)) settings.ShowEmptyStringInsteadNULL = showEmptyStringInsteadNULL;

                            a = elementNode.Attribute("DisplayNullStringAndDateAs");
                            if (a != null)
                               { settings.DisplayNullStringAndDateAs = a.Value;
                                 settings.IsNullDisplayLoaded        = true;
                               }

                            a = elementNode.Attribute("DisplayNullNumberAs");
                            if (a != null)
                               { settings.DisplayNullNumberAs = a.Value;
                                 settings.IsNullDisplayLoaded = true;
                               }

                            a = elementNode.Attribute("DisplayNullVolumeAs0");
                            if (a != null) 
                               { if (Boolean.TryParse(a.Value, out bool displayNullVolumeAs0)) 
                                      settings.DisplayNullVolumeAs0 = displayNullVolumeAs0;
                                 // The loaded mark is set even when the Boolean text fails to
                                 // parse, because the attribute's presence is what counts.
                                 settings.IsNullDisplayLoaded = true;
                               }

                            return true;
                          }

        public static CommonPluginSettings Deserialize(XElement elementNode)
                          { CommonPluginSettings result = CreateDefaults();
                            if (!Deserialize(elementNode, result)) return null;
                            return result;
                          }

    //----------------------------------------------------------------------------
    //
    //    Shared backup storage functionality
    //
    //----------------------------------------------------------------------------

    public static CommonPluginSettings CurrentSettings { get         => getCurrentSettings(); 
                                                     // The getter hands back the shared instance itself,
                                                     // after a reload if the file changed, so edits made
                                                     // through it are not written to the file. Assigning
                                                     // copies the values in through XML and writes the
                                                     // file; the Boolean success result is discarded.
                                                     set { setCurrentSettings(value);   }
                                                   }

        /// <summary>
        /// A value of -1 means the shared instance has never been synchronised. The first
        /// comparison with the file's count therefore triggers a load, unless the file reports -1.
        /// </summary>
        private static int ourChangeCount = -1;

        /// <summary>
        /// Wraps Serialize in an XDocument. Any exception, such as a null string property, becomes
        /// a null result, which callers treat as failure.
        /// </summary>
        private string getXML()
                {  try { 
                            XDocument doc     = new XDocument();
                            XElement  element = Serialize();
                            doc.Add(element);
                            return doc.ToString();
                        }
                   catch { return null;
                         }
                }

        /// <summary>
        /// Malformed XML, or a root element with a different name, returns false before any
        /// property changes, because XDocument.Parse and the name check both run ahead of
        /// SetDefaults.
        /// </summary>
        private bool setXML(string xml)
                {  try { 
                            XDocument doc     = XDocument.Parse(xml);
                            XElement  element = doc.Element(ELEMENT_NAME);
                            return setXML(element);
                        }
                   catch { return false;
                         }
                }

        /// <summary>
        /// Resets to defaults first, so attributes missing from the XML end up at their defaults
        /// instead of keeping this instance's earlier values. It then applies what is present and
        /// finally runs FixNullDisplayCompatibility.
        /// </summary>
        private bool setXML(XElement elementNode)
                          { if (elementNode == null || elementNode.Name != CommonPluginSettings.ELEMENT_NAME) return false;

                            this.SetDefaults();

                            var a = elementNode.Attribute("QuotesDateFormat");
                            if (a != null) this.QuotesDateFormat = a.Value;

                            a = elementNode.Attribute("QuotesTimeFormat");
                            if (a != null) this.QuotesTimeFormat = a.Value; 
                            
                            a = elementNode.Attribute("IntradayTLFormat");
                            if (a != null) this.IntradayTimelineDateFormat = a.Value;
                            
                            a = elementNode.Attribute("DWMTLFormat");
                            if (a != null) this.DWMTimelineDateFormat = a.Value;

                            a = elementNode.Attribute("MaxFrequent");
                            if (a != null && Int32.TryParse(a.Value, out int maxFrequnet)) this.MaxFrequent = maxFrequnet;
                            
                            a = elementNode.Attribute("MaxRecent");
                            if (a != null && Int32.TryParse(a.Value, out int maxRecent)) this.MaxRecent = maxRecent;

                            a = elementNode.Attribute("ShowSymbolsDescription");
                            if (a != null && Boolean.TryParse(a.Value, out bool showSymbolsDescription)) this.ShowSymbolsDescription = showSymbolsDescription;

                            a = elementNode.Attribute("ShowSearchAutosuggest");
                            if (a != null && Boolean.TryParse(a.Value, out bool showSearchAutoSuggest)) this.ShowSearchAutoSuggest = showSearchAutoSuggest;

                            a = elementNode.Attribute("ShowEmptyStringInsteadNULL");
                            if (a != null && Boolean.TryParse(a.Value, out bool showEmptyStringInsteadNULL)) this.ShowEmptyStringInsteadNULL = showEmptyStringInsteadNULL;

                            a = elementNode.Attribute("DisplayNullStringAndDateAs");
                            if (a != null) 
                               { this.IsNullDisplayLoaded        = true;
                                 this.DisplayNullStringAndDateAs = a.Value;
                               }

                            a = elementNode.Attribute("DisplayNullNumberAs");
                            if (a != null) 
                               { this.IsNullDisplayLoaded = true;
                                 this.DisplayNullNumberAs = a.Value;
                               }

                            a = elementNode.Attribute("DisplayNullVolumeAs0");
                            if (a != null) 
                               { this.IsNullDisplayLoaded = true;
                                 if (Boolean.TryParse(a.Value, out bool displayNullVolumeAs0)) this.DisplayNullVolumeAs0 = displayNullVolumeAs0;
                               }

                              // Must run after all three null-display attributes are read, because
                              // it depends on whether any of them set IsNullDisplayLoaded.
                              FixNullDisplayCompatibility();
                              return true;
                          }

    //----------------------------------------------------------------------------  
            // ShareTextFile management
            private static SharedTextFile ourSharedFile;

            /// <summary>
            /// Uses ourSharedFile and ourCurrentSettings directly, so both must already exist;
            /// getCurrentSettings ensures this before calling. The count is recorded only after a
            /// successful apply, so a failed load is retried on the next comparison.
            /// </summary>
            private static bool loadFromSharedFile()
                        { string text = ourSharedFile.GetText();
                          if (text == null) return false;
                          if (!ourCurrentSettings.setXML(text)) return false;
                          ourChangeCount = ourSharedFile.GetChangeCount();
                          return true;
                        }

            /// <summary>
            /// Calls getSharedFile, so reading this property creates the shared file object on
            /// first use. It does not reload anything.
            /// </summary>
            public static bool IsChanged => ourChangeCount != getSharedFile().GetChangeCount();

            /// <summary>
            /// Re-reads this instance from the shared file, whatever its change count. Returns
            /// false if the file has no text or the XML cannot be applied.
            /// </summary>
            public bool LoadPluginSettings()
                        { string text = getSharedFile().GetText();
                          // ourSharedFile is used below without a null check. That is safe here
                          // only because getSharedFile has just run.
                          if (text == null) return false;
                          if (!setXML(text)) return false;
                          // Only the shared instance's reads count as synchronisation. Loading
                          // into another instance must not move the change count, or
                          // CurrentSettings would miss a reload.
                          if (this == ourCurrentSettings) ourChangeCount = ourSharedFile.GetChangeCount();
                          return true;
                        }
    //----------------------------------------------------------------------------  

        private static string getDefaultText()
                    { CommonPluginSettings defaultSettings = CommonPluginSettings.CreateDefaults();
                      // Given to the SharedTextFile constructor as a delegate. Each call
                      // serialises a fresh default instance, so it reflects the culture and
                      // callbacks at that moment.
                      return defaultSettings.getXML();
                    }

        /// <summary>
        /// Serialises the argument and copies the result into the shared instance; the caller's
        /// object never becomes the shared one.
        /// </summary>
        private static bool setCurrentSettings(CommonPluginSettings settings)
                    { string xml = settings.getXML();
                      if (xml == null) return false;
                      if (ourCurrentSettings == null) ourCurrentSettings = CommonPluginSettings.CreateDefaults();
                      getSharedFile();
                      // The shared instance is updated before the file write. If SetText fails,
                      // memory holds the new values but the count stays stale, so the next
                      // CurrentSettings read can reload the file's text over them.
                      if (!ourCurrentSettings.setXML(xml)) return false;
                      if (!ourSharedFile.SetText(xml)) return false;
                          ourChangeCount = ourSharedFile.GetChangeCount();
                      return true;
                    }

        /// <summary>
        /// Created lazily by getCurrentSettings or setCurrentSettings, and replaced only through
        /// setXML into this same object.
        /// </summary>
        private static CommonPluginSettings ourCurrentSettings;

        /// <summary>
        /// Creates defaults on first use and resets the count to -1 to force a load. It then
        /// reloads whenever the file's count differs from the recorded one. The load result is
        /// ignored, so on failure callers get the previous or default values.
        /// </summary>
        private static CommonPluginSettings getCurrentSettings()
                    { if (ourCurrentSettings == null) 
                         { ourCurrentSettings = CommonPluginSettings.CreateDefaults(); 
                           ourChangeCount = -1;
                         }
                      getSharedFile();
                      if (ourChangeCount != getSharedFile().GetChangeCount())
                         { loadFromSharedFile();
                         }
                      return ourCurrentSettings;
                    }

        /// <summary>
        /// The file object is created once and then reused. Its arguments are the file name, 8192,
        /// the default-text delegate and true.
        /// </summary>
        private static SharedTextFile getSharedFile()
                    { if (ourSharedFile == null) ourSharedFile = new SharedTextFile("PluginSettings.xml", 
                                                                                    8192,
                                                                                    getDefaultText,
                                                                                    true);
                      return ourSharedFile;
                    }
    //----------------------------------------------------------------------------
        }
}
