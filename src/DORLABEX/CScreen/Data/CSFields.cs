/*
 * Holds the fixed catalogue of CSField definitions as static read-only fields and exposes three
 * lazily built arrays over them. Static initializers run in textual order, and each declaration's
 * constructor draws the next IDs from CSField's shared counter, so FieldIDs follow the declaration
 * order here and inserting or moving a declaration renumbers everything after it.
 * AllPresentableFields lists the top-level fields, AllFields expands that list with every leg and
 * adds timestamps plus two pseudo-fields, and DefaultFields picks a subset that includes legs 0 to
 * 3 of fourteen composites. Each array is built on first read and the same instance is returned
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.CScreen.Data
{
    /// <summary>
    /// Exposes only static members; an instance created through the public constructor carries no
    /// state.
    /// </summary>
    public class CSFields
    {
        public CSFields()
        {
        }
        /// <summary>
        /// Caches for the three array properties below; each stays null until its property is first
        /// read, and is then filled once and never rebuilt.
        /// </summary>
        private static CSField[] ourAllPresentableFields;
        private static CSField[] ourAllFields;
        private static CSField[] ourDefaultFields;
        /// <summary>
        /// Declared first, so if no other CSField was constructed before this class was initialized
        /// it takes FieldID 1. It appears in none of the three arrays.
        /// </summary>
        public static readonly CSField Dummy = new CSField("Dummy", "DDD", typeof (string), false);
        /// <summary>
        /// This and CreationTime are not presentable and not in AllPresentableFields, yet AllFields
        /// appends both after the expanded presentable list, CreationTime first.
        /// </summary>
        public static readonly CSField UpdateTime = new CSField("UpdateTime", "UTime", typeof (DateTime), false);
        public static readonly CSField CreationTime = new CSField("CreationTime", "CTime", typeof (DateTime), false);

        /// <summary>
        /// Its Name, and so its ToString result, is "Underlyings" rather than the member name; it
        /// is in none of the three arrays.
        /// </summary>
        public static readonly CSField UnderlyingIDs = new CSField("Underlyings", "Us", typeof (int[]),
                                                                           isPresentable: false);

        /// <summary>
        /// This and the four fields after it sit in none of the three arrays, so only a direct
        /// reference to the static field reaches them; several share the display name "*", so
        /// DisplayName alone does not tell them apart.
        /// </summary>
        public static readonly CSField DeleteRow = new CSField("DeleteRow", "*", typeof (bool), false);

        public static readonly CSField BidRFQ = new CSField("BidRFQ", "*", typeof (bool), isPresentable: false);
        public static readonly CSField OfferRFQ = new CSField("OfferRFQ", "*", typeof (bool), isPresentable: false);
        public static readonly CSField IsPricedOrderbook = new CSField("IsPricedOrderbook", "*", typeof(bool), isPresentable: false);
        public static readonly CSField TradesList = new CSField("Trades", "*", typeof (object), false);
        /// <summary>
        /// A composite with 8 string legs: its constructor builds Symbol.1 to Symbol.8 right after
        /// itself, so with the shared counter at n, Symbol takes ID n, its legs n+1 to n+8, and the
        /// next declaration starts at n+9.
        /// </summary>
        public static readonly CSField Symbol = new CSField("Symbol", "Symbol", typeof (string),
                                                            true, true, typeof (string), 8);
        public static readonly CSField StrategyID = new CSField("StrategyID", "Strategy ID", typeof(string));
        public static readonly CSField StrategyName = new CSField("StrategyName", "Strategy Name", typeof(string));
        /// <summary>
        /// Column and leg types are both CSString here, while FutRefDate below pairs a CSString
        /// column with string legs.
        /// </summary>
        public static readonly CSField Legs = new CSField("Legs", "Legs", typeof (CSString),
                                                          true, true, typeof (CSString), 8);
        
        /// <summary>
        /// Constructed with isPresentable false, yet listed in AllPresentableFields; its legs come
        /// from LegSpecificCSField and so have IsPresentable true, and legs 0 to 3 are in
        /// DefaultFields. Code that filters by the flag and code that uses the list therefore see
        /// different sets.
        /// </summary>
        public static readonly CSField LegType = new CSField("LegType", "Leg Type", typeof(string), false, true, typeof(string), 8);

        public static readonly CSField FutRefValue = new CSField("FRef", "F.Ref", typeof (string),
                                                                 true, true, typeof(string), 8);

        public static readonly CSField FutRefDate = new CSField("FRefDate", "F.Ref.Date", typeof (CSString),
                                                                true, true, typeof (string), 8);

        public static readonly CSField LendingRate = new CSField("LendRate", "Lending Rate", typeof (string));
        public static readonly CSField Cap = new CSField("Cap", "Cap", typeof (double));

        #region Bid Side

        /// <summary>
        /// Prices and volatilities are double?, which admits null, whereas sizes are int and status
        /// is a plain double.
        /// </summary>
        public static readonly CSField BidPrice = new CSField("Bid", "Bid", typeof (double?));
        public static readonly CSField BidSize = new CSField("BSize", "B Size", typeof (int));
        public static readonly CSField BidTime = new CSField("BUpdated", "B Updated", typeof (DateTime));
        public static readonly CSField BidContact = new CSField("BContact", "B Contact", typeof (string));
        public static readonly CSField BidVolatility = new CSField("BidVol", "Bid Vol", typeof (double?));
        public static readonly CSField BidStatus = new CSField("BStatus", "B Status", typeof (double));
        public static readonly CSField BidComments = new CSField("BComments", "B Comments", typeof (string));

        #endregion

        #region Offer Side

        public static readonly CSField OfferPrice = new CSField("Offer", "Offer", typeof (double?));
        public static readonly CSField OfferSize = new CSField("OSize", "O Size", typeof (int));
        public static readonly CSField OfferTime = new CSField("OUpdated", "O Updated", typeof (DateTime));
        public static readonly CSField OfferContact = new CSField("OContact", "O Contact", typeof (string));
        public static readonly CSField OfferVolatility = new CSField("OfferVol", "Offer Vol", typeof (double?));
        public static readonly CSField OfferStatus = new CSField("OStatus", "O Status", typeof (double));
        public static readonly CSField OfferComments = new CSField("OComments", "O Comments", typeof (string));

        #endregion

        #region Trade

        public static readonly CSField TradePrice = new CSField("TradePrice", "Trade Price", typeof (double?));
        public static readonly CSField TradeSize = new CSField("TradeSize", "Trade Size", typeof (int));
        public static readonly CSField TradeTime = new CSField("TradeTime", "Trade Time", typeof (DateTime));
        public static readonly CSField TradeCompany = new CSField("TradeCompany", "Trade Company", typeof (string));
        public static readonly CSField TradeComment = new CSField("TradeComment", "Trade Comment", typeof (string));
        public static readonly CSField TradeVolatility = new CSField("TradeVol", "Trade Vol", typeof (double?));

        #endregion

        /// <summary>
        /// A presentable DateTime column distinct from UpdateTime, which is not presentable and is
        /// not in AllPresentableFields.
        /// </summary>
        public static readonly CSField Updated = new CSField("Updated", "Updated", typeof (DateTime));
        public static readonly CSField MIC = new CSField("MIC", "MIC", typeof (string), true, true, typeof (string), 8);
        public static readonly CSField XO = new CSField("XO", "X/O", typeof (string), true, true, typeof (string), 8);

        public static readonly CSField OptionStyle = new CSField("Style", "Style", typeof (string),
                                                                 true, true, typeof (string), 8);

        public static readonly CSField ExpiryType = new CSField("FIXFLT", "FIX/FLT", typeof (string),
                                                                true, true, typeof (string), 8);

        /// <summary>
        /// Like RefPrice, RefPrice2, IntRate, Ratio, Strike and Choice, the composite column is
        /// typed differently from its legs: string here, double for each leg (double? for Strike),
        /// so code handling a value must know whether it belongs to the parent or to a leg.
        /// </summary>
        public static readonly CSField Delta = new CSField("Delta", "Delta", typeof (string),
                                                           true, true, typeof (double), 8);

        public static readonly CSField RefPrice = new CSField("Ref", "Ref", typeof (string),
                                                              true, true, typeof (double), 8);

        public static readonly CSField RefPrice2 = new CSField("Ref2", "Ref2", typeof (string),
                                                               true, true, typeof (double), 8);

        public static readonly CSField IntRate = new CSField("IntRate", "Int.Rate", typeof (string),
                                                             true, true, typeof (double), 8);

        public static readonly CSField Premium = new CSField("Premium", "Premium", typeof (string));

        public static readonly CSField Ratio = new CSField("Ratio", "Ratio", typeof (CSString), true, true,
                                                                 typeof (double), 8);

        public static readonly CSField ISIN = new CSField("ISIN", "ISIN", typeof(string), true, true, typeof(string), 8);

        public static readonly CSField Bloomberg = new CSField("Bloomberg", "Bloomberg", typeof(string));

        public static readonly CSField RIC = new CSField("RIC", "RIC", typeof(string), true, true, typeof(string), 8);
        public static readonly CSField StructureID = new CSField("StructureID", "Structure ID", typeof (long));

        public static readonly CSField Underlying = new CSField("Underlying", "Underlying", typeof(string), true, true,
                                                         typeof(string), 8);

        public static readonly CSField UnderlyingID = new CSField("UnderlyingID", "Underlying ID", typeof(string), true, true, 
                                                         typeof(string), 8);

        public static readonly CSField StartDate = new CSField("StartDate", "Start Date", typeof(string), true, true, typeof(string), 8);

        public static readonly CSField Expiry = new CSField("Expiry", "Expiry", typeof (CSString),
                                                            true, true, typeof (string), 8);

        public static readonly CSField Strike = new CSField("Strike", "Strike", typeof (string), true, true,
                                                            typeof (double?), 8);

        public static readonly CSField Choice = new CSField("Choice", "Choice", typeof(string), true, true,
                                                           typeof(double), 8);
        public static readonly CSField Currency = new CSField("Currency", "Currency", typeof(string), true, true,
                                                           typeof(string), 8);

        /// <summary>
        /// IsPresentable is true by default here, but this field is not listed in
        /// AllPresentableFields, so it is absent from AllFields and DefaultFields as well.
        /// </summary>
        public static readonly CSField FutureCode = new CSField("FutureCode", "Future Code", typeof(string));


        /// <summary>
        /// Lazily builds the 51 top-level fields in a fixed order; 23 of them are composite. This
        /// order, not the declaration order, fixes the order of AllFields, and the returned array
        /// is shared, so altering an element alters it for every caller.
        /// </summary>
        public static CSField[] AllPresentableFields
        {
            get
            {
                if (ourAllPresentableFields == null)
                {
                    ourAllPresentableFields = new CSField[]
                    {
                        Symbol,
                        StrategyID,
                        StrategyName,
                        Legs,
                        LegType,
                        Cap,
                        LendingRate,
                        FutRefValue,
                        FutRefDate,
                        BidPrice,
                        BidSize,
                        BidTime,
                        BidContact,
                        BidComments,
                        BidVolatility,
                        BidStatus,
                        OfferPrice,
                        OfferSize,
                        OfferTime,
                        OfferContact,
                        OfferComments,
                        OfferVolatility,
                        OfferStatus,
                        TradePrice,
                        TradeSize,
                        TradeTime,
                        TradeCompany,
                        TradeComment,
                        TradeVolatility,
                        Updated,
                        IntRate,
                        MIC,
                        XO,
                        OptionStyle,
                        ExpiryType,
                        Delta,
                        RefPrice,
                        RefPrice2,
                        Premium,
                        Ratio,
                        StartDate,
                        ISIN,
                        Bloomberg,
                        RIC,
                        StructureID,
                        Underlying,
                        UnderlyingID,
                        Expiry,
                        Strike,
                        Choice,
                        Currency,
                    };
                }
                return ourAllPresentableFields;
            }
        }

        /// <summary>
        /// Flattens AllPresentableFields, inserting each composite's legs right after it, then
        /// appends the two timestamps and two pseudo-fields. With 51 listed fields, 23 composites
        /// of 8 legs each and 4 extras, it holds 51 + 184 + 4 = 239 entries. Reading it also fills
        /// the AllPresentableFields cache.
        /// </summary>
        public static CSField[] AllFields
        {
            get
            {
                if (ourAllFields == null)
                {
                    var all = new List<CSField>();
                    foreach (var f in AllPresentableFields)
                    {
                        all.Add(f);
                        // The legs added are the same instances held in each parent's LegFields,
                        // so they match DefaultFields entries by reference.
                        if (f.IsComposite)
                        {
                            all.AddRange(f.LegFields);
                        }
                    }
                    all.Add(CreationTime);
                    all.Add(UpdateTime);
                    // Built with the parameterless constructor, which does not touch the ID
                    // counter, and given a fixed negative ID; counter-issued IDs start at 1 and
                    // rise, so the two do not clash. Not being composite, these entries keep
                    // LegFields null.
                    all.Add(new CSField()
                                {
                                    Name = "User Defined",
                                    DisplayName = "User Defined",
                                    IsPresentable = true,
                                    FieldID = -1001,
                                    Type = typeof(string)
                                });
                    // Same pattern with ID -1002; this entry and User Defined are created only
                    // here, once, when the array is first built.
                    all.Add(new CSField()
                                {
                                    Name = "Empty",
                                    DisplayName = "Empty",
                                    IsPresentable = true,
                                    FieldID = -1002,
                                    Type = typeof(string)
                                });
                    // Cached so later reads return the same array and the same pseudo-field
                    // instances.
                    ourAllFields = all.ToArray();
                }
                return ourAllFields;
            }
        }

        /// <summary>
        /// Lazily builds 82 entries: 26 top-level fields, then for legs 0 to 3 in turn the same 14
        /// composites in a fixed order. LegFields[0] is the leg with suffix .1, so
        /// Symbol.LegFields[0] is "Symbol.1". Every composite named here must keep at least 4 legs,
        /// or the first read throws IndexOutOfRangeException.
        /// </summary>
        public static CSField[] DefaultFields
        {
            get
            {
                if (ourDefaultFields == null)
                {
                    // The bid entries run time, contact, size, price and the offer entries mirror
                    // them as price, size, contact, time, so the two prices sit next to each
                    // other.
                    ourDefaultFields = new[]
                            {
                                Updated,
                                StructureID,
                                Symbol,                        
                                MIC,
                                RIC,
                                StrategyID,
                                Ratio,
                                Legs,
                                RefPrice,
                                FutRefValue,
                                FutRefDate,
                                XO,
                                OptionStyle,
                                ExpiryType,    
                                Delta,    
                                BidTime,
                                BidContact,
                                BidSize,
                                BidPrice,
                                OfferPrice,
                                OfferSize,
                                OfferContact,
                                OfferTime,
                                TradePrice,
                                TradeSize,
                                TradeTime,
                                Symbol.LegFields[0],
                                MIC.LegFields[0],
                                RIC.LegFields[0],
                                LegType.LegFields[0],
                                Ratio.LegFields[0],
                                Expiry.LegFields[0],
                                Strike.LegFields[0],
                                RefPrice.LegFields[0],
                                FutRefValue.LegFields[0],
                                FutRefDate.LegFields[0],
                                XO.LegFields[0],                        
                                OptionStyle.LegFields[0],
                                ExpiryType.LegFields[0],    
                                Delta.LegFields[0],
                                Symbol.LegFields[1],
                                MIC.LegFields[1],
                                RIC.LegFields[1],
                                LegType.LegFields[1],
                                Ratio.LegFields[1],
                                Expiry.LegFields[1],
                                Strike.LegFields[1],
                                RefPrice.LegFields[1],
                                FutRefValue.LegFields[1],
                                FutRefDate.LegFields[1],
                                XO.LegFields[1],                        
                                OptionStyle.LegFields[1],
                                ExpiryType.LegFields[1],    
                                Delta.LegFields[1],
                                Symbol.LegFields[2],
                                MIC.LegFields[2],
                                RIC.LegFields[2],
                                LegType.LegFields[2],
                                Ratio.LegFields[2],
                                Expiry.LegFields[2],
                                Strike.LegFields[2],
                                RefPrice.LegFields[2],
                                FutRefValue.LegFields[2],
                                FutRefDate.LegFields[2],
                                XO.LegFields[2],                        
                                OptionStyle.LegFields[2],
                                ExpiryType.LegFields[2],    
                                Delta.LegFields[2],
                                Symbol.LegFields[3],
                                MIC.LegFields[3],
                                RIC.LegFields[3],
                                LegType.LegFields[3],
                                Ratio.LegFields[3],
                                Expiry.LegFields[3],
                                Strike.LegFields[3],
                                RefPrice.LegFields[3],
                                FutRefValue.LegFields[3],
                                FutRefDate.LegFields[3],
                                XO.LegFields[3],                        
                                OptionStyle.LegFields[3],
                                ExpiryType.LegFields[3],    
                                Delta.LegFields[3],                                        
                            };
                }
                // Returns the cached array itself, not a copy, so all callers share it.
                return ourDefaultFields;
            }
        }
    }
}
