/*
 * Holds a named string value and formats it as a name=value text pair for parameter lists.
 */
using System.Collections.Generic;

namespace DradaVo.UsageTracking.Data
{
    public class UTString : UTValue<string>
    {
        public UTString(string name, string value = null)
            : base(name, value)
        {
        }

        public bool IsNull => Value == null;

        public bool IsEmpty => string.IsNullOrEmpty(Value);

        public string SafeValue => !IsNull
                                       ? Value
                                       : "null";

        public string NameEqValueStr => Name + "=" + SafeValue;

        /// <summary>
        /// Skips null and empty values, so the "null" text from SafeValue never lands in the list;
        /// e.g. Precision set to "2" adds "Precision=2".
        /// </summary>
        public void AddTo(List<string> result)
        {
            if (!IsEmpty)
            {
                result.Add(NameEqValueStr);
            }
        }
    }
}
