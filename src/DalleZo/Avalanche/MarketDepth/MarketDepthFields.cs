/*
 * Defines the market depth record fields as shared static RecordField instances. Each has a
 * display name, a short name and a value type, and they come in bid/ask pairs. IsAskField checks
 * membership in a fixed list of the ask fields. All gathers every public static RecordField by
 * reflection once and caches the array. GetFieldByName maps a loosely written name plus a side to
 * the matching field.
 */
using System;
using System.Reflection;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche.MarketDepth
{
    public abstract class MarketDepthFields
    {
        /// <summary>
        /// Each instance is created once when the class initializes, and GetFieldByName, All and
        /// the ask list hand out these same instances.
        /// </summary>
        public static RecordField BID_MMID = new RecordField("Bid MMID", "BidMMID", typeof(string));
        public static RecordField ASK_MMID = new RecordField("Ask MMID", "AskMMID", typeof(string));
        public static RecordField BID = new RecordField("Bid", "Bid", typeof(double));
        public static RecordField ASK = new RecordField("Ask", "Ask", typeof(double));
        public static RecordField BID_SIZE = new RecordField("Bid Size", "BidSize", typeof(int));
        public static RecordField ASK_SIZE = new RecordField("Ask Size", "AskSize", typeof(int));
        public static RecordField BID_EXCHANGE = new RecordField("Bid Exchange", "BidExc", typeof(string));
        public static RecordField ASK_EXCHANGE = new RecordField("Ask Exchange", "AskExc", typeof(string));
        public static RecordField BID_TIME = new RecordField("Bid Time", "BidTime", typeof(DateTime));
        public static RecordField ASK_TIME = new RecordField("Ask Time", "AskTime", typeof(DateTime));
        public static RecordField BID_DATE = new RecordField("Bid Date", "BidDate", typeof(Date));
        public static RecordField ASK_DATE = new RecordField("Ask Date", "AskDate", typeof(Date));
        public static RecordField BID_ORDERID = new RecordField("Bid OrderID", "BidOID", typeof(string));
        public static RecordField ASK_ORDERID = new RecordField("Ask OrderID", "AskOID", typeof(string));
        public static RecordField BID_ORDERS = new RecordField("Bid Orders", "BidOrders", typeof(string));
        public static RecordField ASK_ORDERS = new RecordField("Ask Orders", "AskOrders", typeof(string));
        public static RecordField BID_BROKERID = new RecordField("Bid BrokerID", "BidBrID", typeof(string));
        public static RecordField ASK_BROKERID = new RecordField("Ask BrokerID", "AskBrID", typeof(string));
        public static RecordField BID_YTW = new RecordField("Bid YTW", "BidYTW", typeof(double));
        public static RecordField ASK_YTW = new RecordField("Ask YTW", "AskYTW", typeof(double));
        public static RecordField BID_YTM = new RecordField("Bid YTM", "BidYTM", typeof(double));
        public static RecordField ASK_YTM = new RecordField("Ask YTM", "AskYTM", typeof(double));
        public static RecordField BID_MIN_QUANTITY = new RecordField("Bid Min Quantity", "BidMinQuantity", typeof(int));
        public static RecordField ASK_MIN_QUANTITY = new RecordField("Ask Min Quantity", "AskMinQuantity", typeof(int));
        public static RecordField BID_MIN_INCREMENT = new RecordField("Bid Min Increment", "BidMinIncrement", typeof(int));
        public static RecordField ASK_MIN_INCREMENT = new RecordField("Ask Min Increment", "AskMinIncrement", typeof(int));
        public static RecordField BID_MIN_BALANCE = new RecordField("Bid Min Balance", "BidMinBalance", typeof(int));
        public static RecordField ASK_MIN_BALANCE = new RecordField("Ask Min Balance", "AskMinBalance", typeof(int));


        //static ask (only) fields defined for utility
        private static RecordField[] ourAskFields = new RecordField [] {ASK_MMID, ASK, ASK_SIZE, ASK_EXCHANGE, ASK_TIME, ASK_DATE,
                                                                        ASK_ORDERID, ASK_ORDERS, ASK_BROKERID, ASK_YTW, ASK_YTM,
                                                                        ASK_MIN_INCREMENT, ASK_MIN_QUANTITY, ASK_MIN_BALANCE };

        /// <summary>
        /// Cache for All: null until All is first read, then the 28 public static RecordField
        /// fields found by reflection.
        /// </summary>
        private static RecordField[] myAllDefinedMarketDepthFields = null;

        // Returns all statically defined record fields via reflection
        private static RecordField[] GetAllDefinedStandardRecordFields()
        {
            System.Collections.Generic.List<RecordField> allDefinedFields = new System.Collections.Generic.List<RecordField>();
            Type queryFields = typeof(MarketDepthFields);
            Type recordFieldType = typeof(RecordField);
            // Only public static fields are requested, so the private ask list is skipped. The
            // exact type test below also leaves out anything not declared as RecordField itself.
            FieldInfo[] availableFieldInfos = queryFields.GetFields(BindingFlags.Public | BindingFlags.Static);

            foreach (FieldInfo fieldInfo in availableFieldInfos)
            {
                if (fieldInfo.FieldType == recordFieldType)
                {
                    // GetValue(null) reads a static field. The array's order follows what
                    // GetFields returns, which reflection does not promise to match declaration
                    // order.
                    allDefinedFields.Add(fieldInfo.GetValue(null) as RecordField);
                }
            }
            return allDefinedFields.ToArray();
        }

        /// <summary>
        /// Returns all market depth fields
        /// Because this property performs meta (reflection) based checks it should be used sparingly.
        /// </summary>
        public static RecordField[] All
        {
            get
            {
                // Logic is basically all or nothing - ie we never check for any new fields 
                if (myAllDefinedMarketDepthFields == null) myAllDefinedMarketDepthFields = GetAllDefinedStandardRecordFields();

                // Every caller receives the same cached array instance, so a change to its
                // elements is seen by all later callers.
                return myAllDefinedMarketDepthFields;
            }
        }

        public static bool IsAskField(RecordField fld)
        {
            // Array.IndexOf gives -1 when the field is absent, so any bid field, or null, yields
            // false.
            return Array.IndexOf(MarketDepthFields.ourAskFields, fld) >= 0;
        }


        static public RecordField GetFieldByName(string name, string side)
        {
            // Any side whose upper-cased form starts with "A", such as "Ask" or "a", selects the
            // ask field; every other side selects bid.
            bool ask = side.ToUpperInvariant().StartsWith("A");
            // The name is upper-cased and trimmed at both ends, so " order id " matches "ORDER
            // ID"; inner spacing must match one of the listed spellings.
            switch (name.ToUpperInvariant().Trim())
            {
                case "MMID":                                        return ask ? ASK_MMID : BID_MMID;
                case "DATE":                                        return ask ? ASK_DATE : BID_DATE;
                case "TIME":                                        return ask ? ASK_TIME : BID_TIME;
                // BID and ASK ignore the side, while PRICE picks by it: ("price", "ask") gives
                // ASK.
                case "BID":                                         return BID;
                case "ASK":                                         return ASK;
                case "PRICE":                                       return ask ? ASK : BID;
                case "EXCH":                                        return ask ? ASK_EXCHANGE : BID_EXCHANGE;
                case "SIZE":                                        return ask ? ASK_SIZE : BID_SIZE;
                case "ORDERID": case "ORDER ID":                    return ask ? ASK_ORDERID : BID_ORDERID;
                case "ORDERS":                                      return ask ? ASK_ORDERS : BID_ORDERS;
                case "BROKERID": case "BROKER ID":                  return ask ? ASK_BROKERID : BID_BROKERID;
                case "YTW": case "YIELDTOWORST": case "YIELD TO WORST":     return ask ? ASK_YTW : BID_YTW;
                case "YTM": case "YIELDTOMATURIITY": case "YIELD TO MATURIITY":   return ask ? ASK_YTM : BID_YTM;
                case "MIN QUANTITY": case "MINQUANTITY":            return ask ? ASK_MIN_QUANTITY : BID_MIN_QUANTITY;
                case "MININCREMENT": case "MIN INCREMENT":          return ask ? ASK_MIN_INCREMENT : BID_MIN_INCREMENT;
                case "MIN BALANCE": case "MINBALANCE": case "MINBALANCEREMAINING": case "MIN BALANCE REMAINING":   return ask ? ASK_MIN_BALANCE : BID_MIN_BALANCE;

                // Unrecognised names return null rather than throwing, leaving the caller to test
                // the result.
                default:                                            return null;
            }

        }

    }
}
