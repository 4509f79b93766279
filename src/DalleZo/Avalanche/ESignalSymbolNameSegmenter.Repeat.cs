/*
 * Splits an uppercased, trimmed symbol string into root, month, quarter, year, forward, spread,
 * call/put, strike, exchange and trailing parts. All parsing happens once in the constructor,
 * using a CommonUtility.Parser that advances left to right over the symbol. The constructor picks
 * a branch by suffix: fixed-offset layouts for -AMP and -AMG names, a shortcut for -IDIR, and a
 * general path whose month/year order comes from IsRevMYSymbol and the shared RevMYExchanges list.
 * Read-only properties expose the parts, derive expiry year, month, quarter and expired state from
 * the current clock, and rebuild names through AdjustedSymbolName and Y4SymbolName. Static helpers
 * build temporary instances to compare symbols, extract roots or reformat names.
 */
using System;

namespace DalleZo.Avalanche {
    
    
    public  class ESignalSymbolNameSegmenter {
        
        /// <summary>
        /// Normalized symbol: uppercased and trimmed by the constructor.
        /// </summary>
        private string mySymbol;
        
        /// <summary>
        /// Stays null on the -AMP and -AMG paths, so Root and BareRoot return null for those
        /// symbols.
        /// </summary>
        private string myRoot;
        
        /// <summary>
        /// One character; set to null when the symbol turns out to be a quarter, a forward, a
        /// spread or a root-only suffix.
        /// </summary>
        private string myMonthChar;
        
        /// <summary>
        /// Quarter digit split off the front of the year digits; see the Q case in the constructor.
        /// </summary>
        private string myQuarterChar;
        
        /// <summary>
        /// Digit string of length 1, 2, 4 or other; on the -AMP and -AMG paths it is stored as a
        /// four-digit year.
        /// </summary>
        private string myYearChar;
        
        /// <summary>
        /// Digits that came before a '!' marker.
        /// </summary>
        private string myForwardChar;
        
        private string mySpreadSegment;
        
        private string myCallPutChar;
        
        private string myStrikeInt;
        
        private string myExchangeCode;
        
        /// <summary>
        /// Unparsed tail. Early returns store the rest of the input here; the full path trims it.
        /// </summary>
        private string myRemaining;
        
        /// <summary>
        /// True for names ending in -AMP or -AMG; YearChar uses it to shorten four-digit years.
        /// </summary>
        private bool myIsAmerex;
        
        /// <summary>
        /// True only when the trimmed tail is exactly "=1", "=2", "=3" or "=4"; Root then appends
        /// the tail.
        /// </summary>
        private bool myHasSession;
        
        /// <summary>
        /// Parser position where the year digits start, or -1 when no year was parsed.
        /// </summary>
        private int myYearPos;
        
        private bool myRevMonthYear;
        
        /// <summary>
        /// Holds F through Z but not C; the general path checks for 'C' separately.
        /// </summary>
        private static CommonUtility.CharacterSet ourMonthCodes;
        
        private static CommonUtility.CharacterSet ourPutCall;
        
        private static CommonUtility.LiteralSet ourRootExtLitSet;
        
