/*
 * Describes how prices for one instrument are displayed and parsed. The constructor derives ticks
 * per point from the decimals or from the two denominators, and picks a price formatter from the
 * format type and those denominators. Every Format and ParsePrice call then goes through that
 * formatter. Static state is shared by all instances: the default value display format, the greek
 * display format, and the volatility-in-percents flag, which is kept in TVolatility. The property
 * setters for these raise the static Changed event. Load and Save persist the three settings as a
 * NamedValues bag by name, and the menu builders switch them by item text through the same name
 * parsers.
 */
using System;
using System.Windows.Forms;

using DalleZo.Utility;
using DalleZo.Utility.Serialization;

namespace DalleZo.Avalanche
{
    [Serializable]
    public class FormatDefinition
    {
        /// <summary>
        /// Sets the tick size only for decimal formats, where ticks per point is 10 to this power.
        /// </summary>
        private int myNumDecimals;
        /// <summary>
        /// When this and the secondary denominator are both 1, the format is decimal and the
        /// denominators take no part in tick size.
        /// </summary>
        private int myPrimaryDenominator;
        private int mySecondaryDenominator;
        private bool myIsDecimal;
        /// <summary>
        /// Set once in the constructor: 10^decimals for decimal formats, otherwise the product of
        /// the denominators. For example, 32 and 2 give 64.
        /// </summary>
        private int myTicksPerPoint;
        private double myDollarsPerPoint;
        /// <summary>
        /// The Create overloads force this to at least 1, but the public constructors store the
        /// caller's value unchanged.
        /// </summary>
        private readonly int myMinimumMove;
        private readonly bool myUsingFLFormat;
        private bool myUseTreasuryNoteFormatting;
        /// <summary>
        /// Chosen in the constructor; afterwards it is replaced only by the
        /// UseTreasuryNoteFormatting setter.
        /// </summary>
        private PriceFormatterBase myPriceFormatter;

        /// <summary>
        /// Shared by every instance. The ValueDisplayFormat property changes it and raises Changed;
        /// SetTo writes it directly without the event.
        /// </summary>
        private static ValueDisplayFormat defaultDisplayFormat = ValueDisplayFormat.Pretty;

        /// <summary>
        /// Every Create overload maps a minimum move of zero or less to 1, so a caller passing 0 or
        /// -5 gets 1.
        /// </summary>
        public static FormatDefinition Create(
            PriceFormatType type,
            int decimals, int prim, int sec, int minMove,
            bool usingFLFormat, bool useTreasuryNoteFormatting)
        {
            return new FormatDefinition(type, decimals, prim, sec,
                                        minMove <= 0 ? 1 : minMove, usingFLFormat,
                                        useTreasuryNoteFormatting);
        }

        public static FormatDefinition Create(PriceFormatType type, int decimals, int prim, int sec, int minMove)
        {
            return new FormatDefinition(type, decimals, prim, sec, minMove <= 0 ? 1 : minMove, false, false);
        }

        /// <summary>
        /// Uses the Standard type, a minimum move of 1, and turns both formatting flags off.
        /// </summary>
        public static FormatDefinition Create(int decimals, int prim, int sec)
        {
            return Create(PriceFormatType.Standard, decimals, prim, sec, 1, false, false);
        }

        public static FormatDefinition Create(int decimals, int prim, int sec, bool usingFLFormat)
        {
            return Create(PriceFormatType.Standard, decimals, prim, sec, 1, usingFLFormat, false);
        }

        public static FormatDefinition Create(int decimals, int prim, int sec, int minMove)
        {
            return Create(PriceFormatType.Standard, decimals, prim, sec, minMove <= 0 ? 1 : minMove, false, false);
        }

        public static FormatDefinition Create(int decimals, int prim, int sec, int minMove, bool usingFLFormat)
        {
            return Create(PriceFormatType.Standard, decimals, prim, sec, minMove <= 0 ? 1 : minMove, usingFLFormat,
                          false);
        }

