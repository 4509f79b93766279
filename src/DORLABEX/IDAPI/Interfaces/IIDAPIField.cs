using System;
using System.Collections.Generic;

namespace DORLABEX.IDAPI.Interfaces
{
    /// <summary>
    /// A field of the IDAPI server as the data source, its requests and calculators see it.
    /// </summary>
    public interface IIDAPIField
    {
        string Name { get; }
        string Caption { get; }
        string TreePath { get; }
        Type FieldType { get; }
        string[] AllTags { get; }
        string[] TagsByPriority { get; }
        object CustomCalculator(Dictionary<IIDAPIField, object> values);
        object CustomRawDataCalculator(Dictionary<IIDAPIField, object> values, Dictionary<string, object> rawValues);
    }
}
