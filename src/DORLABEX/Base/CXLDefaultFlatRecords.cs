/*
 * Supplies read, create, delete and exists requests that pass only their EUserType id and leave
 * Name for the caller to set. The create request can add items with running positions, and the
 * delete request can list names to remove.
 */
using CU.ShMem;
using System.Collections.Generic;

namespace DORLABEX.Base {
  public class XLReadDefault : XLReadFile {
    public XLReadDefault() : base((ushort)EUserType.XLReadDefault) {}
  }

  public class XLCreateDefault : XLCreateFile {
    public XLCreateDefault() : base((ushort)EUserType.XLCreateDefault) {
    }

    public void AddRange(IList<string> items) {
      // Positions use pre-increment. For example, with Count 0, adding "x" and "y" stores 1 and 2.
      uint i = Content.Count;
      foreach (string item in items) {
        Content.Set(item, ++i);
      }
    }
  }
  
  public class XLDeleteDefault : XLDeleteFile {
    public XLDeleteDefault() : base((ushort)EUserType.XLDeleteDefault) {
    }

    public void Remove(params string[] items) {
      Delete.AppendRange(items);
    }
  }

  public class XLExistsDefault : XLExistsFile {
    public XLExistsDefault() : base((ushort)EUserType.XLExistsDefault) {
    }
  }
}