        public ESignalSymbolNameSegmenter(string aSym, bool isOption=false) {
            // KitSymbolNameParser returns the string it was given, so this step only uppercases
            // and trims. A null aSym throws NullReferenceException at ToUpper.
            string normalizedSym = KitSymbolNameParser.Parse(aSym.ToUpper().Trim()).Symbol.ToUpper().Trim();
            this.mySymbol = normalizedSym;
            this.myRoot = null;
            this.myMonthChar = null;
            this.myQuarterChar = null;
            this.myYearChar = null;
            this.myYearPos = -1;
            this.mySpreadSegment = null;
            this.myCallPutChar = null;
            this.myStrikeInt = null;
            this.myExchangeCode = null;
            this.myRemaining = null;
            this.myHasSession = false;
            // The length test keeps very short names such as "-AMP" alone out of this set.
            this.myIsAmerex = ((((normalizedSym.Length > 4) 
                        && (normalizedSym.EndsWith("-AMP") || normalizedSym.EndsWith("-AMG")))));
            CommonUtility.Parser p = new CommonUtility.Parser(normalizedSym);
            // Computed before any branch so that the general path can choose between
            // month-then-year and year-then-month order.
            this.myRevMonthYear = IsRevMYSymbol(normalizedSym, isOption);
            // Names with these suffixes still go through full parsing, but their month and year
            // are cleared at the end, leaving root, exchange and tail.
            bool forwardMonthRootOnlySymbol = ((((normalizedSym.Length > 4) 
                        && (((normalizedSym.EndsWith("-FX") || normalizedSym.EndsWith("-BA")) 
                            || (normalizedSym.EndsWith("-PX") || normalizedSym.EndsWith("-GB"))) 
                            || (normalizedSym.EndsWith("-CL") || normalizedSym.EndsWith("-CE") || normalizedSym.EndsWith("-GT"))))));
            if (((normalizedSym.Length > 16) 
                        && normalizedSym.EndsWith("-AMP"))) {
                // Skips a fixed 6-character prefix, then expects a month code, one more character,
                // a number, and a second month code with year digits. Only that second month and
                // year are kept. For example, year digits "25" become "2025".
                p.GetLiteral(6);
                if (p.IsNextCharFromSet(ourMonthCodes)) {
                    p.GetLiteral(1);
                    if (p.IsNextDigit()) {
                        p.GetNumToken();
                        if (p.IsNextCharFromSet(ourMonthCodes)) {
                            this.myMonthChar = p.GetLiteral(1);
                            if (p.IsNextDigit()) {
                                myYearChar = p.GetNumToken();
                                myYearChar = (System.Int32.Parse(myYearChar) + 2000).ToString();
                            }
                        }
                    }
                }
            }
            else {
                if (((normalizedSym.Length > 15) 
                            && normalizedSym.EndsWith("-AMG"))) {
                    // Same layout as the -AMP branch, but with a 5-character prefix and a minimum
                    // length of 16.
                    p.GetLiteral(5);
                    if (p.IsNextCharFromSet(ourMonthCodes)) {
                        p.GetLiteral(1);
                        if (p.IsNextDigit()) {
                            p.GetNumToken();
                            if (p.IsNextCharFromSet(ourMonthCodes)) {
                                this.myMonthChar = p.GetLiteral(1);
                                if (p.IsNextDigit()) {
                                    myYearChar = p.GetNumToken();
                                    myYearChar = (System.Int32.Parse(myYearChar) + 2000).ToString();
                                }
                            }
                        }
                    }
                }
                else {
                    if (normalizedSym.EndsWith("-IDIR")) {
                        this.myExchangeCode = "IDIR";
                        // Root is everything before the final five characters ("-IDIR"); month,
                        // year and tail stay null.
                        this.myRoot = normalizedSym.Substring(0, (normalizedSym.Length - 5));
                        return;
                    }
                    // The root ends at the first space. When nothing is split off, the whole
                    // remaining text becomes the root and no other part is set.
                    this.myRoot = p.GetUpToDelimiter(' ');
                    if (this.myRoot == null) {
                        this.myRoot = p.GetRemainingContent();
                        return;
                    }
                    // Roots starting with "O:" take the rest of the string, so no expiry, strike
                    // or exchange is parsed for them.
                    if (this.myRoot.StartsWith("O:")) {
                        this.myRoot += p.GetRemainingContent();
                        return;
                    }
                    // A following "A0" joins the root after a space, for example "AB" becomes "AB
                    // A0".
                    if (p.IsNextLiteralFromSet(ourRootExtLitSet)) {
                        string rootExt = p.GetLiteralFromSet(ourRootExtLitSet);
                        this.myRoot = (this.myRoot + (" " + rootExt));
                    }
                    string yearToken = null;
                    // Saved so that YearPos can point at digits read before the month code.
                    int posBeforeYearToken = p.GetPos();
                    bool ForwardMonth = false;
                    if (p.IsNextDigit()) {
                        yearToken = p.GetNumToken();
                        // Digits directly followed by '!' are a forward value, not a year. The '!'
                        // is consumed, and month/year parsing is skipped.
                        if ((p.PeekChar() == '!')) {
                            ForwardMonth = true;
                            this.myForwardChar = yearToken;
                            p.GetChar();
                        }
                    }
                    if ((ForwardMonth == false)) {
                        if ((myRevMonthYear == false)) {
                            // Besides the month-code set, 'C' is accepted here. Without a month
                            // letter followed by digits, the rest goes to Remaining and parsing
                            // stops.
                            if (((p.IsNextCharFromSet(ourMonthCodes) == false) 
                                        && (p.IsNextChar('C', true) == false))) {
                                this.myRemaining = p.GetRemainingContent();
                                return;
                            }
                            this.myMonthChar = p.GetLiteral(1);
                            if (p.IsNextDigit() == false) {
                                this.myRemaining = p.GetRemainingContent();
                                return;
                            }
                            // When digits came before the month, they are kept as the year, and
                            // the digits after the month are skipped rather than stored.
                            if ((yearToken != null)) {
                                this.myYearPos = posBeforeYearToken;
                                this.myYearChar = yearToken;
                                p.SkipNumToken();
                            }
                            else {
                                this.myYearPos = p.GetPos();
                                this.myYearChar = p.GetNumToken();
                            }
                            // A Q followed by 3 or 5 digits carries a leading quarter digit. For
                            // example, with month "Q" and digits "125", QuarterChar becomes "1",
                            // YearChar becomes "25", and YearPos moves one place right to the year
                            // digits.
                            if ((this.myMonthChar.ToUpperInvariant() == "Q") 
                                        && ((this.myYearChar.Length == 3) 
                                        || (this.myYearChar.Length == 5))) {
                                this.myQuarterChar = this.myYearChar.Substring(0, 1);
                                this.myMonthChar = null;
                                this.myYearChar = this.myYearChar.Substring(1);
                                this.myYearPos += 1;
                            } else {
                                // An M with a single digit clears both month and year.
                                if ((((this.myMonthChar.ToUpperInvariant() == "M") && (this.myYearChar.Length == 1))))
                                {
                                    this.myMonthChar = null;
                                    this.myYearChar = null;
                                }
                                else {
                                    // Month C or Q whose digits are followed by '!' becomes a
                                    // forward: the digits move to ForwardChar and the month is
                                    // cleared. For Q the year is also cleared; for C the digits
                                    // remain in YearChar too.
                                    if (((this.myMonthChar.ToUpperInvariant() == "C") 
                                                && (p.PeekChar() == '!'))) {
                                        p.GetChar();
                                        ForwardMonth = true;
                                        this.myForwardChar = this.myYearChar;
                                        this.myMonthChar = null;
                                    }
                                    else {
                                        if (((this.myMonthChar.ToUpperInvariant() == "Q") 
                                                    && (p.PeekChar() == '!'))) {
                                            p.GetChar();
                                            ForwardMonth = true;
                                            this.myForwardChar = this.myYearChar;
                                            this.myMonthChar = null;
                                            this.myYearChar = null;
                                        }
                                    }
                                }
                            }
                        }
                        else {
                            // Reverse order: the year digits come first and the month code
                            // follows. For example, "25Z" gives year "25" and month "Z". Unlike
                            // the normal order, 'C' is not accepted as a month here.
                            if ((yearToken != null)) {
                                this.myYearPos = posBeforeYearToken;
                                this.myYearChar = yearToken;
                            }
                            else {
                                if ((p.IsNextDigit() == false)) {
                                    this.myRemaining = p.GetRemainingContent();
                                    return;
                                }
                                this.myYearPos = p.GetPos();
                                this.myYearChar = p.GetNumToken();
                            }
                            if ((p.IsNextCharFromSet(ourMonthCodes) == false)) {
                                this.myRemaining = p.GetRemainingContent();
                                return;
                            }
                            this.myMonthChar = p.GetLiteral(1);
                        }
                    }
                    if (forwardMonthRootOnlySymbol) {
                        this.myMonthChar = null;
                        this.myYearChar = null;
                    }
                    // A spread takes the place of call/put and strike, and clears month and year.
                    this.mySpreadSegment = GetSpreadSegment(p);
                    if ((this.mySpreadSegment == null)) {
                        // A P or C followed by digits gives CallPutChar and StrikeInt.
                        if (p.IsNextCharFromSet(ourPutCall)) {
                            this.myCallPutChar = p.GetLiteral(1);
                            this.myStrikeInt = p.GetNumToken();
                        }

                    }
                    else {
                        this.myMonthChar = null;
                        this.myYearChar = null;
                    }
                    this.myExchangeCode = GetExchangeCode(p);
                    this.myRemaining = p.GetRemainingContent().Trim();
                    // Because the tail was trimmed, "=2" with padding still counts as a session.
                    this.myHasSession = (((((this.myRemaining != null) 
                                && ((((string.Compare(this.myRemaining, "=1") == 0) 
                                || (string.Compare(this.myRemaining, "=2") == 0)) 
                                || (string.Compare(this.myRemaining, "=3") == 0)) 
                                || (string.Compare(this.myRemaining, "=4") == 0))))));
                }
            }
        }

