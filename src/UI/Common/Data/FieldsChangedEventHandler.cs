/*
 * Callback signature passing a publisher name and its field definitions, keyed by string.
 */
using System.Collections.Generic;

namespace UI.Common.Data
{
    public delegate void FieldsChangedEventHandler(string publisher, Dictionary<string, FieldDefinition> fields);
}
