/*
 * Converts between semicolon-separated symbol strings and symbol objects, between field names or
 * descriptions and field objects, and between enum values and their Description attribute text.
 * The lookup tables are built lazily and thread-safely on first use; the field table reads the
 * session data source. GetIPAInputField returns symbol properties by display name.
 * ToIPAStringExtended writes the seven-part form that GetIPASymbol reads back in the same field
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using DORLABEX.IPA.Data;
using DORLABEX.IPA.Interfaces;

namespace DORLABEX.IPA
{
    public static class Extensions
    {
        /// <summary>
        /// Each string goes through GetIPASymbol, so a malformed entry becomes a placeholder symbol
        /// instead of throwing.
        /// </summary>
        public static IIPASymbol[] GetIPASymbols(this IEnumerable<string> symbols) =>
            symbols.Select(symbol => GetIPASymbol(symbol)).ToArray();

        /// <summary>
        /// Any exception during parsing, including one from a null input or from the constructor,
        /// is caught; the caller gets a placeholder symbol whose Symbol text is the exception
        /// message.
        /// </summary>
        public static IIPASymbol GetIPASymbol(this string symbol)
        {
            try
            {
                var fields = symbol.Split(';');

                // A string with six parts, for example, throws here and is turned into the
                // placeholder below.
                if (fields.Length != 5 && fields.Length != 7)
                    throw new ArgumentException("Malformed Symbol");

                // The five-part form carries no quantity data, so quantity type "M" and an empty
                // quantity are supplied.
                if (fields.Length == 5)
                    return new IPASymbol(fields[0], fields[1], fields[2], fields[3], fields[4], "M", "");
                // The calculated flag is the seventh part but the fifth constructor argument, so
                // the parts are reordered to fit the constructor.
                return new IPASymbol(fields[0], fields[1], fields[2], fields[3], fields[6], fields[4], fields[5]);
            }
            catch (Exception e)
            {
                return new IPASymbol(e.Message, "19010101", "P", "0", "F");
            }
        }

        #region IPAInputField

        /// <summary>
        /// Fields keyed by description, ignoring case; blank descriptions are skipped, and with
        /// duplicate descriptions the last field wins.
        /// </summary>
        private static readonly Lazy<IDictionary<string, IIPAField>> _fieldsByDescription = new Lazy<IDictionary<string, IIPAField>>(() =>
        {
            var result = new Dictionary<string, IIPAField>(StringComparer.OrdinalIgnoreCase);

            foreach (var field in SessionManager.Instance.DataSource.GetFields().Where(it => !string.IsNullOrWhiteSpace(it.Description)))
            {
                result[field.Description] = field;
            }

            return result;
        }, true);

        /// <summary>
        /// Each enum value maps to its Description attribute text, or to its member name when it
        /// has no such attribute.
        /// </summary>
        private static readonly Lazy<IDictionary<EIPAInputType, string>> _inputTypeDescriptions = new Lazy<IDictionary<EIPAInputType, string>>(() =>
        {
            var enumType = typeof(EIPAInputType);
            var result = new Dictionary<EIPAInputType, string>();
            foreach (EIPAInputType value in Enum.GetValues(enumType))
            {
                var descriptions = (DescriptionAttribute[])enumType.GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
                var description = descriptions is null || descriptions.Length == 0 ? value.ToString() : descriptions[0].Description;
                result[value] = description;
            }
            return result;
        }, true);

        private static readonly Lazy<IDictionary<EIPAQuantityType, string>> _quantityTypeDescriptions = new Lazy<IDictionary<EIPAQuantityType, string>>(() =>
        {
            var enumType = typeof(EIPAQuantityType);
            var result = new Dictionary<EIPAQuantityType, string>();
            foreach (EIPAQuantityType value in Enum.GetValues(enumType))
            {
                var descriptions = (DescriptionAttribute[])enumType.GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
                var description = descriptions is null || descriptions.Length == 0 ? value.ToString() : descriptions[0].Description;
                result[value] = description;
            }
            return result;
        }, true);

        /// <summary>
        /// Reverse of the description table, ignoring case; if two values share a description, the
        /// one enumerated last wins.
        /// </summary>
        private static readonly Lazy<IDictionary<string, EIPAInputType>> _inputTypesByDescription = new Lazy<IDictionary<string, EIPAInputType>>(() =>
        {
            var result = new Dictionary<string, EIPAInputType>(StringComparer.OrdinalIgnoreCase);

            foreach (var pair in _inputTypeDescriptions.Value)
            {
                result[pair.Value] = pair.Key;
            }

            return result;
        }, true);

        private static readonly Lazy<IDictionary<string, EIPAQuantityType>> _quantityTypesByDescription = new Lazy<IDictionary<string, EIPAQuantityType>>(() =>
        {
            var result = new Dictionary<string, EIPAQuantityType>(StringComparer.OrdinalIgnoreCase);

            foreach (var pair in _quantityTypeDescriptions.Value)
            {
                result[pair.Value] = pair.Key;
            }

            return result;
        }, true);

        #endregion IPAInputField

        /// <summary>
        /// Matches names ignoring case, with aliases such as "Price Type" and "Position Price".
        /// Returns null for unknown names and for NaN prices or quantities; Calculate comes back as
        /// "Yes" or "No", and numbers as boxed doubles.
        /// </summary>
        public static object GetIPAInputField(this IIPASymbol symbol, string field)
        {
            if (nameof(IIPASymbol.Symbol).Equals(field, StringComparison.OrdinalIgnoreCase))
                return symbol.Symbol;

            if ("Settlement Date".Equals(field, StringComparison.OrdinalIgnoreCase))
                return symbol.SettlementDate;

            if (nameof(IIPASymbol.InputType).Equals(field, StringComparison.OrdinalIgnoreCase) || "Price Type".Equals(field, StringComparison.OrdinalIgnoreCase))
                return symbol.InputType.GetInputTypeDescription();

            if (nameof(IIPASymbol.InputValue).Equals(field, StringComparison.OrdinalIgnoreCase) || "Position Price".Equals(field, StringComparison.OrdinalIgnoreCase))
            {
                var price = symbol.InputValue;
                if (double.IsNaN(price))
                    return null;

                return price;
            }

            if ("Quantity Type".Equals(field, StringComparison.OrdinalIgnoreCase))
                return symbol.QuantityType.GetQuantityTypeDescription();

            if (nameof(IIPASymbol.Quantity).Equals(field, StringComparison.OrdinalIgnoreCase))
            {
                var quantity = symbol.Quantity;
                if (double.IsNaN(quantity))
                    return null;

                return (object)quantity;
            }

            if (nameof(IIPASymbol.Calculate).Equals(field, StringComparison.OrdinalIgnoreCase))
            {
                return symbol.Calculate ? "Yes" : "No";
            }

            return null;
        }

        /// <summary>
        /// Tries the description first, then the enum member name, both ignoring case.
        /// Enum.TryParse also accepts numeric text, so "1" yields the value 1. A null argument
        /// throws from the dictionary lookup.
        /// </summary>
        public static EIPAInputType? ToInputType(this string type)
        {
            if (_inputTypesByDescription.Value.TryGetValue(type, out var result))
            {
                return result;
            }

            if (Enum.TryParse(type, true, out result))
            {
                return result;
            }

            return null;
        }

        public static EIPAQuantityType? ToQuantityType(this string type)
        {
            if (_quantityTypesByDescription.Value.TryGetValue(type, out var result))
            {
                return result;
            }

            if (Enum.TryParse(type, true, out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Returns null only for a value not in the table, such as an integer cast to the enum that
        /// matches no member.
        /// </summary>
        public static string GetInputTypeDescription(this EIPAInputType type)
        {
            if (_inputTypeDescriptions.Value.TryGetValue(type, out var first))
            {
                return first;
            }

            return null;
        }

        public static string GetQuantityTypeDescription(this EIPAQuantityType type)
        {
            if (_quantityTypeDescriptions.Value.TryGetValue(type, out var first))
            {
                return first;
            }

            return null;
        }

        /// <summary>
        /// Takes the calculated flag from the symbol itself.
        /// </summary>
        public static string ToIPAString(this IIPASymbol symbol) => symbol.ToIPAString(symbol.Calculate);

        /// <summary>
        /// Five parts: symbol, date as yyyyMMdd, upper-case input type name, input value, and
        /// "TRUE" or "FALSE". The invariant culture keeps 1.5 as "1.5" in every locale, and a NaN
        /// value leaves an empty part.
        /// </summary>
        public static string ToIPAString(this IIPASymbol symbol, bool calculated)
        {
            return string.Join(";",
                symbol.Symbol,
                symbol.SettlementDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture),
                symbol.InputType.ToString().ToUpperInvariant(),
                double.IsNaN(symbol.InputValue) ? string.Empty : symbol.InputValue.ToString(CultureInfo.InvariantCulture),
                calculated.ToString().ToUpperInvariant()
            );
        }

        /// <summary>
        /// Like ToIPAString, but the quantity type and quantity come before the flag, giving the
        /// seven parts that GetIPASymbol and DataProvider's keys expect.
        /// </summary>
        public static string ToIPAStringExtended(this IIPASymbol symbol, bool calculated)
        {
            return string.Join(";",
                symbol.Symbol,
                symbol.SettlementDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture),
                symbol.InputType.ToString().ToUpperInvariant(),
                double.IsNaN(symbol.InputValue) ? string.Empty : symbol.InputValue.ToString(CultureInfo.InvariantCulture),
                symbol.QuantityType.ToString().ToUpperInvariant(),
                double.IsNaN(symbol.Quantity) ? string.Empty : symbol.Quantity.ToString(CultureInfo.InvariantCulture),
                calculated.ToString().ToUpperInvariant()
            );
        }

        #region IPAField

        public static IIPAField[] GetIPAFields(this IEnumerable<string> fields) =>
            fields.Select(field => GetIPAField(field)).ToArray();

        /// <summary>
        /// Tries an exact name lookup first, then the description table; a name found by neither is
        /// passed to GetFieldByName, whose result is returned.
        /// </summary>
        public static IIPAField GetIPAField(this string field)
        {
            var result = IPADataSource.TryGetFieldByName(field);

            if (result == null)
            {
                if (!_fieldsByDescription.Value.ContainsKey(field))
                {
                    return IPADataSource.GetFieldByName(field);
                }

                result = _fieldsByDescription.Value[field];
            }

            return result;
        }

        #endregion IPAField
    }
}