        /// <summary>
        /// Global array containing all the exchanges which use "Reverse Month Year Format"
        /// </summary>
        public static string[] RevMYExchanges {
            // Lookups compare exact strings against an uppercased suffix, so entries must be
            // uppercase to match. Replacing the array changes how later instances are parsed.
            get; set;
        }

        /// <summary>
        /// Checks if a symbol suffix (e.g., !EEX, !ICE, !ICN, !LME, !OMC, !SGX, !SGC, !SGF) stored locally
        /// is in the list of Reverse Month Year exchanges.
        /// </summary>
        /// <param name="suffix">The suffix in the symbol name.</param>
        public static bool IsRevMYSuffix(string suffix)
        {
            if (string.IsNullOrWhiteSpace(suffix))
                return false;

            // A leading '-' is dropped, so "-eex" and "EEX" both look up "EEX".
            string normalSuffix = suffix.Trim().StartsWith("-") ? suffix.Trim().ToUpperInvariant().Substring(1) : suffix.Trim().ToUpperInvariant();
            return Array.IndexOf(ESignalSymbolNameSegmenter.RevMYExchanges, normalSuffix) >= 0;
        }

        /// <summary>
        /// Checks if a symbol name (e.g., May20C -AMP, CntO25!EEX Elec) stored locally
        /// is in "Reverse Month Year" format by checking the calendar name in the local list.
        /// </summary>
        /// <param name="symbol">The symbol name.</param>
        /// <param name="isOption">The symbol is an option or not.</param>
        public static bool IsRevMYSymbol(string symbol, bool isOption = false)
        {
            if (string.IsNullOrWhiteSpace(symbol))
                return false;

            string normalSymbol = symbol.Trim().ToUpperInvariant();
            // The suffix starts after the first '-' in the symbol, and any "=n" session tail is
            // cut off. For example, "CNTO25-EEX=2" yields "EEX".
            int firstSeperator = normalSymbol.IndexOf('-');
            if (firstSeperator < 0) // no exchange suffix
                return false;

            string suffix = normalSymbol.Substring(firstSeperator + 1);
            int sessionPos = suffix.IndexOf('=');
            if (sessionPos >= 0)
                suffix = suffix.Substring(0, sessionPos);
            // LME options keep the normal month-then-year order even though LME is in the list.
            if (suffix == "LME" && isOption)
                return false;

            return Array.IndexOf(ESignalSymbolNameSegmenter.RevMYExchanges, suffix) >= 0;
        }

