/*
 * Event data carrying a list of field names together with the key and type hint they belong to,
 * all set after construction.
 */
using System.Collections.Generic;

namespace UI.Common.Data
{
    public class FieldNamesReceivedEventArgs
    {
        public FieldNamesReceivedEventArgs() { }

        public string Key { get; set; }

        public FieldTypeHint Hint { get; set; }

        public List<string> Fields { get; set; }
    }
}