        /// <summary>
        /// Forwards to the first overload, which applies the same minimum-move clamp again; the
        /// result is unchanged.
        /// </summary>
        public static FormatDefinition Create(
            int decimals, int prim, int sec, int minMove, bool usingFLFormat,
            bool useTreasuryNoteFormatting)
        {
            return Create(PriceFormatType.Standard, decimals, prim, sec,
                          minMove <= 0 ? 1 : minMove, usingFLFormat,
                          useTreasuryNoteFormatting);
        }

        /// <summary>
        /// Compares only decimals, the two denominators and minimum move. The format type, the FL
        /// and treasury flags, and the formatter are ignored, so definitions built with different
        /// types can compare equal. The argument must not be null.
        /// </summary>
        public bool IsEqualTo(FormatDefinition other)
        {
            return myNumDecimals == other.myNumDecimals &&
                   myPrimaryDenominator == other.myPrimaryDenominator &&
                   mySecondaryDenominator == other.mySecondaryDenominator &&
                   myMinimumMove == other.myMinimumMove;
        }

        /// <summary>
        /// Takes minMove as given, with no clamp to 1, and leaves both formatting flags off.
        /// </summary>
        public FormatDefinition(PriceFormatType type, int decimals, int prim, int sec, int minMove)
            : this(type, decimals, prim, sec, minMove, false, false)
        {
        }

        /// <summary>
        /// Fields are set first because the tick and formatter choices below read them.
        /// </summary>
        public FormatDefinition(PriceFormatType type,
                                int decimals, int prim, int sec, int minMove,
                                bool usingFLFormat, bool useTreasuryNoteFormatting)
        {
            myNumDecimals = decimals;
            myPrimaryDenominator = prim;
            mySecondaryDenominator = sec;

            // Decimal means both denominators are exactly 1; every other pair is a fractional
            // format.
            myIsDecimal = (prim == 1 && sec == 1);

            myMinimumMove = minMove;

            myUsingFLFormat = usingFLFormat;
            myUseTreasuryNoteFormatting = useTreasuryNoteFormatting;

            if (myIsDecimal)
            {
                // For example, 2 decimals give 100 ticks per point. Math.Pow returns a double that
                // is truncated to int.
                myTicksPerPoint = (int) System.Math.Pow(10, myNumDecimals);
            }
            else
            {
                // For example, a primary of 32 and a secondary of 4 give 128 ticks per point.
                myTicksPerPoint = myPrimaryDenominator*mySecondaryDenominator;
            }

            // Always 1 here, so DollarsPerTick equals 1/TicksPerPoint.
            myDollarsPerPoint = 1;

            // Standard and Truncated choose in the same way: both denominators 1 gives the decimal
            // formatter, secondary 1 gives one fraction, otherwise two fractions. Truncated passes
            // true to each. The FL flag reaches only the Standard decimal formatter, and the
            // treasury flag only the two-fraction ones. Platts passes decimals and the primary
            // denominator to a decimal formatter, and any other type gets a plain decimal
            // formatter.
            switch (type)
            {
                case PriceFormatType.Standard:
                    if (prim == 1 && sec == 1)
                    {
                        myPriceFormatter = new PriceFormatter_Decimal(usingFLFormat, decimals);
                    }
                    else if (sec == 1)
                    {
                        myPriceFormatter = new PriceFormatter_OneFraction(prim);
                    }
                    else
                    {
                        myPriceFormatter = new PriceFormatter_TwoFractions(prim, sec, false,
                                                                           useTreasuryNoteFormatting);
                    }
                    break;
                case PriceFormatType.Truncated:
                    if (prim == 1 && sec == 1)
                    {
                        myPriceFormatter = new PriceFormatter_Decimal(decimals, true);
                    }
                    else if (sec == 1)
                    {
                        myPriceFormatter = new PriceFormatter_OneFraction(prim, true);
                    }
                    else
                    {
                        myPriceFormatter = new PriceFormatter_TwoFractions(prim, sec, true,
                                                                           useTreasuryNoteFormatting);
                    }
                    break;
                case PriceFormatType.Platts:
                    myPriceFormatter = new PriceFormatter_Decimal(decimals, prim);
                    break;
                default:
                    myPriceFormatter = new PriceFormatter_Decimal(decimals);
                    break;
            }
        }