        /// <summary>
        /// For a suffix of a Reverse Month Year exchange, moves the first character of my to the end.
        /// </summary>
        /// <param name="my">The symbol's original month/year text.</param>
        /// <param name="suffix">The suffix in the symbol name.</param>
        public static string AdjustMYBySuffix(string my, string suffix)
        {
            if (string.IsNullOrWhiteSpace(my))
                return my;

            if (my.Length < 2)
                return my;

            if (!IsRevMYSuffix(suffix))
                return my;

            // For example, "Z25" becomes "25Z". Strings shorter than two characters, and suffixes
            // not in the list, pass through unchanged.
            string result = my.Substring(1) + my[0].ToString();
            return result;
        }

        public string Symbol {
            get {
                return this.mySymbol;
            }
        }
        
        public string BareRoot {
            get {
                return this.myRoot;
            }
        }
        
        /// <summary>
        /// Rebuilds the root with exchange and session. For example, root "AB", exchange "XY" and
        /// tail "=2" give "AB-XY=2". Without a session, the tail is left out.
        /// </summary>
        public string Root {
            get {
                if ((this.myRoot == null)) {
                    return null;
                }
                if ((this.myExchangeCode == null)) {
                    if ((this.myHasSession == false)) {
                        return this.myRoot;
                    }
                    return (this.myRoot + this.myRemaining);
                }
                if ((this.myHasSession == false)) {
                    return (this.myRoot + ("-" + this.myExchangeCode));
                }
                return (this.myRoot + ("-" + (this.myExchangeCode + this.myRemaining)));
            }
        }
        
