/*
 * Declares read, create, delete and exists request types that differ from their bases only by the
 * EUserType id they pass. They set no Name or content, so callers must fill those in.
 */
using CU.ShMem;


namespace DORLABEX.Base {
  public class XLReadDefaultParams : XLReadFile {
    public XLReadDefaultParams() : base((ushort)EUserType.XLReadDefaultParams) {
    }
  }

  public class XLCreateDefaultParams : XLCreateFile {
    public XLCreateDefaultParams() : base((ushort)EUserType.XLCreateDefaultParams) {
    }
  }

  public class XLDeleteDefaultParams : XLDeleteFile {
    public XLDeleteDefaultParams() : base((ushort)EUserType.XLDeleteDefaultParams) {
    }
  }

  public class XLExistsDefaultParams : XLExistsFile {
    public XLExistsDefaultParams() : base((ushort)EUserType.XLExistsDefaultParams) {
    }
  }

}
