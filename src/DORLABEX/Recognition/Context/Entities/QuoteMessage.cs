/*
 * Holds one quote message and converts it to and from flat text made of Name__:::__value pairs
 * joined by __;;;__. ToString writes every public property through reflection and then appends the
 * Field name with the Value. The text constructor sets Symbol and passes the text to Parse, which
 * assigns properties by name, converting strings, dates, booleans, doubles and ints. Pairs named
 * Ask, Bid or Trade set Field and Value, so the final pair written by ToString is read back that
 * way.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace DORLABEX.Recognition.Context.Entities {
    public class QuoteMessage {
        /// <summary>
        /// Volatile backing field, so an owner written on one thread is seen by readers on others;
        /// DBProvider fills it when blank and filters on it when reading.
        /// </summary>
        private volatile string _owner;

        public string Id { get; set; }
        public string Symbol { get; set; }
        public string Field { get; set; }

        public double Value { get; set; }
        public int? Size { get; set; }

        public string SenderDisplayName { get; set; }
        public string SenderUserName { get; set; }
        public string SenderType { get; set; }
        public bool IsIncoming { get; set; }
        public bool IsDesk { get; set; }
        public bool IsIntercom { get; set; }
        public bool ByUser { get; set; }
        public bool ByCoworker { get; set; }
        public string Counterparties { get; set; }
        public DateTime? SentDate { get; set; }

        public string Owner {
            get => _owner;
            set => _owner = value;
        }

        public QuoteMessage() {
        }

        public QuoteMessage(string message, string symbol) {
            Symbol = symbol;
            // Symbol is set before parsing, so a Symbol pair inside the text overrides the
            // argument.
            Parse(message);
        }

        private void Parse(string message) {
            // Empty pieces are dropped, so a null property written as Name__:::__ leaves one item
            // and is skipped, keeping it null; a value that contains either separator also breaks
            // its pair, and that pair is ignored.
            var pairs = message.Split(new[] {"__;;;__"}, StringSplitOptions.RemoveEmptyEntries);
            foreach (var pair in pairs) {
                var items = pair.Split(new[] {"__:::__"}, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length == 2) {
                    // GetProperty matches public properties by exact case; an unknown name is only
                    // compared, ignoring case, against the three quote fields.
                    var propInfo = GetType().GetProperty(items[0]);

                    if (propInfo == null) {
                        var fields = new[] {"Ask", "Bid", "Trade"};
                        foreach (var field in fields) {
                            if (field.Equals(items[0], StringComparison.OrdinalIgnoreCase)) {
                                // An unparsable number leaves Value unchanged but still sets
                                // Field.
                                if (double.TryParse(items[1], NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
                                    Value = value;

                                Field = field;
                                break;
                            }
                        }
                    }
                    else {
                        if (propInfo.PropertyType == typeof(string)) {
                            propInfo.SetValue(this, items[1]);
                        }
                        else if (propInfo.PropertyType == typeof(DateTime) || propInfo.PropertyType == typeof(DateTime?)) {
                            // A date with no offset is read as UTC and returned in UTC.
                            if (DateTime.TryParse(items[1], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var value)) {
                                propInfo.SetValue(this, value);
                            }
                        } else if (propInfo.PropertyType == typeof(bool)) {
                            if (bool.TryParse(items[1], out var value)) {
                                propInfo.SetValue(this, value);
                            }
                        } else if (propInfo.PropertyType == typeof(double) || propInfo.PropertyType == typeof(double?)) {
                            if (double.TryParse(items[1], NumberStyles.Any, CultureInfo.InvariantCulture, out var value)) {
                                propInfo.SetValue(this, value);
                            }
                        } else if (propInfo.PropertyType == typeof(int) || propInfo.PropertyType == typeof(int?)) {
                            if (int.TryParse(items[1], out var value)) {
                                propInfo.SetValue(this, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Properties come from reflection, so a new public property is written here automatically
        /// and read back by Parse if its type is one Parse handles.
        /// </summary>
        public override string ToString() {
            const string pairSeparator = "__:::__";
            const string vallariaSeparator = "__;;;__";

            var sb = new StringBuilder();
            var infos = GetType().GetProperties();
            foreach (var info in infos) {
                var val = info.GetValue(this);
                if (info.PropertyType == typeof(DateTime) || info.PropertyType == typeof(DateTime?)) {
                    // A missing date is written as the current UTC time, so SentDate is always set
                    // after a round trip.
                    if (val == null)
                        val = DateTime.UtcNow;
                    var v = (DateTime) val;
                    // The invariant general format keeps whole seconds only.
                    sb.Append(info.Name + pairSeparator + v.ToString(CultureInfo.InvariantCulture) + vallariaSeparator);
                }
                else if (info.PropertyType == typeof(double)) {
                    var v = (double)val;
                    sb.Append(info.Name + pairSeparator + v.ToString(CultureInfo.InvariantCulture) + vallariaSeparator);
                }
                else {
                    sb.Append($"{info.Name}{pairSeparator}{val}{vallariaSeparator}");
                }
            }

            // The last pair has no trailing separator; for example, Field Bid with Value 1.5 ends
            // the text with Bid__:::__1.5, which Parse maps back to Field and Value.
            sb.Append(Field + pairSeparator + Value.ToString(CultureInfo.InvariantCulture));

            return sb.ToString();
        }
    }
}
