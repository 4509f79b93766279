using System.Collections.Generic;
using UI.Common.Data;

namespace UI.Common.Interfaces
{
    /// <summary>
    /// Interface for getting some predefined data from the db
    /// </summary>
    public interface ICommonUIDataService
    {
        /// <summary>
        /// flexSuffix is optional and defaults to null.
        /// </summary>
        IList<FieldTreeItem> GetFields(FieldType fieldType, bool isFlex, string flexSuffix = null);
        IList<UnitOfMeasureItem> GetUomCurrencies();
        IList<UnitOfMeasureItem> GetUomMeasures();
        /// <summary>
        /// Records the default field list under the given file name.
        /// </summary>
        void SetDefaultFields(string defFieldsFileName, IEnumerable<string> defFields);
    }
}