        public string MonthChar {
            get {
                return this.myMonthChar;
            }
        }
        
        public string QuarterChar {
            get {
                return this.myQuarterChar;
            }
        }

        public string YearChar {
            get {
                // For -AMP and -AMG names, years longer than three digits lose their first two.
                // For example, "2025" is returned as "25".
                if ((this.myIsAmerex == false) || (this.myYearChar == null)) {
                    return this.myYearChar;
                }
                if ((this.myYearChar.Length <= 3)) {
                    return this.myYearChar;
                }
                return this.myYearChar.Substring(2);
            }
        }
        
        public string ForwardChar {
            get {
                return this.myForwardChar;
            }
        }

        public bool ReverseMonthYear
        {
            get {
                return myRevMonthYear;
            }
        }

        public string SpreadSegment
        {
            get {
                return this.mySpreadSegment;
            }
        }

        public string CallPutChar
        {
            get
            {
                return this.myCallPutChar;
            }
        }

        public string StrikeInt
        {
            get
            {
                return this.myStrikeInt;
            }
        }

        public string ExchangeCode
        {
            get
            {
                return this.myExchangeCode;
            }
        }

        public string Remaining {
            get {
                return this.myRemaining;
            }
        }

        public int YearPos
        {
            get
            {
                return this.myYearPos;
            }
        }
        
