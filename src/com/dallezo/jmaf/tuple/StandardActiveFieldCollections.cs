/*
 * Declares six fixed, named field layouts for instrument types, each starting with SYMBOL followed
 * by the fields shown for that type. ourArray gathers them so callers can enumerate them or look
 * one up by name, ignoring case.
 */
using System;
using com.dallezo.jmaf.util;


namespace com.dallezo.jmaf.tuple
{
    public abstract class StandardActiveFieldCollections
    {
        public static readonly ActiveFieldCollection FOREX_INSTRUMENT = new ActiveFieldCollection("Forex Instrument",
            new ActiveField[]{
    StandardActiveFields.SYMBOL,
    StandardActiveFields.CONTRIBUTOR,
    StandardActiveFields.BID,
    StandardActiveFields.ASK,
    StandardActiveFields.HIGH,
    StandardActiveFields.LOW,
    StandardActiveFields.LAST,
    StandardActiveFields.NET_CHANGE,
    StandardActiveFields.LAST_TIME,
    StandardActiveFields.DELIVERY});


        public static readonly ActiveFieldCollection FUTURES_INSTRUMENT = new ActiveFieldCollection("Futures Instrument",
            new ActiveField[]{
    StandardActiveFields.SYMBOL,
    StandardActiveFields.BID,
    StandardActiveFields.ASK,
    StandardActiveFields.HIGH,
    StandardActiveFields.LOW,
    StandardActiveFields.LAST,
    StandardActiveFields.NET_CHANGE,
    StandardActiveFields.LAST_TIME,
    StandardActiveFields.VOLUME,
    StandardActiveFields.OPEN_INT});


        public static readonly ActiveFieldCollection INDEX_INSTRUMENT = new ActiveFieldCollection("Index Instrument",
            new ActiveField[]{
    StandardActiveFields.SYMBOL,
    StandardActiveFields.HIGH,
    StandardActiveFields.LOW,
    StandardActiveFields.LAST,
    StandardActiveFields.NET_CHANGE,
    StandardActiveFields.LAST_TIME,
    StandardActiveFields.VOLUME});


        public static readonly ActiveFieldCollection OPTIONS_INSTRUMENT = new ActiveFieldCollection("Options Instrument",
            new ActiveField[]{
    StandardActiveFields.SYMBOL,
    StandardActiveFields.BID,
    StandardActiveFields.ASK,
    StandardActiveFields.HIGH,
    StandardActiveFields.LOW,
    StandardActiveFields.LAST,
    StandardActiveFields.NET_CHANGE,
    StandardActiveFields.LAST_TIME,
    StandardActiveFields.VOLUME,
    StandardActiveFields.OPEN_INT,
    StandardActiveFields.STRIKE});


        public static readonly ActiveFieldCollection PLATTS_INSTRUMENT = new ActiveFieldCollection("Platts Instrument",
            new ActiveField[]{
    StandardActiveFields.SYMBOL,
    StandardActiveFields.DESCRIPTION,
    StandardActiveFields.HIGH,
    StandardActiveFields.LOW,
    StandardActiveFields.LAST_TIME,
    StandardActiveFields.PREV_HIGH,
    StandardActiveFields.PREV_LOW});


        public static readonly ActiveFieldCollection STOCK_INSTRUMENT = new ActiveFieldCollection("Stock Instrument",
            new ActiveField[]{
    StandardActiveFields.SYMBOL,
    StandardActiveFields.LAST,
    StandardActiveFields.NET_CHANGE,
    StandardActiveFields.OPEN,
    StandardActiveFields.BID,
    StandardActiveFields.ASK,
    StandardActiveFields.HIGH,
    StandardActiveFields.LOW,
    StandardActiveFields.VOLUME,
    StandardActiveFields.LAST_TIME});


        /// <summary>
        /// C# runs static field initializers in textual order. Because this array is declared after
        /// the six collections, its elements are already non-null, and its order is the order
        /// lookups search.
        /// </summary>
        private static ActiveFieldCollection[] ourArray = new ActiveFieldCollection[]{
        FOREX_INSTRUMENT,
        FUTURES_INSTRUMENT,
        INDEX_INSTRUMENT,
        OPTIONS_INSTRUMENT,
        PLATTS_INSTRUMENT,
        STOCK_INSTRUMENT};


        protected StandardActiveFieldCollections()
        {
        }

        public static ActiveFieldCollection[] AsArray()
        {
            // Returns the shared array itself, so any element a caller replaces changes what later
            // lookups find.
            return ourArray;
        }

        /// <summary>
        /// Delegates to the first collection's instance Equals; a null first argument throws
        /// NullReferenceException.
        /// </summary>
        public static bool Equals(ActiveFieldCollection firstCollection, ActiveFieldCollection secondCollection)
        {
            return firstCollection.Equals(secondCollection);
        }

        public static bool Equals(ActiveFieldCollection collection, ActiveField[] fields)
        {
            return collection.Equals(fields);
        }

        /// <summary>
        /// Compares names with the current culture, ignoring case, and returns the first match in
        /// array order, or null when no name matches.
        /// </summary>
        public static ActiveFieldCollection GetActiveFieldCollectionForName(string collectionName)
        {

            CommonUtility.Param.Check(collectionName != null);

            ActiveFieldCollection result = null;
            for (int i = 0; i < ourArray.Length; i++)
            {
                if (ourArray[i].Name.Equals(collectionName, StringComparison.CurrentCultureIgnoreCase))
                {
                    result = ourArray[i];
                    break;
                }
            }
            return result;
        }
    }
}