        public double Round(double d)
        {
            // Snaps to the nearest tick by scaling, rounding and scaling back. With 64 ticks,
            // 101.2 becomes 6476.8, rounds to 6477, and divides back to 101.203125. Math.Round
            // rounds exact halves to the even neighbour.
            return System.Math.Round(d*myTicksPerPoint)/myTicksPerPoint;
        }

        public string Format(Price p)
        {
            return myPriceFormatter.Format(p);
        }

        public string Format(double d)
        {
            // Wraps the double in a Price, so this gives the same text as the Price overload.
            return myPriceFormatter.Format(new Price(d));
        }

        public string Format(Price p, ValueDisplayFormat valueDisplayFormat)
        {
            return myPriceFormatter.Format(p, valueDisplayFormat);
        }

        public string Format(double d, ValueDisplayFormat valueDisplayFormat)
        {
            return myPriceFormatter.Format(new Price(d), valueDisplayFormat);
        }

        public Price ParsePrice(string priceStr)
        {
            return myPriceFormatter.Parse(priceStr);
        }

        /// <summary>
        /// With checkFormat, a defined result is formatted again. The digit sequences of that
        /// output and of the input are compared after UnifyPriceString, and a mismatch turns the
        /// result into UNDEFINED. Separators and leading zeros may therefore differ, but the digits
        /// themselves must match the canonical text. An undefined parse skips the check.
        /// </summary>
        public Price ParsePrice(string priceStr, bool checkFormat)
        {
            Price p = ParsePrice(priceStr);
            if (checkFormat && p.IsDefined())
            {
                string unifiedInput = UnifyPriceString(priceStr);
                string unifiedFormatted = UnifyPriceString(Format(p));
                if (unifiedInput != unifiedFormatted)
                {
                    p = Price.UNDEFINED;
                }
            }
            return p;
        }

        /// <summary>
        /// Static and parameterless. It is raised by the three static setters only when a value
        /// actually changes; SetTo raises it for the greek and volatility settings but not for the
        /// display format.
        /// </summary>
        public static event FormatDefinitionChanged Changed;

        public static ValueDisplayFormat ValueDisplayFormat
        {
            get { return defaultDisplayFormat; }
            set
            {
                if (defaultDisplayFormat != value)
                {
                    defaultDisplayFormat = value;
                    if (Changed != null)
                    {
                        // Invoked only after the null check, since an event with no subscribers is
                        // null.
                        Changed();
                    }
                }
            }
        }

        /// <summary>
        /// The getter gives "Formatted" for Pretty. The setter parses case-insensitively and maps
        /// unknown names to Pretty.
        /// </summary>
        public static string ValueDisplayFormatName
        {
            get { return GetValueDisplayFormatName(ValueDisplayFormat); }
            set { ValueDisplayFormat = GetValueDisplayFormatFromName(value); }
        }

        /// <summary>
        /// Any value not listed yields "Undefined", and parsing that text back gives Pretty.
        /// </summary>
        private static string GetValueDisplayFormatName(ValueDisplayFormat fmt)
        {
            switch (fmt)
            {
                case ValueDisplayFormat.Classic:
                    return "Classic";
                case ValueDisplayFormat.Pretty:
                    return "Formatted";
                case ValueDisplayFormat.Decimal:
                    return "Decimal";
                default:
                    return "Undefined";
            }
        }

        /// <summary>
        /// Compares against upper-cased constants, so "classic" and "Classic" match. A null name
        /// throws when ToUpper is called, and unrecognised text falls back to Pretty.
        /// </summary>
        private static ValueDisplayFormat GetValueDisplayFormatFromName(string fmtName)
        {
            string fmtNameUpper = fmtName.ToUpper();

            if (fmtNameUpper == "CLASSIC")
            {
                return ValueDisplayFormat.Classic;
            }
            else if (fmtNameUpper == "FORMATTED" || fmtNameUpper == "PRETTY")
            {
                // PRETTY format name is deprecated
                return ValueDisplayFormat.Pretty;
            }
            else if (fmtNameUpper == "DECIMAL")
            {
                return ValueDisplayFormat.Decimal;
            }
            else
            {
                return ValueDisplayFormat.Pretty;
            }
        }