        /// <summary>
        /// Reads the stored digits, not YearChar, so Amerex four-digit years parse directly.
        /// Returns -1 when there is no year.
        /// </summary>
        public int ExpYear {
            get {
                if ((this.myYearChar == null)) {
                    return -1;
                }
                if ((this.myYearChar.Length == 4)) {
                    return int.Parse(this.myYearChar);
                }
                // Two digits are placed in the current century and pushed one century ahead when
                // they are below the current two digits, then pulled back when the sum reaches
                // 2018. For example, in 2025, "27" gives 2027, while "20" first becomes 120 and is
                // then reduced to 2020.
                if ((this.myYearChar.Length == 2))
                {
                    DateTime currentTime = DateTime.UtcNow;
                    int curYear = currentTime.Year;
                    int curYearTens = curYear % 100;
                    int century = curYear - curYearTens;
                    int expYearTens = int.Parse(this.myYearChar);
                    int result = ((expYearTens >= curYearTens) ? expYearTens : (expYearTens + 100));
                    if (result >= 100 && century + result >= 2018)
                         result -= 100;

                    return century + result;
                }
                {
                    // Lengths other than 4 and 2 are parsed as a number added to the current
                    // decade. For example, in 2025, "7" gives 2027, and "3" gives 13 and then
                    // 2033, because the decade is above 2010.
                    DateTime currentTime = DateTime.UtcNow;
                    int curYear = currentTime.Year;
                    int curYearOnes = curYear % 10;
                    int decade = curYear - curYearOnes;
                    int expYearOnes = int.Parse(this.myYearChar);
                    int result = ((expYearOnes >= curYearOnes) ? expYearOnes : (expYearOnes + 10));
                    if (decade <= 2010 && decade + result >= 2018)
                        result -= 10;

                    return decade + result;
                }                
            }
        }
        
        public int ExpMonth {
            get {
                if ((this.myQuarterChar != null) 
                            && (this.myQuarterChar.Length > 0)) {
                    // Quarter digits 1 to 4 map to the quarter's last month, so "1" gives 3 and
                    // "4" gives 12.
                    int quarterInt = "1234".IndexOf(this.myQuarterChar);
                    if ((quarterInt < 0)) {
                        return -1;
                    }
                    return ((quarterInt * 3) + 3);
                }
                if (((this.myMonthChar == null) 
                            || (this.myMonthChar.Length == 0))) {
                    return -1;
                }
                // The index is the month number: F is 1 and Z is 12, while C sits at index 0 and
                // yields 0.
                int monthInt = "CFGHJKMNQUVXZ".IndexOf(this.myMonthChar);
                if ((monthInt < 0)) {
                    return -1;
                }
                return monthInt;
            }
        }
        
        public int ExpQuarter {
            get {
                if ((this.myQuarterChar != null) 
                            && (this.myQuarterChar.Length > 0)) {
                    int quarterInt = "1234".IndexOf(this.myQuarterChar);
                    if ((quarterInt < 0)) {
                        return -1;
                    }
                    return (quarterInt + 1);
                }
                return -1;
            }
        }
        
        /// <summary>
        /// A missing year (-1) is always earlier than the current year, so such symbols count as
        /// expired. In the current year, a missing month (-1) also makes the result true.
        /// </summary>
        public bool IsExpired {
            get {
                int currentYear = DateTime.UtcNow.Year;
                int expYear = this.ExpYear;
                if ((currentYear < expYear)) {
                    return false;
                }
                if ((currentYear > expYear)) {
                    return true;
                }
                int currentMonth = DateTime.UtcNow.Month;
                int expMonth = this.ExpMonth;
                return (currentMonth > expMonth);
            }
        }
        
        public string Y4YearChar
        {
            get
            {
                if ((this.YearChar != null)) {
                    // A four-digit year, with missing leading digits taken from the current local
                    // year.
                    return adjustedYearChar(this.YearChar, 4);
                }
                return String.Empty;
            }
        }
        
        public string AdjustedYearChar {
            get {
                if ((this.YearChar == null)) {
                    return String.Empty;
                }
                // Expired contracts show four year digits; live ones show only the last digit. For
                // example, "25" becomes "2025" or "5".
                if ((this.IsExpired == true)) {
                    return adjustedYearChar(this.YearChar, 4);
                }
                return adjustedYearChar(this.YearChar, 1);
            }
        }
        
        public string AdjustedSymbolName {
            get {
                // Parts that are null contribute nothing, while a space always follows the root.
                // The exchange is prefixed with '-'.
                return (((ESignalSymbolNameSegmenter.SafeString(this.BareRoot) + " ") + ESignalSymbolNameSegmenter.SafeString(this.MonthChar)) 
                            + (this.AdjustedYearChar 
                            + (ESignalSymbolNameSegmenter.SafeString(this.SpreadSegment) 
                            + (ESignalSymbolNameSegmenter.SafeString(this.CallPutChar) 
                            + (ESignalSymbolNameSegmenter.SafeString(this.StrikeInt) 
                            + (((this.ExchangeCode != null) ? ("-" + this.ExchangeCode) : "") 
                            + ESignalSymbolNameSegmenter.SafeString(this.Remaining)))))));
            }
        }
        
