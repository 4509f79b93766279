/*
 * Keeps the static registry that maps short keys such as "Size.Bid" to field descriptors whose
 * display names carry an "IM " prefix. GetRecordField resolves a key to its descriptor, and a
 * lazily built reverse map turns a display name back into its key. Fields lists only the entries
 * not marked hidden. Both maps ignore case, and the reverse map is built from the registry on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Recognition.Data
{
    public static class RecognitionRecordFieldCollection
    {
        private const string FIELD_NAME_SEPARATOR = " ";
        /// <summary>
        /// Prefixed to every display name, so key "Size.Bid" yields Name "IM Bid Size".
        /// </summary>
        private const string FIELD_PREFIX = "IM ";

        /// <summary>
        /// Keys follow "&lt;Property&gt;.&lt;Side&gt;" with side Bid, Ask or Trade, matching the
        /// suffixes Extensions builds from a message's Field, while Symbol, MarketID and the other
        /// unsuffixed keys are shared. The declared types matter: Value entries are double, Size
        /// entries int and SentDate entries DateTime, which RecognitionRecord relies on when it
        /// unboxes them. A third argument of true hides an entry from Fields, as with the Best
        /// entries that RecognitionRecord computes itself.
        /// </summary>
        private static readonly Dictionary<string, RecognitionRecordField> 
            _fields = new Dictionary<string, RecognitionRecordField>(StringComparer.OrdinalIgnoreCase)
        {
            {"Symbol", new RecognitionRecordField($"{FIELD_PREFIX}Symbol", typeof(string)) },

            { "Value.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid", typeof(double)) },
            { "Size.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid Size", typeof(int)) },
            { "Value.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask", typeof(double)) },
            { "Size.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask Size", typeof(int))} ,

            { "Best.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Best Bid", typeof(double), true) },
            { "BestSize.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Best Bid Size",  typeof(int), true) },
            { "Best.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Best Ask", typeof(double), true) },
            { "BestSize.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Best Ask Size", typeof(int), true) },

            { "Value.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade", typeof(double)) },
            { "Size.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade Size", typeof(int)) },

            { "Term", new RecognitionRecordField($"{FIELD_PREFIX}Term", typeof(string), true) },
            { "MarketID", new RecognitionRecordField($"{FIELD_PREFIX}Market ID", typeof(int), true) },
            { "Product", new RecognitionRecordField($"{FIELD_PREFIX}Product", typeof(string), true) },
            { "Hub", new RecognitionRecordField($"{FIELD_PREFIX}Hub", typeof(string), true) },

            { "SenderDisplayName.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid Sender Name", typeof(string)) },
            { "SenderUserName.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid Sender User Name", typeof(string)) },
            { "SenderType.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid Sender Type",  typeof(string), true) },
            { "IsIncoming.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid Incoming",  typeof(bool)) },
            { "IsDesk.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid Desk Message",  typeof(bool)) },
            { "IsIntercom.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid Intercom Message", typeof(bool)) },
            { "ByUser.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid By User",  typeof(bool)) },
            { "ByCoworker.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid By Coworker", typeof(bool)) },
            { "Counterparties.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Bid Counterparties", typeof(string), true) },
            { "SentDate.Bid", new RecognitionRecordField($"{FIELD_PREFIX}Sent Date Bid", typeof(DateTime)) },

            { "SenderDisplayName.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask Sender Name", typeof(string)) },
            { "SenderUserName.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask Sender User Name", typeof(string)) },
            { "SenderType.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask Sender Type",  typeof(string), true) },
            { "IsIncoming.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask Incoming", typeof(bool)) },
            { "IsDesk.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask Desk Message", typeof(bool)) },
            { "IsIntercom.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask Intercom Message", typeof(bool)) },
            { "ByUser.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask By User", typeof(bool)) },
            { "ByCoworker.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask By Coworker", typeof(bool)) },
            { "Counterparties.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Ask Counterparties", typeof(string), true) },
            { "SentDate.Ask", new RecognitionRecordField($"{FIELD_PREFIX}Sent Date Ask", typeof(DateTime)) },

            { "SenderDisplayName.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade Sender Name",  typeof(string)) },
            { "SenderUserName.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade Sender User Name",  typeof(string)) },
            { "SenderType.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade Sender Type",  typeof(string), true) },
            { "IsIncoming.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade Incoming",  typeof(bool)) },
            { "IsDesk.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade Desk Message",  typeof(bool)) },
            { "IsIntercom.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade Intercom Message", typeof(bool)) },
            { "ByUser.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade By User",  typeof(bool)) },
            { "ByCoworker.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade By Coworker", typeof(bool)) },
            { "Counterparties.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Trade Counterparties", typeof(string), true) },
            { "SentDate.Trade", new RecognitionRecordField($"{FIELD_PREFIX}Sent Date Trade", typeof(DateTime)) },

            { "Message", new RecognitionRecordField($"{FIELD_PREFIX}Message",  typeof(string), true) },
            { "Forwarded", new RecognitionRecordField($"{FIELD_PREFIX}Forwarded", typeof(bool), true) },
            { "ConfidenceScore", new RecognitionRecordField($"{FIELD_PREFIX}Confidence Score", typeof(string), true) },
        };

        /// <summary>
        /// Inverts the registry once, from display Name to key, for example "IM Bid Size" to
        /// "Size.Bid"; the true argument makes the first build thread-safe. Entries added to
        /// FieldsMap after the first lookup never reach this map, and if two entries shared a
        /// display name, only the key enumerated last would be kept.
        /// </summary>
        private static readonly Lazy<Dictionary<string, string>>
            _fieldIds = new Lazy<Dictionary<string, string>>(() =>
            {
                var fieldIdMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                foreach (var it in _fields)
                {
                    fieldIdMap[it.Value.Name] = it.Key;
                }

                return fieldIdMap;
            }, true);

        /// <summary>
        /// Ignores case, but throws KeyNotFoundException for an unknown key and
        /// ArgumentNullException for null, so only registered keys may be passed.
        /// </summary>
        internal static RecognitionRecordField GetRecordField(string field)
        {
            return _fields[field];
        }

        /// <summary>
        /// Exposes the live registry, so changes made through it affect every lookup here.
        /// </summary>
        public static Dictionary<string, RecognitionRecordField> FieldsMap => _fields;

        /// <summary>
        /// Filtered again on each enumeration, leaving out hidden entries such as Best.Bid and
        /// MarketID.
        /// </summary>
        public static IEnumerable<RecognitionRecordField> Fields => _fields.Values.Where(it => !it.IsHidden);

        /// <summary>
        /// Returns null for a display name that is not registered; a null argument throws
        /// ArgumentNullException from the dictionary lookup.
        /// </summary>
        public static string GetFieldStrId(string field)
        {
            return  _fieldIds.Value.TryGetValue(field, out var id) ? id : null;
        }
    }
}