        public static FormatDefinitionSettings LoadSettings(
            System.Runtime.Serialization.IFormatter formatter, System.IO.Stream stream)
        {
            FormatDefinitionSettings result = new FormatDefinitionSettings();
            // The bag is the one Save writes. Values are names, not enum numbers, and they are
            // parsed back through the name functions.
            NamedValues n = (NamedValues) formatter.Deserialize(stream);
            string fmt = (string) n["DefaultDisplayFormat"];
            result.ValueDisplayFormat = GetValueDisplayFormatFromName(fmt);

            // Older saves may lack this key; the settings object then keeps whatever greek format
            // it was constructed with.
            if (n.Contains("GreekDisplayFormat"))
            {
                result.GreekDisplayFormat = GetGreekDisplayFormatFromName(n.GetString("GreekDisplayFormat"));
            }

            // Defaults to false when the key is absent.
            result.VolatilityDisplayInPercents = n.SafeGetBoolean("VolatilityInPercents", false);

            // Reads without touching any static state; Load or SetTo applies the result.
            return result;
        }

        public static void Load(System.Runtime.Serialization.IFormatter formatter, System.IO.Stream stream)
        {
            FormatDefinitionSettings settings = LoadSettings(formatter, stream);

            // Applying happens only after the whole bag has been read, so a failed read leaves the
            // current settings in place.
            SetTo(settings);
        }

        public static void SetTo(FormatDefinitionSettings settings)
        {
            // Assigned to the field, not the property, so no Changed event fires for the display
            // format here. The next two lines go through their properties and may each raise
            // Changed.
            defaultDisplayFormat = settings.ValueDisplayFormat;
            GreekDisplayFormat = settings.GreekDisplayFormat;
            VolatilityDisplayInPercents = settings.VolatilityDisplayInPercents;
        }

        public static void Save(System.Runtime.Serialization.IFormatter formatter, System.IO.Stream stream)
        {
            NamedValues n = new NamedValues("FormatDefinition");
            // Written by name, so "Pretty" is stored as "Formatted".
            n["DefaultDisplayFormat"] = ValueDisplayFormatName;
            // "Rounded Ticks" contains a space, and GetGreekDisplayFormatFromName expects exactly
            // that text.
            n["GreekDisplayFormat"] = GetGreekDisplayFormatName(GreekDisplayFormat);
            n["VolatilityInPercents"] = VolatilityDisplayInPercents;
            formatter.Serialize(stream, n);
        }

        public string Describe()
        {
            return myPriceFormatter.Describe();
        }

        /// <summary>
        /// Counts decimal digits and ignores the sign. Zero gives 1. For 12345, Log10 is about
        /// 4.09, which truncates to 4, plus 1 gives 5; -7 gives 1.
        /// </summary>
        public static int GetNumDigitsIn(long number)
        {
            if (number < 0)
            {
                number = -number;
            }
            else if (number == 0)
            {
                return 1;
            }

            int result = ((int) System.Math.Log10(number)) + 1;
            return result;
        }