        /// <summary>
        /// The symbol name always uses the Y4YearChar.
        /// </summary>
        public string Y4SymbolName {
            get {
                // Unlike AdjustedSymbolName, this name leaves out the spread segment.
                return (((ESignalSymbolNameSegmenter.SafeString(this.BareRoot) + " ") + ESignalSymbolNameSegmenter.SafeString(this.MonthChar)) 
                            + (this.Y4YearChar 
                            + (ESignalSymbolNameSegmenter.SafeString(this.CallPutChar) 
                            + (ESignalSymbolNameSegmenter.SafeString(this.StrikeInt) 
                            + (((this.ExchangeCode != null) ? ("-" + this.ExchangeCode) : "") 
                            + ESignalSymbolNameSegmenter.SafeString(this.Remaining))))));
            }
        }
        
        static ESignalSymbolNameSegmenter() {
            ourMonthCodes = new CommonUtility.CharacterSet("FGHJKMNQUVXZ");
            ourPutCall = new CommonUtility.CharacterSet("PC");
            // "A0" is the only root extension recognized after the root.
            ourRootExtLitSet = new CommonUtility.LiteralSet(false);
            ourRootExtLitSet.Add("A0");
            // By default, the RevMYExchanges should contain EU Elec like EEX and Oil/NG like ICE/LME
            RevMYExchanges = new string[] {"EEX", "ICE", "ICN", "LME", "OMC", "SGX", "SGC", "SGF"};
        }
        
        /// <summary>
        /// Orders by root, expiry year, month letter, strike, call/put, then spread. Strikes
        /// compare as text, so "1000" sorts before "900".
        /// </summary>
        private static int CompareSymbolNames(string s1, string s2) {
            ESignalSymbolNameSegmenter seg1 = new ESignalSymbolNameSegmenter(s1);
            ESignalSymbolNameSegmenter seg2 = new ESignalSymbolNameSegmenter(s2);
            int diff = ESignalSymbolNameSegmenter.SafeCompareSegment(seg1.Root, seg2.Root);
            if ((diff != 0)) {
                return diff;
            }
            diff = (seg1.ExpYear - seg2.ExpYear);
            if ((diff != 0)) {
                return diff;
            }
            diff = ESignalSymbolNameSegmenter.SafeCompareSegment(seg1.MonthChar, seg2.MonthChar);
            if ((diff != 0)) {
                return diff;
            }
            diff = ESignalSymbolNameSegmenter.SafeCompareSegment(seg1.StrikeInt, seg2.StrikeInt);
            if ((diff != 0)) {
                return diff;
            }
            diff = ESignalSymbolNameSegmenter.SafeCompareSegment(seg1.CallPutChar, seg2.CallPutChar);
            if ((diff != 0)) {
                return diff;
            }
            diff = ESignalSymbolNameSegmenter.SafeCompareSegment(seg1.SpreadSegment, seg2.SpreadSegment);
            if ((diff != 0)) {
                return diff;
            }
            return 0;
        }
        
        private static string ExtractRoot(string sym) {
            ESignalSymbolNameSegmenter seg = new ESignalSymbolNameSegmenter(sym);
            return seg.Root;
        }
        
        private static string AdjustSymbolName(string sym) {
            ESignalSymbolNameSegmenter seg = new ESignalSymbolNameSegmenter(sym);
            return seg.AdjustedSymbolName;
        }
        
