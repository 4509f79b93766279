using DORVEVO.Core.Utility;

namespace DORVEVO.Core {

    #region (*) ICoreDataTableWriter

    #endregion
}
