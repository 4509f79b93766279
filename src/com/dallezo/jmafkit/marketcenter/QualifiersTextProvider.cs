/*
 * Supplies text for the trade-type fields of active records by decoding up to four trade-qualifier
 * bytes stored on each record into a short and a long description. The lookup tables are two
 * static Hashtables, loaded lazily from the session's mapping provider on the first ReadField and
 * shared by every instance. Results are cached per symbol in separate dictionaries for active and
 * snapshot records, and they are recomputed only when the packed qualifier bytes change. The first
 * load that yields a non-empty short table also builds a sorted list of distinct qualifier names
 * and posts a fields-changed notice for every cached record. Dispose clears the caches and the
 * static tables, so the next read loads them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using com.dallezo.jmaf;
using com.dallezo.jmaf.mapping;
using Logger = RenviRio.Logger;
using LoggerFactory = RenviRio.LoggerFactory;
using AdditionalRecordFieldValuesProvider = com.dallezo.jmaf.tuple.AdditionalRecordFieldValuesProvider;
using ActiveField = com.dallezo.jmaf.tuple.ActiveField;
using ActiveRecordListener = com.dallezo.jmaf.tuple.ActiveRecordListener;
using ActiveRecord = com.dallezo.jmaf.tuple.ActiveRecord;
using StandardActiveFields = com.dallezo.jmaf.tuple.StandardActiveFields;
using MessageQueuePoster = DalleZo.Utility.MessageQueuePoster;
using Price = com.dallezo.jmaf.util.Price;
using LanriLia.Runnnable;

namespace com.dallezo.jmafkit.marketcenter
{

    public class QualifiersTextProvider : AdditionalRecordFieldValuesProvider, IDisposable
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(QualifiersTextProvider));
        /// <summary>
        /// Returned when the tables cannot be loaded or the record carries no qualifier bytes.
        /// </summary>
        private const string DEFAULT_TEXT = "-";

        /// <summary>
        /// Keys are strings, either "id:exchange" or just "id", and values are display text. The
        /// exchange-specific key is tried first.
        /// </summary>
        private static Hashtable cidShortMap = null;
        private static Hashtable cidLongMap = null;

        /// <summary>
        /// These are filled once by CreateUniqueQualifiers and are not reset by Dispose.
        /// </summary>
        public static List<string> uniqueQualifierConditions = new List<string>();
        public static Dictionary<string, int> uniqueNameToIntegerMap = new Dictionary<string, int>();
        /// <summary>
        /// Like a zero byte, this value ends the qualifier scan.
        /// </summary>
        private static readonly byte BUYER_SELLER_QUALIFIER = 0xFE;

        private McSession mySession;

        /// <summary>
        /// ReadField returns the short text only for LAST_TRADE_TYPE; every other field listed here
        /// gets the long text.
        /// </summary>
        private static ActiveField[] ourProvidedFields = {StandardActiveFields.LAST_TRADE_TYPE, StandardActiveFields.LAST_TRADE_TYPE_DESCRIPTION, StandardActiveFields.RESERVED_AP };

        private IDictionary<string, QualifiersDetails> myActiveSymbolToQualifiersDetails = new Dictionary<string, QualifiersDetails>();
        private IDictionary<string, QualifiersDetails> mySnapshotSymbolToQualifiersDetails = new Dictionary<string, QualifiersDetails>();

        /// <summary>
        /// Every constructor overwrites this, so NotifyActiveRecordListeners walks the caches of
        /// the most recently built provider.
        /// </summary>
        private static QualifiersTextProvider ourInstance;

        internal class QualifiersDetails
        {
            private readonly QualifiersTextProvider outerInstance;

            public string ShortText;
            public string LongText;
            /// <summary>
            /// Holds the last packed value that was decoded. It starts at int.MinValue, so the
            /// first read decodes unless the bytes happen to pack to that same value.
            /// </summary>
            public int Qualifiers = int.MinValue;
            /// <summary>
            /// This is taken from the first ReadField for the symbol; later reads keep it until
            /// AnnounceDispose removes the entry.
            /// </summary>
            public ActiveRecordListener activeRecordListener;

            public QualifiersDetails(QualifiersTextProvider outerInstance)
            {
                this.outerInstance = outerInstance;
            }
        }

        public QualifiersTextProvider(McSession session)
        {
            ourInstance = this;
            mySession = session;
        }

        internal virtual IDictionary<string, QualifiersDetails> GetSymbolToQualifiersDetailsMap(bool isSnapshot)
        {
            if (isSnapshot)
            {
                return mySnapshotSymbolToQualifiersDetails;
            }
            else
            {
                return myActiveSymbolToQualifiersDetails;
            }
        }

        public ActiveField[] AllProvidedFields
        {
            get
            {
                return ourProvidedFields;
            }
        }

        /// <summary>
        /// This provider has only text values, so numeric reads always return the undefined
        /// sentinel.
        /// </summary>
        public int ReadIntField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            return Price.undefinedInt;
        }

        public double ReadDoubleField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            return Price.undefined;
        }

        public object ReadField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            IDictionary<string, QualifiersDetails> symbolToColorsDetails = GetSymbolToQualifiersDetailsMap(isSnapshot);
            // The entry is created even when the read then falls back to DEFAULT_TEXT, which makes
            // HasValue true from this point on.
            QualifiersDetails qualifiersDetails = symbolToColorsDetails.ContainsKey(symbol) ? symbolToColorsDetails[symbol] : null;
            if (qualifiersDetails == null)
            {
                qualifiersDetails = new QualifiersDetails(this);
                qualifiersDetails.activeRecordListener = activeRecordListener;
                symbolToColorsDetails[symbol] = qualifiersDetails;
            }
            // This is an unlocked first check; InitCidMaps checks again under a lock. If the short
            // table is still null after loading, the read gives up.
            if (cidShortMap == null)
            {
                InitCidMaps(this);
                if (cidShortMap == null)
                {
                    return DEFAULT_TEXT;
                }
            }
            // The listener must be an ActiveRecord or this cast throws, and the qualifier array
            // must hold at least four bytes.
            ActiveRecord ar = (ActiveRecord)activeRecordListener;
            byte[] qb = (byte[])ar.ReadField(StandardActiveFields.RESERVED_TRADE_QUALIFIERS);
            if (qb == null)
            {
                return DEFAULT_TEXT;
            }
            // Packs the bytes little-endian. For example, {5, 12, 0, 0} gives 5 + (12 << 8) =
            // 3077, and that number is compared with the cached value.
            int qualifiers = (qb[0] | (qb[1] << 8) | (qb[2] << 16) | (qb[3] << 24));
            if (qualifiersDetails.Qualifiers != qualifiers)
            {
                qualifiersDetails.Qualifiers = qualifiers;
                string exchange = (string)ar.ReadField(StandardActiveFields.EXCHANGE);
                StringBuilder shortTextBuffer = new StringBuilder();
                StringBuilder longTextBuffer = new StringBuilder();
                // The scan stops at the first 0 or 0xFE byte, so {5, 0, 7, 0} decodes only 5. An
                // id with no text in either form of key is skipped.
                for (int i = 0; i < 4; ++i)
                {
                    if ((qb[i] == 0) || (qb[i] == BUYER_SELLER_QUALIFIER))
                    { // Empty Qualifier
                        break;
                    }
                    int q = qb[i];
                    object text = cidShortMap[q + ":" + exchange];
                    if (text == null)
                    {
                        text = cidShortMap[("" + q)];
                    }
                    if (text != null)
                    {
                        shortTextBuffer.Append(text).Append(", ");
                    }
                    text = cidLongMap[q + ":" + exchange];
                    if (text == null)
                    {
                        text = cidLongMap[("" + q)];
                    }
                    if (text != null)
                    {
                        // The string "\\n" is a backslash followed by n, so this removes that
                        // two-character sequence, not a newline character.
                        longTextBuffer.Append(text.ToString().Replace("\\n", "")).Append("; ");
                    }
                }
                // Removes the trailing two-character separator, turning "A, B, " into "A, B".
                // Empty buffers are left as empty strings.
                if (shortTextBuffer.Length > 2)
                {
                    shortTextBuffer.Remove(shortTextBuffer.Length - 2, 2);
                }
                if (longTextBuffer.Length > 2)
                {
                    longTextBuffer.Remove(longTextBuffer.Length - 2, 2);
                }
                qualifiersDetails.ShortText = shortTextBuffer.ToString();
                qualifiersDetails.LongText = longTextBuffer.ToString();
            }
            return ReferenceEquals(field, StandardActiveFields.LAST_TRADE_TYPE) ? qualifiersDetails.ShortText : qualifiersDetails.LongText;
        }

        public bool HasValue(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool isSnapshot)
        {
            // This is true whenever a cache entry exists, even if no qualifier text was found.
            return GetSymbolToQualifiersDetailsMap(isSnapshot).ContainsKey(symbol);
        }

        public void TouchLastAccessedTimes(string symbol, ActiveField field, bool isSnapshot)
        {
            //don't need to do anything here
        }

        public void AnnounceDispose(string symbol, ActiveRecordListener activeRecordListener, bool isSnapshot)
        {
            // The next ReadField for the symbol creates a fresh entry holding the listener it is
            // given.
            GetSymbolToQualifiersDetailsMap(isSnapshot).Remove(symbol);
        }

        public void Dispose()
        {
            myActiveSymbolToQualifiersDetails.Clear();
            mySnapshotSymbolToQualifiersDetails.Clear();
            // The tables are static, so this also forces every other instance to reload on its
            // next read.
            cidLongMap = null;
            cidShortMap = null;
        }

        private static void InitCidMaps(QualifiersTextProvider instance)
        {
            // Both tables are reloaded when either one is null. The session must be a
            // MappingSession or the cast throws.
            lock (typeof(QualifiersTextProvider))
            {
                if (cidShortMap == null || cidLongMap == null)
                {
                    MappingProvider mp = ((MappingSession)instance.mySession).GetMappingProviderFor(1);
                    cidShortMap = mp.GetMappingFor(0);
                    if (cidShortMap != null && cidShortMap.Count > 0)
                    {
                        logger.debug(cidShortMap.ToString());
                        CreateUniqueQualifiers();
                    }
                    cidLongMap = mp.GetMappingFor(1);
                }
            }
        }

        /// <summary>
        /// This runs only while the list is empty. It keeps short-table entries whose key prefix
        /// before ":" parses to 0..255 and whose text contains an ASCII letter. For example, key
        /// "300" is dropped for its range and text "1.5" for having no letter. A key that fails to
        /// parse is logged and skipped. Duplicate names collapse into one, and the map keeps the id
        /// of whichever key enumerated last.
        /// </summary>
        private static void CreateUniqueQualifiers()
        {
            if (uniqueQualifierConditions.Count == 0)
            {
                HashSet<string> set = new HashSet<string>();
                IDictionary<string, int> map = new Dictionary<string, int>();

                IEnumerator it = cidShortMap.Keys.GetEnumerator();
                while (it.MoveNext())
                {
                    try
                    {
                        string key = (string)it.Current;
                        string[] keyParts = StringHelperClass.Split(key, ":", true);
                        int id = Convert.ToInt32(keyParts[0]);
                        if (id >= 0 && id < 256)
                        {
                            string val = (string)cidShortMap[key];
                            string validator = ".*[a-zA-Z]+.*";
                            if (Regex.IsMatch(val, validator))
                            {
                                set.Add(val);
                                map[val] = id;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        logger.debug(e.ToString());
                        logger.debug(e.StackTrace);
                    }
                }
                uniqueQualifierConditions = new List<string>(set);
                uniqueNameToIntegerMap = new Dictionary<string, int>(map);
                uniqueQualifierConditions.Sort();
                NotifyActiveRecordListeners();
            }
        }

        private static void NotifyActiveRecordListeners()
        {
            // The pass with i == 0 reads the snapshot map and the pass with i == 1 reads the
            // active map. This runs while the type lock from InitCidMaps is still held.
            for (int i = 0; i < 2; ++i)
            {
                foreach (QualifiersDetails qualifiersDetails in ourInstance.GetSymbolToQualifiersDetailsMap(i == 0).Values)
                {
                    // Posts each notice through MessageQueuePoster instead of calling the listener
                    // inline.
                    MessageQueuePoster.Post(new Action(new FieldsChangedHelper(qualifiersDetails).Run));
                }
            }
        }

        private class FieldsChangedHelper : Runnable
        {
            private QualifiersDetails qualifiersDetails;

            public FieldsChangedHelper(QualifiersDetails qualifiersDetails)
            {
                this.qualifiersDetails = qualifiersDetails;
            }

            public void Run()
            {
                // Reports all three provided fields as changed on the cached record, so the
                // listener reads the fields again.
                qualifiersDetails.activeRecordListener.OnFieldsChanged((ActiveRecord)qualifiersDetails.activeRecordListener, ourProvidedFields);
            }
        }
    }
}
