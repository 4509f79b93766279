using CU.ShMem;


namespace DORLABEX.Base {
  /// <summary>
  /// Default params file records. Their file names are not set here and must come from the caller.
  /// </summary>
  public class XLReadDefaultParams : XLReadFile {
    public XLReadDefaultParams() : base((ushort)FlatStructCode.XL_READ_DEFAULT_PARAMS_FLAT_RECORD) {
    }
  }

  public class XLCreateDefaultParams : XLCreateFile {
    public XLCreateDefaultParams() : base((ushort)FlatStructCode.XL_CREATE_DEFAULT_PARAMS_FLAT_RECORD) {
    }
  }

  public class XLDeleteDefaultParams : XLDeleteFile {
    public XLDeleteDefaultParams() : base((ushort)FlatStructCode.XL_DELETE_DEFAULT_PARAMS_FLAT_RECORD) {
    }
  }

  public class XLExistsDefaultParams : XLExistsFile {
    public XLExistsDefaultParams() : base((ushort)FlatStructCode.XL_EXISTS_DEFAULT_PARAMS_FLAT_RECORD) {
    }
  }

}