        /// <summary>
        /// A null root, or a month or year of zero or less, skips that check.
        /// </summary>
        private bool IsMatch(string root, int month, int year) {
            if (((root != null) 
                        && (string.Compare(this.Root, root) != 0))) {
                return false;
            }
            if (((month > 0) 
                        && (this.ExpMonth != month))) {
                return false;
            }
            if (((year > 0) 
                        && (this.ExpYear != year))) {
                return false;
            }
            return true;
        }
        
        private bool IsMatch(string root, char monthChar, int year) {
            if (((root != null) 
                        && (string.Compare(this.Root, root) != 0))) {
                return false;
            }
            if (((monthChar != '\u0000') 
                        && (this.MonthChar.Substring(0, 1)[0] != monthChar))) {
                return false;
            }
            if (((year > 0) 
                        && (this.ExpYear != year))) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses symbolName into a new instance rather than using this one, and always returns
        /// true.
        /// </summary>
        public virtual bool ProcessSymbolName(string symbolName, out string root, out string bareRoot, out string callOrPut, out string strikeIntStr, out string monthString, out string yearString, out int monthInt, out int yearInt)
        {
            ESignalSymbolNameSegmenter seg = new ESignalSymbolNameSegmenter(symbolName);
            root = seg.Root;
            bareRoot = seg.BareRoot;
            callOrPut = seg.CallPutChar;
            strikeIntStr = seg.StrikeInt;
            monthString = seg.MonthChar;
            yearString = seg.YearChar;
            monthInt = seg.ExpMonth;
            yearInt = seg.ExpYear;

            return true;
        }

        /// <summary>
        /// Reads '-' and a symbol token as the exchange code. If either is missing, the parser is
        /// rewound so later steps see the same text.
        /// </summary>
        private static string GetExchangeCode(CommonUtility.Parser p) {
            if (p.IsEOS()) {
                return null;
            }
            int pos = p.GetPos();
            if (p.SkipChar('-', false, false)) {
                string token = p.GetCSymToken();
                if ((token != null)) {
                    return token;
                }
            }
            p.SetPos(pos);
            return null;
        }
        
        /// <summary>
        /// Matches an optional name, ':', a name, and an optional '!'. For example, "AB:CD!" is
        /// returned whole, and ":CD" is returned without a leading name. If there is no match, the
        /// parser is rewound.
        /// </summary>
        private static string GetSpreadSegment(CommonUtility.Parser p) {
            if (p.IsEOS()) {
                return null;
            }
            int pos = p.GetPos();
            string nameToken = p.GetNameToken();
            if (p.SkipChar(':', false, false)) {
                string nextNameToken = p.GetNameToken();
                if ((nextNameToken != null)) {
                    bool forwardCurve = p.SkipChar('!');
                    if ((nameToken == null)) {
                        return (":" + (nextNameToken + (forwardCurve ? ("!") : (""))));
                    }
                    return (nameToken + (":" + (nextNameToken + (forwardCurve ? ("!") : ("")))));
                }
            }
            p.SetPos(pos);
            return null;
        }
        
        /// <summary>
        /// Null sorts before any string; two nulls are equal.
        /// </summary>
        private static int SafeCompareSegment(string s1, string s2) {
            if ((((s1 == null) 
                        && (s2 == null)))) {
                return 0;
            }
            if ((s1 == null)) {
                return -1;
            }
            if ((s2 == null)) {
                return 1;
            }
            return s1.CompareTo(s2);
        }
        
        private static string SafeString(string s) {
            if ((s != null)) {
                return s;
            }
            return String.Empty;
        }
        
        private string adjustedYearChar(string yearChar, int length) {
            return this.fullYearChar(yearChar).Substring((4 - length), length);
        }
        
        private string fullYearChar(string yearChar) {
            int ylen = yearChar.Length;
            int nYear = System.DateTime.Now.Year;
            // Fills missing leading digits from the current local year. For example, in 2025, "7"
            // becomes "2027" and "25" becomes "2025".
            return (nYear.ToString().PadLeft(4, '0').Substring(0, (4 - ylen)) + yearChar);
        }
        }
}