        /// <summary>
        /// Drops everything before the first nonzero digit, then keeps only digits. "101'16" gives
        /// "10116", "0.50" gives "50", and a null, empty or all-zero string gives "". Leading zeros
        /// and separators stop mattering, but trailing zeros still count.
        /// </summary>
        private static string UnifyPriceString(string priceStr)
        {
            if (priceStr == null || priceStr.Length == 0)
            {
                return "";
            }

            int i = 0;

            for (; i < priceStr.Length; ++i)
            {
                char c = priceStr[i];
                if (System.Char.IsDigit(c) && c != '0')
                {
                    break;
                }
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for (; i < priceStr.Length; ++i)
            {
                if (System.Char.IsDigit(priceStr[i]))
                {
                    sb.Append(priceStr[i]);
                }
            }

            return sb.ToString();
        }

        public int NumDecimals
        {
            get { return myNumDecimals; }
        }

        public int PrimaryDenominator
        {
            get { return myPrimaryDenominator; }
        }

        public int SecondaryDenominator
        {
            get { return mySecondaryDenominator; }
        }

        public bool IsDecimal
        {
            get { return myIsDecimal; }
        }

        public int TicksPerPoint
        {
            get { return myTicksPerPoint; }
        }

        public double DollarsPerTick
        {
            // Equal to 1/TicksPerPoint while DollarsPerPoint stays 1.
            get { return myDollarsPerPoint/myTicksPerPoint; }
        }

        public double DollarsPerPoint
        {
            get { return myDollarsPerPoint; }
        }

        public bool IsTruncatedPrice
        {
            get { return myPriceFormatter.IsTruncated; }
        }

        /// <summary>
        /// The flag is always stored. The formatter is rebuilt only when it is two-fraction, and it
        /// keeps its truncation state through IsTruncated; other formatters stay unchanged.
        /// </summary>
        public bool UseTreasuryNoteFormatting
        {
            get { return myUseTreasuryNoteFormatting; }
            set
            {
                myUseTreasuryNoteFormatting = value;
                // Only the two-fraction formatter uses the flag, so it is rebuilt to take it.
                if (myPriceFormatter is PriceFormatter_TwoFractions)
                {
                    myPriceFormatter = new PriceFormatter_TwoFractions(myPrimaryDenominator, mySecondaryDenominator,
                                                                       myPriceFormatter.IsTruncated, value);
                }
            }
        }

        public int MinimumMove
        {
            get { return myMinimumMove; }
        }

        /// <summary>
        /// Minimum move in ticks converted to price units. For example, a move of 2 with 64 ticks
        /// per point gives 0.03125.
        /// </summary>
        public double MinimumPriceMove
        {
            get { return ((double) myMinimumMove)/myTicksPerPoint; }
        }

        /// <summary>
        /// Maps the clicked item's text back through the name parser, so item texts must match
        /// those names.
        /// </summary>
        private static void ChangeValueDisplayFormatMenuHandler(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem) sender;
            ValueDisplayFormat newFmt = GetValueDisplayFormatFromName(item.Text);
            ValueDisplayFormat = newFmt;
        }

        /// <summary>
        /// Builds new items on each call and checks only the one matching the current format.
        /// </summary>
        public static MenuItem[] GetChangeValueDisplayFormatMenuItems()
        {
            MenuItem cf = new MenuItem("Classic", ChangeValueDisplayFormatMenuHandler);
            MenuItem pf = new MenuItem("Formatted", ChangeValueDisplayFormatMenuHandler);
            MenuItem df = new MenuItem("Decimal", ChangeValueDisplayFormatMenuHandler);
            cf.Checked = (ValueDisplayFormat == ValueDisplayFormat.Classic);
            pf.Checked = (ValueDisplayFormat == ValueDisplayFormat.Pretty);
            df.Checked = (ValueDisplayFormat == ValueDisplayFormat.Decimal);
            return new MenuItem[] {cf, pf, df};
        }

        /// <summary>
        /// Shared by every instance; starts as Ticks.
        /// </summary>
        private static EGreekDisplayFormat ourGreekDisplayFormat = EGreekDisplayFormat.Ticks;

        public static EGreekDisplayFormat GreekDisplayFormat
        {
            get { return ourGreekDisplayFormat; }
            set
            {
                if (ourGreekDisplayFormat != value)
                {
                    ourGreekDisplayFormat = value;
                    if (Changed != null)
                    {
                        Changed();
                    }
                }
            }
        }

        /// <summary>
        /// Stored in TVolatility.FormatInPercents rather than in this class, so changes made there
        /// directly do not raise Changed.
        /// </summary>
        public static bool VolatilityDisplayInPercents
        {
            get { return TVolatility.FormatInPercents; }
            set
            {
                if (TVolatility.FormatInPercents != value)
                {
                    TVolatility.FormatInPercents = value;
                    if (Changed != null)
                    {
                        Changed();
                    }
                }
            }
        }

