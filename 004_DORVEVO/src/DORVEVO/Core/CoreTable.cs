using CU.Core.Utility;

namespace CU.Core {

    #region (*) ICoreDataTableWriter

    #endregion
}