        private static string GetGreekDisplayFormatName(EGreekDisplayFormat fmt)
        {
            switch (fmt)
            {
                case EGreekDisplayFormat.Raw:
                    return "Raw";
                case EGreekDisplayFormat.Ticks:
                    return "Ticks";
                case EGreekDisplayFormat.RoundedTicks:
                    return "Rounded Ticks";
                case EGreekDisplayFormat.Price:
                    return "Price";
                default:
                    return "Undefined";
            }
        }

        /// <summary>
        /// Unknown names fall back to Raw, unlike the display-format parser, which falls back to
        /// Pretty. A null name throws at ToUpper.
        /// </summary>
        private static EGreekDisplayFormat GetGreekDisplayFormatFromName(string fmtName)
        {
            string f = fmtName.ToUpper();
            if (f == "RAW")
            {
                return EGreekDisplayFormat.Raw;
            }
            if (f == "TICKS")
            {
                return EGreekDisplayFormat.Ticks;
            }
            if (f == "ROUNDED TICKS")
            {
                return EGreekDisplayFormat.RoundedTicks;
            }
            if (f == "PRICE")
            {
                return EGreekDisplayFormat.Price;
            }
            return EGreekDisplayFormat.Raw;
        }

        private static void ChangeGreekDisplayFormatMenuHandler(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem) sender;
            EGreekDisplayFormat fmt = GetGreekDisplayFormatFromName(item.Text);
            GreekDisplayFormat = fmt;
        }

        /// <summary>
        /// Only Raw, Ticks and Rounded Ticks are offered. When the current format is Price, no item
        /// is checked.
        /// </summary>
        public static MenuItem[] GetChangeGreekDisplayFormatMenuItems()
        {
            MenuItem raw = new MenuItem("Raw", ChangeGreekDisplayFormatMenuHandler);
            MenuItem ticks = new MenuItem("Ticks", ChangeGreekDisplayFormatMenuHandler);
            MenuItem roundedTicks = new MenuItem("Rounded Ticks", ChangeGreekDisplayFormatMenuHandler);
            raw.Checked = (GreekDisplayFormat == EGreekDisplayFormat.Raw);
            ticks.Checked = (GreekDisplayFormat == EGreekDisplayFormat.Ticks);
            roundedTicks.Checked = (GreekDisplayFormat == EGreekDisplayFormat.RoundedTicks);
            return new MenuItem[] {raw, ticks, roundedTicks};
        }

        /// <summary>
        /// A greek that is not formatted is always shown raw. Ticks scales by TicksPerPoint with 2
        /// decimals, and RoundedTicks does the same with 0. Price multiplies by DollarsPerPoint,
        /// currently 1, and formats the result as a price. Unlisted values end at the raw fallback.
        /// </summary>
        public string Format(TGreek greek, EGreekDisplayFormat format)
        {
            if (!greek.IsFormatted)
            {
                format = EGreekDisplayFormat.Raw;
            }

            switch (format)
            {
                case EGreekDisplayFormat.Raw:
                    return greek.ToString();
                case EGreekDisplayFormat.Ticks:
                    return greek.ToString(2, TicksPerPoint);
                case EGreekDisplayFormat.RoundedTicks:
                    return greek.ToString(0, TicksPerPoint);
                case EGreekDisplayFormat.Price:
                    return Format(greek.DoubleValue*DollarsPerPoint);
            }
            return greek.ToString();
        }

        /// <summary>
        /// Uses the shared static greek format, so every instance follows the same setting.
        /// </summary>
        public string Format(TGreek greek)
        {
            return Format(greek, ourGreekDisplayFormat);
        }

        /// <summary>
        /// Delegates to the currency and uses no state of this definition.
        /// </summary>
        public string Format(TCurrency cur, int nDecDigits)
        {
            return cur.ToString(nDecDigits);
        }

        public string Format(TCurrency cur)
        {
            return cur.ToString();
        }
    } //End Of Class: FormatDefinition
} //End Of Namespace: DalleZo.Avalanche
